/*
 * Shows a product's supplier references in a grid, together with an add toolbar, an edit dialog, a
 * reference search modal, a transactions dialog and a delete confirmation modal, all built in
 * BuildRenderTree and reached later through captured component references. Grid Edit and Delete
 * requests go to ActionBeginHandler, which cancels the grid's own handling and sends edits to the
 * dialog and deletes through the confirmation modal; only a confirmed delete is let through.
 * Saving runs through ProductReferenceValidations, which saves directly, clears a conflicting
 * reference, or opens the search modal whose callback may save later. SuppliersList,
 * EditSupplierRef and the delete flag are the state these steps share, and the grid is refreshed
 * after each change to the list.
 */
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Popups;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text.Json;
using System.Threading.Tasks;
using SoldaRa.Shared.Extensions;
using GaldaTra.Common.Components.ProductComponents;
using GaldaTra.Common.Components.SearchBoxes;
using GaldaTra.Common.Pages.InventoryQuavoto.Products;
using GaldaTra.Common.Services.AuthproviderServices;
using GaldaTra.Common.Services.Product;
using GaldaTra.Common.Services;
using GaldaTra.Common.Shared;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.Helper;
using GaldaTra.Common.ViewModels.Masters;
using GaldaTra.Common.ViewModels.Partners;

namespace GaldaTra.Common.Pages.Products.ProductDetailsComponents
{
    /// <summary>
    /// The component is built in code, so every child component and callback is wired in
    /// BuildRenderTree; the sequence numbers there are fixed per call site so Blazor's diffing can
    /// match frames between renders.
    /// </summary>
    public class ProductSupplierReferencesComponent : ComponentBase
    {
        /// <summary>
        /// Defaults to a new instance, so the catch block in ActionBeginHandler still has an object
        /// to call when no ancestor cascades one.
        /// </summary>
        [CascadingParameter]
        public Error Error { get; set; } = new Error();

        [Inject]
        public SharedAuthService SharedAuthService { get; set; }

        [Inject]
        public IToastService ToastService { get; set; }

        [Inject]
        public ProductsService ProductsService { get; set; }

        [Inject]
        public DictionaryService DictionarySrv { get; set; }

        [Inject]
        public LanguageHelper _languageHelper { get; set; }

        [Parameter]
        public List<SupplierReferenceDto> SuppliersList { get; set; }

        /// <summary>
        /// Only the keys are checked: ADD shows the toolbar, while EDIT and DELETE add the matching
        /// grid command buttons. The values are never read here.
        /// </summary>
        [Parameter]
        public Dictionary<string, string> Perms { get; set; } = new();

        [Parameter]
        public int ScreenId { get; set; }

        /// <summary>
        /// When true, it hides the add toolbar and the Edit and Delete commands, whatever Perms
        /// holds.
        /// </summary>
        [Parameter]
        public bool Disabled { get; set; }

        /// <summary>
        /// Fills in the reference of a new entry. In ProductReferenceValidations, a reference equal
        /// to it skips the conflict checks and goes straight to save.
        /// </summary>
        [Parameter]
        public string Sku { get; set; } = string.Empty;

        [Parameter]
        public bool EditState { get; set; } = false;

        /// <summary>
        /// Stamped on new references in SaveProductReference just before they are created.
        /// </summary>
        [Parameter]
        public int ProductId { get; set; } = 0;

        /// <summary>
        /// Looks up display text by key for this screen; every label, toast and header in the
        /// component goes through it.
        /// </summary>
        public string Translate(string key) => DictionarySrv.GetDictionaryValue(key, ScreenId);

        /// <summary>
        /// Reassigned by the reference capture in BuildRenderTree once the grid renders, so Refresh
        /// and DeleteRecordAsync reach the rendered grid and not the initial new instance.
        /// </summary>
        public SfGrid<SupplierReferenceDto> SuppliersGrid { get; set; } = new SfGrid<SupplierReferenceDto>();

        /// <summary>
        /// Reassigned by its reference capture when rendered; ProductReferenceValidations opens it
        /// when the typed reference exists only under other suppliers.
        /// </summary>
        public SearchProductsByReference SearchModal { get; set; } = new SearchProductsByReference();

        /// <summary>
        /// Reassigned by its reference capture; each row's eye button opens it with that row's
        /// reference Id.
        /// </summary>
        public ProductTransactionsBySupplier transactionsBySupplier { get; set; } = new ProductTransactionsBySupplier();

        //Variables Editing Modal
        public bool EditingDialogOpen { get; set; } = false;
        /// <summary>
        /// Built in OpenProductRefDialog. For edits it reads EditSupplierRef, so that object must
        /// be set before the dialog is opened.
        /// </summary>
        public string EditingDialogHeaderMsg { get; set; } = string.Empty;
        /// <summary>
        /// The record the dialog binds to. For edits it is a JSON copy of the grid row, so typing
        /// in the dialog leaves the row unchanged until SaveProductReference copies the fields
        /// back.
        /// </summary>
        public SupplierReferenceDto EditSupplierRef { get; set; } = new SupplierReferenceDto();

        /// <summary>
        /// Set when the confirmation is shown; the confirmed pass deletes this Id and does not read
        /// the row from the event.
        /// </summary>
        public int RefToDelete { get; set; }
        /// <summary>
        /// Two-pass flag: while false, a Delete request only shows the modal.
        /// OnRefDeleteConfirmatin sets it so that the grid's next Delete request performs the
        /// deletion, and it is reset after either outcome.
        /// </summary>
        public bool ConfirmRefDelete { get; set; } = false;
        public string ProductRefDeleteMessage { get; set; } = string.Empty;
        public DeleteConfirmModal ReferenceDeleteConfirmation { get; set; } = new DeleteConfirmModal();

        /// <summary>
        /// A refId of 0 means a new reference: a fresh object whose reference is the product's Sku.
        /// Any other value keeps the current EditSupplierRef and only builds the header from it;
        /// for example, reference A1 from supplier X gives "Edit[A1] From X" after translation.
        /// </summary>
        public void OpenProductRefDialog(int refId)
        {
            if (refId == 0)
            {
                EditingDialogHeaderMsg = Translate("New Product Reference");
                EditSupplierRef = new SupplierReferenceDto { ProductReference = Sku };
            }
            else
            {
                EditingDialogHeaderMsg = $"{Translate("Edit")}[{EditSupplierRef.ProductReference}] {Translate("From")} {EditSupplierRef.SupplierName}";
            }

            // Setting the flag is enough because the dialog's Visible attribute reads it on the
            // next render.
            EditingDialogOpen = true;
        }

        /// <summary>
        /// Handles the grid's action-begin event for every request type, but only BeginEdit and
        /// Delete are acted on; other request types pass through untouched.
        /// </summary>
        public async Task ActionBeginHandler(ActionEventArgs<SupplierReferenceDto> Args)
        {
            try
            {
                if (Args.RequestType == Syncfusion.Blazor.Grids.Action.BeginEdit)
                {
                    //Cancel Event to avois inline Editing 
                    Args.Cancel = true;

                    // Only references whose CompanyId matches the active company can be edited;
                    // any other row gets a warning and no dialog.
                    if (Args.Data.CompanyId != SharedAuthService.ActiveCompany.Id)
                    { ToastService.ShowWarning(Translate("Cannot Edit Another Company's Supplier Reference")); }
                    else if (await ProductsService.ReferenceHasTransactions(Args.Data.Id))
                    { ToastService.ShowWarning(Translate("Cannot Edit This Reference Since it is already Used in Transactions")); }
                    else
                    {
                        // Assigned before opening the dialog because the header text is built from
                        // this object; the dialog edits a copy of the grid's row instance.
                        EditSupplierRef = JsonSerializer.Deserialize<SupplierReferenceDto>(JsonSerializer.Serialize(Args.Data));
                        OpenProductRefDialog(EditSupplierRef.Id);
                    }
                }

                // Delete arrives twice: first from the grid's Delete command, then from
                // DeleteRecordAsync after the user confirms.
                if (Args.RequestType == Syncfusion.Blazor.Grids.Action.Delete)
                {
                    //Cancel Event to avois inline Editing 
                    Args.Cancel = true;

                    // Checked on both passes, so a reference that gains transactions while the
                    // modal is open is still refused, and the flag is cleared for the next
                    // attempt.
                    if (await ProductsService.ReferenceHasTransactions(Args.Data.Id))
                    {
                        ToastService.ShowWarning(Translate("Cannot Delete This Reference Since it is already Used in Transactions"));
                        ConfirmRefDelete = false;
                        return;
                    }

                    if (ConfirmRefDelete)
                    {
                        // Lifting the cancel lets the grid finish its own delete; the service call
                        // and list removal below happen explicitly as well.
                        Args.Cancel = false;
                        await ProductsService.DeleteSupplierReference(RefToDelete);
                        // Removes every list entry with that Id from the bound list, so the
                        // refreshed grid no longer shows the row.
                        SuppliersList.RemoveAll(r => r.Id == RefToDelete);
                        ConfirmRefDelete = false;
                        await SuppliersGrid.Refresh();
                    }
                    else
                    {   
                        // For example, supplier X with reference A1 gives "Are you sure you want
                        // to delete the Product Reference : (X - A1)" after translation.
                        ProductRefDeleteMessage = $"{Translate("Are you sure you want to delete the")} {Translate("Product Reference")} : ({Args.Data.SupplierName} - {Args.Data.ProductReference})";
                        RefToDelete = Args.Data.Id;
                        ReferenceDeleteConfirmation.Show();
                    }
                }

            }
            catch (Exception ex)
            {
                // Any exception from the service calls or the grid goes to the cascaded Error;
                // flags or dialog state set before the throw stay as they were.
                await Error.ProcessError(ex);
            }
        }

        /// <summary>
        /// Runs from the dialog's Save button. A missing or zero SupplierId, or an empty reference,
        /// stops here with an info toast and nothing is saved.
        /// </summary>
        public async Task ProductReferenceValidations()
        {
            if (
                    (!EditSupplierRef.SupplierId.HasValue || EditSupplierRef.SupplierId == 0)
                    || EditSupplierRef.ProductReference.IsNullOrEmpty()
               )
            {
                ToastService.ShowInfo(Translate("All Fields are required"));
                return;
            }

            // Looks up references with the same text and drops the one being edited by Id, so
            // re-saving an unchanged reference is not counted as a clash with itself.
            List<ProductSupplierReferenceDto> prodRefsUnderselectedSupplier = (await ProductsService.GetSupplierReferenceByRef(EditSupplierRef.ProductReference)).Where(r => r.Id != EditSupplierRef.Id).ToList();

            // Matches count only when the reference differs from Sku; a reference equal to Sku, or
            // one with no matches, goes straight to SaveProductReference.
            if (prodRefsUnderselectedSupplier.Count() > 0 && EditSupplierRef.ProductReference != Sku)
            {
                // A match under the chosen supplier is a conflict: a warning is shown and the
                // field is cleared so a different reference must be typed.
                ProductSupplierReferenceDto? prodUnderSupplier = prodRefsUnderselectedSupplier.FirstOrDefault(r => r.SupplierId == EditSupplierRef.SupplierId);
                // Takes any remaining match, under another supplier, which sends the flow to the
                // search modal.
                ProductSupplierReferenceDto? prodWithRef = prodRefsUnderselectedSupplier.FirstOrDefault();
                if (prodUnderSupplier != null)
                {
                    ToastService.ShowWarning(Translate("Product Reference Already Exists Under This Supplier"));
                    EditSupplierRef.ProductReference = string.Empty;
                }
                else if (prodWithRef != null)
                {
                    //Open Modal to Search for The Product
                    StateHasChanged();
                    // Nothing is saved here; OnSaveSupplier saves later, and only if the modal
                    // reports true through its SaveSupplier callback.
                    await SearchModal.Open(EditSupplierRef.ProductReference);
                }
            }
            else
            {
                await SaveProductReference();
            }
        }

        /// <summary>
        /// An Id of 0 means create; any other Id means update an existing row in SuppliersList.
        /// </summary>
        public async Task SaveProductReference()
        {
            if (EditSupplierRef.Id == 0)//Save if Info Does not Exists
            {
                EditSupplierRef.ProductId = ProductId;

                // The object returned by the service replaces EditSupplierRef, and that same
                // instance is then added to the list, so the new row and the dialog's record are
                // one object.
                EditSupplierRef = await ProductsService.CreateSupplierReference(EditSupplierRef);

                // The parameter can arrive null; a list is created here so the Add below has a
                // target.
                if (SuppliersList == null)
                {
                    SuppliersList = new List<SupplierReferenceDto>();
                }

                SuppliersList.Add(EditSupplierRef);

                ToastService.ShowSuccess(Translate("Supplier Reference created."));
            }
            else
            {
                // First throws if the edited Id is not in SuppliersList. The lookup runs before
                // the update call, so in that case nothing is sent to the service.
                SupplierReferenceDto editref = SuppliersList.First(r => r.Id == EditSupplierRef.Id);
                await ProductsService.UpdateSupplierRef(EditSupplierRef);

                // Only supplier Id, supplier name and reference are copied back to the grid row,
                // and only after the service update has completed.
                editref.SupplierId = EditSupplierRef.SupplierId;
                editref.SupplierName = EditSupplierRef.SupplierName;
                editref.ProductReference = EditSupplierRef.ProductReference;

                ToastService.ShowSuccess(Translate("Supplier Reference updated."));
            }

            //Close Dialog
            EditingDialogOpen = false;

            //Refresh Suppliers Grid
            await SuppliersGrid.Refresh();
        }

        /// <summary>
        /// Callback from the search modal: true saves the pending EditSupplierRef, and false clears
        /// its reference so the dialog shows an empty field to retype.
        /// </summary>
        public async Task OnSaveSupplier(bool saved)
        {
            if (saved)
            {
                await SaveProductReference();
            }
            else
            {
                EditSupplierRef.ProductReference = string.Empty;
            }
        }

        /// <summary>
        /// Callback from the delete confirmation modal, through its ConfirmationChanged event.
        /// </summary>
        public async Task OnRefDeleteConfirmatin(bool confirmation)
        {
            if (confirmation)
            {
                ConfirmRefDelete = true;
                // Raises a second Delete on the grid, which ActionBeginHandler now treats as
                // confirmed because the flag is set first.
                await SuppliersGrid.DeleteRecordAsync();
            }
            else
            {
                // Declining clears the flag so the next Delete command shows the modal again
                // instead of deleting.
                ConfirmRefDelete = false;
                ReferenceDeleteConfirmation.close();
            }
        }

        /// <summary>
        /// Renders the toolbar only when permitted, then always the grid, the edit dialog, the
        /// search modal, the transactions dialog and the delete modal. Later handlers rely on their
        /// reference captures.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            //Toolbar with the New Reference button
            if (Perms.ContainsKey("ADD") && !Disabled)
            {
                builder.OpenComponent<Syncfusion.Blazor.Navigations.SfToolbar>(0);
                builder.AddAttribute(1, "ChildContent", (RenderFragment)(toolbar =>
                {
                    toolbar.OpenComponent<Syncfusion.Blazor.Navigations.ToolbarItems>(2);
                    toolbar.AddAttribute(3, "ChildContent", (RenderFragment)(items =>
                    {
                        items.OpenComponent<Syncfusion.Blazor.Navigations.ToolbarItem>(4);
                        items.AddAttribute(5, "Align", Syncfusion.Blazor.Navigations.ItemAlign.Left);
                        items.AddAttribute(6, "Template", (RenderFragment)(template =>
                        {
                            template.OpenComponent<MdButton>(7);
                            template.AddAttribute(8, "IconClass", "fa-solid fa-plus");
                            template.AddAttribute(9, "Height", "35px");
                            // Passing 0 opens the dialog in create mode, with the reference
                            // prefilled from Sku.
                            template.AddAttribute(10, "OnClick", EventCallback.Factory.Create(this, () => OpenProductRefDialog(0)));
                            template.AddAttribute(11, "ChildContent", (RenderFragment)(content => content.AddContent(12, Translate("New Reference"))));
                            template.CloseComponent();
                        }));
                        items.CloseComponent();
                    }));
                    toolbar.CloseComponent();
                }));
                builder.CloseComponent();
            }

            //Suppliers Grid
            builder.OpenComponent<SfGrid<SupplierReferenceDto>>(13);
            // Bound to SuppliersList itself, so the Add and RemoveAll calls on the list show up
            // once the grid is refreshed.
            builder.AddAttribute(14, "DataSource", SuppliersList);
            builder.AddAttribute(15, "EnableAdaptiveUI", true);
            builder.AddAttribute(16, "AdaptiveUIMode", AdaptiveMode.Mobile);
            builder.AddAttribute(17, "RowRenderingMode", RowDirection.Vertical);
            builder.AddAttribute(18, "AllowPaging", true);
            builder.AddAttribute(19, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<GridEvents<SupplierReferenceDto>>(20);
                // Every grid action, including Edit and Delete commands, goes through
                // ActionBeginHandler before the grid acts.
                grid.AddAttribute(21, "OnActionBegin", EventCallback.Factory.Create<ActionEventArgs<SupplierReferenceDto>>(this, ActionBeginHandler));
                grid.CloseComponent();

                grid.OpenComponent<GridEditSettings>(22);
                // Double-click editing is off; editing starts only from the Edit command, which
                // ActionBeginHandler cancels and replaces with the dialog.
                grid.AddAttribute(23, "AllowEditOnDblClick", false);
                grid.AddAttribute(24, "AllowAdding", true);
                grid.AddAttribute(25, "AllowEditing", true);
                grid.AddAttribute(26, "AllowDeleting", true);
                grid.CloseComponent();

                grid.OpenComponent<GridColumns>(27);
                grid.AddAttribute(28, "ChildContent", (RenderFragment)(columns =>
                {
                    columns.OpenComponent<GridColumn>(29);
                    columns.AddAttribute(30, "Field", "Id");
                    columns.AddAttribute(31, "Visible", false);
                    // Marks Id as the row key, which the grid needs to find the selected row for
                    // edit and delete.
                    columns.AddAttribute(32, "IsPrimaryKey", true);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(33);
                    columns.AddAttribute(34, "Width", "auto");
                    columns.AddAttribute(35, "ChildContent", (RenderFragment)(commandColumn =>
                    {
                        commandColumn.OpenComponent<GridCommandColumns>(36);
                        commandColumn.AddAttribute(37, "ChildContent", (RenderFragment)(commands =>
                        {
                            commands.OpenComponent<GridCommandColumn>(38);
                            // Save and Cancel commands are rendered whatever Disabled or Perms
                            // hold; only Edit and Delete depend on them.
                            commands.AddAttribute(39, "Type", CommandButtonType.Save);
                            commands.AddAttribute(40, "ButtonOption", new CommandButtonOptions { IconCss = "fas fa-save colorBlue", CssClass = "e-flat" });
                            commands.CloseComponent();

                            commands.OpenComponent<GridCommandColumn>(41);
                            commands.AddAttribute(42, "Type", CommandButtonType.Cancel);
                            commands.AddAttribute(43, "ButtonOption", new CommandButtonOptions { IconCss = "e-icons e-cancel-icon colorRed", CssClass = "e-flat" });
                            commands.CloseComponent();

                            if (!Disabled)
                            {
                                if (Perms.ContainsKey("EDIT"))
                                {
                                    commands.OpenComponent<GridCommandColumn>(44);
                                    commands.AddAttribute(45, "Type", CommandButtonType.Edit);
                                    commands.AddAttribute(46, "ButtonOption", new CommandButtonOptions { IconCss = "e-icons e-edit colorBlue", CssClass = "e-flat" });
                                    commands.CloseComponent();
                                }

                                if (Perms.ContainsKey("DELETE"))
                                {
                                    commands.OpenComponent<GridCommandColumn>(47);
                                    commands.AddAttribute(48, "Type", CommandButtonType.Delete);
                                    commands.AddAttribute(49, "ButtonOption", new CommandButtonOptions { IconCss = "e-icons e-delete colorRed", CssClass = "e-flat" });
                                    commands.CloseComponent();
                                }
                            }
                        }));
                        commandColumn.CloseComponent();
                    }));
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(50);
                    columns.AddAttribute(51, "Field", "SupplierName");
                    columns.AddAttribute(52, "HeaderText", Translate("Supplier"));
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(53);
                    columns.AddAttribute(54, "Field", "ProductReference");
                    columns.AddAttribute(55, "HeaderText", Translate("Reference"));
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(56);
                    columns.AddAttribute(57, "Template", (RenderFragment<object>)(context => cell =>
                    {
                        // The context is the row; if it is not a SupplierReferenceDto, a new
                        // object is used and the button opens the dialog with that object's
                        // default Id.
                        SupplierReferenceDto SupRef = context as SupplierReferenceDto ?? new SupplierReferenceDto();
                        cell.OpenComponent<MdButton>(58);
                        cell.AddAttribute(59, "IconClass", "fa-regular fa-eye");
                        // The lambda captures this row's object, so each eye button opens the
                        // transactions dialog for its own reference Id.
                        cell.AddAttribute(60, "OnClick", EventCallback.Factory.Create(this, () => transactionsBySupplier.OpenDialog(SupRef.Id)));
                        cell.CloseComponent();
                    }));
                    columns.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            // Replaces SuppliersGrid with the rendered grid, which SaveProductReference and
            // OnRefDeleteConfirmatin act on.
            builder.AddComponentReferenceCapture(61, value => SuppliersGrid = (SfGrid<SupplierReferenceDto>)value);
            builder.CloseComponent();

            //Editing Dialog
            builder.OpenComponent<SfDialog>(62);
            builder.AddAttribute(63, "IsModal", true);
            builder.AddAttribute(64, "ShowCloseIcon", true);
            builder.AddAttribute(65, "CloseOnEscape", true);
            builder.AddAttribute(66, "AllowDragging", true);
            builder.AddAttribute(67, "Width", "400px");
            // Visible reads EditingDialogOpen, and VisibleChanged writes it back when the dialog
            // closes itself through the close icon or Escape, keeping the flag in step.
            builder.AddAttribute(68, "Visible", EditingDialogOpen);
            builder.AddAttribute(69, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => EditingDialogOpen = value));
            builder.AddAttribute(70, "ChildContent", (RenderFragment)(dialog =>
            {
                dialog.OpenComponent<DialogTemplates>(71);
                dialog.AddAttribute(72, "Header", (RenderFragment)(header =>
                {
                    header.OpenElement(73, "b");
                    header.AddContent(74, EditingDialogHeaderMsg);
                    header.CloseElement();
                }));
                dialog.AddAttribute(75, "Content", (RenderFragment)(content =>
                {
                    content.OpenComponent<GridItem>(76);
                    content.AddAttribute(77, "NameTemplate", (RenderFragment)(name => name.AddContent(78, Translate("Supplier"))));
                    content.AddAttribute(79, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<SearchSuppliers>(80);
                        // The name and the Id come back through separate callbacks: the name feeds
                        // the grid's Supplier column after a save, and the Id is what validation
                        // checks.
                        item.AddAttribute(81, "SupplierChosen", EventCallback.Factory.Create<SupplierDto>(this, e => EditSupplierRef.SupplierName = e.SupplierName));
                        item.AddAttribute(82, "SupplierIdValue", EditSupplierRef.SupplierId);
                        item.AddAttribute(83, "SupplierIdValueChanged", EventCallback.Factory.Create<int?>(this, value => EditSupplierRef.SupplierId = value));
                        item.CloseComponent();
                    }));
                    content.CloseComponent();

                    content.OpenComponent<GridItem>(84);
                    content.AddAttribute(85, "NameTemplate", (RenderFragment)(name => name.AddContent(86, Translate("Product Reference"))));
                    content.AddAttribute(87, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<SfTextBox>(88);
                        item.AddAttribute(89, "Placeholder", Translate("Product Reference"));
                        item.AddAttribute(90, "FloatLabelType", FloatLabelType.Never);
                        // Value, ValueChanged and ValueExpression together make a two-way binding
                        // to EditSupplierRef.ProductReference, so clearing it in code also clears
                        // the box.
                        item.AddAttribute(91, "Value", EditSupplierRef.ProductReference);
                        item.AddAttribute(92, "ValueChanged", EventCallback.Factory.Create<string>(this, value => EditSupplierRef.ProductReference = value));
                        item.AddAttribute(93, "ValueExpression", (Expression<Func<string>>)(() => EditSupplierRef.ProductReference));
                        item.CloseComponent();
                    }));
                    content.CloseComponent();
                }));
                dialog.AddAttribute(94, "FooterTemplate", (RenderFragment)(footer =>
                {
                    footer.OpenElement(95, "div");
                    footer.AddAttribute(96, "class", "d-flex justify-content-end");
                    footer.OpenComponent<MdButton>(97);
                    // Save runs the validations first; SaveProductReference is reached only
                    // through them or through the search modal's callback.
                    footer.AddAttribute(98, "OnClick", EventCallback.Factory.Create(this, ProductReferenceValidations));
                    footer.AddAttribute(99, "ChildContent", (RenderFragment)(button => button.AddContent(100, Translate("Save"))));
                    footer.CloseComponent();
                    footer.CloseElement();
                }));
                dialog.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<SearchProductsByReference>(101);
            // The search modal reports its outcome here, and OnSaveSupplier saves or clears the
            // reference.
            builder.AddAttribute(102, "SaveSupplier", EventCallback.Factory.Create<bool>(this, OnSaveSupplier));
            builder.AddComponentReferenceCapture(103, value => SearchModal = (SearchProductsByReference)value);
            builder.CloseComponent();

            builder.OpenComponent<ProductTransactionsBySupplier>(104);
            builder.AddComponentReferenceCapture(105, value => transactionsBySupplier = (ProductTransactionsBySupplier)value);
            builder.CloseComponent();

            builder.OpenComponent<DeleteConfirmModal>(106);
            builder.AddAttribute(107, "ConfirmationChanged", EventCallback.Factory.Create<bool>(this, OnRefDeleteConfirmatin));
            // The message set in ActionBeginHandler is passed on every render, and changes made
            // inside the modal are written back through ConfirmationMessageChanged.
            builder.AddAttribute(108, "ConfirmationMessage", ProductRefDeleteMessage);
            builder.AddAttribute(109, "ConfirmationMessageChanged", EventCallback.Factory.Create<string>(this, value => ProductRefDeleteMessage = value));
            // Replaces ReferenceDeleteConfirmation with the rendered modal, so the Show call in
            // ActionBeginHandler and the close call in OnRefDeleteConfirmatin reach it.
            builder.AddComponentReferenceCapture(110, value => ReferenceDeleteConfirmation = (DeleteConfirmModal)value);
            builder.CloseComponent();
        }
    }
}
