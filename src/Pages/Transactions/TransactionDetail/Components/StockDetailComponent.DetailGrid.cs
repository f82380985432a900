/*
 * Builds, with hand-written render tree calls, the edit settings, event wiring and columns of a
 * Syncfusion grid of GrnDetail rows, plus small helpers for button labels, tooltip capture and the
 * latest landing cost. RenderDetailGridContent emits a GridEditSettings component, then a
 * GridEvents component that routes grid events to handlers in this class or its base, then
 * MdGridColumns, whose content comes from RenderGridColumns. EnableDetailsEdit drives every
 * editing permission and both context-menu flags, so one value switches the grid between read-only
 * and batch editing.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Popups;
using GaldaTra.Common.Components.GridComponents;
using GaldaTra.Common.Pages.Transactions.Components;
using GaldaTra.Common.ViewModels.Documents;

namespace GaldaTra.Common.Pages.Transactions.TransactionDetail.Components;

public partial class StockDetailComponent: StockDetailComponentbase
{
    private void RenderCloseButtonContent(RenderTreeBuilder builder)
    {
        // Blazor's diff matches frames across renders by sequence numbers such as 349, so they
        // should stay fixed literals rather than computed values.
        builder.AddContent(349, TranslateTxt("Close"));
    }

    private void RenderDeleteButtonContent(RenderTreeBuilder builder)
    {
        builder.AddContent(376, TranslateTxt("Delete"));
    }

    private void CaptureActionTooltip(object value)
    {
        // The cast assumes the captured reference is an SfTooltip; any other object throws
        // InvalidCastException.
        ActionTooltip = (SfTooltip)value;
    }

    private void SetLatestLandingCost(double? value)
    {
        // A null value clears the cost on the row being edited.
        PODetailToEdit.LatestLandingCost = value;
    }

    private void RenderDetailGridContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridEditSettings>(402);
        builder.AddComponentParameter(403, "AllowEditing", EnableDetailsEdit);
        builder.AddComponentParameter(404, "AllowDeleting", EnableDetailsEdit);
        builder.AddComponentParameter(405, "AllowAdding", EnableDetailsEdit);
        builder.AddComponentParameter(406, "AllowEditOnDblClick", EnableDetailsEdit);
        // Adding, editing, deleting and double-click editing all follow EnableDetailsEdit, so no
        // single edit action can be enabled on its own here.
        builder.AddComponentParameter(407, "NewRowPosition", Syncfusion.Blazor.Grids.NewRowPosition.Bottom);
        builder.AddComponentParameter(408, "ShowConfirmDialog", false);
        builder.AddComponentParameter(409, "AllowNextRowEdit", true);
        // Batch mode keeps edits pending until the batch is saved. With ShowConfirmDialog set to
        // false, no confirmation dialog is shown.
        builder.AddComponentParameter(410, "Mode", Syncfusion.Blazor.Grids.EditMode.Batch);
        builder.CloseComponent();
        builder.AddMarkupContent(411, "\n\n                    ");
        builder.OpenComponent<GridEvents<GrnDetail>>(412);
        builder.AddComponentParameter(413, "OnBatchDelete",
            EventCallback.Factory.Create<BeforeBatchDeleteArgs<GrnDetail>>(this,
                new Func<BeforeBatchDeleteArgs<GrnDetail>, Task>(RowDeleted)));
        builder.AddComponentParameter(414, "OnToolbarClick",
            EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.ClickEventArgs>(this,
                new Func<Syncfusion.Blazor.Navigations.ClickEventArgs, Task>(ToolbarClickHandler)));
        // The handler takes no parameters, so the object argument the grid supplies is dropped and
        // ClearFiltering runs on creation.
        builder.AddComponentParameter(415, "Created",
            EventCallback.Factory.Create<object>(this, new Func<Task>(ClearFiltering)));
        builder.AddComponentParameter(416, "RowSelected",
            EventCallback.Factory.Create<RowSelectEventArgs<GrnDetail>>(this,
                new Action<RowSelectEventArgs<GrnDetail>>(HandleRowSelected)));
        builder.AddComponentParameter(417, "ContextMenuItemClicked",
            EventCallback.Factory.Create<ContextMenuClickEventArgs<GrnDetail>>(this,
                new Func<ContextMenuClickEventArgs<GrnDetail>, Task>(HandleContextMenuClick)));
        builder.AddComponentParameter(418, "ContextMenuOpen",
            EventCallback.Factory.Create<ContextMenuOpenEventArgs<GrnDetail>>(this,
                new Action<ContextMenuOpenEventArgs<GrnDetail>>(HandleContextMenuOpen)));
        builder.CloseComponent();
        builder.AddMarkupContent(419, "\n\n\n                    ");
        builder.OpenComponent<MdGridColumns>(420);
        // Column definitions come from RenderGridColumns as MdGridColumns' child content.
        builder.AddAttribute(421, "ChildContent", new RenderFragment(RenderGridColumns));
        builder.CloseComponent();
    }

    private void HandleRowSelected(RowSelectEventArgs<GrnDetail> e)
    {
        OnRowSelected(e.Data);
    }

    private Task HandleContextMenuClick(ContextMenuClickEventArgs<GrnDetail> e)
    {
        return GridComp.OnContextMenuClick(e);
    }

    private void HandleContextMenuOpen(ContextMenuOpenEventArgs<GrnDetail> e)
    {
        // EnableDetailsEdit is passed for both flags, so the two context-menu options are always
        // on or off together.
        this.ContextMenuOpen<GrnDetail>(e, EnableDetailsEdit, EnableDetailsEdit);
    }
}
