/*
 * Fetches a user's extra details from UserService by Id each time parameters are set and renders
 * them as one flex row of three titled field sets: companies, locations and roles. Each field set
 * shows its list of names joined with commas. Until the details arrive, only the empty container
 * div is rendered.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Runtime.CompilerServices;
using GaldaTra.Common.Services.Administration;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.ViewModels.ResponseDto;

namespace GaldaTra.Common.Pages.Administration.Users;

public class ExtraUserDetails : ComponentBase
{
    [Parameter]
    public int Id { get; set; }

    [Inject]
    public UserService userService { get; set; }

    public UserExtraDetailsDto userDetails { get; set; }

    protected override async Task OnParametersSetAsync()
    {
        // Load data when the component is initialized or parameters are set
        userDetails = await userService.GetUserDetails(Id);
    }

    /// <summary>
    /// Joins names with a comma and a space, so ["North", "South"] becomes "North, South" and an
    /// empty list gives an empty string.
    /// </summary>
    private string ConcatenateNames(List<string> FieldsList)
    {
        return string.Join(", ", FieldsList);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex gap-5 align-items-start align-text-center");
        // Before the awaited load completes, userDetails is null and the field sets are skipped.
        if (userDetails != null)
        {
            RenderFieldSet(builder, "Companies", userDetails.Companies);
            RenderFieldSet(builder, "Locations", userDetails.Locations);
            RenderFieldSet(builder, "Roles", userDetails.Roles);
        }
        builder.CloseElement();
    }

    private void RenderFieldSet(RenderTreeBuilder builder, string title, List<string> names)
    {
        builder.OpenComponent<MdFieldSet>(2);
        builder.AddComponentParameter(3, "Title", title);
        // Sequence numbers inside this fragment start again at 0 because the fragment is built by
        // its own builder.
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(contentBuilder =>
        {
            contentBuilder.OpenElement(0, "div");
            contentBuilder.AddContent(1, ConcatenateNames(names));
            contentBuilder.CloseElement();
        }));
        builder.CloseComponent();
    }

}
