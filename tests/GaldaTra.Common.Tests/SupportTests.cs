/*
 * Tests the help and support screens and SupportTicketService against a signed-in TestHost.
 * SignedIn builds the host with a cascading AuthenticationState made from the login token's
 * claims, then stores and loads the active company, so pages render as an authenticated user of
 * company 1. Page tests render SuptTickets or SuptSupportTicket directly and press buttons by
 * their trimmed text. They check the outcome in the markup and again by reading the ticket back
 * through the service, while request checks read host.Sent. The status tests call
 * CheckTicketStatus on a service built with null and need no host.
 */
using System.Net.Http.Json;
using System.Security.Claims;
using Bunit;
using EldeLin.Blazor.Shared.Services.CRMServices;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Pages.HelpandSupport;
using GaldaTra.Common.Services.AuthproviderServices;
using GaldaTra.Common.ViewModels.SeenCRM;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.DependencyInjection;

namespace GaldaTra.Common.Tests;

/// <summary>
/// Help and support: the ticket list with a new ticket and its attachment and a ticket's
/// conversation, as admin, whose seed tickets are TKT-1/1 (assigned, with an agent's
/// comment) and TKT-1/2 (new).
/// </summary>
public class SupportTests
{
    /// <summary>
    /// The bytes uploaded as every attachment in these tests. Their content is never checked.
    /// </summary>
    private static readonly byte[] Png = [0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A];

    private static async Task<TestHost> SignedIn()
    {
        // Null while the host is configured. The lambda reads the variable when the cascading
        // value is asked for, so it sees the state assigned after sign-in.
        Task<AuthenticationState> state = null;
        var host = new TestHost(configure: s => s.AddCascadingValue(_ => state));
        var token = await host.SignIn();
        // Gives the identity an authentication type, without which ClaimsIdentity reports
        // IsAuthenticated as false.
        state = Task.FromResult(new AuthenticationState(new ClaimsPrincipal(new ClaimsIdentity(JwtParser.ParseClaimsFromJwt(token), "test"))));
        // The company that a real start picks: sent in the CompanyId header, and in the upload URLs.
        host.Store("CompanyId", "1");
        // Loads the active company into the shared service before any page asks for it.
        await host.Get<SharedAuthService>().GetActiveUserCompany(false);
        return host;
    }

    /// <summary>
    /// Renders one ticket by the "TKT-1" prefix and its numeric id. It then waits for the
    /// conversation child to report IsRender and for the details section to hold more than two
    /// selects, because tests index the third one.
    /// </summary>
    private static async Task<IRenderedComponent<SuptSupportTicket>> Ticket(TestHost host, int id)
    {
        var page = host.Context.Render<SuptSupportTicket>(p => p.Add(c => c.RefernceNumberString, "TKT-1").Add(c => c.RefernceNumberId, id));
        page.WaitForState(() => page.FindComponent<SupportTicketConversation>().Instance.IsRender);
        page.WaitForAssertion(() => Assert.True(page.FindAll("#TicketDetails select").Count > 2));
        return page;
    }

    /// <summary>
    /// The First call throws inside the assertion, so it retries until a button with exactly this
    /// trimmed text exists or Wait runs out. An empty scope yields the selector " button", which
    /// matches every button.
    /// </summary>
    private static AngleSharp.Dom.IElement Button<T>(IRenderedComponent<T> page, string text, string within = "") where T : IComponent
    {
        AngleSharp.Dom.IElement button = null;
        page.WaitForAssertion(() => button = page.FindAll($"{within} button").First(b => b.TextContent.Trim() == text));
        return button;
    }

    /// <summary>
    /// Awaits the click, so its handler has finished before the test goes on.
    /// </summary>
    private static Task Press<T>(IRenderedComponent<T> page, string text, string within = "") where T : IComponent =>
        Button(page, text, within).ClickAsync(new MouseEventArgs());

    /// <summary>
    /// Reads the ticket back through the service to check what was saved, not just what was shown.
    /// </summary>
    private static Task<SupportTicketView> Stored(TestHost host, int id) =>
        host.Get<SupportTicketService>().GetSupportTicket(id);

    [Fact]
    public async Task A_new_ticket_gets_a_reference_and_its_attachment()
    {
        await using var host = await SignedIn();
        var page = host.Context.Render<SuptTickets>();
        page.WaitForAssertion(() => Assert.Contains("Invoice total question", page.Markup));

        await Press(page, "Create New Ticket");
        // The second select of the create form. Change sits in WaitForAssertion, so it retries
        // until the options have rendered.
        page.WaitForAssertion(() => page.FindAll("#CreateTicker select")[1].Change("1"));
        page.WaitForElement("#CreateTicker input[placeholder='Please Write Support Subject']").Change("Cash drawer does not open");
        await Press(page, "Submit", "#CreateTicker");
        // The file input appears only after the ticket is submitted, so the upload belongs to the
        // ticket just created.
        page.WaitForAssertion(() => page.FindComponent<InputFile>());
        page.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromBinary(Png, "drawer.png"));

        // The seed has two tickets, so the new one is the third, TKT-1/3, with id 3.
        page.WaitForAssertion(() => Assert.Contains("TKT-1/3", page.Find("#ReferenceNumber").TextContent));
        var ticket = await Stored(host, 3);
        Assert.Equal("Cash drawer does not open", ticket.Subject);
        // A CommentId of 0 marks an attachment that belongs to the ticket itself rather than to a
        // comment.
        Assert.Equal((byte?)0, ticket.Attachments.Single().CommentId);
        page.WaitForAssertion(() => Assert.Contains("Cash drawer does not open", page.Find(".e-grid").TextContent));
    }

    [Fact]
    public async Task A_ticket_without_type_or_subject_is_refused()
    {
        await using var host = await SignedIn();
        var page = host.Context.Render<SuptTickets>();

        await Press(page, "Create New Ticket");
        page.WaitForElement("#CreateTicker input[placeholder='Please Write Support Subject']").Change("No type chosen");
        await Press(page, "Submit", "#CreateTicker");

        page.WaitForAssertion(() => Assert.Equal("All Fields Are Required (*)", page.Find("#CreateTicker h4").TextContent));
        // Refused on the client: no AddSupportTicket request may be sent.
        Assert.DoesNotContain(host.Sent, r => r.RequestUri!.AbsolutePath.EndsWith("AddSupportTicket"));
    }

    [Fact]
    public async Task A_reference_search_waits_for_a_whole_reference()
    {
        await using var host = await SignedIn();
        var page = host.Context.Render<SuptTickets>();
        // Both seed tickets are listed before searching.
        page.WaitForAssertion(() => Assert.Equal(2, page.FindAll(".e-grid tr.e-row").Count));

        // Option 6 of the card's select brings up the reference number field.
        page.Find(".e-card select").Change("6");
        page.WaitForElement("input[placeholder='Reference Number']").Input("TKT-1");
        // A partial reference such as "TKT-1" offers no Retrieve button, while the whole "TKT-1/2"
        // does.
        Assert.DoesNotContain(page.FindAll("button"), b => b.TextContent.Trim() == "Retrieve");
        page.Find("input[placeholder='Reference Number']").Input("TKT-1/2");
        await Press(page, "Retrieve");

        // The row's first seven characters must be exactly the searched reference.
        page.WaitForAssertion(() => Assert.Equal("TKT-1/2", page.Find(".e-grid tr.e-row").TextContent.Trim()[..7]));
        Assert.Single(page.FindAll(".e-grid tr.e-row"));
    }

    [Fact]
    public async Task A_reply_with_an_attachment_joins_the_conversation()
    {
        await using var host = await SignedIn();
        var page = await Ticket(host, 1);

        await Press(page, "Reply");
        page.WaitForElement("#CreateComment textarea").Change("Here is a photo of a cut receipt.");
        await Press(page, "Submit", "#CreateComment");
        page.WaitForAssertion(() => page.FindComponent<InputFile>());
        page.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromBinary(Png, "receipt.png"));

        page.WaitForAssertion(() => Assert.Contains("Here is a photo of a cut receipt.", page.Markup));
        // The new comment is the last entry of the timeline, carrying both its text and its single
        // attachment.
        var comment = (await Stored(host, 1)).CommentsTimeLine.Last();
        Assert.Equal("Here is a photo of a cut receipt.", comment.CommentRecord.Description);
        Assert.EndsWith("receipt.png", comment.Attachments.Single().AttachmentPath);
        // The shown image's src must end with the stored attachment path.
        Assert.EndsWith(comment.Attachments.Single().AttachmentPath, page.Find("img[alt=Attachment]").GetAttribute("src"));
    }

    [Fact]
    public async Task An_empty_reply_is_refused()
    {
        await using var host = await SignedIn();
        var page = await Ticket(host, 1);

        await Press(page, "Reply");
        // Submits with the textarea left empty.
        await Press(page, "Submit", "#CreateComment");

        page.WaitForAssertion(() => Assert.Equal("All Fields With (*) Are Required", page.Find("#CreateComment h4").TextContent));
        Assert.DoesNotContain(host.Sent, r => r.RequestUri!.AbsolutePath.EndsWith("AddSupportTicketTimeline"));
    }

    [Fact]
    public async Task Attachments_of_comments_do_not_count_as_the_tickets_own()
    {
        await using var host = await SignedIn();
        // Adds a comment to ticket 2 through the service, then posts an attachment under that
        // comment's id, so the attachment has a nonzero CommentId.
        var reply = await host.Get<SupportTicketService>().AddSupportTicketTimelineV2(new SupportTicketTimelineView
        {
            SupportTicketid = 2, TimelineStatusId = 4, CommentRecord = new SupportTicketCommentView { Description = "A screenshot." },
        });
        using var form = new MultipartFormDataContent { { new ByteArrayContent(Png), "UploadFiles", "shot.png" } };
        await host.Get<HttpClient>().PostAsync($"api/SupportTickets/AddSupportAttachment/2/1/{reply.CommentRecord.Id}", form);

        var page = host.Context.Render<SuptTickets>();
        page.WaitForAssertion(() => Assert.Contains("Invoice total question", page.Markup));

        var row = page.FindAll(".e-grid tr.e-row").Single(r => r.TextContent.Contains("Invoice total question"));
        // The row must still read NO, although a comment's attachment was posted.
        Assert.Matches(@"Has Attachments\?\s*NO", row.TextContent);
    }

    /// <summary>The conversation's timeline card: its latest entry.</summary>
    private static string Latest(IRenderedComponent<SuptSupportTicket> page) => page.FindAll("h5.timeline__title").Last().TextContent.Trim();

    [Fact]
    public async Task An_agents_priority_change_is_on_the_ticket_and_its_timeline_and_reads_as_such_in_the_conversation()
    {
        await using var host = await SignedIn();

        // As the agent's side of the conversation sends it.
        var ticket = await host.Get<SupportTicketService>().AddSupportTicketTimeline(new SupportTicketTimelineView
        {
            SupportTicketid = 1, TimelineStatusId = 8, PriorityRecord = new PriorityRecordView { AgentId = 3, AgentName = "Sara Support", OldPriorityId = 2, NewPriorityId = 3 },
        });

        // The returned ticket already carries the reference and the new last entry with status 8
        // and priority 3.
        Assert.Equal(("TKT-1/1", (byte)8, (byte)3), (ticket.ReferenceId, ticket.TimeLine.Last().TimelineStatusId, ticket.TimeLine.Last().PriorityRecord.NewPriorityId));
        var stored = await Stored(host, 1);
        // The stored ticket's own priority follows the entry: id 3, named High.
        Assert.Equal(((byte)8, (byte)3, "High"), (stored.TimeLine.Last().TimelineStatusId, stored.SupportpriorityId, stored.SupportpriorityName));
        var page = await Ticket(host, 1);
        // The conversation's latest title names the new priority, the agent and the agent's id.
        page.WaitForAssertion(() => Assert.Equal("Priority Changed To High By Sara Support (3)", Latest(page)));
    }

    [Fact]
    public void Ticket_status_follows_its_timeline()
    {
        // Built with null, since CheckTicketStatus here uses only the view it is given.
        var service = new SupportTicketService(null);
        // Builds a view from an agent id and the status ids in timeline order.
        SupportTicketView Ticket(int agentId, params byte[] statuses) => new()
        {
            AgentId = agentId,
            TimeLine = statuses.Select(s => new SupportTicketTimelineView { TimelineStatusId = s }).ToList(),
        };

        // Traced: agent 0 with only status 1 gives NEW. Agent 3 with 1, 3, 4 gives IN PROCESS. The
        // same timeline ending in 5 gives TRANSFERRED, and one ending in 7 gives CLOSED.
        Assert.Equal("NEW", service.CheckTicketStatus(Ticket(0, 1)).Status);
        Assert.Equal("IN PROCESS", service.CheckTicketStatus(Ticket(3, 1, 3, 4)).Status);
        Assert.Equal("TRANSFERRED", service.CheckTicketStatus(Ticket(3, 1, 3, 5)).Status);
        Assert.Equal("CLOSED", service.CheckTicketStatus(Ticket(3, 1, 3, 4, 7)).Status);
    }

    [Fact]
    public void An_assigned_ticket_without_timeline_entries_is_in_process() =>
        Assert.Equal("IN PROCESS", new SupportTicketService(null).CheckTicketStatus(new SupportTicketView { AgentId = 3, TimeLine = [] }).Status);

    [Fact]
    public async Task Closing_a_ticket_ends_replies_and_locks_its_priority()
    {
        await using var host = await SignedIn();
        var page = await Ticket(host, 1);
        // The third details select is enabled while the ticket is open.
        Assert.Null(page.FindAll("#TicketDetails select")[2].GetAttribute("disabled"));

        await Press(page, "Close");
        page.WaitForElement("#CreateActionComment textarea").Change("Fixed by the driver update.");
        await Press(page, "Submit", "#CreateActionComment");

        // The status bar and the latest timeline title both follow the close.
        page.WaitForAssertion(() => Assert.Contains("Status- CLOSED", page.Find(".statusbar").TextContent));
        page.WaitForAssertion(() => Assert.Equal("Closed", Latest(page)));
        Assert.DoesNotContain(page.FindAll("button"), b => b.TextContent.Trim() is "Reply" or "Close");
        Assert.NotNull(page.FindAll("#TicketDetails select")[2].GetAttribute("disabled"));
        // The stored last entry has status 7, the same id that reads CLOSED in the status tests.
        Assert.Equal(7, (await Stored(host, 1)).TimeLine.Last().TimelineStatusId);
    }

    [Fact]
    public async Task A_ticket_numbered_above_255_opens_on_its_conversation()
    {
        await using var host = await SignedIn();
        var helper = host.Get<HttpClientHelper>();
        // Id 300 lies outside the byte range. The ticket and its comment are created through the
        // helper with plain objects, so the page must load an id that does not fit a byte.
        await helper.Update<object, object>("api/SupportTickets/AddSupportTicket", new { Id = 300, Subject = "Scale shows no weight", SupportTypeId = 2 });
        await helper.Update<object, object>("api/SupportTickets/AddSupportTicketTimeline", new { Id = 300, SupportTicketid = 300, TimelineStatusId = 4, CommentRecord = new { Description = "Please restart the scale." } });

        var page = await Ticket(host, 300);
        // The page shows the subject and the comment for id 300.
        Assert.Equal("Scale shows no weight", page.Find("h3.Subject").TextContent);
        Assert.Contains("Please restart the scale.", page.Markup);
    }

    [Fact]
    public async Task A_new_ticket_has_no_replies_and_a_fixed_priority()
    {
        await using var host = await SignedIn();
        var page = await Ticket(host, 2);

        Assert.Contains("Status- NEW", page.Find(".statusbar").TextContent);
        // A new ticket offers neither Reply nor Close, and its priority select is disabled.
        Assert.DoesNotContain(page.FindAll("button"), b => b.TextContent.Trim() is "Reply" or "Close");
        Assert.NotNull(page.FindAll("#TicketDetails select")[2].GetAttribute("disabled"));
    }
}
