/*
 * Runs a Blazor page that shows one support ticket's timeline and lets the viewer comment, attach
 * files, forward, close, reassign, change priority and rate the agent. OnInitializedAsync loads
 * the agent, the ticket and the lookup lists. If the ticket is missing, or a CRM viewer has no
 * agent record, it redirects to the ticket list; otherwise it builds the display timeline with
 * CheckTicketTimeline and derives the page flags in IntializeTicketStatuses. Each change posts a
 * new timeline entry through SupportTicketService, and RefreshTicket or AddNewTimelineRecord then
 * reloads the ticket and recomputes the same flags. Comments and forwards use two steps: the entry
 * is saved first, then UrlSave is pointed at the new comment so uploads attach to it.
 */
using Blazored.Toast.Services;
using EldeLin.Blazor.Shared.Services.CRMServices;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using GaldaTra.Common.Components.Input;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.AuthproviderServices;
using GaldaTra.Common.Services.CRMServices;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.ViewModels.SeenCRM;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using System;

namespace GaldaTra.Common.Pages.HelpandSupport
{

    [Authorize]
    public partial class SupportTicketConversation : ComponentBase
    {
        /// <summary>
        /// Ticket id used for every GetSupportTicket call on this page, both on load and on
        /// refresh.
        /// </summary>
        [Parameter] public int RefernceNumberId { get; set; }

        /// <summary>
        /// Joined with RefernceNumberId by ReferenceNumber; for example "ST" and 42 give "ST/42".
        /// </summary>
        [Parameter]
        public string RefernceNumberString { get; set; } = string.Empty;
        [Inject] public NavigationManager NavigationManager { get; set; }
        [Inject] public SharedAuthService authService { get; set; }
        [Inject] public CRMAgentsService CrmAgentService { get; set; }
        [Inject] public DictionaryService dictionaryService { get; set; }
        [Inject] public IToastService toastService { get; set; }
        [Inject] public LanguageHelper _languageHelper { get; set; }
        [Inject] public SupportTicketService supportTicketService { get; set; }
        [CascadingParameter(Name = "ApiAddress")]
        public string ApiAddress { get; set; }
        /// <summary>
        /// "CRM" makes the viewer act as an agent: it turns on EnableAgentOperation and requires an
        /// agent record on load. Any other value is treated as the support side and redirects to
        /// the "Supt" list.
        /// </summary>
        [Parameter]
        public string Module { get; set; } = "CRM";

        [CascadingParameter]
        protected Task<AuthenticationState> AuthStat { get; set; } = Task.FromResult<AuthenticationState>(null);
        /// <summary>
        /// Replaced in OnInitializedAsync with the authenticated user; its "id" claim is compared
        /// with assignment records to set IsSameAgent.
        /// </summary>
        public ClaimsPrincipal User { get; set; } = new ClaimsPrincipal();

        public SupportTicketView SupportTicketInfo { get; set; } = new SupportTicketView();
        public List<SupportTicketTypeView> TypeStatuses { get; set; } = new List<SupportTicketTypeView>();
        public List<SupportTicketCategoryStatusView> CategoryStatuses { get; set; } = new List<SupportTicketCategoryStatusView>();
        public List<SupportTicketPriorityStatusView> PriorityStatuses { get; set; } = new List<SupportTicketPriorityStatusView>();
        public List<SupportTicketTimelineV2> supportTicketTimelineOrdered { get; set; } = new List<SupportTicketTimelineV2>();
        public TicketStatusView TicketStatus { get; set; } = new TicketStatusView();
        public Dictionary<string, string>? langDictionary { get; set; }
        public SupportTicketCommentView TicketComment { get; set; } = new SupportTicketCommentView();
        public SupportAgentRatingView SupportAgentRating { get; set; } = new SupportAgentRatingView();
        public SupportAgentView SelectedAgentinfo { get; set; } = new SupportAgentView();
        public SupportTicketCommentView TicketActionComment { get; set; } = new SupportTicketCommentView();
        public string UrlSave { get; set; } = string.Empty;
        public string ErrorMessage { get; set; } = string.Empty;
        public string ImageUrl { get; set; } = string.Empty;
        public bool ShowEnlargedImage { get; set; }
        /// <summary>
        /// Holds the priority currently picked in the UI, while TempPriorityId keeps the saved one;
        /// AssignPriority describes how they change.
        /// </summary>
        public byte OrginalPriorityId { get; set; }
        public byte TempPriorityId { get; set; }
        public string ReferenceNumber => $"{RefernceNumberString}/{RefernceNumberId}";
        public bool AlowingEditing { get; set; } = true;
        public bool EnableAgentOperation { get; set; } = true;
        public bool ShowAttachmentStep { get; set; }
        public bool ShowActionAttachmentStep { get; set; }
        public bool IsLastStatusTransfer { get; set; }
        public bool IsAgentAssigned { get; set; }
        public bool ChangeHasOccured { get; set; }
        public bool AlreadyInLevel2 { get; set; }
        public bool IsTicketClose { get; set; }

        // Dialogs
        public bool ShowCreateCommentDialogeBox { get; set; }
        public bool ShowTimelineDialogBox { get; set; }
        public bool ShowRatingsDialogBox { get; set; }
        public bool isAgentLevelLvl2 { get; set; }
        public bool isAgentAdmin { get; set; }
        public bool ShowAssignDialogBox { get; set; }
        public bool IsRender { get; set; }
        public bool IsSameAgent { get; set; }
        public bool ShowActionCommentDialogeBox { get; set; }
        /// <summary>
        /// Timeline status that PerformAction will post: ForwardTicket sets it to 5 and CloseTicket
        /// sets it to 7.
        /// </summary>
        public int ActionId { get; set; }


        protected override async Task OnInitializedAsync()
        {
            // The user is read first because IntializeTicketStatuses later parses its "id" claim.
            User = (await AuthStat).User;

            SupportAgentView? SupportAgentResponse = await CrmAgentService.GetSupportAgentInfo();

            SupportTicketInfo = await supportTicketService.GetSupportTicket(RefernceNumberId);

            // Ticket null means nothing to show. In CRM mode a null agent means the viewer is not
            // an agent. Either way the page leaves before any flag is computed.
            if ((Module == "CRM" && SupportAgentResponse == null)
                || SupportTicketInfo == null)
            {
                string module = Module == "CRM" ? "CRM" : "Supt";
                NavigationManager.NavigateTo($"/{module}/AllSupportTicket", false, false);
                return;
            }
            TicketStatus = supportTicketService.CheckTicketStatus(SupportTicketInfo);
            // The dictionary and PriorityStatuses must be loaded before CheckTicketTimeline runs,
            // because it reads both when building notes.
            this.langDictionary = await dictionaryService.GetScreenDictionaryAsync(318);

            CategoryStatuses = await supportTicketService.GetCategoryStatuses();
            PriorityStatuses = await supportTicketService.GetPriorityStatus();
            TypeStatuses = await supportTicketService.GetSupportTicketTypes();
            supportTicketTimelineOrdered = CheckTicketTimeline(SupportTicketInfo.TimeLine);
            // Both flags come out false when there is no agent record, which can only happen
            // outside CRM mode.
            isAgentAdmin = SupportAgentResponse?.LevelRoleId == 2 ? true : false;
            isAgentLevelLvl2 = SupportAgentResponse?.LevelId == 2 ? true : false;

            // Must run before the rating branch below, because that branch reads IsTicketClose and
            // EnableAgentOperation, which this call sets.
            IntializeTicketStatuses();
            if (IsTicketClose && SupportTicketInfo.AgentsRating == null)
            {
                SupportAgentRating.Id = 0;
                SupportAgentRating.SupportTicketId = SupportTicketInfo.Id;
                SupportAgentRating.Agentid = SupportTicketInfo.AgentId;
                SupportAgentRating.AgentName = SupportTicketInfo.AgentInfo == null ? string.Empty : SupportTicketInfo.AgentInfo.UserName;
                // An unrated closed ticket starts at 5 out of 5. The dialog opens on its own only
                // for the support side, because agents do not rate themselves.
                SupportAgentRating.RatingGiven = 5;
                SupportAgentRating.TotalPossibleRating = 5;
                SupportAgentRating.Feedback = string.Empty;
                if (!EnableAgentOperation)
                {
                    this.ShowRatingsDialogBox = true;

                }
            }
            else if (IsTicketClose && SupportTicketInfo.AgentsRating != null)
            {
                // If the ticket is already rated, we can just show the existing rating.
                SupportTicketInfo.AgentInfo?.SupportAgentRatings.Add(SupportTicketInfo.AgentsRating);
            }

            IsRender = true;
        }
        /// <summary>
        /// Recomputes every permission flag from SupportTicketInfo and the ordered timeline. It
        /// reads supportTicketTimelineOrdered as it stands on entry and rebuilds that list only at
        /// the end. It also resets both priority fields to the saved priority, so any pending pick
        /// is lost.
        /// </summary>
        public void IntializeTicketStatuses()
        {
            EnableAgentOperation = Module == "CRM" ? true : false;
            // Default upload URL with zero ticket and comment ids; SaveComment and
            // AddTicketTimeline replace it with real ids once a comment exists.
            UrlSave = $"{ApiAddress}api/SupportTickets/AddSupportAttachment/0/{authService.ActiveCompany.Id}/0?subdomain={NavigationManager.GetSubdomain()}";
            this.IsLastStatusTransfer = supportTicketTimelineOrdered?.LastOrDefault()?.TimelineStatusId == 5;
            // Status 3 entries are the ones that carry an AssignmentRecord, written by
            // AssignTickettoAnotherAgent and AssignTicketAgent.
            this.IsAgentAssigned = supportTicketTimelineOrdered?.Any(v => v.TimelineStatusId == 3) ?? false;
            if (this.IsAgentAssigned)
            {
                int agentId = int.Parse(User.Claims.FirstOrDefault(C => C.Type == "id")?.Value);
                List<SupportTicketTimelineView>? assignmentTimeline = SupportTicketInfo.TimeLine?.Where(v => v.TimelineStatusId == 3).ToList();
                // True when any assignment entry names the logged-in user's id, whichever
                // assignment came last.
                IsSameAgent = assignmentTimeline != null ? assignmentTimeline.Any(v => v.AssignmentRecord != null && v.AssignmentRecord.AgentId == agentId) : false;

            }
            // Reads the last raw entry in the order the service returned it, not the Id-ordered
            // list; 0 when there is no timeline.
            byte timelineStatusId = SupportTicketInfo.TimeLine?.LastOrDefault()?.TimelineStatusId ?? 0;
            this.IsTicketClose = timelineStatusId == 7;

            // Editing is blocked when no agent is set, when the last entry is a forward (5), or
            // when the ticket is closed (7). For example, AgentId 12 with a last status of 4 stays
            // editable.
            AlowingEditing = SupportTicketInfo.AgentId == 0 || timelineStatusId == 5 || IsTicketClose
                ? false : true;

            // True once any forward (status 5) exists, even if later entries followed it.
            this.AlreadyInLevel2 = this.supportTicketTimelineOrdered?.Any(v => v.TimelineStatusId == 5) ?? false;

            this.OrginalPriorityId = SupportTicketInfo.SupportpriorityId;
            this.TempPriorityId = SupportTicketInfo.SupportpriorityId;
            supportTicketTimelineOrdered = CheckTicketTimeline(SupportTicketInfo.TimeLine);
        }
        /// <summary>
        /// TempPriorityId holds the saved priority. Picking that same value again clears any
        /// pending pick; any other pick is stored in OrginalPriorityId and shows Discard/Update.
        /// </summary>
        public void AssignPriority(ChangeEventArgs<byte, SupportTicketPriorityStatusView> args)
        {
            // With saved priority 2, picking 3 stores 3 and sets ChangeHasOccured; picking 2 again
            // puts OrginalPriorityId back to 2 and clears the flag.
            if (this.TempPriorityId == args.Value)
            {
                this.OrginalPriorityId = args.Value;
                this.ChangeHasOccured = false;
                return;
            }
            // Any other pick stays pending until the user discards or updates it.
            this.OrginalPriorityId = args.Value;
            this.ChangeHasOccured = true;
        }
        /// <summary>
        /// Turns raw entries into display rows in ascending Id order, each with a localized Note.
        /// Direction comes from _languageHelper.IsRTL: RTL uses the foreign status name and the
        /// Arabic connecting words.
        /// </summary>
        public List<SupportTicketTimelineV2> CheckTicketTimeline(List<SupportTicketTimelineView> timeline)
        {
            // Keep only the first initial response entry
            var FilteredTimeline = new List<SupportTicketTimelineV2>();
            // SaveComment also posts status 4 entries, so only the earliest status 4 entry of the
            // whole ticket shows up here.
            bool foundCreatedTicket = false;
            foreach (SupportTicketTimelineView Records in timeline.OrderBy(x => x.Id))
            {

                SupportTicketTimelineV2 timelineV2 = new SupportTicketTimelineV2
                {
                    Id = Records.Id,
                    TimelineStatusId = Records.TimelineStatusId,
                    TimelineStatusName = Records.TimelineStatusName,
                    TimelineStatusForeignName = Records.TimelineStatusForeignName,
                    CreationDate = Records.CreationDate,
                    Note = string.Empty
                };
                switch (Records.TimelineStatusId)
                {
                    case 3:
                        // Assignment note, for example "Assigned To Jane (12)", built from the
                        // entry's AssignmentRecord.
                        timelineV2.Note = $"{(!this._languageHelper.IsRTL
                                           ? Records?.TimelineStatusName
                                           : Records?.TimelineStatusForeignName)} " +
                                           $"{(!this._languageHelper.IsRTL ? "To" : "إلى")} {Records?.AssignmentRecord?.AgentName} ({Records?.AssignmentRecord?.AgentId})";
                        break;

                    case 8:
                        // The new priority's name is looked up in PriorityStatuses. If the id is
                        // missing there, the name is null and drops out of the interpolated text
                        // as empty.
                        var priorityName = this.PriorityStatuses.FirstOrDefault(v => v.Id == Records?.PriorityRecord?.NewPriorityId)?.PriorityName;
                        var foreignPriorityName = this.PriorityStatuses.FirstOrDefault(v => v.Id == Records?.PriorityRecord?.NewPriorityId)?.ForeignPriorityName;
                        timelineV2.Note = $"{(!this._languageHelper.IsRTL
                                               ? Records?.TimelineStatusName
                                               : Records?.TimelineStatusForeignName)} " +
                                               $"{(!this._languageHelper.IsRTL ? "To" : "إلى")} {(!this._languageHelper.IsRTL ? priorityName : foreignPriorityName)} " +
                                               $"{(!this._languageHelper.IsRTL ? "By" : "بواسطة")} {Records?.PriorityRecord?.AgentName} ({Records?.PriorityRecord?.AgentId})";
                        break;
                    case 4:
                        // Every kept status 4 row gets the same fixed dictionary text instead of
                        // the comment's content.
                        timelineV2.Note = langDictionary?["Beginning of Initial Response to Support Ticket"];
                        break;
                    default:
                        timelineV2.Note = _languageHelper.IsRTL ? Records?.TimelineStatusForeignName : Records?.TimelineStatusName;
                        break;
                }
                // The flag makes sure only one status 4 row enters the list; all other statuses
                // are always added.
                if (Records.TimelineStatusId == 4 && !foundCreatedTicket)
                {
                    FilteredTimeline.Add(timelineV2);
                    foundCreatedTicket = true;
                }
                else if (Records.TimelineStatusId != 4)
                {
                    FilteredTimeline.Add(timelineV2);
                }
            }

            // Gives the rows in ascending Id order; the ThenByDescending on the same key cannot
            // change that order.
            return FilteredTimeline.OrderBy(v => v.Id).ThenByDescending(v => v.Id).ToList();
        }
        public void SetRating(Microsoft.AspNetCore.Components.ChangeEventArgs e)
        {
            // Takes the selected radio value as text and stores it as the rating number.
            this.SupportAgentRating.RatingGiven = int.Parse(e.Value.ToString());
        }
        private bool IsChecked(int value)
        {
            return this.SupportAgentRating.RatingGiven == value;
        }
        private bool IsRatingChecked(int value)
        {
            // Compares with the first rating in the agent's list, which is where
            // OnInitializedAsync or SaveRating append the ticket's rating.
            return this.SupportTicketInfo?.AgentInfo?.SupportAgentRatings?.FirstOrDefault()?.RatingGiven == value;
        }
        public void SetName(SupportAgentView employeeViewModel)
        {
            // Copies only the name; AssignTickettoAnotherAgent also reads UserId and UserEmail
            // from SelectedAgentinfo, and this method leaves them unchanged.
            this.SelectedAgentinfo.UserName = employeeViewModel.UserName;
        }
        public void DiscardTicketPriority()
        {
            // Puts the picker back to the saved priority and hides the Discard and Update
            // controls.
            this.OrginalPriorityId = this.TempPriorityId;
            this.ChangeHasOccured = false;
            this.StateHasChanged();
        }

        public async Task RefreshTicket()
        {
            this.SupportTicketInfo = await supportTicketService.GetSupportTicket(RefernceNumberId);
            this.TicketStatus = supportTicketService.CheckTicketStatus(SupportTicketInfo);
            // The timeline is rebuilt before IntializeTicketStatuses so the flags it derives see
            // the entries just fetched.
            supportTicketTimelineOrdered = CheckTicketTimeline(SupportTicketInfo.TimeLine);
            this.OrginalPriorityId = SupportTicketInfo.SupportpriorityId;
            this.TempPriorityId = SupportTicketInfo.SupportpriorityId;
            IntializeTicketStatuses();
            this.StateHasChanged();
        }
        public void ShowAddnewDialogeBox()
        {
            // Clears the state left by a previous comment so the dialog opens on the text step
            // with no error.
            this.ShowAttachmentStep = false;
            this.ErrorMessage = string.Empty;
            this.ShowCreateCommentDialogeBox = true;
        }
        public async Task HandleClose()
        {
            this.ShowCreateCommentDialogeBox = false;
            this.TicketComment = new SupportTicketCommentView();
            // ShowAttachmentStep is true only after SaveComment posted an entry, so the page
            // reloads only when something was actually saved.
            if (ShowAttachmentStep)
            {
                await this.RefreshTicket();
            }
            this.ShowAttachmentStep = false;
        }
        public async Task HandleActionClose()
        {
            this.ShowActionCommentDialogeBox = false;
            this.TicketActionComment = new SupportTicketCommentView();
            if (ShowActionAttachmentStep)
            {
                await this.RefreshTicket();
            }
            this.ShowActionAttachmentStep = false;
        }
        public async Task SkipAttachment()
        {
            // Closes the dialog without clearing TicketComment or ShowAttachmentStep; the comment
            // is already saved, so only a reload is needed.
            this.ShowCreateCommentDialogeBox = false;
            await this.RefreshTicket();
        }
        void OnFileSelect(SelectedEventArgs args)
        {
            // Sends the ticket id with each selected file as extra form data next to the ids
            // already in UrlSave.
            args.CustomFormData = new List<dynamic> { new { Id = this.SupportTicketInfo.Id } };
        }
        private async Task SuccessHandler(SuccessEventArgs args)
        {
            // HandleClose resets the dialog, and when the attachment step was showing it refreshes
            // as well, so the ticket reloads before and again after this line.
            await this.HandleClose();
            await this.RefreshTicket();
        }
        public async Task SaveRating()
        {
            // The service's response replaces the local rating and is appended to the agent's
            // list, where IsRatingChecked will find it.
            var ratingResponse = await supportTicketService.AddAgentRating(SupportAgentRating);
            this.SupportAgentRating = ratingResponse;
            this.SupportTicketInfo.AgentInfo?.SupportAgentRatings.Add(ratingResponse);
            this.ShowRatingsDialogBox = false;
        }

        public async Task ForwardTicket()
        {
            // Prepares a forward comment with a fixed dictionary title. The agent id is set only
            // in CRM mode, so a support-side comment carries no agent.
            this.TicketActionComment = new SupportTicketCommentView();
            this.TicketActionComment.Id = 0;
            this.TicketActionComment.Title = langDictionary?["The Support Ticket has been Forwarded."];
            this.TicketActionComment.CommentByAgent = EnableAgentOperation;
            this.TicketActionComment.AgentId = EnableAgentOperation ? SupportTicketInfo.AgentId : null;
            this.TicketActionComment.SupportTicketTimelineId = 0;
            this.TicketActionComment.HasAttachment = false;
            this.TicketActionComment.Attachments = null;
            this.ActionId = 5;
            // Forwarding has an attachment step, so the dialog must open on the comment step
            // first.
            this.ShowActionAttachmentStep = false;
            this.ShowActionCommentDialogeBox = true;

        }
        public async Task CloseTicket()
        {
            // Same preparation as ForwardTicket but for status 7; closing has no attachment step,
            // so ShowActionAttachmentStep is left untouched.
            this.TicketActionComment = new SupportTicketCommentView();
            this.TicketActionComment.Id = 0;
            this.TicketActionComment.Title = langDictionary?["The Support Ticket has been Closed."];
            this.TicketActionComment.CommentByAgent = EnableAgentOperation;
            this.TicketActionComment.AgentId = EnableAgentOperation ? SupportTicketInfo.AgentId : null;
            this.TicketActionComment.SupportTicketTimelineId = 0;
            this.TicketActionComment.HasAttachment = false;
            this.TicketActionComment.Attachments = null;
            this.ActionId = 7;
            this.ShowActionCommentDialogeBox = true;
        }
        public async Task ConfirmForwardTicket()
        {

            await this.AddTicketTimeline(5, TicketActionComment);
        }
        public async Task ConfirmCloseTicket()
        {

            await this.AddTicketTimeline(7, TicketActionComment);
        }
        /// <summary>
        /// Posts whatever ForwardTicket or CloseTicket set up. For a forward the dialog stays open
        /// because AddTicketTimeline has switched it to the attachment step.
        /// </summary>
        public async Task PerformAction()
        {
            await this.AddTicketTimeline(ActionId, TicketActionComment);
            if (ActionId != 5)
            {
                this.ShowActionCommentDialogeBox = false;
            }
        }
        private async Task ActionSuccessHandler(SuccessEventArgs args)
        {
            // Closes and resets the action dialog, then reloads so the uploaded attachment shows
            // up.
            await this.HandleActionClose();
            await this.RefreshTicket();
        }
        public async Task AssignTickettoAnotherAgent()
        {
            // UserId must already be set on SelectedAgentinfo; missing name or email are sent as
            // "N/A".
            AssignmentRecordView record = new AssignmentRecordView()
            {
                AgentId = (int)SelectedAgentinfo.UserId!,
                AgentName = SelectedAgentinfo.UserName ?? "N/A",
                AgentEmail = SelectedAgentinfo.UserEmail ?? "N/A",
                IsTransferred = false,
                SupportTicketTimelineId = 0,
                SupportTicketid = SupportTicketInfo.Id,
                TimelineStatusId = 3,
                CreationDate = DateTime.UtcNow
            };
            // AddNewTimelineRecord already replaces the ticket with the service's response; the
            // refresh after it also rebuilds the ordered timeline.
            await this.AddNewTimelineRecord(3, record);
            this.ShowAssignDialogBox = false;
            await this.RefreshTicket();
        }
        public async Task AssignTicketAgent()
        {
            // Posts an assignment with AgentId 0, filling name and email from the ticket's current
            // agent info.
            AssignmentRecordView record = new AssignmentRecordView()
            {
                AgentId = 0,
                AgentName = SupportTicketInfo.AgentInfo?.UserName ?? "N/A",
                AgentEmail = SupportTicketInfo.AgentInfo?.UserEmail ?? "N/A",
                IsTransferred = false,
                SupportTicketTimelineId = 0,
                SupportTicketid = SupportTicketInfo.Id,
                TimelineStatusId = 3,
                CreationDate = DateTime.UtcNow
            };
            await this.AddNewTimelineRecord(3, record);
            await this.RefreshTicket();
        }
        public async Task SaveComment()
        {
            // Only the description is required; an empty one shows the dictionary error and posts
            // nothing.
            if (string.IsNullOrEmpty(this.TicketComment.Description))
            {
                this.ErrorMessage = langDictionary?["All Fields With (*) Are Required"];
                return;
            }
            // Comments are posted as status 4 with UTC time, while AddTicketTimeline and
            // AddNewTimelineRecord stamp local DateTime.Now.
            SupportTicketTimelineView requestObject = new SupportTicketTimelineView()
            {
                Id = 0,
                SupportTicketid = SupportTicketInfo.Id,
                TimelineStatusId = 4,
                CreationDate = DateTime.UtcNow,
                PriorityRecord = null,
                AssignmentRecord = null,
                CommentRecord = new SupportTicketCommentView()
                {
                    Id = 0,
                    Title = string.Empty,
                    Description = TicketComment.Description,
                    CommentByAgent = EnableAgentOperation,
                    AgentId = EnableAgentOperation ? SupportTicketInfo.AgentId : null,
                    SupportTicketTimelineId = 0,
                    HasAttachment = false,
                    Attachments = null
                }
            };
            var response = await supportTicketService.AddSupportTicketTimelineV2(requestObject);
            // Points uploads at the comment just created, using its id from the response, so
            // attachments link to that entry.
            this.UrlSave = $"{ApiAddress}api/SupportTickets/AddSupportAttachment/{SupportTicketInfo.Id}/{authService.ActiveCompany.Id}/{response.CommentRecord.Id}?subdomain={NavigationManager.GetSubdomain()}";
            this.ShowAttachmentStep = true;
        }
        /// <summary>
        /// Posts a status entry with an optional comment through the V2 call, which returns the
        /// created entry rather than the ticket.
        /// </summary>
        public async Task AddTicketTimeline(int timelineStatusId, SupportTicketCommentView? commentRecord = null)
        {
            SupportTicketTimelineView requestObject = new SupportTicketTimelineView()
            {
                Id = 0,
                SupportTicketid = SupportTicketInfo.Id,
                TimelineStatusId = (byte)timelineStatusId,
                CreationDate = DateTime.Now,
                AssignmentRecord = null,
                CommentRecord = commentRecord,
                PriorityRecord = null,
            };

            var response = await supportTicketService.AddSupportTicketTimelineV2(requestObject);
            // Non-forward actions reload at once. A forward instead waits for the attachment step,
            // and HandleActionClose or ActionSuccessHandler reload once it ends.
            if (timelineStatusId != 5)
            {
                await this.RefreshTicket();
            }
            else
            {
                this.UrlSave = $"{ApiAddress}api/SupportTickets/AddSupportAttachment/{SupportTicketInfo.Id}/{authService.ActiveCompany.Id}/{response.CommentRecord.Id}?subdomain={NavigationManager.GetSubdomain()}";
                this.ShowActionAttachmentStep = true;

            }
        }
        /// <summary>
        /// Posts an assignment or priority entry through the non-V2 call, which returns the whole
        /// updated ticket. The page state is then replaced from that response without a separate
        /// fetch.
        /// </summary>
        private async Task AddNewTimelineRecord(int timelineStatusId, AssignmentRecordView? assignmentRecord = null, PriorityRecordView? priorityRecord = null)
        {
            SupportTicketTimelineView requestObject = new SupportTicketTimelineView()
            {
                Id = 0,
                SupportTicketid = SupportTicketInfo.Id,
                TimelineStatusId = (byte)timelineStatusId,
                CreationDate = DateTime.Now,
                AssignmentRecord = assignmentRecord,
                CommentRecord = null,
                PriorityRecord = priorityRecord,
            };

            this.SupportTicketInfo = await supportTicketService.AddSupportTicketTimeline(requestObject);
            this.TicketStatus = supportTicketService.CheckTicketStatus(SupportTicketInfo);
            // Runs before the ordered timeline is rebuilt, so the timeline-based flags read the
            // list from before this post.
            IntializeTicketStatuses();
            this.StateHasChanged();
        }
        public async Task SaveTicketPriority()
        {
            // Old is the saved priority and new is the pending pick; for example, saved 1 and
            // picked 3 give Old 1 and New 3.
            PriorityRecordView priorityRecord = new PriorityRecordView()
            {
                AgentId = this.SupportTicketInfo.AgentId,
                AgentName = this.SupportTicketInfo.AgentInfo?.UserName ?? string.Empty,
                SupportTicketTimelineId = 0,
                SupportTicketid = SupportTicketInfo.Id,
                OldPriorityId = this.TempPriorityId,
                NewPriorityId = this.OrginalPriorityId,
                TimelineStatusId = 8,
                Id = 0
            };

            await AddNewTimelineRecord(8, null, priorityRecord);
            // By now IntializeTicketStatuses has reset OrginalPriorityId to the priority returned
            // by the service, so the names are copied for that saved value.
            var priorityStatus = this.PriorityStatuses.FirstOrDefault(v => v.Id == OrginalPriorityId);
            if (priorityStatus is not null)
            {
                SupportTicketInfo.SupportpriorityName = priorityStatus?.PriorityName;
                SupportTicketInfo.SupportpriorityForeignName = priorityStatus?.ForeignPriorityName;
            }
            this.ChangeHasOccured = false;
            this.StateHasChanged();
        }
    }
}
