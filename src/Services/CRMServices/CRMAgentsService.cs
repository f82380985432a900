/*
 * Wraps the CRM agent and support-ticket endpoints of the remote API for the client. Each method
 * hands a fixed relative route to HttpClientHelper and returns the response as the method's return
 * type, passing the same trailing true flag every time. Reads go through Get, and both adds and
 * the agent update go through Update. No state is kept between calls, so the methods can be called
 * in any order.
 */
using System.Text.Json.Serialization;
using GaldaTra.Common.Helper;
using GaldaTra.Common.ViewModels.SeenCRM;

namespace GaldaTra.Common.Services.CRMServices
{
    public class CRMAgentsService(HttpClientHelper httpClientHelper)
    {

        public async Task<List<CrmAgentSessionView>> GetAgentSessions()
        {
            return await httpClientHelper.Get<List<CrmAgentSessionView>>("api/Agent/GetAgentSessions", true);
        }
        public async Task<List<LevelRoleLookUpView>> GetLevelRoleLookUp()
        {
            return await httpClientHelper.Get<List<LevelRoleLookUpView>>("api/SupportTickets/GetLevelRoleLookUp", true);
        }
        public async Task<List<LevelLookUpView>> GetLevelLookUp()
        {
            return await httpClientHelper.Get<List<LevelLookUpView>>("api/SupportTickets/GetLevelLookUp", true);
        }
        /// <summary>
        /// Creating a ticket goes through the helper's Update call, not Add, and the ticket the
        /// server sends back is returned. The catch rethrows, so any failure reaches the caller
        /// unchanged.
        /// </summary>
        public async Task<SupportTicketView> AddSupportTicket(SupportTicketView Ticket)
        {
            try
            {
                return await httpClientHelper.Update<SupportTicketView, SupportTicketView>("api/SupportTickets/AddSupportTicket", Ticket, true);
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Same route-and-Update pattern as AddSupportTicket, returning the agent record the server
        /// responds with.
        /// </summary>
        public async Task<SupportAgentView> AddSupportAgent(SupportAgentView AgentInfo)
        {
            try
            {
                return await httpClientHelper.Update<SupportAgentView, SupportAgentView>("api/Agent/AddSupportAgent", AgentInfo, true);
            }
            catch (Exception)
            {
                throw;
            }
        }
        public async Task<SupportAgentView> UpdateSupportAgent(SupportAgentView AgentInfo)
        {
            return await httpClientHelper.Update<SupportAgentView, SupportAgentView>("api/Agent/UpdateSupportAgent", AgentInfo, true);
        }
        /// <summary>
        /// The user id travels in the route path, not in a body, and the boolean is taken as is
        /// from the server's reply.
        /// </summary>
        public async Task<bool> CheckForAgentDuplication(int UserId)
        {
            return await httpClientHelper.Get<bool>($"api/SupportTickets/CheckForAgentDuplication/{UserId}", true);
        }
        public async Task<SupportAgentView> GetSupportAgentInfo()
        {
            return await httpClientHelper.Get<SupportAgentView>("api/SupportTickets/GetSupportAgentByUserId", true);
        }
        /// <summary>
        /// All dashboard counts arrive in one CrmDashBoardCountView object from a single request.
        /// </summary>
        public async Task<CrmDashBoardCountView> GetCardsData()
        {
            return await httpClientHelper.Get<CrmDashBoardCountView>("api/Agent/CardsData", true);
        }
    }
}
