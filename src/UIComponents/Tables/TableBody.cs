/*
 * Renders one data row of a table from the TableRow template and, when expanded, a second row from
 * TableRow2 below it. A double click on the row raises RowClicked with its item. When
 * HasNestedData is set, a leading toggle cell flips ShowNestedRow. A row flagged IsLastRow is
 * wrapped in an IntersectionObserve component. While that row is visible, it renders an
 * AsyncOperation that runs GetNextItems, so scrolling to the end asks the parent for the next
 * page.
 */
using Ljbc1994.Blazor.IntersectionObserver;
using Ljbc1994.Blazor.IntersectionObserver.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using GaldaTra.Common.Components.Utilities;

namespace GaldaTra.Common.UIComponents.Tables;

public class TableBody<TItem> : ComponentBase
{
    [Parameter]
    public bool IsLastRow { get; set; }

    [Parameter]
    public TItem? value { get; set; }

    [Parameter]
    public bool HasNestedData { get; set; }

    [Parameter]
    public EventCallback GetNextItems { get; set; }

    [Parameter]
    public EventCallback<TItem> RowClicked { get; set; }

    [Parameter]
    public RenderFragment<TItem>? TableRow { get; set; } 

    [Parameter]
    public RenderFragment<TItem>? TableRow2 { get; set; } 

    /// <summary>
    /// Local expansion state, toggled by the arrow cell. It is not a parameter, so the parent never
    /// sets it.
    /// </summary>
    public bool ShowNestedRow { get; set; }

    /// <summary>
    /// Rotates the arrow icon by 180 degrees while the nested row is shown.
    /// </summary>
    public string SetRotaionClass => ShowNestedRow ? "fa-rotate-180" : "";

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Both branches render the same row markup. Only this branch observes visibility, so only
        // the row the parent flags as last can trigger paging.
        if (IsLastRow)
        {
            builder.OpenComponent<IntersectionObserve>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment<IntersectionObserverContext>)(context => rowBuilder =>
            {
                rowBuilder.OpenElement(2, "tr");
                rowBuilder.AddAttribute(3, "ondblclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RowClicked.InvokeAsync(value)));
                // Hands the rendered tr to the observer through context.Ref, so the observer
                // watches that element.
                rowBuilder.AddElementReferenceCapture(4, reference => context.Ref.Current = reference);
                if (HasNestedData)
                {
                    rowBuilder.OpenComponent<TableColumn>(5);
                    rowBuilder.AddComponentParameter(6, "Width", "5%");
                    rowBuilder.AddAttribute(7, "ChildContent", (RenderFragment)(columnBuilder =>
                    {
                        columnBuilder.OpenElement(8, "div");
                        // Toggling inside an EventCallback re-renders this component, which adds
                        // or removes the nested row and swaps the icon class.
                        columnBuilder.AddAttribute(9, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { ShowNestedRow = !ShowNestedRow; }));
                        columnBuilder.OpenElement(10, "i");
                        columnBuilder.AddAttribute(11, "class", "fa-solid fa-sort-down " + SetRotaionClass);
                        columnBuilder.CloseElement();
                        columnBuilder.CloseElement();
                    }));
                    rowBuilder.CloseComponent();
                }
                // TableRow and value are taken as non-null here. The template's cells follow the
                // toggle cell when there is one.
                rowBuilder.AddContent(12, TableRow!(value!));
                rowBuilder.CloseElement();

                // AsyncOperation exists only while the last row intersects the viewport. Its
                // AsyncOpertaion parameter receives GetNextItems, wrapped for this component.
                if (context.IsIntersecting)
                {
                    rowBuilder.OpenComponent<AsyncOperation>(13);
                    rowBuilder.AddComponentParameter(14, "AsyncOpertaion", EventCallback.Factory.Create(this, GetNextItems));
                    rowBuilder.CloseComponent();
                }
            }));
            builder.CloseComponent();

            // The nested row is a sibling tr outside the observer. Its empty 5% cell lines the
            // TableRow2 content up past the toggle column.
            if (ShowNestedRow)
            {
                builder.OpenElement(15, "tr");
                builder.OpenComponent<TableColumn>(16);
                builder.AddComponentParameter(17, "Width", "5%");
                builder.CloseComponent();
                builder.AddContent(18, TableRow2!(value!));
                builder.CloseElement();
            }
        }
        else
        {
            // The same row without the observer, so reaching it never fetches more items.
            builder.OpenElement(19, "tr");
            builder.AddAttribute(20, "ondblclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RowClicked.InvokeAsync(value)));
            if (HasNestedData)
            {
                builder.OpenComponent<TableColumn>(21);
                builder.AddComponentParameter(22, "Width", "5%");
                builder.AddAttribute(23, "ChildContent", (RenderFragment)(columnBuilder =>
                {
                    columnBuilder.OpenElement(24, "div");
                    columnBuilder.AddAttribute(25, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { ShowNestedRow = !ShowNestedRow; }));
                    columnBuilder.OpenElement(26, "i");
                    columnBuilder.AddAttribute(27, "class", "fa-solid fa-sort-down " + SetRotaionClass);
                    columnBuilder.CloseElement();
                    columnBuilder.CloseElement();
                }));
                builder.CloseComponent();
            }
            builder.AddContent(28, TableRow!(value!));
            builder.CloseElement();

            if (ShowNestedRow)
            {
                builder.OpenElement(29, "tr");
                builder.OpenComponent<TableColumn>(30);
                builder.AddComponentParameter(31, "Width", "5%");
                builder.CloseComponent();
                builder.AddContent(32, TableRow2!(value!));
                builder.CloseElement();
            }
        }
    }
}
