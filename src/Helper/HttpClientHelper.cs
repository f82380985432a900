/*
 * Wraps one HttpClient so that every public request method first calls InterceptBeforeHttpAsync.
 * When enabled, that call renews the JWT if it expires within two minutes and rewrites the token,
 * langcode, CompanyId and LocationId default headers from local storage. The typed Get, Add, Post,
 * Update and Delete overloads pass a send delegate to SendRequest, which runs the interceptor,
 * checks the response in ValidateHttpResponse and reads the JSON body. CustomAdd,
 * BillingLoginAccess, GetArrayOfBytes and GetReport send directly and handle errors themselves.
 * Headers live on the shared client, and a static semaphore lets only one token check run at a
 * time.
 */
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components;
using Newtonsoft.Json;
using System.IdentityModel.Tokens.Jwt;
using System.Net;
using System.Net.Http.Json;
using System.Security.Claims;
using System.Text;
using System.Threading;
using SoldaRa.PointOfSale.ViewModels;
using SoldaRa.Shared.CustomException;
using SoldaRa.Shared.ResponseDto;
using GaldaTra.Common.Interfaces;
using JsonException = SoldaRa.Shared.CustomException.JsonException;




namespace GaldaTra.Common.Helper;
public class HttpClientHelper
{
	private readonly NavigationManager navManager;
	private readonly IToastService toastService;
	private readonly LanguageHelper languageHelper;
	private readonly IAppLocalStorageService localStorageService;
	/// <summary>
	/// One permit shared by every instance, so concurrent requests check and renew the token one at
	/// a time, and a waiting caller then reads whatever token the previous holder stored.
	/// </summary>
	private static readonly SemaphoreSlim _tokenRefreshSemaphore = new(1, 1);
	public HttpClient HttpClient { get; }
	/// <summary>
	/// When false, InterceptBeforeHttpAsync returns at once, so no token, culture, company or
	/// location header is touched; each method's tryRefresh flag does the same for a single call.
	/// </summary>
	public bool RefreshToken { get; set; } = true;

	public HttpClientHelper
		(HttpClient httpClient,
		NavigationManager navManager,
		IToastService toastService,
		LanguageHelper languageHelper,
		IAppLocalStorageService localStorageService,
		bool RefreshToken = true
		)
	{
		this.navManager = navManager;
		HttpClient = httpClient;
		this.toastService = toastService;
		this.languageHelper = languageHelper;
		this.localStorageService = localStorageService;
		this.RefreshToken = RefreshToken;

	}

	/// <summary>
	/// The lambda ignores its null request argument; the GET carries whatever default headers the
	/// interceptor last set.
	/// </summary>
	public async Task<ResultDto> Get<ResultDto>(string route, bool tryRefresh = true, bool isMultiDomainSession = false)
		=> await SendRequest<ResultDto, object>(async (req) => await HttpClient.GetAsync(route), null, tryRefresh);
	public async Task<byte[]> GetReport(string Route, bool TryRefresh = true, bool isMultiDomainSession = false)
	{
		try
		{
			await InterceptBeforeHttpAsync(TryRefresh);
			byte[] result = await HttpClient.GetByteArrayAsync(Route);
			return result;

		}
		catch (Exception ex)
		{
			Console.WriteLine(ex.Message);
			throw;
		}
	}

	/// <summary>
	/// With a null request, PostAsJsonAsync sends the JSON literal null as the body.
	/// </summary>
	public async Task<ResultDto> Add<ResultDto>(string route, bool tryRefresh = true)
		=> await SendRequest<ResultDto, object>(async (req) => await HttpClient.PostAsJsonAsync(route, req), null, tryRefresh);
	public async Task Add<RequestDto>(string route, RequestDto requestDto, bool tryRefresh = true)
		=> await SendRequest<object, RequestDto>(async req => await HttpClient.PostAsJsonAsync(route, req), requestDto, tryRefresh);
	/// <summary>
	/// The cancellation token reaches only the send; header setup and reading the body do not
	/// observe it.
	/// </summary>
	public async Task<ResultDto> Add<ResultDto, RequestDto>(string route, RequestDto requestDto, bool tryRefresh = true, CancellationToken cancellationToken = default)
		=> await SendRequest<ResultDto, RequestDto>(async req => await HttpClient.PostAsJsonAsync(route, req, cancellationToken), requestDto, tryRefresh);
	public async Task Post(string route, bool tryRefresh = true)
		=> await SendRequest<object, object>(async req => await HttpClient.PostAsJsonAsync(route, req), null, tryRefresh);



	public async Task<ResultDto> Update<ResultDto, RequestDto>(string route, RequestDto requestDto, bool tryRefresh = true, CancellationToken cancellationToken = default)
		=> await SendRequest<ResultDto, RequestDto>(async req => await HttpClient.PutAsJsonAsync(route, req, cancellationToken), requestDto, tryRefresh);
	public async Task<ResultDto> Update<ResultDto>(string route, bool tryRefresh = true)
		=> await SendRequest<ResultDto, object>(async req => await HttpClient.PutAsync(route, null), null, tryRefresh);
	public async Task Update(string route, bool tryRefresh = true)
		=> await SendRequest<object, object>(async req => await HttpClient.PutAsync(route, null), null, tryRefresh);
	public async Task Update<RequestDto>(string route, RequestDto requestDto, bool tryRefresh = true)
		=> await SendRequest<object, RequestDto>(async req => await HttpClient.PutAsJsonAsync(route, req), requestDto, tryRefresh);

	public async Task<ResultDto> Delete<ResultDto>(string route, bool tryRefresh = true)
		=> await SendRequest<ResultDto, object>(async req => await HttpClient.DeleteAsync(route), null, tryRefresh);
	public async Task Delete(string route, bool tryRefresh = true)
		=> await SendRequest<object, object>(async req => await HttpClient.DeleteAsync(route), null, tryRefresh);


	/// <summary>
	/// Posts and reads ResultDto like Add, but skips ValidateHttpResponse, so failures become
	/// exceptions instead of toasts or navigation. A failed JSON response is read as
	/// PosAuthResponseDto and raised as the custom JsonException carrying its session flags. Any
	/// other failed response is raised with its body text.
	/// </summary>
	public async Task<ResultDto?> CustomAdd<ResultDto, RequestDto>(string Route, RequestDto requestDto, bool TryRefresh = true)
	{
		try
		{
			await InterceptBeforeHttpAsync(TryRefresh);
			HttpResponseMessage response = await HttpClient.PostAsJsonAsync(Route, requestDto);
			if (!response.IsSuccessStatusCode)
			{
				// If the JSON body deserializes to null, nothing is thrown here and the failed
				// response's body is then read as ResultDto below.
				if (response.Content is not null && response.Content.Headers.ContentType?.MediaType == "application/json")
				{
					PosAuthResponseDto? res = await response.Content.ReadFromJsonAsync<PosAuthResponseDto>();
					if (res is not null)
					{
						throw new JsonException(IsSuccessfull: res.IsSuccessfull, IsSessionActive: res.IsSessionActive, Message: res.Message, CanOpenNewSession: res.CanOpenNewSession);

					}
				}
				else
				{
					throw new Exception(await response.Content!.ReadAsStringAsync() ?? "Error occurred without a specific message.");
				}
			}
			return await response.Content.ReadFromJsonAsync<ResultDto>();
		}
		catch (JsonException ex)
		{
			// Rethrows a fresh JsonException with the same four fields. The catch below does not
			// see it, because a throw from a catch block leaves the whole try statement.
			throw new JsonException(IsSuccessfull: ex.IsSuccessfull, IsSessionActive: ex.IsSessionActive, Message: ex.Message, CanOpenNewSession: ex.CanOpenNewSession);
		}

		catch (Exception ex)
		{
			// Every other error is rethrown as a plain Exception holding only the message, so the
			// original type, inner exception and stack trace are lost.
			throw new Exception(ex.Message);
		}
	}

	/// <summary>
	/// Uses the same request and error mapping as CustomAdd, but success yields the first value of
	/// the billingToken response header rather than a body.
	/// </summary>
	public async Task<string> BillingLoginAccess<RequestDto>(string Route, RequestDto requestDto, bool TryRefresh = true)
	{
		try
		{
			await InterceptBeforeHttpAsync(TryRefresh);
			HttpResponseMessage response = await HttpClient.PostAsJsonAsync(Route, requestDto);
			if (!response.IsSuccessStatusCode)
			{
				if (response.Content is not null && response.Content.Headers.ContentType?.MediaType == "application/json")
				{
					PosAuthResponseDto? res = await response.Content.ReadFromJsonAsync<PosAuthResponseDto>();
					if (res is not null)
					{
						throw new JsonException(IsSuccessfull: res.IsSuccessfull, IsSessionActive: res.IsSessionActive, Message: res.Message, CanOpenNewSession: res.CanOpenNewSession);

					}
				}
				else
				{
					throw new Exception(await response.Content!.ReadAsStringAsync() ?? "Error occurred without a specific message.");
				}
			}
			// GetValues throws when the header is absent, and the general catch rewraps that as an
			// Exception with its message.
			return response.Headers.GetValues("billingToken").FirstOrDefault()!;
		}
		catch (JsonException ex)
		{
			throw new JsonException(IsSuccessfull: ex.IsSuccessfull, IsSessionActive: ex.IsSessionActive, Message: ex.Message, CanOpenNewSession: ex.CanOpenNewSession);
		}

		catch (Exception ex)
		{
			throw new Exception(ex.Message);
		}
	}
	/// <summary>
	/// Downloads raw bytes. A failed status throws an Exception with the body text, and 204 counts
	/// as success and returns null. Every error is logged and rethrown unchanged.
	/// </summary>
	public async Task<byte[]> GetArrayOfBytes(string Route, bool TryRefresh = true)
	{
		try
		{
			await InterceptBeforeHttpAsync(TryRefresh);
			var response = await HttpClient.GetAsync(Route);
			if (!response.IsSuccessStatusCode)
			{
				var res = await response.Content.ReadAsStringAsync();
				throw new Exception(res);
			}
			if(response.StatusCode==HttpStatusCode.NoContent)
			{
				return null;
			}
            return await response.Content.ReadAsByteArrayAsync();

        }
		catch (JsonReaderException ex)
		{

			if (ex.InnerException is not null)
			{
				Console.WriteLine("Inner exception: " + ex.InnerException.Message);
				throw;
			}
			Console.WriteLine("Exception: " + ex.Message);
			throw;
		}

		catch (Exception ex)
		{
			Console.WriteLine(ex.Message);
			throw;
		}
	}
	/// <summary>
	/// Shared pipeline for the typed overloads: run the interceptor, call sendAsync with
	/// requestDto, validate, then deserialize. ValidateHttpResponse returns normally for 401, 404,
	/// 402 and unlisted failure codes, so those responses still reach the body read. A
	/// NullReferenceException from any step yields default; any other exception is logged and
	/// rethrown.
	/// </summary>
	public async Task<ResultDto?> SendRequest<ResultDto, RequestDto>(Func<RequestDto?, Task<HttpResponseMessage>> sendAsync, RequestDto? requestDto, bool TryRefresh)
	{
		try
		{
			await InterceptBeforeHttpAsync(TryRefresh);
			var response = await sendAsync(requestDto);
			await ValidateHttpResponse(response);
			// 204 has no body, so default is returned without parsing; for a reference ResultDto
			// that is null.
			if (response.StatusCode == HttpStatusCode.NoContent)
			{
				return default;
			}

			ResultDto? responseBody = await response.Content.ReadFromJsonAsync<ResultDto>();
			// A body that is the JSON literal null lands here, and the HttpRequestException is
			// logged and rethrown by the general catch.
			ResultDto result = responseBody != null ?
				   responseBody :
				   throw new HttpRequestException("Warning: The response content is null or couldn't be parsed.");
			return result;
		}
		catch (NullReferenceException)
		{
			return default;
		}
		catch (Exception ex)
		{
			Console.WriteLine(ex.Message);
			throw;
		}
	}
	private void ProcessError(bool isArabic = false)
	{
	}
	/// <summary>
	/// DebuggerHidden keeps the debugger from stopping inside this method. For failed statuses, 403
	/// throws ApplicationException, and 400 shows a warning toast and throws HttpRequestException,
	/// both carrying the body text. 500 throws HttpRequestException. 401 and 404 navigate to /Login
	/// or /404 and return without throwing, and 402 and unlisted codes return normally. Successful
	/// responses pass through.
	/// </summary>
	[System.Diagnostics.DebuggerHidden]
	private async Task ValidateHttpResponse(HttpResponseMessage e)
	{
		try
		{
			HttpStatusCode StatusCode = e.StatusCode;
			if (!e.IsSuccessStatusCode)
			{
				string errorContent = await e.Content.ReadAsStringAsync();
				switch (StatusCode)
				{
					case HttpStatusCode.Forbidden:
						throw new ApplicationException(errorContent);

					case HttpStatusCode.NoContent:
						throw new NullReferenceException();

					case HttpStatusCode.PaymentRequired:
						break;

					case HttpStatusCode.BadRequest:


						toastService.ShowWarning(errorContent);
						throw new HttpRequestException(errorContent);

					case HttpStatusCode.Unauthorized:
						// Navigation does not stop the caller, which carries on with this
						// response.
						navManager.NavigateTo("/Login", false);
						errorContent = "User is not authorized";
						return;

					case HttpStatusCode.NotFound:
						navManager.NavigateTo("/404", false);
						errorContent = "The requested resorce was not found.";
						return;

					case HttpStatusCode.InternalServerError:
						ProcessError(languageHelper.IsRTL);
						throw new HttpRequestException(errorContent);
				}
				return;
			}

			if (e.IsSuccessStatusCode && StatusCode == HttpStatusCode.NoContent)
			{
				return;
			}
		}
		catch (Exception ex)
		{
			Console.WriteLine(ex.Message); throw;
		}
	}
	/// <summary>
	/// The token is checked and renewed before the other headers are set. Any failure is logged and
	/// rethrown, so the request itself is not sent.
	/// </summary>
	public async Task InterceptBeforeHttpAsync(bool run)
	{


		if (!run || !RefreshToken)
		{
			return;
		}
		try
		{
			await TryRefreshToken();

			var SelectedCompany = await localStorageService.GetItemAsync<byte?>("CompanyId");
			var SelectedLocation = await localStorageService.GetItemAsync<short?>("LocationId");
			// Culture falls back to "en" when nothing is stored, and langcode is replaced only
			// when it differs, ignoring case.
			var CurrentCulture = await localStorageService.GetItemAsync<string>("BlazorCulture") ?? "en";
			if (!HttpClient.DefaultRequestHeaders.Contains("langcode"))
			{
				HttpClient.DefaultRequestHeaders.Add("langcode", CurrentCulture);
			}
			else if (!string.Equals(HttpClient.DefaultRequestHeaders.GetValues("langcode").FirstOrDefault(), CurrentCulture, StringComparison.OrdinalIgnoreCase))
			{
				HttpClient.DefaultRequestHeaders.Remove("langcode");
				HttpClient.DefaultRequestHeaders.Add("langcode", CurrentCulture);
			}

			// CompanyId is set again from storage on each call, so company changes in storage
			// update it, like LocationId below.
			if (!string.IsNullOrEmpty(SelectedCompany.ToString()))
			{
				// SelectedCompany is a nullable byte whose ToString gives "" when it has no value.
				// With no stored company this block is skipped and any earlier CompanyId header
				// stays; a stored 3 becomes the header "3".
				HttpClient.DefaultRequestHeaders.Remove("CompanyId");
				HttpClient.DefaultRequestHeaders.Add("CompanyId", SelectedCompany.ToString());
			}

			if (!string.IsNullOrEmpty(SelectedLocation.ToString()))
			{
				if (HttpClient.DefaultRequestHeaders.Contains("LocationId"))
				{
					// The header is replaced only when its first value differs, and
					// FirstOrDefault("") makes a valueless header compare as "". A missing stored
					// location leaves the header as it was.
					if (HttpClient.DefaultRequestHeaders.TryGetValues("LocationId", out var existingValues)
					   && existingValues.FirstOrDefault("") != SelectedLocation.ToString())
					{
						HttpClient.DefaultRequestHeaders.Remove("LocationId");
						HttpClient.DefaultRequestHeaders.Add("LocationId", SelectedLocation.ToString());
					}
				}
				else
				{
					HttpClient.DefaultRequestHeaders.Add("LocationId", SelectedLocation.ToString());
				}

			}

		}
		catch (Exception ex)
		{
			Console.WriteLine(ex.Message); throw;
		}
	}
	/// <summary>
	/// Runs under the static semaphore, which is released in finally so a failure cannot block
	/// every later request. The stored token goes into the token header before its exp claim is
	/// read. With no stored token, the empty string has no payload segment, so parsing throws and
	/// the error propagates.
	/// </summary>
	private async Task TryRefreshToken()
	{
		await _tokenRefreshSemaphore.WaitAsync();
		try
		{
			var TokenJ = await localStorageService.GetItemAsync<string>("token");
			var token = TokenJ is not null ? TokenJ : string.Empty;
			var RefreshTokenYJ = await localStorageService.GetItemAsync<string>("refreshToken");

			var refreshToken = RefreshTokenYJ is not null ? RefreshTokenYJ : string.Empty;

			if (HttpClient.DefaultRequestHeaders.Contains("token"))
			{
				HttpClient.DefaultRequestHeaders.Remove("token");
			}
			HttpClient.DefaultRequestHeaders.Add("token", token);
			var tokenExpirationDate = DateTimeOffset.FromUnixTimeSeconds(
				   Convert.ToInt64(JwtParser.ParseClaimsFromJwt(token)
				   .First(c => c.Type.Equals("exp")).Value));
			// Example: an exp 90 seconds ahead gives 1.5 minutes, which is at most 2, so Refresh
			// runs. An already expired token gives a negative span and also refreshes.
			var timeUntilExpiration = tokenExpirationDate - DateTime.UtcNow;
			if (timeUntilExpiration.TotalMinutes <= 2)
			{
				await Refresh(token!, refreshToken!);
			}
		}
		catch (Exception ex)
		{
			Console.WriteLine(ex.Message);
			throw;
		}
		finally
		{
			_tokenRefreshSemaphore.Release();
		}
	}
	/// <summary>
	/// Sends the current pair to api/Auth/Refresh through the same client, so the old token header
	/// goes along. The new pair is taken from the token and refreshToken response headers, not the
	/// body. GetValues throws if either header is missing, and both values must be non-empty to be
	/// stored and set as the header; otherwise it throws.
	/// </summary>
	private async Task<string> Refresh(string token, string refreshToken)
	{
		try
		{
			var dta = new RefreshTokenRequestDto { RefreshToken = refreshToken, Token = token };
			var refreshRequest = new StringContent(JsonConvert.SerializeObject(dta), System.Text.Encoding.UTF8, "application/json");
			var response = await HttpClient.PostAsync("api/Auth/Refresh", refreshRequest);



			if (!response.IsSuccessStatusCode)
			{
				var error = await response.Content.ReadAsStringAsync();
				throw new Exception($"Http status code: {response.StatusCode} message: {error}");
			}
			var result = await response.Content.ReadFromJsonAsync<AuthResponseDto>();
			token = response.Headers.GetValues("token").FirstOrDefault() ?? string.Empty;
			refreshToken = response.Headers.GetValues("refreshToken").FirstOrDefault() ?? string.Empty;


			if (!string.IsNullOrEmpty(token) && !string.IsNullOrEmpty(refreshToken))
			{
				await localStorageService.SetItemAsync("token", token);
				await localStorageService.SetItemAsync("refreshToken", refreshToken);
				HttpClient.DefaultRequestHeaders.Remove("token");
				HttpClient.DefaultRequestHeaders.Add("token", token);
			}
			else
			{
				throw new Exception("Http status code: 500, Message: Invalid Refresh Request");
			}
			return token;
		}
		catch (Exception ex)
		{
			Console.WriteLine(ex.Message);
			throw;
		}
	}


}



/// <summary>
/// Reads JWT claims by base64url-decoding the second dot-separated segment, parsing it as a JSON
/// object and turning each value into a claim through ToString.
/// </summary>
public static class JwtParser
{
	public static IEnumerable<Claim> ParseClaimsFromJwt(string jwt)
	{
		var claims = System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, object>>(
			   ParseBase64WithoutPadding(jwt.Split('.')[1]));

		// Values deserialize as JsonElement, whose ToString gives the raw text of a number, so exp
		// yields digits that Convert.ToInt64 accepts.
		return claims!.Select(kvp => new Claim(kvp.Key, kvp.Value.ToString()!));
	}

	private static byte[] ParseBase64WithoutPadding(string base64)
	{
		// JWT parts are base64url with the padding removed. A length of 2 mod 4 needs "==", and 3
		// mod 4 needs "=". The characters '-' and '_' are mapped to '+' and '/'.
		base64 = base64.Replace('-', '+').Replace('_', '/');
		// Example: a 6-character segment has remainder 2 and gets "==" to reach 8. Remainder 1 is
		// left as is, and FromBase64String throws FormatException.
		switch (base64.Length % 4)
		{
			case 2: base64 += "=="; break;
			case 3: base64 += "="; break;
		}
		return Convert.FromBase64String(base64);
	}

}
