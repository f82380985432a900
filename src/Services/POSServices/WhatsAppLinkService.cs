/*
 * Client for WhatsApp session endpoints. It reads and updates the company session policy, checks
 * for an existing session, creates a session, fetches its QR image and terminates it. All calls
 * are forwarded to the HttpClientHelper, and creating and terminating are issued through Get. Most
 * return types are nullable, so callers must check the result for null.
 */
using System;
using System.Threading.Tasks;
using GaldaTra.Common.Helper;
using GaldaTra.Common.ViewModels.POS;

namespace GaldaTra.Common.Services.POSServices
{
    public class WhatsAppLinkService
    {
        private readonly HttpClientHelper httpClientHelper;
        public WhatsAppLinkService(HttpClientHelper httpClientHelper)
        {
            this.httpClientHelper = httpClientHelper;
        }
        #region WhatsApp

        public async Task<WhatsAppSessionPolicyView?> GetCompanyPolicy()
        {
            return await httpClientHelper.Get<WhatsAppSessionPolicyView>($"api/WhatsAppSession/Policy", true);
        }
        public async Task<WhatsAppSessionQrApiResponseView?> GetWhatsAppQRImage(string SessionId)
        {
            // The session id is appended as the final path segment of the QrImage route.
            return await httpClientHelper.Get<WhatsAppSessionQrApiResponseView>($"api/WhatsAppSession/QrImage/" + SessionId, true);
        }
        public async Task<WhatsAppSessionPolicyView> UpdateCompanyPolicy(byte Id, WhatsAppSessionPolicyView CompanyPolicy)
        {
            // The byte id goes in the route, and the full policy view goes in the body.
            return await httpClientHelper.Update<WhatsAppSessionPolicyView, WhatsAppSessionPolicyView>($"api/WhatsAppSession/UpdatePolicy/{Id}", CompanyPolicy, true);
        }
        public async Task<WhatsAppConnectionStatusResponseView?> checkIfExistingSessionExsists()
        {
            return await httpClientHelper.Get<WhatsAppConnectionStatusResponseView>($"api/WhatsAppSession/checkExistingSession", true);
        }
        public async Task<WhatsAppSessionQrApiResponseView?> CreateNewSession()
        {
            return await httpClientHelper.Get<WhatsAppSessionQrApiResponseView>($"api/WhatsAppSession/CreateSession", true);
        }

        public async Task<WhatsAppSessionApiResponseView?> TerminateSession(string SessionIdentifier)
        {
            // The identifier is concatenated into the query string. A null identifier concatenates
            // as an empty string, which leaves "SessionIdentifier=" with no value.
            return await httpClientHelper.Get<WhatsAppSessionApiResponseView>($"api/WhatsAppSession/TerminateSession?SessionIdentifier=" + SessionIdentifier, true);
        }
        #endregion
    }
}
