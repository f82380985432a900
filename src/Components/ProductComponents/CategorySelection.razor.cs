/*
 * Renders a two-level category picker: a combo box of root categories, then a hierarchy view and a
 * combo box of sub-categories filtered by parent, plus two edit dialogs for adding entries the
 * filter cannot find. On every parameter set it fetches the full category list, splits it by
 * whether ParentId is null, and for a preset CategoryId climbs to the root ancestor to preselect
 * the parent box. Choices leave through CategoryIdChanged and CategoryParentIdChanged; picking a
 * parent reports CategoryId as 0 before it reports the new parent. The combo boxes and dialogs are
 * reached through references captured during rendering, so the handlers that call them rely on an
 * earlier render with RenderComponent set. Visible labels pass through TranslateTxt, which swaps
 * in Arabic text when the language code is "ar".
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.RichTextEditor;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.Product;
using GaldaTra.Common.ViewModels.Categories;
using GaldaTra.Common.ViewModels.Products;
using System.Collections.Generic;
using Syncfusion.Blazor.Data;
using GaldaTra.Common.UIComponents;
using Syncfusion.Blazor.Lists;

namespace GaldaTra.Common.Components.ProductComponents
{
    /// <summary>
    /// Builds its markup by hand in BuildRenderTree instead of from a Razor template, so every
    /// element, parameter and handler is wired explicitly below.
    /// </summary>
    public class CategorySelection : ComponentBase
    {
        [Inject]
        public CategoriesService CategoryService { get; set; } = null!;
        [Inject]
        public LanguageHelper languageHelper { get; set; }
        [Inject]
        public DictionaryService DictionarySrv { get; set; }

        /// <summary>
        /// Holds a category name for two-way binding by the host.
        /// </summary>
        [Parameter]
        public string CategoryName { get; set; } = string.Empty;

        /// <summary>
        /// Selected category id shared with the host; 0 means nothing is selected.
        /// </summary>
        [Parameter]
        public int CategoryId { get; set; }
        [Parameter]
        public EventCallback<int> CategoryIdChanged { get; set; }

        /// <summary>
        /// Root category id reported to the host; it is set only from selections and saves and is
        /// never read to pick the parent box.
        /// </summary>
        [Parameter]
        public int CategoryParentId { get; set; }
        [Parameter]
        public EventCallback<int> CategoryParentIdChanged { get; set; }
        [Parameter]
        public EventCallback<string> CategoryNameChanged { get; set; }
        /// <summary>
        /// When true, a red asterisk follows both field labels.
        /// </summary>
        [Parameter]
        public bool Required { get; set; } = true;

        /// <summary>
        /// Stays false until OnParametersSetAsync has loaded the categories, so while the first
        /// fetch is pending only the style blocks render.
        /// </summary>
        public bool RenderComponent { get; set; }
        public Dictionary<string, string> PDictionary { get; set; } = new();

        public bool EnableParentCategory { get; set; } = true;
        public string SubCategoryPlaceholder { get; set; } = string.Empty;
        /// <summary>
        /// Two-way bound to the parent combo box; 0 means no root is chosen.
        /// </summary>
        public int ParentCategoryId { get; set; }

        /// <summary>
        /// Enables the sub-category combo box only once a root is known.
        /// </summary>
        public bool EnableSubCategory { get; set; }
        /// <summary>
        /// Filter the sub-category combo box applies to its data source by ParentId.
        /// </summary>
        public Query SubCategoryQuery { get; set; } = new Query();

        /// <summary>
        /// Categories keeps the full fetched list; ParentCategories and SubCategories are its root
        /// and non-root parts.
        /// </summary>
        public List<SearchCategories> Categories { get; set; } = new List<SearchCategories>();
        public List<SearchCategories> ParentCategories { get; set; } = new List<SearchCategories>();
        public List<SearchCategories> SubCategories { get; set; } = new List<SearchCategories>();

        /// <summary>
        /// Both start as unattached instances and are replaced by the reference captures in
        /// BuildRenderTree once the markup renders.
        /// </summary>
        public SfComboBox<int, SearchCategories> CategoryComboBox = new SfComboBox<int, SearchCategories>();
        public SfComboBox<int, SearchCategories> ParentCategoryComboBox = new SfComboBox<int, SearchCategories>();

        /// <summary>
        /// Separate dialogs for roots and sub-categories, each tied to its own saved handler.
        /// </summary>
        public ProductCategoryEditDialog ParentCategoryEditDialog { get; set; } = new ProductCategoryEditDialog();
        public ProductCategoryEditDialog SubCategoryEditDialog { get; set; } = new ProductCategoryEditDialog();

        /// <summary>
        /// Sequence numbers are fixed per call site so Blazor can diff renders; they must stay
        /// constant and must not be computed from data.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (RenderComponent)
            {
                // First grid cell: the parent-category label and the root combo box.
                builder.OpenComponent<GridItem>(0);
                builder.AddComponentParameter(1, "NameTemplate", (RenderFragment)(nameBuilder =>
                {
                    nameBuilder.OpenElement(2, "b");
                    nameBuilder.AddContent(3, TranslateTxt("Parent Category"));
                    nameBuilder.CloseElement();
                    if (Required)
                    {
                        nameBuilder.AddMarkupContent(4, "<label style=\"color:red;\"> * </label>");
                    }
                }));
                builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(contentBuilder =>
                {
                    contentBuilder.OpenElement(6, "div");
                    contentBuilder.AddAttribute(7, "style", "width:98%;");
                    contentBuilder.OpenComponent<SfComboBox<int, SearchCategories>>(8);
                    contentBuilder.AddComponentParameter(9, "ID", "ParentCategoriesList");
                    contentBuilder.AddComponentParameter(10, "Placeholder", TranslateTxt("Search Categories By Name"));
                    contentBuilder.AddComponentParameter(11, "DataSource", (IEnumerable<SearchCategories>)ParentCategories);
                    contentBuilder.AddComponentParameter(12, "AllowCustom", false);
                    contentBuilder.AddComponentParameter(13, "AllowFiltering", true);
                    contentBuilder.AddComponentParameter(14, "FilterType", Syncfusion.Blazor.DropDowns.FilterType.Contains);
                    // Value, ValueChanged and ValueExpression together are what @bind-Value
                    // expands to, binding the box to ParentCategoryId.
                    contentBuilder.AddComponentParameter(15, "Value", ParentCategoryId);
                    contentBuilder.AddComponentParameter(16, "ValueChanged", EventCallback.Factory.Create<int>(this, value => ParentCategoryId = value));
                    contentBuilder.AddComponentParameter(17, "ValueExpression", (Expression<Func<int>>)(() => ParentCategoryId));
                    contentBuilder.AddComponentParameter(18, "ChildContent", (RenderFragment)(comboBuilder =>
                    {
                        comboBuilder.OpenComponent<ComboBoxFieldSettings>(19);
                        comboBuilder.AddComponentParameter(20, "Text", "DisplayName");
                        comboBuilder.AddComponentParameter(21, "Value", "Id");
                        comboBuilder.CloseComponent();

                        comboBuilder.OpenComponent<ComboBoxEvents<int, SearchCategories>>(23);
                        // ParentCategorySelected runs once the combo box commits a value, after
                        // ValueChanged has already updated ParentCategoryId.
                        comboBuilder.AddComponentParameter(24, "ValueChange", EventCallback.Factory.Create<ChangeEventArgs<int, SearchCategories>>(this, ParentCategorySelected));
                        // Losing focus closes the popups and spinners of both boxes.
                        comboBuilder.AddComponentParameter(25, "Blur", EventCallback.Factory.Create<object>(this, HidePopup));
                        comboBuilder.CloseComponent();

                        comboBuilder.OpenComponent<ComboBoxTemplates<SearchCategories>>(27);
                        // Shown when filtering matches nothing; its ADD NEW button opens the
                        // parent dialog.
                        comboBuilder.AddComponentParameter(28, "NoRecordsTemplate", (RenderFragment)(emptyBuilder =>
                        {
                            emptyBuilder.OpenElement(29, "div");
                            emptyBuilder.AddAttribute(30, "class", "d-flex justify-content-center align-items-center flex-column");
                            emptyBuilder.OpenElement(31, "div");
                            emptyBuilder.AddContent(32, TranslateTxt("No matched Category, do you want to add the category in list?"));
                            emptyBuilder.CloseElement();
                            emptyBuilder.OpenComponent<MdButton>(34);
                            emptyBuilder.AddComponentParameter(35, "OnClick", EventCallback.Factory.Create(this, NewParentCategory));
                            emptyBuilder.AddComponentParameter(36, "ChildContent", (RenderFragment)(buttonBuilder =>
                            {
                                buttonBuilder.AddContent(37, TranslateTxt("ADD NEW"));
                            }));
                            emptyBuilder.CloseComponent();
                            emptyBuilder.CloseElement();
                        }));
                        comboBuilder.CloseComponent();
                    }));
                    // Captures the rendered combo box so handlers can clear it, add items and hide
                    // its popup.
                    contentBuilder.AddComponentReferenceCapture(38, component => ParentCategoryComboBox = (SfComboBox<int, SearchCategories>)component);
                    contentBuilder.CloseComponent();
                    contentBuilder.CloseElement();
                }));
                builder.CloseComponent();

                // Second grid cell: the sub-category label, a hierarchy view and the sub-category
                // combo box.
                builder.OpenComponent<GridItem>(40);
                builder.AddComponentParameter(41, "NameTemplate", (RenderFragment)(nameBuilder =>
                {
                    nameBuilder.OpenElement(42, "b");
                    nameBuilder.AddContent(43, TranslateTxt("Sub-Category"));
                    nameBuilder.CloseElement();
                    if (Required)
                    {
                        nameBuilder.AddMarkupContent(44, "<label style=\"color:red;\"> * </label>");
                    }
                }));
                builder.AddComponentParameter(45, "ChildContent", (RenderFragment)(contentBuilder =>
                {
                    contentBuilder.OpenElement(46, "div");
                    contentBuilder.AddAttribute(47, "style", "width:98%;");
                    // Shows the current CategoryId with the top level hidden; changes made there
                    // go through CategoryChange like combo-box picks.
                    contentBuilder.OpenComponent<CategoryHierarchyComp>(48);
                    contentBuilder.AddComponentParameter(49, "HideLevel1Category", true);
                    contentBuilder.AddComponentParameter(50, "ShowSelectedCategory", true);
                    contentBuilder.AddComponentParameter(51, "CategoryId", CategoryId);
                    contentBuilder.AddComponentParameter(52, "CategoryIdChanged", EventCallback.Factory.Create<int>(this, CategoryChange));
                    contentBuilder.CloseComponent();

                    // Has no Value binding, so a pick is seen only through SubCategoryChanged,
                    // which reports it and then clears the box.
                    contentBuilder.OpenComponent<SfComboBox<int, SearchCategories>>(54);
                    contentBuilder.AddComponentParameter(55, "Enabled", EnableSubCategory);
                    // The data source holds every non-root category; SubCategoryQuery narrows it
                    // to one parent's children.
                    contentBuilder.AddComponentParameter(56, "DataSource", (IEnumerable<SearchCategories>)SubCategories);
                    contentBuilder.AddComponentParameter(57, "Placeholder", TranslateTxt("Select Sub-Category"));
                    contentBuilder.AddComponentParameter(58, "Query", SubCategoryQuery);
                    contentBuilder.AddComponentParameter(59, "AllowCustom", false);
                    contentBuilder.AddComponentParameter(60, "AllowFiltering", true);
                    contentBuilder.AddComponentParameter(61, "FilterType", Syncfusion.Blazor.DropDowns.FilterType.Contains);
                    contentBuilder.AddComponentParameter(62, "ChildContent", (RenderFragment)(comboBuilder =>
                    {
                        comboBuilder.OpenComponent<ComboBoxFieldSettings>(63);
                        comboBuilder.AddComponentParameter(64, "Text", "DisplayName");
                        comboBuilder.AddComponentParameter(65, "Value", "Id");
                        comboBuilder.CloseComponent();

                        comboBuilder.OpenComponent<ComboBoxEvents<int, SearchCategories>>(67);
                        comboBuilder.AddComponentParameter(68, "ValueChange", EventCallback.Factory.Create<ChangeEventArgs<int, SearchCategories>>(this, SubCategoryChanged));
                        comboBuilder.AddComponentParameter(69, "Blur", EventCallback.Factory.Create<object>(this, HidePopup));
                        comboBuilder.CloseComponent();

                        comboBuilder.OpenComponent<ComboBoxTemplates<SearchCategories>>(71);
                        comboBuilder.AddComponentParameter(72, "NoRecordsTemplate", (RenderFragment)(emptyBuilder =>
                        {
                            emptyBuilder.OpenElement(73, "div");
                            emptyBuilder.AddAttribute(74, "class", "d-flex justify-content-center align-items-center flex-column");
                            emptyBuilder.OpenElement(75, "div");
                            emptyBuilder.AddContent(76, TranslateTxt("No matched Category, do you want to add the category in list?"));
                            emptyBuilder.CloseElement();
                            emptyBuilder.OpenComponent<MdButton>(78);
                            // ADD NEW here opens the sub-category dialog under the current
                            // category or root.
                            emptyBuilder.AddComponentParameter(79, "OnClick", EventCallback.Factory.Create(this, NewSubCategory));
                            emptyBuilder.AddComponentParameter(80, "ChildContent", (RenderFragment)(buttonBuilder =>
                            {
                                buttonBuilder.AddContent(81, TranslateTxt("ADD NEW"));
                            }));
                            emptyBuilder.CloseComponent();
                            emptyBuilder.CloseElement();
                        }));
                        comboBuilder.CloseComponent();
                    }));
                    contentBuilder.AddComponentReferenceCapture(82, component => CategoryComboBox = (SfComboBox<int, SearchCategories>)component);
                    contentBuilder.CloseComponent();
                    contentBuilder.CloseElement();
                }));
                builder.CloseComponent();

                // Parent dialog: a save adds the new root to the first box and selects it.
                builder.OpenComponent<ProductCategoryEditDialog>(83);
                builder.AddComponentParameter(84, "CategorySaved", EventCallback.Factory.Create<CategoriesDto>(this, ParentCategorySaved));
                builder.AddComponentReferenceCapture(85, component => ParentCategoryEditDialog = (ProductCategoryEditDialog)component);
                builder.CloseComponent();

                // Sub-category dialog: a save adds the new entry to the second box and selects it.
                builder.OpenComponent<ProductCategoryEditDialog>(87);
                builder.AddComponentParameter(88, "CategorySaved", EventCallback.Factory.Create<CategoriesDto>(this, SubCategorySaved));
                builder.AddComponentReferenceCapture(89, component => SubCategoryEditDialog = (ProductCategoryEditDialog)component);
                builder.CloseComponent();
            }

            // Emitted whether or not RenderComponent is set; it also hides the combo boxes'
            // loading spinner pane.
            builder.AddMarkupContent(90, "<style>\n    .TwoRows-grid {\n        white-space: nowrap;\n        display: grid;\n        grid-template-columns: repeat(2,minmax(min-content,700px));\n        justify-content: flex-start;\n        gap: 0 1rem;\n    }\n\n    .align-end {\n        align-items: end;\n    }\n\n    .e-spinner-pane.e-spin-show {\n        display: none !important;\n    }\n</style>\n\n");
            // Below 900px wide the two-column grid falls back to one column.
            builder.AddMarkupContent(91, "<style media=\"only screen and (max-width: 900px)\">\n    .TwoRows-grid {\n        grid-template-columns: repeat(1,1fr);\n    }\n</style>");
        }

        protected override async Task OnParametersSetAsync()
        {
            // Runs on every parameter set, so each re-render by the host fetches the list again.
            Categories = (await CategoryService.GetSearchCategories()).ToList();
            // Roots are exactly the categories whose ParentId is null.
            ParentCategories = Categories.Where(c => c.ParentId == null).ToList();
            SubCategories = Categories.Where(c => c.ParentId != null).ToList();

            // With CategoryId 0 the query, EnableSubCategory and ParentCategoryId keep whatever
            // values they already had.
            if (CategoryId != 0)
            {
                // Lists the children of the current category, not its siblings, so the next pick
                // goes one level deeper.
                SubCategoryQuery = new Query().Where(new WhereFilter() { Field = "ParentId", Operator = "equal", value = CategoryId });
                var category = Categories.FirstOrDefault(c => c.Id == CategoryId);
                // Walks up the ParentId chain to the root. For example, 12 → parent 5 → parent 2
                // (root) leaves ParentCategoryId at 2. If CategoryId is itself a root, the loop
                // never runs and ParentCategoryId stays 0. First throws if a
                // parent id is missing from the list.
                ParentCategoryId = 0;
                while (category != null && category.ParentId != null)
                {
                    ParentCategoryId = category.ParentId ?? 0;
                    category = Categories.First(c => c.Id == ParentCategoryId);
                }
                // A root or unknown CategoryId leaves ParentCategoryId at 0 and keeps the
                // sub-category box disabled.
                EnableSubCategory = ParentCategoryId != 0;
            }

            // Set only after the fetch and ancestor walk, so the pickers first appear with data
            // and a preselected parent.
            RenderComponent = true;
        }
        /// <summary>
        /// A value of 0 means the parent box was cleared. For example, picking root 5 enables the
        /// sub box, filters it to ParentId 5, reports CategoryId 0, then reports parent 5.
        /// </summary>
        public async void ParentCategorySelected(ChangeEventArgs<int, SearchCategories> e)
        {
            EnableSubCategory = e.Value != 0;
            if (e.Value != 0)
            {
                SubCategoryQuery = new Query().Where(new WhereFilter() { Field = "ParentId", Operator = "equal", value = e.Value });
            }
            else
            {
                // With no root chosen, the filter admits every category that has a parent.
                SubCategoryQuery = new Query().Where(new WhereFilter() { Field = "ParentId", Operator = "notequal", value = null });
            }

            // Any earlier sub-category belonged to the old root, so it is cleared and reported as
            // 0 before the new root is reported.
            CategoryId = 0;
            await CategoryComboBox.ClearAsync();
            await CategoryIdChanged.InvokeAsync(CategoryId);

            CategoryParentId = e.Value;
            await CategoryParentIdChanged.InvokeAsync(CategoryParentId);
            StateHasChanged();
        }

        /// <summary>
        /// Forwards the picked id; clearing the box yields 0, which CategoryChange ignores.
        /// </summary>
        public async Task SubCategoryChanged(ChangeEventArgs<int, SearchCategories> e)
        {
            await CategoryChange(e.Value);
        }

        /// <summary>
        /// A 0 id returns at once, so clearing leaves CategoryId as it was. For example, picking 12
        /// sets and reports 12, empties the box and relists it with 12's children.
        /// </summary>
        public async Task CategoryChange(int id)
        {
            if (id == 0)
            {
                return;
            }

            CategoryId = id;
            await CategoryIdChanged.InvokeAsync(id);

            // Clearing comes after reporting, so the emptied box does not feed back a second
            // change with a real id.
            await CategoryComboBox.ClearAsync();
            SubCategoryQuery = new Query().Where(new WhereFilter() { Field = "ParentId", Operator = "equal", value = id });
        }

        /// <summary>
        /// Closes the popups first so the dialog is not opened under an open list, then opens the
        /// dialog with both arguments null.
        /// </summary>
        public async Task NewParentCategory()
        {
            HidePopup();
            await ParentCategoryEditDialog.OpenDialog(null, null);
        }

        public async Task ParentCategorySaved(CategoriesDto newparent)
        {
            // Turns the saved record into a list item; a missing level counts as 1.
            var item = new SearchCategories
            {
                Id = newparent.Id,
                CategoryName = newparent.CategoryName,
                CategoryCode = newparent.CategoryCode,
                ParentId = newparent.ParentId,
                CategoryLevel = newparent.CategoryLevel ?? 1
            };

            // Adds the item to the combo box's own data only; ParentCategories is rebuilt on the
            // next OnParametersSetAsync fetch.
            await ParentCategoryComboBox.AddItemsAsync(new List<SearchCategories> { item });
            // The new parent is selected, the sub-category filter moves to it and the host is told.
            ParentCategoryId = newparent.Id;
            EnableSubCategory = true;
            SubCategoryQuery = new Query().Where(new WhereFilter() { Field = "ParentId", Operator = "equal", value = newparent.Id });
            CategoryId = 0;
            await CategoryComboBox.ClearAsync();
            await CategoryIdChanged.InvokeAsync(CategoryId);
            CategoryParentId = newparent.Id;
            await CategoryParentIdChanged.InvokeAsync(CategoryParentId);
            HidePopup();
        }

        public async Task NewSubCategory()
        {
            // The new entry goes under the current category if one is chosen, otherwise under the
            // chosen root: CategoryId 12 gives 12; CategoryId 0 with root 5 gives 5.
            var parentId = CategoryId != 0 ? CategoryId : ParentCategoryId;
            HidePopup();
            await SubCategoryEditDialog.OpenDialog(null, parentId);
        }

        public async Task SubCategorySaved(CategoriesDto newCategory)
        {
            // Same mapping as for a new root; a missing level counts as 1.
            var item = new SearchCategories
            {
                Id = newCategory.Id,
                CategoryName = newCategory.CategoryName,
                CategoryCode = newCategory.CategoryCode,
                ParentId = newCategory.ParentId,
                CategoryLevel = newCategory.CategoryLevel ?? 1
            };

            await CategoryComboBox.AddItemsAsync(new List<SearchCategories> { item });
            // Selects and reports the new entry, then narrows the box to its children.
            await CategoryChange(newCategory.Id);
            HidePopup();
        }

        /// <summary>
        /// Closes the popup and spinner of both boxes; as async void its callers continue without
        /// waiting for it to finish.
        /// </summary>
        public async void HidePopup()
        {
            await CategoryComboBox.HidePopupAsync();
            await CategoryComboBox.HideSpinnerAsync();
            await ParentCategoryComboBox.HidePopupAsync();
            await ParentCategoryComboBox.HideSpinnerAsync();
        }

        /// <summary>
        /// Releases the two captured combo boxes.
        /// </summary>
        public void Dispose()
        {
            CategoryComboBox.Dispose();
            ParentCategoryComboBox.Dispose();
        }

        /// <summary>
        /// Empties both boxes without waiting and without resetting CategoryId, ParentCategoryId or
        /// the host values.
        /// </summary>
        public void clear()
        {
            CategoryComboBox.ClearAsync();
            ParentCategoryComboBox.ClearAsync();
        }


        /// <summary>
        /// The table is rebuilt on every call. When LangCode lowered is "ar" the key is looked up
        /// in it; otherwise the English key is returned unchanged, so the keys serve as the English
        /// text.
        /// </summary>
        public string TranslateTxt(string key)
        {
            PDictionary = new()
        {
            {"Parent Category","الفئة الرئيسية" },
            { "Select Sub-Category","اختر الفئة الفرعية" },
            {"Search Categories By Name","البحث باستخدام اسم الفئة" },
            {"Sub-Category","الفئة الفرعية" },
            {"No matched Category, do you want to add the category in list?","الفئة غير موجودة، هل تريد إنشاء فئة جديدة؟" },
            {"ADD NEW","فئة جديدة"},
        };

            if (languageHelper.LangCode.ToLower() == "ar")
            { return PDictionary.GetValueOrDefault(key); }
            return key;
        }
    }
}
