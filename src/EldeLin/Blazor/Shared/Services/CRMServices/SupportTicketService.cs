/*
 * Client for the support ticket endpoints. Apart from CheckTicketStatus, each method makes a
 * single request through HttpClientHelper. Every call passes true as the helper's second argument.
 * Writes go through the helper's Update method with the named route and return the object the
 * server sends back. CheckTicketStatus sends no request: it turns a ticket's AgentId and timeline
 * into a status label and an inline CSS color. The try/catch blocks rethrow with a bare throw, so
 * callers see the original exception and stack trace.
 */
using System.Net.Http.Json;
using SoldaRa.PointOfSale.ViewModels;
using GaldaTra.Common.Helper;
using GaldaTra.Common.ViewModels.Masters;
using GaldaTra.Common.ViewModels.SeenCRM;

namespace EldeLin.Blazor.Shared.Services.CRMServices
{
    public class SupportTicketService
    {
        /// <summary>
        /// The one helper every request in this class goes through.
        /// </summary>
        private readonly HttpClientHelper httpClientHelper;

        public SupportTicketService(HttpClientHelper httpClientHelper)
        {
            this.httpClientHelper = httpClientHelper;
        }
        public async Task<List<SupportTicketView>> GetSupportTickets()
        {
            return await httpClientHelper.Get<List<SupportTicketView>>($"api/SupportTickets/GetAllUserTickets", true);
        }
        public async Task<SupportTicketView> GetSupportTicket(int TicketId)
        {
            // The ticket id forms the last path segment, e.g. 42 gives
            // api/SupportTickets/GetTicketById/42.
            return await httpClientHelper.Get<SupportTicketView>($"api/SupportTickets/GetTicketById/{TicketId}", true);
        }
        public async Task<UserDto> GetUserById(int UserId)
        {
            return await httpClientHelper.Get<UserDto>($"api/SupportTickets/GetUserById/{UserId}", true);
        }
        public async Task<List<SupportTicketCategoryStatusView>> GetCategoryStatuses()
        {
            try
            {
                var result = await httpClientHelper.Get<List<SupportTicketCategoryStatusView>>("api/SupportTickets/GetCategoryStatus", true);
                return result;
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        public async Task<List<SupportTicketPriorityStatusView>> GetPriorityStatus()
        {
            return await httpClientHelper.Get<List<SupportTicketPriorityStatusView>>("api/SupportTickets/GetPriorityStatus", true);
        }
        public async Task<List<SupportTicketTypeView>> GetSupportTicketTypes()
        {
            return await httpClientHelper.Get<List<SupportTicketTypeView>>("api/SupportTickets/GetSupportTicketType", true);
        }
        public async Task<List<TimeLineStatusView>> GetTimelineStatuses()
        {
            return await httpClientHelper.Get<List<TimeLineStatusView>>("api/SupportTickets/GetTimelineStatuses", true);
        }
        public async Task<SupportTicketView> AddSupportTicket(SupportTicketView Ticket)
        {
            try
            {
                // Sends the whole ticket and returns the ticket as the server stores it.
                var result = await httpClientHelper.Update<SupportTicketView, SupportTicketView>("api/SupportTickets/AddSupportTicket", Ticket, true);
                return result;
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        public async Task<CrmDashBoardCountView> GetCardsData()
        {
            return await httpClientHelper.Get<CrmDashBoardCountView>("api/SupportTickets/CardsData", true);
        }
        /// <summary>
        /// Rules are checked in order: NEW, then the last timeline entry 7 for CLOSED or 5 for
        /// TRANSFERRED, then IN PROCESS. An empty TimeLine matches neither CLOSED nor
        /// TRANSFERRED. Example: AgentId 0 and timeline statuses {1} gives
        /// NEW. AgentId 3 with the last status 7 gives CLOSED.
        /// </summary>
        public TicketStatusView CheckTicketStatus(SupportTicketView Record)
        {
            // Check if AgentId is 0 and no TimelineStatusId is between 2 and 5
            if (Record.AgentId == 0 && !Record.TimeLine.Any(x => x.TimelineStatusId >= 2 && x.TimelineStatusId <= 5))
            {
                // Runs first, so it wins over CLOSED. Example: AgentId 0 with timeline statuses
                // {1, 7} has nothing in 2–5 and gives NEW, not CLOSED.
                return new TicketStatusView { Status = "NEW", Color = "color: #00b700;" };
            }
            // Check if the last element in TimeLine has TimelineStatusId of 7
            else if (Record.TimeLine.LastOrDefault()?.TimelineStatusId == 7)
            {
                // Only the last timeline entry counts. Example: statuses {7, 2} end with 2, so
                // this is skipped.
                return new TicketStatusView { Status = "CLOSED", Color = "color: #0000FF;" };
            }
            if (Record.TimeLine.LastOrDefault()?.TimelineStatusId == 5)
            {
                // A timeline ending in 5 always fails the NEW check, since 5 is inside 2–5, so it
                // reaches this point whatever the AgentId.
                return new TicketStatusView { Status = "TRANSFERRED", Color = "color: #008080;" };
            }
            // Check if AgentId is not 0 or any TimelineStatusId is between 2 and 5
            else if (Record.AgentId != 0 || Record.TimeLine.Any(x => x.TimelineStatusId >= 2 && x.TimelineStatusId <= 5))
            {
                // Example: AgentId 3 with statuses {1, 2} is neither NEW nor ends in 5 or 7, and
                // gives IN PROCESS in orange.
                return new TicketStatusView { Status = "IN PROCESS", Color = "color: #FFA500;" };
            }
            // Default case, if none of the conditions are met
            return new TicketStatusView { Status = "IN PROCESS", Color = "color: #00b700;" };
        }
        public async Task<SupportTicketView?> AddSupportTicketTimeline(SupportTicketTimelineView Timeline)
        {
            try
            {
                // Returns the whole ticket after adding the entry, unlike
                // AddSupportTicketTimelineV2, which posts to another route and returns only the
                // timeline entry.
                var result = await httpClientHelper.Update<SupportTicketView, SupportTicketTimelineView>("api/SupportTickets/AddTicketTimeline", Timeline, true);
                return result;
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        public async Task<SupportTicketTimelineView> AddSupportTicketTimelineV2(SupportTicketTimelineView Timeline)
        {
            try
            {
                var result = await httpClientHelper.Update<SupportTicketTimelineView, SupportTicketTimelineView>("api/SupportTickets/AddSupportTicketTimeline", Timeline, true);
                return result;
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        public async Task<SupportAgentRatingView> AddAgentRating(SupportAgentRatingView Rating)
        {
            try
            {
                // Goes to the Agent controller rather than the SupportTickets routes.
                var result = await httpClientHelper.Update<SupportAgentRatingView, SupportAgentRatingView>("api/Agent/AddAgentRating", Rating, true);
                return result;
            }
            catch (Exception ex)
            {
                throw;
            }
        }
    }
}
