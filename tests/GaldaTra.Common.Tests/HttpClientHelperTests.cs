/*
 * Drives HttpClientHelper against the in-process stub API through TestHost, faking localStorage
 * with Store and reading each request back from host.Sent. The tests pin down which stored values
 * become headers, and that storage is read again for every request. They also cover how a
 * base64url token payload is parsed and when it is refreshed, and what 400, 401, 404 and 204
 * answers turn into: a toast, navigation, an exception or a null result.
 */
using System.Text;
using Blazored.Toast.Services;
using GaldaTra.Common.Helper;
using Microsoft.AspNetCore.Components;
using SoldaRa.PointOfSale.ViewModels;

namespace GaldaTra.Common.Tests;

public class HttpClientHelperTests
{
    /// <summary>
    /// Single throws when the header is missing or repeated, so each use also asserts that the
    /// header went out exactly once.
    /// </summary>
    private static string Header(HttpRequestMessage request, string name) => request.Headers.GetValues(name).Single();

    [Fact]
    public async Task Sends_the_token_company_location_and_language_headers()
    {
        await using var host = new TestHost();
        var token = await host.SignIn();
        host.Store("CompanyId", "1");
        host.Store("LocationId", "2");
        // The culture is stored JSON-encoded, quotes included, while the langcode assertion
        // expects the bare ar, so the helper has to decode the stored value.
        host.Store("BlazorCulture", "\"ar\"");

        var user = await host.Get<HttpClientHelper>().Get<UserDto>("api/User/UserDetails");

        // Sent also holds SignIn's login post, so Last picks the UserDetails request made just
        // before.
        var sent = host.Sent.Last();
        Assert.Equal(1, user.Id);
        Assert.Equal(token, Header(sent, "token"));
        Assert.Equal("1", Header(sent, "CompanyId"));
        Assert.Equal("2", Header(sent, "LocationId"));
        Assert.Equal("ar", Header(sent, "langcode"));
    }

    [Fact]
    public async Task A_company_switched_in_storage_goes_out_with_the_next_request()
    {
        await using var host = new TestHost();
        await host.SignIn();
        var helper = host.Get<HttpClientHelper>();
        host.Store("CompanyId", "1");
        await helper.Get<UserDto>("api/User/UserDetails");

        // The new value only goes out if the helper reads storage on each request rather than
        // once.
        host.Store("CompanyId", "2");
        await helper.Get<UserDto>("api/User/UserDetails");

        Assert.Equal("2", Header(host.Sent.Last(), "CompanyId"));
    }

    [Fact]
    public async Task A_token_whose_payload_has_base64url_characters_is_read()
    {
        await using var host = new TestHost();
        // "~~~" encodes to base64's '+', which base64url writes as '-'.
        var json = $"{{\"note\":\"~~~\",\"id\":\"1\",\"exp\":{DateTimeOffset.UtcNow.AddHours(1).ToUnixTimeSeconds()}}}";
        // The payload is base64 with its padding trimmed and + and / swapped for - and _, followed
        // by an empty signature after the last dot; getting Id 1 back shows the helper decoded the
        // base64url form.
        host.Store("token", $"e30.{Convert.ToBase64String(Encoding.UTF8.GetBytes(json)).TrimEnd('=').Replace('+', '-').Replace('/', '_')}.");

        var user = await host.Get<HttpClientHelper>().Get<UserDto>("api/User/UserDetails");

        Assert.Equal(1, user.Id);
    }

    [Theory]
    [InlineData(1, true)]
    [InlineData(30, false)]
    public async Task Refreshes_the_token_when_two_minutes_or_less_remain(int tokenMinutes, bool refreshes)
    {
        // tokenMinutes becomes the stub server's TokenMinutes setting, so SignIn gets a token
        // lasting 1 or 30 minutes, and only the 1-minute one falls inside the two-minute window.
        await using var host = new TestHost(tokenMinutes);
        await host.SignIn();

        await host.Get<HttpClientHelper>().Get<UserDto>("api/User/UserDetails");

        Assert.Equal(refreshes, host.Sent.Any(r => r.RequestUri!.AbsolutePath == "/api/Auth/Refresh"));
        // A refresh has to both call the refresh route and write the new token back to
        // localStorage under the key token.
        Assert.Equal(refreshes, host.Context.JSInterop.Invocations["localStorage.setItem"].Any(i => (string)i.Arguments[0]! == "token"));
    }

    [Fact]
    public async Task A_400_shows_its_message_and_throws()
    {
        await using var host = new TestHost();
        await host.SignIn();
        var shown = new List<string>();
        host.Get<IToastService>().OnShow += (level, _, _) => shown.Add(level.ToString());

        await Assert.ThrowsAsync<HttpRequestException>(() => host.Get<HttpClientHelper>().Add<object, object>("api/Auth/Login", new { Email = "admin", Password = "wrong" }));

        // Exactly one toast is shown, at Warning level.
        Assert.Equal(["Warning"], shown);
    }

    [Fact]
    public async Task A_401_goes_to_the_login_page_and_a_404_to_the_not_found_page()
    {
        await using var host = new TestHost();
        // A token the server reads but that names no user: the user routes answer 401.
        var payload = Convert.ToBase64String(Encoding.UTF8.GetBytes($"{{\"exp\":{DateTimeOffset.UtcNow.AddHours(1).ToUnixTimeSeconds()}}}")).TrimEnd('=');
        host.Store("token", $"e30.{payload}.");
        var helper = host.Get<HttpClientHelper>();
        var navigation = host.Get<NavigationManager>();

        await Assert.ThrowsAnyAsync<Exception>(() => helper.Get<UserDto>("api/User/UserDetails"));
        Assert.EndsWith("/Login", navigation.Uri);

        await Assert.ThrowsAnyAsync<Exception>(() => helper.Get<UserDto>("api/NoSuchRoute"));
        Assert.EndsWith("/404", navigation.Uri);
    }

    [Fact]
    public async Task A_204_gives_no_result()
    {
        await using var host = new TestHost();
        await host.SignIn();
        // Under this location the dashboard route answers 204, and the helper gives null for it.
        host.Store("LocationId", "99");

        Assert.Null(await host.Get<HttpClientHelper>().Get<object>("api/SMBDashboard/DataCards"));
    }
}
