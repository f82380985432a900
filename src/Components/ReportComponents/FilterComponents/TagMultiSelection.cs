/*
 * Renders a multi-select of tags loaded through a custom data adaptor and keeps two
 * parent-bindable lists in step: Tags with the selected Ids, and the optional TagsDisplay with
 * their names. Select and remove events from the control add or remove the item's Id and name,
 * then notify TagsChanged and, if a display list was supplied, TagsDisplayChanged. Clearing the
 * control replaces both lists with new empty ones and notifies both callbacks.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.DropDowns;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using GaldaTra.Common.Components.SyncfusionAdaptors;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.Helper;
using GaldaTra.Common.ViewModels.Masters;

namespace GaldaTra.Common.Components.ReportComponents.FilterComponents;
public class TagMultiSelection : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SfMultiSelect<List<int>, TagVM>>(0);
        builder.AddAttribute(1, "Placeholder", Translate("Select a Tags"));
        builder.AddAttribute(2, "Value", Tags);
        builder.AddAttribute(3, "ValueChanged", EventCallback.Factory.Create<List<int>>(this, value => Tags = value));
        builder.AddAttribute(4, "ValueExpression", (Expression<Func<List<int>>>)(() => Tags));
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(selectBuilder =>
        {
            selectBuilder.OpenComponent<SfDataManager>(6);
            // The data manager runs in custom adaptor mode, and the nested CustomAdaptor<TagVM>
            // supplies the items from its Url instead of a local data source.
            selectBuilder.AddAttribute(7, "Adaptor", Adaptors.CustomAdaptor);
            selectBuilder.AddAttribute(8, "ChildContent", (RenderFragment)(managerBuilder =>
            {
                managerBuilder.OpenComponent<CustomAdaptor<TagVM>>(9);
                managerBuilder.AddAttribute(10, "Url", "api/Helper/SearchTags");
                managerBuilder.CloseComponent();
            }));
            selectBuilder.CloseComponent();
            selectBuilder.AddMarkupContent(11, "\n    ");

            selectBuilder.OpenComponent<MultiSelectFieldSettings>(12);
            // Each TagVM is shown by its TagName and adds its Id to the bound List<int>.
            selectBuilder.AddAttribute(13, "Text", "TagName");
            selectBuilder.AddAttribute(14, "Value", "Id");
            selectBuilder.CloseComponent();
            selectBuilder.AddMarkupContent(15, "\n    ");

            selectBuilder.OpenComponent<MultiSelectEvents<List<int>, TagVM>>(16);
            selectBuilder.AddAttribute(17, "OnValueRemove", EventCallback.Factory.Create<RemoveEventArgs<TagVM>>(this, HandleRemoveSelect));
            selectBuilder.AddAttribute(18, "OnValueSelect", EventCallback.Factory.Create<SelectEventArgs<TagVM>>(this, HandleSelect));
            selectBuilder.AddAttribute(19, "Cleared", EventCallback.Factory.Create<MouseEventArgs>(this, Cleared));
            selectBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    [Parameter]
    public List<int> Tags { get; set; } = new List<int>();

    [Parameter]
    public List<string> TagsDisplay { get; set; }

    [Parameter]
    public EventCallback<List<string>> TagsDisplayChanged { get; set; }

    [Parameter]
    public EventCallback<List<int>> TagsChanged { get; set; }

    /// <summary>
    /// Changes the existing Tags and TagsDisplay lists in place and passes those same instances to
    /// the callbacks, so a parent that bound its own list sees it change even before its callback
    /// runs. List.Remove drops only the first matching entry and ignores one that is absent.
    /// </summary>
    public async Task HandleRemoveSelect(RemoveEventArgs<TagVM> args)
    {
        Tags.Remove(args.ItemData.Id);
        await TagsChanged.InvokeAsync(Tags);

        if (TagsDisplay != null)
        {
            TagsDisplay.Remove(args.ItemData.TagName);
            await TagsDisplayChanged.InvokeAsync(TagsDisplay);
        }
    }

    /// <summary>
    /// Adds without a duplicate check. When TagsDisplay is null, only the Id list is kept up to
    /// date.
    /// </summary>
    public async Task HandleSelect(SelectEventArgs<TagVM> args)
    {
        Tags.Add(args.ItemData.Id);
        await TagsChanged.InvokeAsync(Tags);

        if (TagsDisplay != null)
        {
            TagsDisplay.Add(args.ItemData.TagName);
            await TagsDisplayChanged.InvokeAsync(TagsDisplay);
        }
    }
    public Dictionary<string, string> Lang { get; set; } = new Dictionary<string, string>()
    {
        {"Select a Tags","اختر علامات تصنيف الصنف" },
    };

    string Translate(string key)
    {
        if (languageHelper.LangCode.ToLower() == "ar")
        {
            return Lang.GetValueOrDefault(key);
        }
        else
        {
            return key;
        }
    }

    /// <summary>
    /// Unlike select and remove, this always raises TagsDisplayChanged, so the parent gets an empty
    /// list even if it never supplied TagsDisplay. It assigns new lists instead of clearing the old
    /// ones, which leaves any list the parent still holds unchanged.
    /// </summary>
    async Task Cleared()
    {
        Tags = new List<int>();
        TagsDisplay = new List<string>();
        await TagsChanged.InvokeAsync(Tags);
        await TagsDisplayChanged.InvokeAsync(TagsDisplay);
    }

    [Inject] LanguageHelper languageHelper { get; set; }
}
