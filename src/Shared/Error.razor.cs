/*
 * Reports a caught exception. ProcessError first shows a toast, then builds a LogMessage from the
 * current user's claims. In development it writes the message to the console; otherwise it sends
 * the record to ILogger as JSON. OnInitialized resolves the host environment once, and if that
 * service is missing both checks take the non-development path. The user comes from a cascading
 * Task<AuthenticationState>, which an ancestor must supply.
 */
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using System.Text.Json;
using System.Text.Json.Serialization;
using GaldaTra.Common.Helper;
using GaldaTra.Common.LogViewModels;

namespace GaldaTra.Common.Shared
{
    public partial class Error:ComponentBase
    {
        [Parameter] public RenderFragment? ChildContent { get; set; }

        [Inject] IServiceProvider _serviceProvider { get; set; }
        [Inject] LanguageHelper languageHelper { get; set; }
        [Inject] IToastService _toastService { get; set; }
        [Inject] ILogger<Error> _logger { get; set; }

        [CascadingParameter]
        public Task<AuthenticationState> AuthenticationState { get; set; }
        IWebAssemblyHostEnvironment _hostingEnvironment;

        protected override void OnInitialized()
        {
            _hostingEnvironment = _serviceProvider.GetService(typeof(IWebAssemblyHostEnvironment)) as IWebAssemblyHostEnvironment;
        }

        #region Process Error [OnError, OnResponseError]
        public async Task ProcessError(Exception ex, string? customMessage = null)
        {
            bool isRTL = languageHelper.IsRTL;
            string exMessage = ex.Message;
            string CustomErrorMessague = isRTL ? "حدث خطأ ما.. الرجاء ابلاغ الشركة المطورة" : "Oops, something has gone wrong. Please contact system admin";
            // Only null keeps the default; any supplied message replaces it, even an empty string.
            CustomErrorMessague = customMessage != null ? customMessage : CustomErrorMessague;
            if (_hostingEnvironment is not null && _hostingEnvironment.IsDevelopment())
            {
                _toastService.ShowError(exMessage);
            }
            else
            {
                _toastService.ShowError(CustomErrorMessague);
            }

            // Awaited after the toast, so the user sees the message before claim lookup or logging
            // runs.
            var authState = await AuthenticationState;
            var userId = Convert.ToInt64(authState.User.FindFirst(ClaimTypes.NameIdentifier)?.Value);
            var User = authState.User;
            // Prefers the immediate inner exception's message. For example, an
            // HttpRequestException wrapping a SocketException logs the socket error's text. Deeper
            // nesting is not followed.
            string innerException = ex.InnerException?.Message ?? ex.Message;
            LogMessage log = new()
            {
                LogLevel = LogLevel.Error.ToString(),
                UserId = Convert.ToInt32(User.Claims.FirstOrDefault(C => C.Type == "id")?.Value),
                ExceptionMessage= innerException,
                StackTrace = ex?.StackTrace ?? string.Empty,
                Source="Lite",
                CreatedDate= DateTime.Now.ToString()
            };
            if (_hostingEnvironment is not null && _hostingEnvironment.IsDevelopment())
            {
              Console.WriteLine(innerException);
            }
            else
            {
                // Passes the LogMessage itself as state, with a default EventId and no exception
                // object; the formatter lambda turns it into JSON text.
                _logger.Log(LogLevel.Error, default, log, null, (logMessage, _) => JsonSerializer.Serialize(logMessage));
            }
        }

        #endregion
    }
}
