#!/usr/bin/env bash
# Starts the stand-in back-office API (stubs/Api, http://127.0.0.1:5080, its appsettings.json) and
# the client (http://127.0.0.1:5000, client/Properties/launchSettings.json) together, waits until
# both answer, and stops both on Ctrl-C or when either one ends. First it installs with npm, where
# the client serves them: sql.js, the SQLite of the POS store in the browser, and the CSS that the
# markup's classes name (Bootstrap, and Font Awesome with its webfonts) into client/wwwroot/lib.
set -uo pipefail
cd "$(dirname "$0")"

sqljs=stubs/SQLitePCLRaw.provider.sqljs
npm ci --prefix "$sqljs" --no-audit --no-fund || exit 1
cp "$sqljs"/node_modules/sql.js/dist/sql-wasm.js "$sqljs"/node_modules/sql.js/dist/sql-wasm.wasm "$sqljs"/wwwroot/ || exit 1

npm ci --prefix client --no-audit --no-fund || exit 1
lib=client/wwwroot/lib
fa=client/node_modules/@fortawesome/fontawesome-free
mkdir -p "$lib"/bootstrap "$lib"/fontawesome/css "$lib"/fontawesome/webfonts || exit 1
cp client/node_modules/bootstrap/dist/css/bootstrap.min.css "$lib"/bootstrap/ || exit 1
cp "$fa"/css/all.min.css "$lib"/fontawesome/css/ || exit 1
cp "$fa"/webfonts/* "$lib"/fontawesome/webfonts/ || exit 1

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
