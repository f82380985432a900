/*
 * Checks that a started LoggerJob posts logged errors to the server. Each test signs a TestHost
 * in, starts the job and logs one error, then polls the requests the host recorded until one
 * reaches /api/Logs.
 */
using System.Net.Http.Json;
using System.Text.Json;
using GaldaTra.Common.LogViewModels;
using GaldaTra.Common.Logging;
using Microsoft.Extensions.Logging;

namespace GaldaTra.Common.Tests;

public class LoggerJobTests
{
    [Fact]
    public async Task The_started_job_posts_each_logged_error_to_the_server()
    {
        await using var host = new TestHost();
        await host.SignIn();
        // Sign-in and Start both finish before anything is logged, so the error is logged while
        // the job is running.
        await host.Get<LoggerJob>().Start();

        // The state is a LogMessage and the formatter serializes it to JSON, so the logged text is
        // that message's JSON form rather than plain text.
        host.Get<ILoggerProvider>().CreateLogger("Error").Log(LogLevel.Error, default, new LogMessage { ExceptionMessage = "boom" }, null, (log, _) => JsonSerializer.Serialize(log));

        // Log returns without waiting for the post. The loop checks up to 50 times, 100 ms apart
        // (about five seconds), and stops at the first recorded request to /api/Logs. If none
        // arrives, the assert below fails.
        for (var i = 0; i < 50 && !host.Sent.Any(r => r.RequestUri!.AbsolutePath == "/api/Logs"); i++)
        {
            await Task.Delay(100);
        }
        Assert.Contains(host.Sent, r => r.RequestUri!.AbsolutePath == "/api/Logs");
    }

    [Fact]
    public async Task The_started_job_posts_an_error_logged_as_plain_text_with_its_text()
    {
        await using var host = new TestHost();
        await host.SignIn();
        await host.Get<LoggerJob>().Start();

        host.Get<ILogger<LoggerJobTests>>().LogError("Unhandled exception rendering component");

        for (var i = 0; i < 50 && !host.Sent.Any(r => r.RequestUri!.AbsolutePath == "/api/Logs"); i++)
        {
            await Task.Delay(100);
        }
        // Single also fails if the one logged error was posted more than once.
        var log = await host.Sent.Single(r => r.RequestUri!.AbsolutePath == "/api/Logs").Content!.ReadFromJsonAsync<LogMessage>();
        Assert.Equal("Unhandled exception rendering component", log!.ExceptionMessage);
    }
}
