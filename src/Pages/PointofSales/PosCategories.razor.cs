/*
 * Blazor page, built by hand with RenderTreeBuilder rather than Razor markup, that lists POS
 * product categories in a Syncfusion tree grid and lets a user with the EDIT permission change a
 * category's POS name and loyalty points percentage. OnInitializedAsync loads the screen's
 * translation dictionary and the category list, then sets IsRender so the permission-gated body
 * starts rendering. Clicking Edit on a row puts the result of that category's Clone into
 * SelectedCategory and opens a modal dialog. AddPoints checks the percentage text, and any
 * accepted edit sets ChangeOccured, which swaps the dialog's single Cancel button for Save and a
 * confirming Cancel. Update saves through PosCategoriesService, reloads the list and calls Reset
 * to clear the dialog state.
 */
using System.Linq.Expressions;
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.TreeGrid;
using GaldaTra.Common.Components.Utilities;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.POSServices;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.UIComponents.Models;
using GaldaTra.Common.ViewModels.POS;

namespace GaldaTra.Common.Pages.PointofSales
{
    /// <summary>
    /// Only authenticated users reach the route; the finer permission check happens in the Perm
    /// component built in BuildRenderTree.
    /// </summary>
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/POS/Category")]
    public class PosCategories : ComponentBase
    {
        [Inject] public DictionaryService dictionaryService { get; set; }
        [Inject] public LanguageHelper _languageHelper { get; set; }
        [Inject] public PosCategoriesService posCategoriesService { get; set; }
        [Inject] public IToastService toastService { get; set; }
        /// <summary>
        /// Starts true so the spinner dialog covers the page until OnInitializedAsync has loaded
        /// data.
        /// </summary>
        public bool SpinnerVisible { get; set; } = true;
        public bool ShowCategoryInfo { get; set; }
        /// <summary>
        /// Stays false until the dictionary and categories are loaded; RenderPage renders nothing
        /// before then, so no grid or dialog is built from empty data.
        /// </summary>
        public bool IsRender { get; set; }
        public string Message { get; set; } = string.Empty;
        /// <summary>
        /// Set by any accepted edit in the dialog; when true the dialog shows Save and a confirming
        /// Cancel, otherwise only a Cancel that closes it at once.
        /// </summary>
        public bool ChangeOccured { get; set; }
        public bool ShowCancelConfirmation { get; set; }
        public string ErrorMessage { get; set; } = string.Empty;
        /// <summary>
        /// Text behind the loyalty points textbox, kept apart from the nullable double on
        /// SelectedCategory so the box can hold input that does not parse while AddPoints shows an
        /// error.
        /// </summary>
        public string SelectedRoyalitypts { get; set; } = string.Empty;
        public List<PosCategory> Categories { get; set; } = new();
        /// <summary>
        /// The category being edited in the dialog; Reset replaces it with a fresh empty instance.
        /// </summary>
        public PosCategory SelectedCategory { get; set; } = new();
        /// <summary>
        /// Set by the component reference capture in RenderGrid, so it is null until the grid has
        /// rendered once.
        /// </summary>
        public SfTreeGrid<PosCategory> CategoryGrid { get; set; }
        /// <summary>
        /// Screen key passed to PrepareScreenDictionaryAsync and to every dictionary lookup made
        /// through Translate.
        /// </summary>
        public int ScreenCode { get; set; } = 1331;

        /// <summary>
        /// Raw style block appended as markup at the end of BuildRenderTree; its rules target
        /// classes used on this page, such as the dialog's error-message and form-field-title and
        /// the tree grid's expand and collapse icons.
        /// </summary>
        private const string PageStyle = @"<style>
    .title {
        font-weight: bold;
        color: #606060;
    }

    .form-field-title {
        font-weight: normal;
        font-size: 1.6rem;
    }

    .error-message {
        color: red !important;
        text-align: center;
    }

    .toolbar-collapse button.button {
        padding: 0rem 1rem !important;
    }

    .e-toolbar .e-toolbar-items {
        min-height: 50px !important;
    }

    td.e-rowcell {
        font-size: 1.5rem;
    }

    fieldset {
        border: solid 0.1rem #2699FB;
        border-radius: 0.6rem;
        display: block;
        margin-left: 2px;
        margin-right: 2px;
        padding-top: 0.35em;
        padding-bottom: 0.625em;
        padding-left: 0.75em;
        padding-right: 0.75em;
    }

    legend {
        float: none;
        width: auto;
        padding-left: 3px;
        padding-right: 2px;
        margin-bottom: unset;
        font-size: unset;
        line-height: unset;
    }

    [class*=""level1""] {
        font-weight: bold !important;
    }

    .e-treecolumn-container {
        font-weight: bold;
    }

    .e-treegrid .e-treegridexpand, .e-treegrid .e-treegridcollapse {
        color: #e83b10 !important;
        cursor: pointer !important;
        font-size: 18px !important;
        font-weight: bold !important
    }

    .no-space {
        margin: 2px 0 !important;
        padding: 0;
    }
</style>";

        /// <summary>
        /// Looks the key up in the dictionary prepared for ScreenCode; used for every label,
        /// placeholder and message text on the page.
        /// </summary>
        public string Translate(string key)
        {
            return dictionaryService.GetDictionaryValue(key, ScreenCode);
        }
        protected override async Task OnInitializedAsync()
        {
            // The dictionary is prepared before IsRender is set, so the first real render already
            // has this screen's translations.
            await dictionaryService.PrepareScreenDictionaryAsync(ScreenCode);
            // Materialised to a List because the tree grid's DataSource is bound to this property.
            Categories = (await posCategoriesService.GetPosCategories()).ToList();
            SpinnerVisible = false;
            IsRender = true;
        }
        /// <summary>
        /// Only reachable from the toolbar button inside the grid, so CategoryGrid has been
        /// captured by the time this runs.
        /// </summary>
        public async void CollapseAll()
        {
            await CategoryGrid.CollapseAllAsync();
        }
        /// <summary>
        /// Runs on every keystroke in the search box. Rows are expanded before the text is applied,
        /// so a matching child row is not left inside a collapsed parent.
        /// </summary>
        public async void OnInput(InputEventArgs args)
        {
            await CategoryGrid.ExpandAllAsync();
            await CategoryGrid.SearchAsync(args.Value);
        }
        /// <summary>
        /// Opens the edit dialog for a grid row. The dialog works on what Clone returns rather than
        /// on the row object itself, and the change flag and error left from a previous edit are
        /// cleared first.
        /// </summary>
        public void ViewCategory(PosCategory Category)
        {
            ChangeOccured = false;
            ErrorMessage = string.Empty;
            SelectedCategory = Category.Clone();
            // Mirrors the nullable percentage into the textbox string; a null percentage gives an
            // empty box.
            SelectedRoyalitypts = SelectedCategory.RoyalityPtsPercentage.HasValue ? SelectedCategory.RoyalityPtsPercentage.Value.ToString() : string.Empty;
            ShowCategoryInfo = true;
        }
        /// <summary>
        /// Returns all dialog state to its closed, unedited form; called after a confirmed cancel
        /// and after a successful save. Clearing both visibility flags here is what closes the
        /// confirmation box and the edit dialog together.
        /// </summary>
        public void Reset()
        {
            SelectedCategory = new PosCategory();
            ChangeOccured = false;
            ShowCancelConfirmation = false;
            ShowCategoryInfo = false;
            SelectedRoyalitypts = string.Empty;
            ErrorMessage = string.Empty;
        }
        /// <summary>
        /// Called on every input event of the loyalty points textbox with the raw text. Examples:
        /// empty text sets the percentage to null without marking a change; "7" stores 7 and sets
        /// ChangeOccured; "12" is capped, so the box shows "10" and 10 is stored; "1a2" fails to
        /// parse, shows the error, strips the box to "12" and caps it to "10", but leaves the
        /// stored percentage as it was.
        /// </summary>
        public void AddPoints(string Points)
        {
            if (string.IsNullOrEmpty(Points))
            {
                SelectedCategory.RoyalityPtsPercentage = null;
                ErrorMessage = string.Empty;
                return;
            }
            if (double.TryParse(Points, out double parsedValue))
            {
                // Values above 10 are capped at 10 both in the box and in the stored value.
                if (parsedValue > 10)
                {
                    SelectedRoyalitypts = "10";
                    parsedValue = 10;
                    StateHasChanged();
                }
                SelectedCategory.RoyalityPtsPercentage = parsedValue;
                ErrorMessage = string.Empty;
                ChangeHasOccured();
            }
            else
            {
                ErrorMessage = "Only numeric values are required for the Loyalty Points fields.";
                // Only digits and dots are kept, and the stripped text is then checked against the
                // same cap of 10.
                SelectedRoyalitypts = System.Text.RegularExpressions.Regex.Replace(Points, @"[^0-9.]", "");
                if (double.TryParse(SelectedRoyalitypts, out double value) && !string.IsNullOrEmpty(SelectedRoyalitypts) && value > 10)
                {
                    SelectedRoyalitypts = "10";
                }
                StateHasChanged();
                // Hides Save while the box holds text that did not parse, until another accepted
                // edit sets the flag again.
                ChangeOccured = false;
            }
        }
        /// <summary>
        /// Does not close the dialog; it only raises the confirmation box, whose confirm action is
        /// ConfirmCancel.
        /// </summary>
        public void Cancel()
        {
            Message = "Are You Sure? You Want To Discard The Changes.";
            ShowCancelConfirmation = true;
        }
        public void ConfirmCancel()
        {
            Reset();
        }
        /// <summary>
        /// Saves SelectedCategory. Only PosCategoryName is checked here; an empty name leaves the
        /// dialog open with the error shown and nothing sent to the service.
        /// </summary>
        public async Task Update()
        {
            if (string.IsNullOrEmpty(SelectedCategory.PosCategoryName))
            {
                ErrorMessage = "All Fields With (*) Are Required";
                return;
            }
            await posCategoriesService.UpdatePosCategories(SelectedCategory);
            // The list is reloaded from the service after saving so the grid shows the stored
            // values rather than the edited object.
            Categories = (await posCategoriesService.GetPosCategories()).ToList();
            // Any exception from refreshing or collapsing the grid is ignored, so Reset and the
            // success toast still run once the save has completed.
            try
            {
                await CategoryGrid.RefreshAsync();
                await CategoryGrid.RefreshAsync();
                await CategoryGrid.CollapseAllAsync();
            }
            catch (Exception )
            {
            }
            Reset();
            // Uses the single-argument GetDictionaryValue, without ScreenCode, unlike Translate.
            toastService.ShowSuccess(dictionaryService.GetDictionaryValue("Changes Have Been Saved Successfully"));
        }
        /// <summary>
        /// Attached to the POS name textbox's OnChange and called by AddPoints after an accepted
        /// value.
        /// </summary>
        public void ChangeHasOccured()
        {
            ChangeOccured = true;
        }

        /// <summary>
        /// Builds the component tree by hand. Blazor diffs frames by sequence number, so each
        /// number is fixed per call site and numbering restarts at 0 inside every nested
        /// RenderFragment.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Perm is given a redirect target of "/" and its own screen code; its ChildContent
            // receives a permission dictionary, which RenderPage reads.
            builder.OpenComponent<Perm>(0);
            builder.AddAttribute(1, "Redirect", true);
            builder.AddAttribute(2, "RedirectRoute", "/");
            builder.AddAttribute(3, "ScreenCode", "RVQAD");
            builder.AddAttribute(4, "ChildContent", (RenderFragment<Dictionary<string, string>>)(perms => page => RenderPage(page, perms)));
            builder.CloseComponent();

            // The spinner sits outside Perm, so it can show while data loads; its two-way binding
            // writes back to SpinnerVisible.
            builder.OpenComponent<SpinnerDialogBox>(5);
            builder.AddAttribute(6, "ShowSpinner", SpinnerVisible);
            builder.AddAttribute(7, "ShowSpinnerChanged", EventCallback.Factory.Create<bool>(this, value => SpinnerVisible = value));
            builder.CloseComponent();

            builder.AddMarkupContent(8, PageStyle);
        }

        /// <summary>
        /// Only the "EDIT" key is read: with it, required-field stars show and the dialog inputs
        /// are editable; without it, both textboxes are read only.
        /// </summary>
        private void RenderPage(RenderTreeBuilder builder, Dictionary<string, string> perms)
        {
            bool edit = perms.ContainsKey("EDIT");
            bool readOnly = !perms.ContainsKey("EDIT");
            // Nothing inside Perm renders until OnInitializedAsync sets IsRender.
            if (!IsRender)
            {
                return;
            }

            builder.OpenComponent<PageTemplate>(0);
            builder.AddAttribute(1, "BodyPadding", "1rem");
            builder.AddAttribute(2, "TopLeft", (RenderFragment)RenderTitle);
            builder.AddAttribute(3, "BottomLeft", (RenderFragment)RenderDescription);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)RenderGrid);
            builder.CloseComponent();

            // Discard confirmation, visible while ShowCancelConfirmation is true; its action runs
            // ConfirmCancel. Message is set by Cancel and passes through Translate here.
            builder.OpenComponent<PosDialogBox>(5);
            builder.AddAttribute(6, "HeaderText", Translate("Confirmation"));
            builder.AddAttribute(7, "IconClass", "fa-solid fa-check-circle");
            builder.AddAttribute(8, "Message", Translate(Message));
            builder.AddAttribute(9, "OnClickAction", EventCallback.Factory.Create(this, ConfirmCancel));
            builder.AddAttribute(10, "IconColor", "green");
            builder.AddAttribute(11, "IsVisible", ShowCancelConfirmation);
            builder.AddAttribute(12, "IsVisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowCancelConfirmation = value));
            builder.CloseComponent();

            // The modal edit dialog; closing it with the close icon only clears ShowCategoryInfo
            // through VisibleChanged and does not call Reset, so SelectedCategory stays until the
            // next ViewCategory replaces it.
            builder.OpenComponent<SfDialog>(13);
            builder.AddAttribute(14, "ID", "PosDialogeBox");
            builder.AddAttribute(15, "Width", "500px");
            builder.AddAttribute(16, "Height", "300px");
            builder.AddAttribute(17, "IsModal", true);
            builder.AddAttribute(18, "ShowCloseIcon", true);
            builder.AddAttribute(19, "Visible", ShowCategoryInfo);
            builder.AddAttribute(20, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowCategoryInfo = value));
            builder.AddAttribute(21, "ChildContent", (RenderFragment)(dialog => RenderCategoryDialog(dialog, edit, readOnly)));
            builder.CloseComponent();
        }

        private void RenderTitle(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex flex-column gap-1");

            builder.OpenComponent<SfBreadcrumb>(2);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)RenderBreadcrumb);
            builder.CloseComponent();

            builder.OpenComponent<GaldaTra.Common.UIComponents.Title>(4);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(title =>
            {
                title.OpenElement(0, "h1");
                title.AddAttribute(1, "class", "fw-bold");
                title.AddContent(2, Translate("POS Product Categories"));
                title.CloseElement();
            }));
            builder.CloseComponent();

            builder.CloseElement();
        }

        private void RenderBreadcrumb(RenderTreeBuilder builder)
        {
            builder.OpenComponent<BreadcrumbItems>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(items =>
            {
                items.OpenComponent<BreadcrumbItem>(0);
                // The Home text is chosen by layout direction rather than through Translate.
                items.AddAttribute(1, "Text", _languageHelper.IsRTL ? "الصفحة الرئسية" : "Home");
                items.AddAttribute(2, "IconCss", "e-icons e-home");
                items.AddAttribute(3, "Url", "/");
                items.CloseComponent();

                items.OpenComponent<BreadcrumbItem>(4);
                items.AddAttribute(5, "Text", Translate("POS Product Categories"));
                items.AddAttribute(6, "Url", "./POS/Category");
                items.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void RenderDescription(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "h3");
            builder.AddAttribute(1, "class", "title");
            builder.AddAttribute(2, "style", "font-weight: normal;");
            builder.AddContent(3, Translate("This page allows for the viewing and assignment of secondary names to product categories."));
            builder.CloseElement();
        }

        private void RenderGrid(RenderTreeBuilder builder)
        {
            // Rows are arranged into a tree by matching each row's ParentId to another row's Id,
            // with the expand toggles in the first column.
            builder.OpenComponent<SfTreeGrid<PosCategory>>(0);
            builder.AddAttribute(1, "DataSource", Categories);
            builder.AddAttribute(2, "IdMapping", "Id");
            builder.AddAttribute(3, "ParentIdMapping", "ParentId");
            builder.AddAttribute(4, "TreeColumnIndex", 0);
            builder.AddAttribute(5, "AllowPaging", true);
            builder.AddAttribute(6, "AllowSorting", true);
            builder.AddAttribute(7, "AllowResizing", true);
            builder.AddAttribute(8, "AllowTextWrap", true);
            builder.AddAttribute(9, "AllowSelection", true);
            builder.AddAttribute(10, "EnableRtl", _languageHelper.IsRTL);
            builder.AddAttribute(11, "ChildContent", (RenderFragment)RenderGridContent);
            // Keeps a reference to the rendered grid for CollapseAll, OnInput and Update.
            builder.AddComponentReferenceCapture(12, grid => CategoryGrid = (SfTreeGrid<PosCategory>)grid);
            builder.CloseComponent();
        }

        private void RenderGridContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfToolbar>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)RenderToolbarItems);
            builder.CloseComponent();

            // Initial sort is by original name, then by POS name, both ascending.
            builder.OpenComponent<TreeGridSortSettings>(2);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(sortSettings =>
            {
                sortSettings.OpenComponent<TreeGridSortColumns>(0);
                sortSettings.AddAttribute(1, "ChildContent", (RenderFragment)(sortColumns =>
                {
                    sortColumns.OpenComponent<TreeGridSortColumn>(0);
                    sortColumns.AddAttribute(1, "Field", "CategoryName");
                    sortColumns.AddAttribute(2, "Direction", Syncfusion.Blazor.Grids.SortDirection.Ascending);
                    sortColumns.CloseComponent();

                    sortColumns.OpenComponent<TreeGridSortColumn>(3);
                    sortColumns.AddAttribute(4, "Field", "PosCategoryName");
                    sortColumns.AddAttribute(5, "Direction", Syncfusion.Blazor.Grids.SortDirection.Ascending);
                    sortColumns.CloseComponent();
                }));
                sortSettings.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<TreeGridPageSettings>(4);
            // Root mode counts only top-level rows toward the page size, so child rows do not push
            // their parent's siblings onto the next page.
            builder.AddAttribute(5, "PageSizeMode", PageSizeMode.Root);
            builder.CloseComponent();

            builder.OpenComponent<TreeGridSearchSettings>(6);
            // Search matches the original name column only, not PosCategoryName.
            builder.AddAttribute(7, "Fields", new string[] { "CategoryName" });
            builder.CloseComponent();

            builder.OpenComponent<TreeGridColumns>(8);
            builder.AddAttribute(9, "ChildContent", (RenderFragment)RenderColumns);
            builder.CloseComponent();
        }

        private void RenderToolbarItems(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ToolbarItems>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(items =>
            {
                items.OpenComponent<ToolbarItem>(0);
                items.AddAttribute(1, "Type", ItemType.Button);
                items.AddAttribute(2, "Align", ItemAlign.Left);
                items.AddAttribute(3, "Template", (RenderFragment)RenderCollapseButton);
                items.CloseComponent();

                items.OpenComponent<ToolbarItem>(4);
                items.AddAttribute(5, "Type", ItemType.Input);
                items.AddAttribute(6, "Align", ItemAlign.Right);
                items.AddAttribute(7, "Template", (RenderFragment)RenderSearchBox);
                items.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Left-aligned toolbar template whose button runs CollapseAll.
        /// </summary>
        private void RenderCollapseButton(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "toolbar-collapse");
            builder.OpenComponent<MdButton>(2);
            builder.AddAttribute(3, "OnClick", EventCallback.Factory.Create(this, CollapseAll));
            builder.AddAttribute(4, "FontSize", 1.5);
            builder.AddAttribute(5, "IconClass", "fa-solid fa-compress");
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(text => text.AddContent(0, Translate("Collapse All"))));
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void RenderSearchBox(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfTextBox>(0);
            builder.AddAttribute(1, "Placeholder", Translate("Search"));
            // Input fires per keystroke, so OnInput re-runs the grid search as the user types.
            builder.AddAttribute(2, "Input", EventCallback.Factory.Create<InputEventArgs>(this, OnInput));
            builder.CloseComponent();
        }

        private void RenderColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TreeGridColumn>(0);
            builder.AddAttribute(1, "Field", "CategoryName");
            builder.AddAttribute(2, "HeaderText", Translate("Original Name"));
            builder.CloseComponent();

            builder.OpenComponent<TreeGridColumn>(3);
            builder.AddAttribute(4, "Field", "PosCategoryName");
            builder.AddAttribute(5, "HeaderText", Translate("POS Category Name"));
            builder.CloseComponent();

            builder.OpenComponent<TreeGridColumn>(6);
            builder.AddAttribute(7, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Justify);
            builder.AddAttribute(8, "HeaderText", Translate("Actions"));
            builder.AddAttribute(9, "Width", "80px");
            // The template receives each row as object; it is cast to PosCategory and handed to
            // RenderActions for that row.
            builder.AddAttribute(10, "Template", (RenderFragment<object>)(context => cell => RenderActions(cell, context as PosCategory)));
            builder.CloseComponent();
        }

        private void RenderActions(RenderTreeBuilder builder, PosCategory category)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex justify-content-center");
            builder.OpenComponent<MdButton>(2);
            // The lambda captures this row's category, so each Edit button opens its own row.
            builder.AddAttribute(3, "OnClick", EventCallback.Factory.Create(this, () => ViewCategory(category)));
            builder.AddAttribute(4, "Color", MdButton.Colors.Green);
            builder.AddAttribute(5, "FontSize", 1.5);
            builder.AddAttribute(6, "IconClass", "fa-solid fa-pencil");
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(text => text.AddContent(0, Translate("Edit"))));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Dialog body is split into header, content and buttons; edit and readOnly come from
        /// RenderPage's permission check.
        /// </summary>
        private void RenderCategoryDialog(RenderTreeBuilder builder, bool edit, bool readOnly)
        {
            builder.OpenComponent<DialogTemplates>(0);
            builder.AddAttribute(1, "Header", (RenderFragment)RenderDialogHeader);
            builder.AddAttribute(2, "Content", (RenderFragment)(content => RenderDialogContent(content, edit, readOnly)));
            builder.CloseComponent();

            builder.OpenComponent<DialogButtons>(3);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)RenderDialogButtons);
            builder.CloseComponent();
        }

        private void RenderDialogHeader(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "h6");
            builder.AddContent(1, Translate("Category Info"));
            builder.AddContent(2, " - ");
            // Shows the original CategoryName of the category being edited, which the dialog does
            // not change.
            builder.AddContent(3, SelectedCategory.CategoryName);
            builder.CloseElement();
        }

        private void RenderDialogContent(RenderTreeBuilder builder, bool edit, bool readOnly)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex flex-column gap-2");

            builder.OpenElement(2, "h6");
            builder.AddAttribute(3, "class", "error-message");
            // Always rendered; ErrorMessage is empty when there is no error, and texts set by
            // AddPoints or Update are looked up through Translate.
            builder.AddContent(4, Translate(ErrorMessage));
            builder.CloseElement();

            builder.OpenElement(5, "div");
            builder.OpenElement(6, "label");
            builder.AddAttribute(7, "class", "form-field-title");
            builder.AddContent(8, Translate("POS Category Name"));
            builder.AddMarkupContent(9, ":");
            if (edit)
            {
                builder.AddMarkupContent(10, "<span style=\"color:red;\">*</span>");
            }
            builder.CloseElement();
            builder.OpenComponent<SfTextBox>(11);
            // Editing the POS name marks a change through OnChange; the value itself is written
            // back to SelectedCategory through ValueChanged.
            builder.AddAttribute(12, "OnChange", EventCallback.Factory.Create<ChangeEventArgs>(this, ChangeHasOccured));
            builder.AddAttribute(13, "Placeholder", Translate("Please Write POS Category Name Here"));
            builder.AddAttribute(14, "Readonly", readOnly);
            builder.AddAttribute(15, "Width", "100%");
            builder.AddAttribute(16, "Value", SelectedCategory.PosCategoryName);
            builder.AddAttribute(17, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SelectedCategory.PosCategoryName = value));
            builder.AddAttribute(18, "ValueExpression", (Expression<Func<string>>)(() => SelectedCategory.PosCategoryName));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(19, "div");
            builder.OpenElement(20, "label");
            builder.AddAttribute(21, "class", "form-field-title");
            builder.AddContent(22, Translate("Loyalty Points Percentage"));
            builder.AddMarkupContent(23, ":");
            if (edit)
            {
                builder.AddMarkupContent(24, "<span style=\"color:red;\">*</span>");
            }
            builder.CloseElement();
            builder.OpenComponent<SfTextBox>(25);
            // Each keystroke goes through AddPoints, which may rewrite SelectedRoyalitypts to a
            // stripped or capped value that the box then shows.
            builder.AddAttribute(26, "OnInput", EventCallback.Factory.Create<ChangeEventArgs>(this, e => AddPoints(e.Value.ToString())));
            builder.AddAttribute(27, "Placeholder", Translate("Please Write Loyalty Points Percentage Here"));
            builder.AddAttribute(28, "Readonly", readOnly);
            builder.AddAttribute(29, "Width", "100%");
            builder.AddAttribute(30, "Value", SelectedRoyalitypts);
            builder.AddAttribute(31, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SelectedRoyalitypts = value));
            builder.AddAttribute(32, "ValueExpression", (Expression<Func<string>>)(() => SelectedRoyalitypts));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// The buttons depend on ChangeOccured: after an accepted edit, Save runs Update and Cancel
        /// asks for confirmation; with no change, Cancel closes the dialog at once without calling
        /// Reset.
        /// </summary>
        private void RenderDialogButtons(RenderTreeBuilder builder)
        {
            // Button texts are picked by layout direction rather than through Translate.
            string cancelText = _languageHelper.IsRTL ? "إلغاء" : "Cancel";
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex justify-content-center gap-3");
            if (ChangeOccured)
            {
                builder.OpenComponent<DialogButton>(2);
                builder.AddAttribute(3, "IsPrimary", true);
                builder.AddAttribute(4, "CssClass", "Confirm-button");
                builder.AddAttribute(5, "Content", _languageHelper.IsRTL ? "حفظ" : "Save");
                builder.AddAttribute(6, "OnClick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, Update));
                builder.CloseComponent();

                builder.OpenComponent<DialogButton>(7);
                builder.AddAttribute(8, "IsPrimary", true);
                builder.AddAttribute(9, "CssClass", "Cancel-button");
                builder.AddAttribute(10, "Content", cancelText);
                builder.AddAttribute(11, "OnClick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, Cancel));
                builder.CloseComponent();
            }
            else
            {
                builder.OpenComponent<DialogButton>(12);
                builder.AddAttribute(13, "IsPrimary", true);
                builder.AddAttribute(14, "CssClass", "Cancel-button");
                builder.AddAttribute(15, "Content", cancelText);
                builder.AddAttribute(16, "OnClick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => ShowCategoryInfo = false));
                builder.CloseComponent();
            }
            builder.CloseElement();
        }
    }
}
