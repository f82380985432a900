/*
 * Renders a permission-gated administration page that lists payment types in a grid and lets the
 * user add, edit and delete them through a modal edit dialog and a confirmation modal.
 * OnInitializedAsync loads the screen's translations and the list. BuildRenderTree builds the
 * whole UI in code and wires its buttons to CreateNewPaymentType, EditButtonClicked and Remove.
 * Those handlers set the shared state (EditingEntity, DataToDelete, ShowEditDialog) that the
 * dialog and modal read on the next render. SaveChanges and ConfirmDelete call the payment type
 * service, reload the full list and reset the dialog through Clear, and fixed Id arrays lock some
 * fields or actions for particular records.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Newtonsoft.Json;
using GaldaTra.Common.Components.Utilities;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.Administration;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.ViewModels.POS;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Popups;
using Blazored.Toast.Services;
using GaldaTra.Common.Layouts;

namespace GaldaTra.Common.Pages.Administration.Settings
{
    /// <summary>
    /// The page is only reachable by authorized users, and the rendered content is further filtered
    /// by the Perm component's per-screen permissions.
    /// </summary>
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/BO/PaymentTypeManagement")]
    public class PaymentTypesManagement : ComponentBase
    {
        [Inject]
        public PosPaymentTypeService PosPaymentTypeService { get; set; } = default!; 

        [Inject]
        public DictionaryService DictionaryService { get; set; } = default!;

        [Inject]
        public IToastService toastService { get; set; } = default!;

        [Inject]
        public LanguageHelper languageHelper { get; set; } = default!;

        /// <summary>
        /// Grid data source. It is replaced with a new list after every successful load, save or
        /// delete, and is never patched in place.
        /// </summary>
        public List<PaymentType> paymentTypes { get; set; } = new();

        /// <summary>
        /// Replaced by the reference capture in BuildRenderTree once the grid renders.
        /// ConfirmDelete calls DeleteRecordAsync on it, so it must point at the rendered grid by
        /// then.
        /// </summary>
        public SfGrid<PaymentType> PaymentGrid { get; set; } = new SfGrid<PaymentType>();

        /// <summary>
        /// Looks up the display text for Txt under the same screen key that OnInitializedAsync
        /// prepares, so both calls must use the same value.
        /// </summary>
        public string TranslateTxt(String Txt)
        {
            return DictionaryService.GetDictionaryValue(Txt, 1334);
        }

        /// <summary>
        /// The record the edit dialog reads and writes. An Id of 0 marks a new record, which drives
        /// both the dialog header and the add-or-update choice in SaveChanges.
        /// </summary>
        public PaymentType EditingEntity { get; set; } = new PaymentType();
        /// <summary>
        /// Shown in red inside the dialog while non-empty. Validate sets it and Clear empties it.
        /// </summary>
        public string ErrorMessage { get; set; } = string.Empty;


        /// <summary>
        /// Set only by the reference capture during rendering, so Remove and ConfirmDelete rely on
        /// the page having rendered at least once.
        /// </summary>
        public DeleteConfirmModal DeleteConfirmation { get; set; }

        /// <summary>
        /// Holds the row chosen in Remove until ConfirmDelete runs, because the confirmation modal
        /// returns only a bool.
        /// </summary>
        public PaymentType DataToDelete { get; set; }

        /// <summary>
        /// Passed one-way to the dialog's Visible parameter. Closing the dialog goes through Clear,
        /// which sets it back to false so the flag and the dialog stay in sync.
        /// </summary>
        public bool ShowEditDialog { get; set; }

        /// <summary>
        /// Shared by both text boxes in the dialog, so the name and foreign name have the same
        /// maxlength.
        /// </summary>
        public Dictionary<string, object> htmlattribute { get; set; } = new() {
            { "maxlength", "49" },
        };

        public int[] DisableShowInPos { get; set; } = [18, 19, 20, 21, 22];
        /// <summary>
        /// Ids whose name and foreign name boxes are disabled in the dialog, with a warning shown
        /// above them.
        /// </summary>
        public int[] DisableNameUpdate { get; set; } = [1, 2, 16];

        /// <summary>
        /// The translations are prepared before the list is fetched, so the first render's
        /// TranslateTxt calls can find their entries.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                // Must use the same screen key that TranslateTxt passes to GetDictionaryValue.
                await DictionaryService.PrepareScreenDictionaryAsync(1334);    

                // Copied into a List because the grid binds to paymentTypes as an IEnumerable.
                paymentTypes = (await PosPaymentTypeService.GetPaymentTypes()).ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// A fresh entity has Id 0, so the dialog shows the add header and SaveChanges takes the
        /// Add path.
        /// </summary>
        public void CreateNewPaymentType()
        {
            EditingEntity = new PaymentType();
            ShowEditDialog = true;
        }

        /// <summary>
        /// Assigns the grid's own row object rather than a copy. Text typed in the dialog therefore
        /// changes that same instance before Save is pressed.
        /// </summary>
        public void EditButtonClicked(PaymentType EntityToEdit)
        {
            EditingEntity = EntityToEdit;
            ShowEditDialog = true;
        }

        /// <summary>
        /// Checks the name before the foreign name, so only the first missing field is reported.
        /// IsNullOrEmpty lets a whitespace-only value pass.
        /// </summary>
        private bool Validate()
        {
            if (string.IsNullOrEmpty(EditingEntity.PaymentTypeName))
            {
                ErrorMessage = TranslateTxt("The payment type name is required.");
                // StateHasChanged makes the error label appear in the open dialog, which stays
                // open because SaveChanges returns early.
                StateHasChanged();
                return false;
            }

            if (string.IsNullOrEmpty(EditingEntity.ForeignName))
            {
                ErrorMessage = TranslateTxt("The payment type foreign name is required.");
                StateHasChanged();
                return false;
            }
            return true;
        }

        /// <summary>
        /// On a validation failure or an exception the dialog stays open with the entity unchanged,
        /// so the user can correct the input and retry. On success the list is reloaded, the dialog
        /// closed and the state cleared.
        /// </summary>
        public async Task SaveChanges()
        {
            try
            {
                if (!Validate())
                {
                    return;
                }

                // An Id of 0 means the record has not been stored yet, so it is added; any other
                // Id is updated under that Id.
                if (EditingEntity.Id == 0)
                {
                    // ShowInPos is nullable and a new entity starts with it null when the checkbox
                    // was never touched, so null is turned into false before adding. The update
                    // path sends the value as it is.
                    EditingEntity.ShowInPos ??= false;
                    // A null result skips the success toast, but the list is still reloaded and
                    // the dialog closed below.
                    if (await PosPaymentTypeService.Add(EditingEntity) != null)
                    {
                        toastService.ShowSuccess(TranslateTxt("Record was added successfully"));
                    }
                }
                else
                {
                    // The result of Update is not checked, so the success toast appears whenever
                    // the call completes without throwing.
                    await PosPaymentTypeService.Update(EditingEntity.Id, EditingEntity);
                    toastService.ShowSuccess(TranslateTxt("Record was updated successfully"));
                }
                // Reloading from the service replaces any in-memory edits to row objects with the
                // stored values.
                paymentTypes = (await PosPaymentTypeService.GetPaymentTypes()).ToList();
                ShowEditDialog = false;
                Clear();
            }
            catch (Exception)
            {
                // Covers failures from both Add and Update, so the message does not say which one
                // failed.
                toastService.ShowError(TranslateTxt("An error occurred while updating the record."));
            }
        }

        /// <summary>
        /// The edit dialog is hidden first so it cannot sit over the confirmation modal. The row is
        /// kept in DataToDelete for ConfirmDelete.
        /// </summary>
        public void Remove(PaymentType Args)
        {
            ShowEditDialog = false;
            DataToDelete = Args;
            DeleteConfirmation.Show();
        }

        /// <summary>
        /// Called by the confirmation modal with the user's choice. A false value does nothing, and
        /// the modal is closed here only after a successful delete.
        /// </summary>
        public async Task ConfirmDelete(bool deleteConfirmed)
        {
            try
            {
                if (!deleteConfirmed)
                {
                    return;
                }

                // The row is removed through the service's Disable call, and a non-null result is
                // taken as success. Null leads to the failure toast below.
                if (await PosPaymentTypeService.Disable(DataToDelete.Id, DataToDelete) != null)
                {
                    await PaymentGrid.DeleteRecordAsync(); // auto-delete row from Grid UI
                    // The list is reloaded after the grid row is removed, so the grid reflects the
                    // stored data.
                    paymentTypes = (await PosPaymentTypeService.GetPaymentTypes()).ToList();
                    DeleteConfirmation.close();
                    toastService.ShowSuccess(TranslateTxt("Record was deleted successfully"));
                    Clear();
                    return;
                }

                // Reached only when Disable returned null. The modal is not closed on this path.
                toastService.ShowError(TranslateTxt("Failed to delete the record."));
            }
            catch (System.Exception)
            {
                toastService.ShowError(TranslateTxt("An error occurred while deleting the record."));
            }
        }

        /// <summary>
        /// Shared by the Cancel button, the dialog's OnClose event and the end of SaveChanges and
        /// ConfirmDelete. It resets the dialog to an empty new record with no error.
        /// </summary>
        public void Clear()
        {
            ShowEditDialog = false;
            EditingEntity = new PaymentType();
            ErrorMessage = string.Empty;
        }

        /// <summary>
        /// Builds the UI in code with hand-numbered sequence values. Blazor diffs renders by these
        /// numbers, so each call site keeps a fixed, unique number and new calls need numbers not
        /// used elsewhere.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Perm>(0);
            // The Perm component is given the screen code and passes the user's permissions for
            // that screen into ChildContent as a dictionary.
            builder.AddComponentParameter(1, "ScreenCode", "PADMIN");
            builder.AddAttribute(2, "ChildContent", (RenderFragment<Dictionary<string, string>>)(perms => permBuilder =>
            {
                // Only key presence matters. For example, a dictionary holding just EDIT gives
                // canEdit true and canAdd and canDelete false, which hides the add button and
                // disables every Delete button.
                bool canAdd = perms.ContainsKey("ADD");
                bool canEdit = perms.ContainsKey("EDIT");
                bool canDelete = perms.ContainsKey("DELETE");

                permBuilder.OpenComponent<PageTemplate>(3);
                permBuilder.AddComponentParameter(4, "BodyPadding", "1rem");
                permBuilder.AddAttribute(5, "TopLeft", (RenderFragment)(topLeft =>
                {
                    topLeft.OpenComponent<Title>(6);
                    topLeft.AddAttribute(7, "ChildContent", (RenderFragment)(titleBuilder =>
                    {
                        titleBuilder.OpenElement(8, "h1");
                        titleBuilder.AddAttribute(9, "class", "fw-bold");
                        titleBuilder.AddContent(10, TranslateTxt("Payment Type Management"));
                        titleBuilder.CloseElement();
                    }));
                    topLeft.CloseComponent();
                }));
                permBuilder.AddAttribute(11, "TopRight", (RenderFragment)(topRight =>
                {
                    // Without the ADD permission the top-right area renders nothing, so new
                    // records cannot be started from this page.
                    if (canAdd)
                    {
                        topRight.OpenComponent<MdButton>(12);
                        topRight.AddComponentParameter(13, "OnClick", EventCallback.Factory.Create(this, CreateNewPaymentType));
                        topRight.AddComponentParameter(14, "IconClass", "fa-solid fa-plus");
                        topRight.AddAttribute(15, "ChildContent", (RenderFragment)(addContent =>
                        {
                            addContent.AddContent(16, TranslateTxt("Add New Payment Type"));
                        }));
                        topRight.CloseComponent();
                    }
                }));
                permBuilder.AddAttribute(17, "ChildContent", (RenderFragment)(body =>
                {
                    body.OpenComponent<SfGrid<PaymentType>>(18);
                    body.AddComponentParameter(19, "AllowResizing", true);
                    // The current list instance is passed on every render, so assigning a new list
                    // after a reload refreshes the grid.
                    body.AddComponentParameter(20, "DataSource", (IEnumerable<PaymentType>)paymentTypes);
                    body.AddComponentParameter(21, "AllowFiltering", true);
                    body.AddComponentParameter(22, "AllowSorting", true);
                    body.AddComponentParameter(23, "AllowPaging", true);
                    body.AddComponentParameter(24, "EnableAdaptiveUI", true);
                    body.AddComponentParameter(25, "AdaptiveUIMode", AdaptiveMode.Mobile);
                    body.AddComponentParameter(26, "RowRenderingMode", RowDirection.Vertical);
                    body.AddAttribute(27, "ChildContent", (RenderFragment)(gridBuilder =>
                    {
                        gridBuilder.OpenComponent<GridSortSettings>(28);
                        gridBuilder.AddAttribute(29, "ChildContent", (RenderFragment)(sortBuilder =>
                        {
                            sortBuilder.OpenComponent<GridSortColumns>(30);
                            sortBuilder.AddAttribute(31, "ChildContent", (RenderFragment)(sortColumnsBuilder =>
                            {
                                sortColumnsBuilder.OpenComponent<GridSortColumn>(32);
                                sortColumnsBuilder.AddComponentParameter(33, "Field", "Id");
                                // Rows are sorted by Id descending by default, so the highest Id
                                // is shown first.
                                sortColumnsBuilder.AddComponentParameter(34, "Direction", SortDirection.Descending);
                                sortColumnsBuilder.CloseComponent();
                            }));
                            sortBuilder.CloseComponent();
                        }));
                        gridBuilder.CloseComponent();

                        gridBuilder.OpenComponent<GridEditSettings>(35);
                        // These flags mirror the user's permissions for the grid's own editing.
                        // Double-click editing is turned off, so records are edited through the
                        // dialog.
                        gridBuilder.AddComponentParameter(36, "AllowDeleting", canDelete);
                        gridBuilder.AddComponentParameter(37, "AllowAdding", canAdd);
                        gridBuilder.AddComponentParameter(38, "AllowEditing", canEdit);
                        gridBuilder.AddComponentParameter(39, "AllowEditOnDblClick", false);
                        gridBuilder.CloseComponent();

                        gridBuilder.OpenComponent<GridPageSettings>(40);
                        // Shows 20 rows per page with page sizes up to All, and 5 page numbers in
                        // the pager at a time.
                        gridBuilder.AddComponentParameter(41, "PageCount", 5);
                        gridBuilder.AddComponentParameter(42, "PageSize", 20);
                        gridBuilder.AddComponentParameter(43, "PageSizes", (object)new string[] { "20", "40", "60", "80", "All" });
                        gridBuilder.CloseComponent();

                        gridBuilder.OpenComponent<GridColumns>(44);
                        gridBuilder.AddAttribute(45, "ChildContent", (RenderFragment)(columnsBuilder =>
                        {
                            columnsBuilder.OpenComponent<GridColumn>(46);
                            // The Id column is hidden and not editable, but stays in the grid as a
                            // field the sort setting refers to.
                            columnsBuilder.AddComponentParameter(47, "Field", "Id");
                            columnsBuilder.AddComponentParameter(48, "HeaderText", "Id");
                            columnsBuilder.AddComponentParameter(49, "Visible", false);
                            columnsBuilder.AddComponentParameter(50, "AllowEditing", false);
                            columnsBuilder.CloseComponent();

                            columnsBuilder.OpenComponent<GridColumn>(51);
                            columnsBuilder.AddComponentParameter(52, "Field", "PaymentTypeName");
                            columnsBuilder.AddComponentParameter(53, "HeaderText", TranslateTxt("Payment Type Name"));
                            // The Required rule applies to the grid's own edit form. The dialog
                            // relies on Validate instead.
                            columnsBuilder.AddComponentParameter(54, "ValidationRules", new ValidationRules { Required = true });
                            columnsBuilder.AddAttribute(55, "Template", (RenderFragment<object>)(context => cell =>
                            {
                                cell.OpenElement(56, "div");
                                cell.AddAttribute(57, "class", " d-flex justify-content-between flex-wrap");
                                // The pattern check guards the cast. A context that is not a
                                // PaymentType renders an empty div.
                                if (context is PaymentType payment)
                                {
                                    cell.OpenElement(58, "label");
                                    cell.AddContent(59, payment.PaymentTypeName);
                                    cell.CloseElement();
                                    if (payment.IsAutogenerated)
                                    {
                                        cell.OpenElement(60, "label");
                                        cell.AddAttribute(61, "style", "color:red; font-weight: bold;");
                                        cell.AddContent(62, TranslateTxt("System Generated"));
                                        cell.CloseElement();
                                    }
                                }
                                cell.CloseElement();
                            }));
                            columnsBuilder.CloseComponent();

                            columnsBuilder.OpenComponent<GridColumn>(63);
                            columnsBuilder.AddComponentParameter(64, "Field", "ForeignName");
                            columnsBuilder.AddComponentParameter(65, "HeaderText", TranslateTxt("Foreign Name"));
                            columnsBuilder.AddComponentParameter(66, "ValidationRules", new ValidationRules { Required = true });
                            columnsBuilder.CloseComponent();

                            columnsBuilder.OpenComponent<GridColumn>(67);
                            columnsBuilder.AddComponentParameter(68, "Field", "ShowInPos");
                            columnsBuilder.AddComponentParameter(69, "DisplayAsCheckBox", true);
                            columnsBuilder.AddComponentParameter(70, "HeaderText", TranslateTxt("Show in POS"));
                            columnsBuilder.CloseComponent();

                            // The operations column is rendered only when the user may edit or
                            // delete. The non-short-circuit | has the same result here as ||
                            // because both operands are plain bools.
                            if (canDelete | canEdit)
                            {
                                columnsBuilder.OpenComponent<GridColumn>(71);
                                columnsBuilder.AddComponentParameter(72, "HeaderText", TranslateTxt("Operations"));
                                columnsBuilder.AddAttribute(73, "Template", (RenderFragment<object>)(context => opsCell =>
                                {
                                    PaymentType Payment = context as PaymentType ?? new PaymentType();
                                    opsCell.OpenElement(74, "div");
                                    opsCell.AddAttribute(75, "style", "display: flex; justify-content: center; gap:1rem;");
                                    if (Payment.IsAutogenerated && DisableShowInPos.Contains((int)Payment.Id))
                                    {
                                        opsCell.OpenElement(76, "label");
                                        opsCell.AddAttribute(77, "style", "color:goldenrod; font-weight: bold;");
                                        opsCell.AddContent(78, TranslateTxt("Cannot Edit System Generated Payment types"));
                                        opsCell.CloseElement();
                                    }
                                    else
                                    {
                                        string deleteTooltip = Payment.IsAutogenerated ? TranslateTxt("Cannot Delete System Generated Payment Types") : null;
                                        string editTooltip = Payment.IsAutogenerated ? TranslateTxt("Cannot Edit System Generated Payment types") : null;

                                        opsCell.OpenComponent<MdButton>(79);
                                        opsCell.AddComponentParameter(80, "Color", MdButton.Colors.Blue);
                                        // The lambda captures this row's Payment, so each button
                                        // opens the dialog on its own record.
                                        opsCell.AddComponentParameter(81, "OnClick", EventCallback.Factory.Create(this, () => EditButtonClicked(Payment)));
                                        opsCell.AddComponentParameter(82, "Tooltip", editTooltip);
                                        opsCell.AddComponentParameter(83, "IsDisabled", !canEdit || DisableShowInPos.Contains((int)Payment.Id));
                                        opsCell.AddComponentParameter(84, "IconClass", "fa-solid fa-pencil");
                                        opsCell.AddAttribute(85, "ChildContent", (RenderFragment)(editContent =>
                                        {
                                            editContent.AddContent(86, TranslateTxt("Edit"));
                                        }));
                                        opsCell.CloseComponent();

                                        opsCell.OpenComponent<MdButton>(87);
                                        opsCell.AddComponentParameter(88, "Color", MdButton.Colors.Red);
                                        opsCell.AddComponentParameter(89, "OnClick", EventCallback.Factory.Create(this, () => Remove(Payment)));
                                        opsCell.AddComponentParameter(90, "Tooltip", deleteTooltip);
                                        opsCell.AddComponentParameter(91, "IsDisabled", !canDelete || Payment.IsAutogenerated);
                                        opsCell.AddComponentParameter(92, "IconClass", "fa-solid fa-trash");
                                        opsCell.AddAttribute(93, "ChildContent", (RenderFragment)(deleteContent =>
                                        {
                                            deleteContent.AddContent(94, TranslateTxt("Delete"));
                                        }));
                                        opsCell.CloseComponent();
                                    }
                                    opsCell.CloseElement();
                                }));
                                columnsBuilder.CloseComponent();
                            }
                        }));
                        gridBuilder.CloseComponent();
                    }));
                    // Stores the rendered grid instance in PaymentGrid so ConfirmDelete can remove
                    // a row from it.
                    body.AddComponentReferenceCapture(95, grid => PaymentGrid = (SfGrid<PaymentType>)grid);
                    body.CloseComponent();
                    // Each location's POS payment setup, under the same screen and permissions.
                    body.OpenComponent<PosPayment>(169);
                    // Passes the same permission dictionary, so the child section follows the same
                    // ADD, EDIT and DELETE keys.
                    body.AddComponentParameter(170, "Perms", perms);
                    body.CloseComponent();
                }));
                permBuilder.CloseComponent();

                permBuilder.OpenComponent<DeleteConfirmModal>(96);
                // The modal reports the user's answer through this callback, which runs
                // ConfirmDelete.
                permBuilder.AddComponentParameter(97, "ConfirmationChanged", EventCallback.Factory.Create<bool>(this, ConfirmDelete));
                permBuilder.AddComponentParameter(98, "ConfirmationMessage", TranslateTxt("Are you sure you want to delete this Payment Type?"));
                // Stores the modal instance so Remove can show it and ConfirmDelete can close it.
                permBuilder.AddComponentReferenceCapture(99, modal => DeleteConfirmation = (DeleteConfirmModal)modal);
                permBuilder.CloseComponent();

                permBuilder.OpenComponent<SfDialog>(100);
                permBuilder.AddComponentParameter(101, "Width", "500px");
                permBuilder.AddComponentParameter(102, "ShowCloseIcon", true);
                // The dialog's direction follows the current language, while the checkbox inside
                // it always has RTL on.
                permBuilder.AddComponentParameter(103, "EnableRtl", languageHelper.IsRTL);
                permBuilder.AddComponentParameter(104, "EnableResize", true);
                permBuilder.AddComponentParameter(105, "AllowDragging", true);
                // Visibility comes only from ShowEditDialog, so opening and closing the dialog is
                // done by changing that flag and re-rendering.
                permBuilder.AddComponentParameter(106, "Visible", ShowEditDialog);
                permBuilder.AddComponentParameter(107, "IsModal", true);
                permBuilder.AddAttribute(108, "ChildContent", (RenderFragment)(dialogBuilder =>
                {
                    dialogBuilder.OpenComponent<DialogEvents>(109);
                    // Closing by the close icon also runs Clear, so the next open starts from a
                    // clean state.
                    dialogBuilder.AddComponentParameter(110, "OnClose", EventCallback.Factory.Create<BeforeCloseEventArgs>(this, Clear));
                    dialogBuilder.CloseComponent();

                    dialogBuilder.OpenComponent<DialogTemplates>(111);
                    dialogBuilder.AddAttribute(112, "Header", (RenderFragment)(header =>
                    {
                        // An Id of 0 means the dialog is adding a record, matching the
                        // add-or-update choice in SaveChanges.
                        if (EditingEntity.Id == 0)
                        {
                            header.OpenElement(113, "span");
                            header.AddContent(114, TranslateTxt("Add New Payment Type"));
                            header.CloseElement();
                            return;
                        }
                        header.OpenElement(115, "span");
                        header.AddContent(116, TranslateTxt("Edit Details"));
                        header.CloseElement();
                    }));
                    dialogBuilder.AddAttribute(117, "Content", (RenderFragment)(content =>
                    {
                        // For example, editing the record with Id 16 disables both text boxes and
                        // shows the warning. A new record has Id 0, which is not in the list, so
                        // its names stay editable.
                        bool nameLocked = DisableNameUpdate.Contains((int)EditingEntity.Id);
                        if (nameLocked)
                        {
                            content.OpenElement(118, "label");
                            content.AddAttribute(119, "style", "color:goldenrod; font-weight: bold;");
                            content.AddContent(120, TranslateTxt("Cannot edit the name of system-generated payment types."));
                            content.CloseElement();
                        }
                        // The error label is shown until Clear empties ErrorMessage. A later
                        // successful Validate does not reset it by itself.
                        if (!string.IsNullOrEmpty(ErrorMessage))
                        {
                            content.OpenElement(121, "label");
                            content.AddAttribute(122, "style", "color:red; font-weight: bold;");
                            content.AddContent(123, ErrorMessage);
                            content.CloseElement();
                        }
                        content.OpenElement(124, "div");
                        content.AddAttribute(125, "class", "d-flex flex-column gap-4");

                        content.OpenComponent<SfTextBox>(126);
                        content.AddComponentParameter(127, "HtmlAttributes", htmlattribute);
                        content.AddComponentParameter(128, "Enabled", !nameLocked);
                        content.AddComponentParameter(129, "ID", "Name");
                        content.AddComponentParameter(130, "CssClass", "e-outline");
                        content.AddComponentParameter(131, "Placeholder", TranslateTxt("Payment Type Name"));
                        content.AddComponentParameter(132, "FloatLabelType", FloatLabelType.Auto);
                        // Value, ValueChanged and ValueExpression together form a two-way binding
                        // to EditingEntity.PaymentTypeName, written here as explicit parameters.
                        content.AddComponentParameter(133, "Value", EditingEntity.PaymentTypeName);
                        content.AddComponentParameter(134, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { EditingEntity.PaymentTypeName = value; }));
                        content.AddComponentParameter(135, "ValueExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => EditingEntity.PaymentTypeName));
                        content.CloseComponent();

                        content.OpenComponent<SfTextBox>(136);
                        content.AddComponentParameter(137, "HtmlAttributes", htmlattribute);
                        content.AddComponentParameter(138, "ID", "FxName");
                        content.AddComponentParameter(139, "Enabled", !nameLocked);
                        content.AddComponentParameter(140, "CssClass", "e-outline");
                        content.AddComponentParameter(141, "Placeholder", TranslateTxt("Foreign Name"));
                        content.AddComponentParameter(142, "FloatLabelType", FloatLabelType.Auto);
                        // Bound the same way to ForeignName, which Validate also requires.
                        content.AddComponentParameter(143, "Value", EditingEntity.ForeignName);
                        content.AddComponentParameter(144, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { EditingEntity.ForeignName = value; }));
                        content.AddComponentParameter(145, "ValueExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => EditingEntity.ForeignName));
                        content.CloseComponent();

                        content.OpenElement(146, "div");
                        content.AddAttribute(147, "class", "d-flex flex-row gap-2");
                        // The checkbox is bound to a nullable bool, so a new record can reach
                        // SaveChanges with ShowInPos still null. The Add path turns that into
                        // false.
                        content.OpenComponent<SfCheckBox<bool?>>(148);
                        content.AddComponentParameter(149, "EnableRtl", true);
                        // For example, a record with Id 20 opens with this checkbox disabled, so
                        // its Show in POS value cannot be changed here.
                        content.AddComponentParameter(150, "Disabled", DisableShowInPos.Contains((int)EditingEntity.Id));
                        content.AddComponentParameter(151, "Checked", EditingEntity.ShowInPos);
                        content.AddComponentParameter(152, "CheckedChanged", EventCallback.Factory.Create<bool?>(this, value => { EditingEntity.ShowInPos = value; }));
                        content.AddComponentParameter(153, "CheckedExpression", (System.Linq.Expressions.Expression<Func<bool?>>)(() => EditingEntity.ShowInPos));
                        content.CloseComponent();
                        content.OpenElement(154, "h4");
                        content.AddAttribute(155, "class", "fw-bold");
                        content.AddContent(156, TranslateTxt("Show in POS"));
                        content.CloseElement();
                        content.CloseElement();

                        content.CloseElement();
                    }));
                    dialogBuilder.AddAttribute(157, "FooterTemplate", (RenderFragment)(footer =>
                    {
                        footer.OpenComponent<SfButton>(158);
                        // Save runs SaveChanges, which validates first and keeps the dialog open
                        // on a failure.
                        footer.AddComponentParameter(159, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveChanges));
                        footer.AddComponentParameter(160, "IconCss", "fa-solid fa-save");
                        footer.AddComponentParameter(161, "IsPrimary", true);
                        footer.AddAttribute(162, "ChildContent", (RenderFragment)(saveContent =>
                        {
                            saveContent.AddContent(163, TranslateTxt("Save"));
                        }));
                        footer.CloseComponent();

                        footer.OpenComponent<SfButton>(164);
                        footer.AddComponentParameter(165, "IconCss", "fa-solid fa-times");
                        // Cancel only runs Clear, which closes the dialog and resets the state
                        // without reloading the list.
                        footer.AddComponentParameter(166, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Clear));
                        footer.AddAttribute(167, "ChildContent", (RenderFragment)(cancelContent =>
                        {
                            cancelContent.AddContent(168, TranslateTxt("Cancel"));
                        }));
                        footer.CloseComponent();
                    }));
                    dialogBuilder.CloseComponent();
                }));
                permBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
