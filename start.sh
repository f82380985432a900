#!/usr/bin/env bash
# Starts the stand-in back-office API (stubs/Api, http://127.0.0.1:5080, its appsettings.json) and
# the client (http://127.0.0.1:5000, client/Properties/launchSettings.json) together, waits until
# both answer, and stops both on Ctrl-C or when either one ends.
set -uo pipefail
cd "$(dirname "$0")"

dotnet build stubs/Api/Api.csproj || exit 1
dotnet build client/client.csproj || exit 1

dotnet run --no-build --no-launch-profile --project stubs/Api &
api=$!
dotnet run --no-build --project client &
client=$!

stop() {
    trap - INT TERM EXIT
    kill -TERM "$api" "$client" 2>/dev/null
    wait "$api" "$client" 2>/dev/null
    exit 0
}
trap stop INT TERM EXIT

for port in 5080 5000; do
    until (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; do
        kill -0 "$api" 2>/dev/null && kill -0 "$client" 2>/dev/null || stop
        sleep 1
    done
done
echo "Running: open http://127.0.0.1:5000 (the API is on http://127.0.0.1:5080). Ctrl-C stops both."

wait -n "$api" "$client"
