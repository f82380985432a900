/*
 * Shows the back-office product list, either as a Syncfusion grid or as a card view, with a
 * free-text search box, a tag filter and a query builder. OnInitializedAsync loads the screen
 * translations and product types and picks operator labels for the language. Until it finishes,
 * RenderPage draws nothing. BuildRenderTree wraps the whole page in a Perm component, which passes
 * a permission dictionary down to every render method. Filter and ResetFilters turn the chosen
 * tags into query-string parameters on AdaptorUrl, push that URL to whichever view is visible, and
 * then copy the query builder's rules into GridQuery. In ViewOnly mode, picking a row raises
 * ProductSelected with the product Id instead of opening the product page.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.QueryBuilder;
using ChangedEventArgs = Syncfusion.Blazor.Inputs.ChangedEventArgs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using GaldaTra.Common.Components;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.Pages.InventoryQuavoto.Products;
using GaldaTra.Common.Pages.Products.ProductLists;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.AuthproviderServices;
using GaldaTra.Common.Services.Product;
using GaldaTra.Common.Shared;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.ViewModels;
using GaldaTra.Common.ViewModels.Masters;

namespace GaldaTra.Common.Pages.Products.ProductLists
{
    /// <summary>
    /// The page answers on two routes. On the tag route, Tag fills in and OnInitializedAsync starts
    /// the list already filtered by that single tag, with the advanced search panel open.
    /// </summary>
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/BO/Products")]
    [Route("/BO/ProductsByTag/{Tag}")]
    public class ProductsListComp : ComponentBase
    {
        /// <summary>
        /// LangCode is compared with the company language in OnInitializedAsync, and with "ar" when
        /// choosing type names and query-builder operator labels.
        /// </summary>
        [Inject] public LanguageHelper _languageHelper { get; set; }= default!;
        [Inject] public NavigationManager NavigationManager {get;set;} = default!;
        [Inject] public DictionaryService DictionarySrv { get; set; } = default!;
        [Inject] public SharedAuthService SharedAuthService { get; set; } = default!;
        [Inject] public ProductsService ProductsService { get; set; } = default!;
        /// <summary>
        /// This is set only after every await in OnInitializedAsync succeeds. RenderPage returns
        /// early while it is false, so if initialisation throws the page stays empty apart from the
        /// Perm wrapper and the style block.
        /// </summary>
        public bool DictionaryInitialized { get; set; }=false;
        /// <summary>
        /// This is true when the active company's language code, lowercased, equals LangCode. For
        /// example, "EN" against "en" gives true. When it is false, the Name column prefers
        /// ProductName2.
        /// </summary>
        public bool CurrentLangISDefault { get; set; } = false;
        /// <summary>
        /// This is passed to CreateProductDialog. RenderPage reads .Value, so it must be non-null
        /// whenever the page renders.
        /// </summary>
        [Parameter] public int? ScreenExpCAllerID { get; set; } = 2;
        /// <summary>
        /// When this is non-null, AddProduct navigates to it instead of opening the create dialog.
        /// </summary>
        [Parameter] public string? AddButtonUrl { get; set; } = default!;
        /// <summary>
        /// Exceptions thrown during initialisation are handed to this object's ProcessError.
        /// </summary>
        [CascadingParameter] public Error Error { get; set; } = new Error();
        /// <summary>
        /// This is the base data URL. AdaptorUrl starts from it, and Filter or the Tag route append
        /// tag parameters to it. ResetAdaptorUrl restores it unchanged.
        /// </summary>
        [Parameter] public string MainAdaptorUrl { get; set; } = "api/Product/ListProducts";
        [Parameter] public string AddButtonText { get; set; } = "Create Product";
        [Parameter] public string? Tag { get; set; } = default!;

        /// <summary>
        /// Perm receives this code and supplies the permission keys that are checked later: "ADD"
        /// shows the create button and "VCOST" shows the Cost column.
        /// </summary>
        [Parameter] public string ScreenCode { get; set; } = "IPRO";
        [Parameter] public string Pagetitle { get; set; } = "Products";
        [Parameter] public bool ShowSideBar { get; set; } = true;
        [Parameter] public bool ShowToolbar { get; set; } = true;
        [Parameter] public bool ShowScreenExplain { get; set; } = true;

        /// <summary>
        /// ViewOnly changes several things. OnParametersSet hides the toolbar, RenderToolbar hides
        /// the add button and RenderGridColumns drops the Cost, Qty and Reference columns.
        /// Double-clicking a row or opening details invokes ProductSelected instead of navigating.
        /// </summary>
        [Parameter] public bool ViewOnly { get; set; }
        /// <summary>
        /// The parent receives the selected product's Id here. The card view is given the same
        /// callback.
        /// </summary>
        [Parameter] public EventCallback<int> ProductSelected { get; set; }
        public bool WithVariants { get; set; } = true;
        /// <summary>
        /// ProductNameSearch maps this choice to the HasVariant parameter. "All" becomes 2,
        /// "WithoutVariants" becomes 0, and any other value becomes 1.
        /// </summary>
        public string stringChecked { get; set; } = "All";
        public Dictionary<string, string> PDictionary { get; set; } = new Dictionary<string, string>();
        /// <summary>
        /// This looks up a screen translation and falls back to the key itself. If "Cost" has no
        /// entry, the label is shown as "Cost".
        /// </summary>
        public string TranslateTxt(string txt) => PDictionary.GetValueOrDefault(txt, txt);

        //Variables
        public string AdaptorUrl { get; set; } = "api/Product/ListProducts";
        /// <summary>
        /// This is passed to the grid as Query and to the card view as CardQuery, so its parameters
        /// go with their data requests. The search box, ProductNameSearch and QueryBuilderCreated
        /// each replace it with a new query.
        /// </summary>
        public Query GridQuery { get; set; } = new Query();
        /// <summary>
        /// This placeholder is replaced by the reference capture in RenderTableView. It refers to a
        /// live grid only after table view has rendered at least once.
        /// </summary>
        public SfGrid<ProductListDto> ProductsGrid { get; set; } = new SfGrid<ProductListDto>();
        public SfTextBox SearchBox { get; set; } = new SfTextBox();
        /// <summary>
        /// This list is given to the query builder as its DataSource and to the grid's data manager
        /// as Data. Rows themselves come from the Url.
        /// </summary>
        public List<ProductListDto> Productslist { get; set; } = new List<ProductListDto>();
        /// <summary>
        /// These are loaded once during initialisation and feed the product-type dropdown in the
        /// query builder. For Arabic, TypeName is overwritten with ForeignTypeName.
        /// </summary>
        public List<ProductTypeDto> ProductTypes { get; set; } = new List<ProductTypeDto>();
        /// <summary>
        /// The toolbar button toggles this flag. The Tag route forces it to true so the preselected
        /// tag is visible.
        /// </summary>
        public bool ShowAdvancedSearch { get; set; } = false;
        /// <summary>
        /// True shows the SfGrid and false shows ProductsGridView. Only one of them is rendered at
        /// a time, and every refresh path branches on this flag.
        /// </summary>
        public bool TableView { get; set; } = false;
        /// <summary>
        /// This is two-way bound to the tags multiselect, whose values are tag names. Filter turns
        /// it into repeated "tags=" parameters.
        /// </summary>
        public string[] tagsArray { get; set; } = Array.Empty<string>();
        /// <summary>
        /// This keeps the last name passed to ProductNameSearch, so changeWithVariants can rebuild
        /// the query with the same name.
        /// </summary>
        public string NameSearch { get; set; } = string.Empty;

        public bool CreateProductDialogOpened { get; set; } = false;
        /// <summary>
        /// The reference capture in RenderPage replaces this instance. AddProduct calls OpenDialog
        /// on the captured component.
        /// </summary>
        public CreateProducts.CreateProductDialog CreateProductDialog { get; set; } = new CreateProducts.CreateProductDialog();

        /// <summary>
        /// This is captured only when the advanced search panel renders. ResetAdaptorUrl clears its
        /// chips.
        /// </summary>
        public SfMultiSelect<string[], TagVM> tagsMultiSelect { get; set; } = new SfMultiSelect<string[], TagVM>();
        /// <summary>
        /// This is the initial rule list of the query builder's root group, which is combined with
        /// "and".
        /// </summary>
        public List<RuleModel> ProductSearchState { get; set; } = new List<RuleModel>();
        public SfQueryBuilder<ProductListDto> ProductsQueryBuilderComp { get; set; } = new SfQueryBuilder<ProductListDto>();
        /// <summary>
        /// These are the default English operator labels for text columns. SetQueryBuilderOperators
        /// replaces them during initialisation.
        /// </summary>
        public List<OperatorsModel> textOperators = new List<OperatorsModel>()
        {
            new OperatorsModel{ Text = "Contains", Value = "contains" },
            new OperatorsModel{ Text = "Equal", Value = "equal" },
            new OperatorsModel{ Text = "Not Equal", Value = "notequal" },
            new OperatorsModel{ Text = "Starts With", Value = "startswith" }
        };
        /// <summary>
        /// This operator set is used by the Cost, Retail and Stock columns of the query builder.
        /// </summary>
        public List<OperatorsModel> numbersOperators = new List<OperatorsModel>()
        {
            new OperatorsModel{ Text = "Equal", Value = "equal" },
            new OperatorsModel{ Text = "Not Equal", Value = "notequal" },
            new OperatorsModel{ Text = "Greater Than", Value = "greaterthan" },
            new OperatorsModel{ Text = "Greater Than Or Equal", Value = "greaterthanorequal" },
            new OperatorsModel{ Text = "Less Than", Value = "lessthan" },
            new OperatorsModel{ Text = "Less Than Or Equal", Value = "lessthanorequal" }
        };
        /// <summary>
        /// This operator set is used by the Category, Supplier and Product Type columns, whose
        /// values come from pickers.
        /// </summary>
        public List<OperatorsModel> DropDownsOperators = new List<OperatorsModel>()
        {
            new OperatorsModel{ Text = "Equal", Value = "equal" },
            new OperatorsModel{ Text = "Not Equal", Value = "notequal" }
        };

        /// <summary>
        /// This is captured when the card view renders. Filter, ResetFilters and
        /// AfterProductCreated dereference it with "!" whenever TableView is false.
        /// </summary>
        public ProductsGridView? ProductsCardView { get; set; } = default!;

        /// <summary>
        /// This runs on every parameter update, so a ViewOnly embedding always ends up without the
        /// toolbar.
        /// </summary>
        protected override void OnParametersSet()
        {
            if (ViewOnly)
            {
                ShowToolbar = false;
            }
        }

        protected override async Task OnInitializedAsync()
        {
            try //try 
            {
                //Initialize Dictionary
                PDictionary = await DictionarySrv.GetScreenDictionaryAsync(screenCode: 38);
                // A parent-supplied MainAdaptorUrl overrides the field's default URL here, before
                // any tag is appended.
                AdaptorUrl = MainAdaptorUrl;
                CurrentLangISDefault = SharedAuthService.ActiveCompany.LanguageCode.ToLower() == _languageHelper.LangCode;

                // The await completes before the Arabic substitution runs, so the dropdown never
                // sees the untranslated list.
                ProductTypes = (await ProductsService.GetProductTypes()).ToList();
                // The dropdown shows TypeName as its text, so overwriting it with ForeignTypeName
                // switches the displayed labels without a second field mapping.
                if (_languageHelper.LangCode.ToLower() == "ar")
                {
                    ProductTypes.ForEach(p => p.TypeName = p.ForeignTypeName);
                }
                // The operator lists must be chosen before the first render, because
                // RenderQueryBuilderColumns passes the list instances as parameters.
                SetQueryBuilderOperators();
                // For example, Tag "sale" gives AdaptorUrl "api/Product/ListProducts?&tags=sale"
                // with the default base, and a one-element tagsArray. The multiselect then shows
                // the tag, and Filter can rebuild the same filter.
                if (!string.IsNullOrEmpty(Tag))
                {
                    AdaptorUrl = MainAdaptorUrl + "?&tags=" + Tag;
                    tagsArray = new string[] { Tag };
                    ShowAdvancedSearch = true;
                }

                //set finished
                DictionaryInitialized = true;

            }
            catch (Exception ex) //catch 
            {
                // After this, DictionaryInitialized stays false, so RenderPage keeps rendering
                // nothing.
                await Error.ProcessError(ex, null);
            }

        }//On intialized Async
        /// <summary>
        /// This stores the variant choice and re-runs the name search. GridQuery is rebuilt with
        /// the remembered name and the new HasVariant value.
        /// </summary>
        public void changeWithVariants(string choice)
        {
            stringChecked = choice;
            ProductNameSearch(NameSearch);
        }
        /// <summary>
        /// This replaces all three operator lists with new instances. Both branches use the same
        /// Value keys, so only the labels the user sees differ. LangCode must equal "ar" exactly to
        /// get Arabic labels.
        /// </summary>
        public void SetQueryBuilderOperators()
        {
            if (_languageHelper.LangCode == "ar")
            {
                textOperators = new List<OperatorsModel>()
                {
                    new OperatorsModel{ Text = "يتضمن", Value = "contains" },
                    new OperatorsModel{ Text = "يساوي", Value = "equal" },
                    new OperatorsModel{ Text = "لا يساوي", Value = "notequal" },
                    new OperatorsModel{ Text = "يبدأ ب", Value = "startswith" }
                };
                numbersOperators = new List<OperatorsModel>()
                {
                    new OperatorsModel{ Text = "يساوي", Value = "equal" },
                    new OperatorsModel{ Text = "لا يساوي", Value = "notequal" },
                    new OperatorsModel{ Text = "أكبر من", Value = "greaterthan" },
                    new OperatorsModel{ Text = "أكبر من أو يساوي", Value = "greaterthanorequal" },
                    new OperatorsModel{ Text = "أقل من", Value = "lessthan" },
                    new OperatorsModel{ Text = "أقل من أو يساوي", Value = "lessthanorequal" }
                };
                DropDownsOperators = new List<OperatorsModel>()
                {
                    new OperatorsModel{ Text = "يساوي", Value = "equal" },
                    new OperatorsModel{ Text = "لا يساوي", Value = "notequal" }
                };
            }
            else
            {
                textOperators = new List<OperatorsModel>()
                {
                    new OperatorsModel{ Text = "Contains", Value = "contains" },
                    new OperatorsModel{ Text = "Equal", Value = "equal" },
                    new OperatorsModel{ Text = "Not Equal", Value = "notequal" },
                    new OperatorsModel{ Text = "Starts With", Value = "startswith" }
                };
                numbersOperators = new List<OperatorsModel>()
                {
                    new OperatorsModel{ Text = "Equal", Value = "equal" },
                    new OperatorsModel{ Text = "Not Equal", Value = "notequal" },
                    new OperatorsModel{ Text = "Greater Than", Value = "greaterthan" },
                    new OperatorsModel{ Text = "Greater Than Or Equal", Value = "greaterthanorequal" },
                    new OperatorsModel{ Text = "Less Than", Value = "lessthan" },
                    new OperatorsModel{ Text = "Less Than Or Equal", Value = "lessthanorequal" }
                };
                DropDownsOperators = new List<OperatorsModel>()
                {
                    new OperatorsModel{ Text = "Equal", Value = "equal" },
                    new OperatorsModel{ Text = "Not Equal", Value = "notequal" }
                };
            }
        }
        //EVENTS
        #region Query_Builder_Events
        private void QueryBuilderCreated()
        {
            // This replaces GridQuery with the query built from the current rules, dropping any
            // searchString, nameSearch or HasVariant parameters set earlier. StateHasChanged
            // re-renders the page so the grid or card view receives the new query.
            GridQuery = ProductsQueryBuilderComp.GetDataManagerQuery();

            StateHasChanged();
        }

        //Called when a (Sub)Condition added - When the user clicks on the add condition button
        private void AddCondition(Microsoft.AspNetCore.Components.Web.MouseEventArgs args, HeaderTemplateModel model)
        {
            //ID value of the condition button is like QueryBuilder_1 where 1 is the parent rule index.
            var parentRuleIndex = model.ID.Split('_')[1];
            // The path is the text after the first underscore of the header ID, so
            // "QueryBuilder_1" gives "1". An ID without an underscore throws
            // IndexOutOfRangeException. insertAfter false adds the rule to that group rather than
            // after it.
            ProductsQueryBuilderComp.AddRule(new RuleModel(), path: parentRuleIndex, insertAfter: false);
        }
        //Called when the select change
        static void ChangeValue(int? args, RuleModel Rule)
        {
            // A cleared picker stores 0, not null. Values are stored as boxed int, including byte
            // values from the product-type dropdown, which convert implicitly to int?. The
            // Category and Supplier templates rely on this when they unbox with (int?).
            Rule.Value = args ?? 0;
        }
        #endregion
        #region Grid_Events
        //Filter by query builder
        public async void Filter()
        {
            // For example, tags ["red","blue"] give "api/Product/ListProducts?tags=red&tags=blue".
            // Tag names are joined as they are.
            if (tagsArray is not null && tagsArray.Count() > 0)
            {
                string pString = string.Join("&", tagsArray.Select(x => "tags=" + x));
                AdaptorUrl = MainAdaptorUrl + "?" + pString;
            }
            else
            {
                // With no tags, the URL goes back to the base and the multiselect is cleared as
                // well.
                ResetAdaptorUrl();
            }
            // Only the visible view is refreshed, because the reference to the hidden one may be a
            // placeholder or an old instance.
            if (TableView)
            {
                // The grid's own data manager URL is set before Refresh so that this request
                // already uses the new tags, without waiting for the next render to pass
                // AdaptorUrl.
                ProductsGrid.DataManager.Url = AdaptorUrl;
                await ProductsGrid.Refresh();

            }
            else
            {
                // The card view receives the URL directly, and it can report changes back through
                // AdaptorURLChanged.
                await ProductsCardView!.RefreshGrid(AdaptorUrl);
            }

            // The query builder's rules are read only after the data refresh. They reach the view
            // through the re-render that QueryBuilderCreated triggers.
            QueryBuilderCreated();
        }
        //reset filter values by query builder
        public async void ResetFilters()
        {
            // This clears the tags and restores the base URL.
            ResetAdaptorUrl();

            // Reset is awaited before the refresh, so the rules are already empty when
            // QueryBuilderCreated reads them afterwards.
            await Task.Run(() => { ProductsQueryBuilderComp.Reset(); });

            if (TableView)
            {
                ProductsGrid.DataManager.Url = AdaptorUrl;
                await ProductsGrid.Refresh();

            }
            else
            {
                await ProductsCardView!.RefreshGrid(AdaptorUrl);
            }

            QueryBuilderCreated();

        }
        /// <summary>
        /// The tags and URL are cleared synchronously, before the first await. Callers that do not
        /// await this method therefore already see the base URL on their next line, while the chip
        /// clearing finishes later.
        /// </summary>
        private async void ResetAdaptorUrl()
        {
            tagsArray = Array.Empty<string>();
            AdaptorUrl = MainAdaptorUrl;
            await tagsMultiSelect.ClearAsync();

            StateHasChanged();
        }
        #endregion
        //EVENTS

        public async void RecordDoubleClickHandler(RecordDoubleClickEventArgs<ProductListDto> args)
        {
            // For example, ProductMasterId 5 and Id 12 navigate to "BO/Products/5/12". In ViewOnly
            // mode only the Id, 12, is sent to the parent. The NavigateTo flags keep client-side
            // routing and add a history entry.
            if (ViewOnly)
            {
                await ProductSelected.InvokeAsync(args.RowData.Id);
            }
            else
            {
                NavigationManager.NavigateTo($"BO/Products/{args.RowData.ProductMasterId}/{args.RowData.Id}", false, false);

            }

        }

        /// <summary>
        /// This does the same as the double-click handler, but takes both ids as arguments instead
        /// of reading a grid row.
        /// </summary>
        public async void ViewDetailsPage(int MasterId, int ProductId)
        {
            if (ViewOnly)
            {
                await ProductSelected.InvokeAsync(ProductId);
            }
            else
            {
                NavigationManager.NavigateTo($"BO/Products/{MasterId}/{ProductId}", false, false);
            }
        }

        /// <summary>
        /// Rows whose product is disabled get a grey background. The Name column template also adds
        /// a red "Deactivated" marker.
        /// </summary>
        public void TableViewRowDataBound(RowDataBoundEventArgs<ProductListDto> args)
        {
            if (args.Data.Disabled)
            {
                args.Row.AddStyle(new string[] { "background-color:#E7E7E7; !important" });

            }
        }
        /// <summary>
        /// A null or empty ImagePath skips the call. Otherwise each row costs one service request,
        /// and the result is written onto the row's data object as ImageBase64.
        /// </summary>
        public async Task RowDataBoundHandler(RowDataBoundEventArgs<ProductListDto> args)
        {

            if (args.Data.ImagePath != null ? args.Data.ImagePath.Length > 0 : false)
            {
                var path = args.Data.ImagePath;
                var Base64 = await ProductsService.GetBase64Image(path);
                args.Data.ImageBase64 = Base64.Base64;
            }
        }
        /// <summary>
        /// This appends a search icon to the captured text box once Syncfusion reports that it has
        /// been created.
        /// </summary>
        public async Task OnSearchBoxCreated()
        {
            await SearchBox.AddIconAsync("append", "e-icons e-search", null!);
        }

        /// <summary>
        /// This replaces GridQuery with a query carrying only searchString. It discards
        /// query-builder rules and name or variant parameters. Because the callback targets this
        /// component, it re-renders and the grid or cards get the new query.
        /// </summary>
        public void OnSearchBoxInput(ChangedEventArgs eventArgs)
        {
            GridQuery = new Syncfusion.Blazor.Data.Query().AddParams("searchString", eventArgs.Value);
        }


        /// <summary>
        /// This builds a new query with nameSearch and HasVariant. It replaces any searchString or
        /// query-builder query held in GridQuery.
        /// </summary>
        public void ProductNameSearch(string name)
        {
            // For example, stringChecked "WithoutVariants" gives 0, "All" gives 2, and anything
            // else gives 1.
            int withVariantValue = stringChecked == "All" ? 2 : ((stringChecked == "WithoutVariants") ? 0 : 1);
            NameSearch = name;
            GridQuery = new Syncfusion.Blazor.Data.Query().AddParams("nameSearch", name);
            GridQuery = GridQuery.AddParams("HasVariant", withVariantValue);
        }
        /// <summary>
        /// Clearing the chips empties tagsArray only. AdaptorUrl keeps the old tags until Filter or
        /// Reset runs.
        /// </summary>
        private void TagsCleared(Microsoft.AspNetCore.Components.Web.MouseEventArgs args)
        {
            //Clear tagsArray, which bound to tagsmultiselect.
            tagsArray = Array.Empty<string>();
        }

        #region CreateProduct
        /// <summary>
        /// Any non-null AddButtonUrl, including an empty string, means navigation. Only null opens
        /// the dialog.
        /// </summary>
        public async void AddProduct()
        {
            if (AddButtonUrl != null)
            {
                NavigationManager.NavigateTo(AddButtonUrl??"", false, false);
            }
            else
            {
                // The dialog is always rendered by RenderPage, so a captured instance exists once
                // the page has rendered with DictionaryInitialized true.
                await CreateProductDialog.OpenDialog();
            }
        }

        /// <summary>
        /// This refreshes with the current AdaptorUrl, so tag filters stay applied after a product
        /// is created from the dialog.
        /// </summary>
        public async void AfterProductCreated()
        {
            if (TableView)
            {
                await ProductsGrid.Refresh();
            }
            else
            {
                await ProductsCardView!.RefreshGrid(AdaptorUrl);
            }
        }
        #endregion

        #region Rendering
        /// <summary>
        /// This style block is emitted after the Perm component on every render. It sets fixed
        /// heights for the tag and query builder cards, and the border and chip styling for the tag
        /// multiselect and the label text boxes.
        /// </summary>
        private const string PageStyles = @"<style>
    .TagsCard {
        height: 30rem;
    }

    .QueryBuilderCard {
        height: 30rem;
    }

    #QueryBuilder_Card .e-card-content {
        overflow-y: auto;
    }

    .e-sidebar {
        background: inherit;
    }

    .TagsFilterDiv {
        border: 1px solid;
        border-radius: 0.4rem;
        border-color: #e0e0e0;
        padding: 12px;
        margin: 0.5rem;
    }

    .FilterButtons {
        display: flex;
        flex-direction: column;
        justify-content: space-evenly;
    }

    #tagTextBox.e-input-group:not(.e-success):not(.e-warning):not(.e-error).e-disabled, .e-input-group.e-control-wrapper:not(.e-success):not(.e-warning):not(.e-error).e-disabled {
        border-style: solid;
        margin: 0.5rem;
        width: fit-content;
    }

    #TagsMultiSelect.e-input-group:not(.e-success):not(.e-warning):not(.e-error), .e-input-group.e-control-wrapper:not(.e-success):not(.e-warning):not(.e-error) {
        border-color: #ced4da;
        margin: 0.5rem;
    }


    #TagsMultiSelect.e-multiselect .e-multi-select-wrapper .e-chips .e-chipcontent {
        font-family: sans-serif;
        -webkit-text-fill-color: #90929F;
    }

    #TagsMultiSelect.e-multi-select-wrapper .e-chips {
        background-color: #E3E5EF;
    }

    #TagsMultiSelect.e-multiselect .e-multi-select-wrapper .e-chips .e-chipcontent:before {
        content: ""\23"";
        display: inline-block;
        padding-right: 3px;
        vertical-align: middle;
    }

    #TagsMultiSelect.e-multi-select-wrapper .e-chips .e-chips-close::before {
        -webkit-text-fill-color: red;
        color: red;
        font-size: 14px;
    }

    #TagsMultiSelect.e-multiselect input.e-multiselect::placeholder {
        color: red;
    }

    #TagsMultiSelect.e-multiselect.e-input-group.e-control-wrapper.e-control-container.e-float-input .e-float-text.e-label-top {
        color: #2319b8;
    }


</style>";

        /// <summary>
        /// Each sequence number is a constant tied to one position in the render code, so Blazor
        /// can diff renders. All numbers in these methods are distinct. New elements need new
        /// numbers, and existing ones must not be renumbered conditionally. Perm calls the
        /// ChildContent fragment with the permission dictionary, and that dictionary is threaded
        /// through every render method below.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GaldaTra.Common.Components.Utilities.Perm>(0);
            builder.AddComponentParameter(1, "RedirectRoute", "");
            builder.AddComponentParameter(2, "ScreenCode", ScreenCode);
            // The fragment takes the permissions Perm supplies and renders the page with them.
            builder.AddAttribute(3, "ChildContent", (RenderFragment<Dictionary<string, string>>)(perms => permsBuilder => RenderPage(permsBuilder, perms)));
            builder.CloseComponent();
            builder.AddMarkupContent(266, "\n\n");
            builder.AddMarkupContent(267, PageStyles);
        }

        /// <summary>
        /// The create dialog sits outside the layout but inside the same permission fragment. It
        /// renders whenever the page content renders, so AddProduct can always reach its reference.
        /// </summary>
        private void RenderPage(RenderTreeBuilder builder, Dictionary<string, string> perms)
        {
            if (!DictionaryInitialized)
            {
                return;
            }

            builder.OpenComponent<ProductPagesLayout>(4);
            // The page title is translated from Pagetitle, so a parent-supplied title must be a
            // dictionary key to be translated.
            builder.AddComponentParameter(5, "PageTitle", TranslateTxt(Pagetitle));
            builder.AddComponentParameter(6, "ShowSidebar", ShowSideBar);
            builder.AddComponentParameter(7, "ShowToolbar", ShowToolbar);
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(layoutBuilder => RenderLayoutContent(layoutBuilder, perms)));
            builder.CloseComponent();

            builder.OpenComponent<CreateProducts.CreateProductDialog>(262);
            builder.AddComponentParameter(263, "ScreenExpCAllerID", (int?)ScreenExpCAllerID.Value);
            // The dialog calls back here after creating a product, and the current view is then
            // refreshed.
            builder.AddComponentParameter(264, "AfterProductCreated", EventCallback.Factory.Create(this, AfterProductCreated));
            builder.AddComponentReferenceCapture(265, component => CreateProductDialog = (CreateProducts.CreateProductDialog)component);
            builder.CloseComponent();
        }

        /// <summary>
        /// The search box, toolbar, optional advanced panel and exactly one of the table or card
        /// views are rendered in that order inside one "grid" div.
        /// </summary>
        private void RenderLayoutContent(RenderTreeBuilder builder, Dictionary<string, string> perms)
        {
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "grid");

            //Search box
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "display:flex; justify-content:center; width: 100%;");
            builder.OpenComponent<SfTextBox>(13);
            builder.AddComponentParameter(14, "CssClass", "e-icons e-search");
            builder.AddComponentParameter(15, "Placeholder", TranslateTxt("Search by Product Name, Barcode, SKU, Supplier Code"));
            // Created triggers OnSearchBoxCreated, which needs the reference captured at sequence
            // 18 to add the icon.
            builder.AddComponentParameter(16, "Created", EventCallback.Factory.Create<object>(this, OnSearchBoxCreated));
            // ValueChange fires when the text is committed, not on every keystroke, and replaces
            // GridQuery with the searchString parameter.
            builder.AddComponentParameter(17, "ValueChange", EventCallback.Factory.Create<ChangedEventArgs>(this, OnSearchBoxInput));
            builder.AddComponentReferenceCapture(18, component => SearchBox = (SfTextBox)component);
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(19, "\n                    ");

            RenderToolbar(builder, perms);

            if (ShowAdvancedSearch)
            {
                RenderAdvancedSearch(builder);
            }
            // The two conditions are complementary, so only one view exists at a time. The
            // reference fields keep whatever instance they last captured.
            if (TableView)
            {
                RenderTableView(builder, perms);
            }
            if (!TableView)
            {
                builder.OpenComponent<ProductsGridView>(254);
                builder.AddComponentParameter(255, "Perms", perms);
                // The card view gets the same GridQuery and AdaptorUrl the table would use, so
                // switching views keeps the current search and tags.
                builder.AddComponentParameter(256, "CardQuery", GridQuery);
                builder.AddComponentParameter(257, "ProductSelected", EventCallback.Factory.Create<int>(this, ProductSelected));
                builder.AddComponentParameter(258, "ViewOnly", ViewOnly);
                builder.AddComponentParameter(259, "AdaptorURL", AdaptorUrl);
                // The card view can change the URL itself. This callback keeps AdaptorUrl in step,
                // so later refreshes reuse it.
                builder.AddComponentParameter(260, "AdaptorURLChanged", EventCallback.Factory.Create<string>(this, value => { AdaptorUrl = value; }));
                builder.AddComponentReferenceCapture(261, component => ProductsCardView = (ProductsGridView)component);
                builder.CloseComponent();
            }

            builder.CloseElement();
        }

        private void RenderToolbar(RenderTreeBuilder builder, Dictionary<string, string> perms)
        {
            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "d-flex justify-content-between align-items-end gap-2");
            builder.AddAttribute(22, "style", "margin: 1rem 0;");
            // The add button needs both editable mode and the "ADD" permission key. Its text comes
            // from AddButtonText through the dictionary.
            if (!ViewOnly && perms.ContainsKey("ADD"))
            {
                builder.OpenComponent<MdButton>(23);
                builder.AddComponentParameter(24, "Color", MdButton.Colors.Navy);
                builder.AddComponentParameter(25, "IconClass", "e-icons e-plus");
                builder.AddComponentParameter(26, "OnClick", EventCallback.Factory.Create(this, AddProduct));
                builder.AddAttribute(27, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(28, TranslateTxt(AddButtonText))));
                builder.CloseComponent();
            }
            builder.OpenElement(29, "div");
            builder.AddAttribute(30, "class", "d-flex gap-3 align-items-center");
            builder.OpenComponent<SfCheckBox<bool>>(31);
            builder.AddComponentParameter(32, "EnablePersistence", true);
            builder.AddComponentParameter(33, "Label", TranslateTxt("Table View"));
            builder.AddComponentParameter(34, "Checked", TableView);
            // The checkbox is wired by hand the way @bind-Checked would be: Checked supplies the
            // value, CheckedChanged writes TableView, and the expression names it.
            builder.AddComponentParameter(35, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => { TableView = value; }));
            builder.AddComponentParameter(36, "CheckedExpression", (System.Linq.Expressions.Expression<Func<bool>>)(() => TableView));
            builder.CloseComponent();
            builder.AddMarkupContent(37, "\n                            ");
            builder.OpenComponent<MdButton>(38);
            builder.AddComponentParameter(39, "IsWhite", true);
            // This only flips the flag. The event callback then re-renders the page, which adds or
            // removes the advanced search panel.
            builder.AddComponentParameter(40, "OnClick", EventCallback.Factory.Create(this, () => { ShowAdvancedSearch = !ShowAdvancedSearch; }));
            builder.AddComponentParameter(41, "IconClass", "fa-solid fa-cogs");
            // For example, with the panel closed the button reads "Open Advanced Search", each
            // part translated separately.
            builder.AddAttribute(42, "ChildContent", (RenderFragment)(textBuilder =>
                textBuilder.AddContent(43, (ShowAdvancedSearch ? TranslateTxt("Close") : TranslateTxt("Open")) + " " + TranslateTxt("Advanced Search"))));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// The panel holds three columns: the query builder on the left, the tag filter in the
        /// middle, and the Filter and Reset buttons on the right.
        /// </summary>
        private void RenderAdvancedSearch(RenderTreeBuilder builder)
        {
            builder.OpenElement(44, "div");
            builder.AddAttribute(45, "class", "row");
            builder.AddAttribute(46, "style", "border: 1px solid #0d6efd;");

            //Query builder
            builder.OpenElement(47, "div");
            builder.AddAttribute(48, "class", "col-md-6 col-sm-12");
            builder.OpenComponent<SfQueryBuilder<ProductListDto>>(49);
            builder.AddComponentParameter(50, "ID", "QueryBuilder");
            // Productslist is passed as the DataSource.
            builder.AddComponentParameter(51, "DataSource", Productslist);
            builder.AddComponentParameter(52, "EnablePersistence", true);
            builder.AddAttribute(53, "ChildContent", (RenderFragment)RenderQueryBuilderContent);
            // The captured builder is what QueryBuilderCreated, AddCondition and ResetFilters work
            // with. Before this panel first renders, they see the field's placeholder instance.
            builder.AddComponentReferenceCapture(135, component => ProductsQueryBuilderComp = (SfQueryBuilder<ProductListDto>)component);
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(136, "\n\n\n                            \n                            ");

            //Tags filter
            builder.OpenElement(137, "div");
            builder.AddAttribute(138, "class", "TagsFilterDiv col-md-4 col-sm-9");
            // These two disabled text boxes act as fixed labels that read "Product Tags" and
            // "Contain". The #tagTextBox rules in PageStyles style them.
            builder.OpenComponent<SfTextBox>(139);
            builder.AddComponentParameter(140, "ID", "tagTextBox");
            builder.AddComponentParameter(141, "Enabled", false);
            builder.AddComponentParameter(142, "Value", TranslateTxt("Product Tags"));
            builder.CloseComponent();
            builder.AddMarkupContent(143, "\n\n                                ");
            builder.OpenComponent<SfTextBox>(144);
            builder.AddComponentParameter(145, "ID", "tagTextBox");
            builder.AddComponentParameter(146, "Enabled", false);
            builder.AddComponentParameter(147, "Value", TranslateTxt("Contain"));
            builder.CloseComponent();
            builder.AddMarkupContent(148, "\n\n                                ");
            // Tags are loaded from api/Tags, and TagName is used as both value and text. tagsArray
            // therefore holds tag names, and Filter writes those names into the URL.
            builder.OpenComponent<SfMultiSelect<string[], TagVM>>(149);
            builder.AddComponentParameter(150, "ID", "TagsMultiSelect");
            builder.AddComponentParameter(151, "Placeholder", TranslateTxt("Select Product Tags"));
            builder.AddComponentParameter(152, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Never);
            builder.AddComponentParameter(153, "Mode", VisualMode.Box);
            builder.AddComponentParameter(154, "AllowFiltering", true);
            builder.AddComponentParameter(155, "EnablePersistence", true);
            builder.AddComponentParameter(156, "Value", tagsArray);
            // This is a hand-written two-way binding of the selected tags to tagsArray.
            builder.AddComponentParameter(157, "ValueChanged", EventCallback.Factory.Create<string[]>(this, value => { tagsArray = value; }));
            builder.AddComponentParameter(158, "ValueExpression", (System.Linq.Expressions.Expression<Func<string[]>>)(() => tagsArray));
            builder.AddAttribute(159, "ChildContent", (RenderFragment)(tagsBuilder =>
            {
                tagsBuilder.OpenComponent<SfDataManager>(160);
                tagsBuilder.AddComponentParameter(161, "Url", "api/Tags");
                tagsBuilder.AddComponentParameter(162, "Adaptor", Syncfusion.Blazor.Adaptors.WebApiAdaptor);
                tagsBuilder.CloseComponent();
                tagsBuilder.AddMarkupContent(163, "\n                                    ");
                tagsBuilder.OpenComponent<MultiSelectEvents<string[], TagVM>>(164);
                // The multiselect's clear button runs TagsCleared, which empties tagsArray.
                tagsBuilder.AddComponentParameter(165, "Cleared", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, TagsCleared));
                tagsBuilder.CloseComponent();
                tagsBuilder.AddMarkupContent(166, "\n                                    ");
                tagsBuilder.OpenComponent<MultiSelectFieldSettings>(167);
                tagsBuilder.AddComponentParameter(168, "Value", "TagName");
                tagsBuilder.AddComponentParameter(169, "Text", "TagName");
                tagsBuilder.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(170, component => tagsMultiSelect = (SfMultiSelect<string[], TagVM>)component);
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(171, "\n\n                        \n                        ");

            //Filter buttons
            builder.OpenElement(172, "div");
            builder.AddAttribute(173, "class", "FilterButtons col-md-1 col-sm-2");
            builder.OpenComponent<SfButton>(174);
            builder.AddComponentParameter(175, "IsPrimary", true);
            builder.AddComponentParameter(176, "Content", TranslateTxt("Filter"));
            // Filter is async void, so the click handler returns at Filter's first await. The
            // refresh and query update finish afterwards.
            builder.AddComponentParameter(177, "OnClick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, Filter));
            builder.CloseComponent();
            builder.AddMarkupContent(178, "\n                                ");
            builder.OpenComponent<SfButton>(179);
            builder.AddComponentParameter(180, "Content", TranslateTxt("Reset"));
            builder.AddComponentParameter(181, "OnClick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, ResetFilters));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// The root group starts from ProductSearchState combined with "and". The header template
        /// replaces the group header with a single "Add a Condition" button, which passes that
        /// group's header model to AddCondition.
        /// </summary>
        private void RenderQueryBuilderContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<QueryBuilderEvents<ProductListDto>>(54);
            builder.CloseComponent();
            builder.AddMarkupContent(55, "\n\n                                \n                                ");
            builder.OpenComponent<QueryBuilderRule>(56);
            builder.AddComponentParameter(57, "Condition", "and");
            builder.AddComponentParameter(58, "Rules", ProductSearchState);
            builder.CloseComponent();
            builder.AddMarkupContent(59, "\n\n                                ");
            builder.OpenComponent<QueryBuilderTemplates>(60);
            builder.AddAttribute(61, "HeaderTemplate", (RenderFragment<HeaderTemplateModel>)(header => headerBuilder =>
            {
                headerBuilder.OpenComponent<SfButton>(62);
                headerBuilder.AddComponentParameter(63, "CssClass", "e-custom-button e-icons e-plus");
                headerBuilder.AddComponentParameter(64, "Content", TranslateTxt("Add a Condition"));
                // Each header gets its own closure over its model, so the button adds the rule to
                // the group it sits in.
                headerBuilder.AddComponentParameter(65, "OnClick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, e => AddCondition(e, header)));
                headerBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(66, "\n\n                                \n                                ");
            builder.OpenComponent<QueryBuilderColumns>(67);
            builder.AddAttribute(68, "ChildContent", (RenderFragment)RenderQueryBuilderColumns);
            builder.CloseComponent();
        }

        /// <summary>
        /// This defines seven fields. ProductName uses the text operators. Cost, Retail and Stock
        /// use the numeric operators. CategoryId, SupplierId and ProductTypeId only allow Equal and
        /// Not Equal, and take their value from a picker through ChangeValue.
        /// </summary>
        private void RenderQueryBuilderColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<QueryBuilderColumn>(69);
            builder.AddComponentParameter(70, "Field", "ProductName");
            builder.AddComponentParameter(71, "Label", TranslateTxt("Product Name"));
            builder.AddComponentParameter(72, "Type", Syncfusion.Blazor.QueryBuilder.ColumnType.String);
            builder.AddComponentParameter(73, "Operators", textOperators);
            builder.CloseComponent();
            builder.AddMarkupContent(74, "\n                                    ");
            builder.OpenComponent<QueryBuilderColumn>(75);
            builder.AddComponentParameter(76, "Field", "Cost");
            builder.AddComponentParameter(77, "Label", TranslateTxt("Cost"));
            builder.AddComponentParameter(78, "Type", Syncfusion.Blazor.QueryBuilder.ColumnType.Number);
            builder.AddComponentParameter(79, "Operators", numbersOperators);
            builder.CloseComponent();
            builder.AddMarkupContent(80, "\n                                    ");
            builder.OpenComponent<QueryBuilderColumn>(81);
            builder.AddComponentParameter(82, "Field", "Retail");
            builder.AddComponentParameter(83, "Label", TranslateTxt("Retail"));
            builder.AddComponentParameter(84, "Type", Syncfusion.Blazor.QueryBuilder.ColumnType.Number);
            builder.AddComponentParameter(85, "Operators", numbersOperators);
            builder.CloseComponent();
            builder.AddMarkupContent(86, "\n                                    ");
            builder.OpenComponent<QueryBuilderColumn>(87);
            builder.AddComponentParameter(88, "Field", "Stock");
            builder.AddComponentParameter(89, "Label", TranslateTxt("Stock"));
            builder.AddComponentParameter(90, "Type", Syncfusion.Blazor.QueryBuilder.ColumnType.Number);
            builder.AddComponentParameter(91, "Operators", numbersOperators);
            builder.CloseComponent();
            builder.AddMarkupContent(92, "\n\n                                    ");

            //Category column
            builder.OpenComponent<QueryBuilderColumn>(93);
            // This field is numeric, but the value is chosen by name in a category search
            // component rather than typed.
            builder.AddComponentParameter(94, "Field", "CategoryId");
            builder.AddComponentParameter(95, "Label", TranslateTxt("Category"));
            builder.AddComponentParameter(96, "Type", Syncfusion.Blazor.QueryBuilder.ColumnType.Number);
            builder.AddComponentParameter(97, "Operators", DropDownsOperators);
            builder.AddAttribute(98, "ChildContent", (RenderFragment)(templatesBuilder =>
            {
                templatesBuilder.OpenComponent<QueryBuilderTemplates>(99);
                templatesBuilder.AddAttribute(100, "ValueTemplate", (RenderFragment<RuleModel>)(rule => valueBuilder =>
                {
                    // Unboxing with (int?) works only when Value is null or a boxed int.
                    // ChangeValue always stores an int, so its own values round-trip.
                    int? categoryId = (int?)rule.Value;
                    valueBuilder.OpenComponent<GaldaTra.Common.Components.ProductComponents.SearchProductsCategories>(101);
                    valueBuilder.AddComponentParameter(102, "SelectedCategoryId", categoryId);
                    valueBuilder.AddComponentParameter(103, "SelectedCategoryIdChanged", EventCallback.Factory.Create<int?>(this, value => ChangeValue(value, rule)));
                    valueBuilder.CloseComponent();
                }));
                templatesBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(104, "\n\n                                        ");

            //Supplier column
            builder.OpenComponent<QueryBuilderColumn>(105);
            // This field is numeric, but the value is chosen in a supplier search component rather
            // than typed.
            builder.AddComponentParameter(106, "Field", "SupplierId");
            builder.AddComponentParameter(107, "Label", TranslateTxt("Supplier"));
            builder.AddComponentParameter(108, "Type", Syncfusion.Blazor.QueryBuilder.ColumnType.Number);
            builder.AddComponentParameter(109, "Operators", DropDownsOperators);
            builder.AddAttribute(110, "ChildContent", (RenderFragment)(templatesBuilder =>
            {
                templatesBuilder.OpenComponent<QueryBuilderTemplates>(111);
                templatesBuilder.AddAttribute(112, "ValueTemplate", (RenderFragment<RuleModel>)(rule => valueBuilder =>
                {
                    // This follows the same unboxing rule as the category template: Value must be
                    // null or a boxed int.
                    int? supplierId = (int?)rule.Value;
                    valueBuilder.OpenComponent<GaldaTra.Common.Components.SearchBoxes.SearchSuppliers>(113);
                    valueBuilder.AddComponentParameter(114, "SupplierIdValue", supplierId);
                    valueBuilder.AddComponentParameter(115, "SupplierIdValueChanged", EventCallback.Factory.Create<int?>(this, value => ChangeValue(value, rule)));
                    valueBuilder.CloseComponent();
                }));
                templatesBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(116, "\n\n                                        ");

            //Product type column
            builder.OpenComponent<QueryBuilderColumn>(117);
            // The product types loaded in OnInitializedAsync feed this picker, so Arabic users see
            // the foreign type names.
            builder.AddComponentParameter(118, "Field", "ProductTypeId");
            builder.AddComponentParameter(119, "Label", TranslateTxt("Product Type"));
            builder.AddComponentParameter(120, "Type", Syncfusion.Blazor.QueryBuilder.ColumnType.Number);
            builder.AddComponentParameter(121, "Operators", DropDownsOperators);
            builder.AddAttribute(122, "ChildContent", (RenderFragment)(templatesBuilder =>
            {
                templatesBuilder.OpenComponent<QueryBuilderTemplates>(123);
                templatesBuilder.AddAttribute(124, "ValueTemplate", (RenderFragment<RuleModel>)(rule => valueBuilder =>
                {
                    // Convert.ToByte accepts any numeric box. An int 3 becomes byte 3, while a
                    // value above 255 throws OverflowException during rendering.
                    byte? productTypeId = rule.Value == null ? null : Convert.ToByte(rule.Value);
                    valueBuilder.OpenComponent<SfDropDownList<byte?, ProductTypeDto>>(125);
                    valueBuilder.AddComponentParameter(126, "DataSource", ProductTypes);
                    valueBuilder.AddComponentParameter(127, "Value", productTypeId);
                    // The byte? from the dropdown converts implicitly to int?, so Rule.Value ends
                    // up as a boxed int like the other pickers.
                    valueBuilder.AddComponentParameter(128, "ValueChanged", EventCallback.Factory.Create<byte?>(this, value => ChangeValue(value, rule)));
                    valueBuilder.AddAttribute(129, "ChildContent", (RenderFragment)(settingsBuilder =>
                    {
                        settingsBuilder.OpenComponent<DropDownListFieldSettings>(130);
                        // The text shows TypeName, which was possibly replaced with
                        // ForeignTypeName at initialisation. The value is the type Id.
                        settingsBuilder.AddComponentParameter(131, "Text", "TypeName");
                        settingsBuilder.AddComponentParameter(132, "Value", "Id");
                        settingsBuilder.CloseComponent();
                        settingsBuilder.AddMarkupContent(133, "\n                                                        ");
                        settingsBuilder.OpenComponent<DropDownListEvents<byte?, ProductTypeDto>>(134);
                        settingsBuilder.CloseComponent();
                    }));
                    valueBuilder.CloseComponent();
                }));
                templatesBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// The grid loads pages from AdaptorUrl through the WebApiAdaptor and sends GridQuery's
        /// parameters with them. It supports sorting, paging, a sticky header and a column chooser.
        /// On mobile it switches to adaptive vertical rows.
        /// </summary>
        private void RenderTableView(RenderTreeBuilder builder, Dictionary<string, string> perms)
        {
            builder.OpenComponent<SfGrid<ProductListDto>>(182);
            builder.AddComponentParameter(183, "Query", GridQuery);
            builder.AddComponentParameter(184, "AllowSorting", true);
            builder.AddComponentParameter(185, "AllowPaging", true);
            builder.AddComponentParameter(186, "AllowTextWrap", true);
            builder.AddComponentParameter(187, "EnableStickyHeader", true);
            builder.AddComponentParameter(188, "EnablePersistence", true);
            builder.AddComponentParameter(189, "Width", "auto");
            builder.AddComponentParameter(190, "EnableAdaptiveUI", true);
            builder.AddComponentParameter(191, "AdaptiveUIMode", Syncfusion.Blazor.Grids.AdaptiveMode.Mobile);
            builder.AddComponentParameter(192, "RowRenderingMode", Syncfusion.Blazor.Grids.RowDirection.Vertical);
            builder.AddComponentParameter(193, "ShowColumnChooser", true);
            builder.AddComponentParameter(194, "Toolbar", new List<string>() { "ColumnChooser" });
            builder.AddAttribute(195, "ChildContent", (RenderFragment)(gridBuilder =>
            {
                gridBuilder.OpenComponent<GridEvents<ProductListDto>>(196);
                // The row handlers grey out disabled products and route double-clicks through
                // ViewOnly handling.
                gridBuilder.AddComponentParameter(197, "RowDataBound", EventCallback.Factory.Create<RowDataBoundEventArgs<ProductListDto>>(this, TableViewRowDataBound));
                gridBuilder.AddComponentParameter(198, "OnRecordDoubleClick", EventCallback.Factory.Create<RecordDoubleClickEventArgs<ProductListDto>>(this, RecordDoubleClickHandler));
                gridBuilder.CloseComponent();
                gridBuilder.AddMarkupContent(199, "\n\n                            ");
                gridBuilder.OpenComponent<SfDataManager>(200);
                gridBuilder.AddComponentParameter(201, "Data", Productslist);
                gridBuilder.AddComponentParameter(202, "Adaptor", Syncfusion.Blazor.Adaptors.WebApiAdaptor);
                // The URL is read at render time. Filter also sets DataManager.Url directly, so a
                // refresh before the next render already uses the new tags.
                gridBuilder.AddComponentParameter(203, "Url", AdaptorUrl);
                gridBuilder.CloseComponent();
                gridBuilder.AddMarkupContent(204, "\n\n                             ");
                gridBuilder.OpenComponent<GridColumns>(205);
                gridBuilder.AddAttribute(206, "ChildContent", (RenderFragment)(columnsBuilder => RenderGridColumns(columnsBuilder, perms)));
                gridBuilder.CloseComponent();
            }));
            // Filter, ResetFilters and AfterProductCreated use this captured grid whenever
            // TableView is true.
            builder.AddComponentReferenceCapture(253, component => ProductsGrid = (SfGrid<ProductListDto>)component);
            builder.CloseComponent();
        }

        /// <summary>
        /// Category, Name, SKU, Barcode, Price and Tags are always shown. Qty and Reference appear
        /// only outside ViewOnly, and Cost also needs the "VCOST" permission key.
        /// </summary>
        private void RenderGridColumns(RenderTreeBuilder builder, Dictionary<string, string> perms)
        {
            builder.OpenComponent<GridColumn>(207);
            builder.AddComponentParameter(208, "Field", "Category");
            builder.AddComponentParameter(209, "HeaderText", TranslateTxt("Category"));
            builder.CloseComponent();
            builder.AddMarkupContent(210, "\n                                 ");

            //Name column, shows the second name when the current language is not the company's default
            builder.OpenComponent<GridColumn>(211);
            // The template ignores Field, so it works out the name itself.
            builder.AddComponentParameter(212, "Width", "30%");
            builder.AddComponentParameter(213, "HeaderText", TranslateTxt("Name"));
            builder.AddAttribute(214, "Template", (RenderFragment<object>)(item => cellBuilder =>
            {
                // Every item is assumed to be a ProductListDto. The "!" suppresses the null
                // warning but adds no check.
                var product = (item as ProductListDto)!;
                string displayName = product.ProductName ?? "";
                // ProductName2 wins only when it has non-blank text. For example, "  " trims to
                // length 0, so ProductName is kept. A null ProductName with no usable second name
                // shows as empty.
                if (!CurrentLangISDefault && product.ProductName2 != null && product.ProductName2.Trim().Length > 0)
                {
                    displayName = product.ProductName2;
                }
                cellBuilder.OpenElement(215, "b");
                if (product.Disabled)
                {
                    // For a disabled product, a red "(Deactivated)" marker followed by two
                    // non-breaking spaces is nested before the name inside the bold element.
                    cellBuilder.OpenElement(216, "b");
                    cellBuilder.AddAttribute(217, "style", "color:red;");
                    cellBuilder.AddContent(218, " (");
                    cellBuilder.AddContent(219, TranslateTxt("Deactivated"));
                    cellBuilder.AddContent(220, ") \u00A0 \u00A0");
                    cellBuilder.CloseElement();
                }
                cellBuilder.AddContent(221, displayName);
                cellBuilder.CloseElement();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(222, "\n                                ");
            builder.OpenComponent<GridColumn>(223);
            builder.AddComponentParameter(224, "Field", "SKU");
            builder.AddComponentParameter(225, "HeaderText", TranslateTxt("SKU"));
            builder.CloseComponent();
            builder.AddMarkupContent(226, "\n                                ");
            builder.OpenComponent<GridColumn>(227);
            builder.AddComponentParameter(228, "Field", "Barcode");
            builder.AddComponentParameter(229, "HeaderText", TranslateTxt("Barcode"));
            builder.CloseComponent();
            builder.AddMarkupContent(230, "\n                                ");

            //Price column with the company's currency
            builder.OpenComponent<GridColumn>(231);
            // Field is Retail, but the Template decides what is displayed.
            builder.AddComponentParameter(232, "Field", "Retail");
            builder.AddComponentParameter(233, "HeaderText", TranslateTxt("Price"));
            builder.AddAttribute(234, "Template", (RenderFragment<object>)(item => cellBuilder =>
            {
                var product = item as ProductListDto;
                cellBuilder.OpenElement(235, "p");
                // An item that is not a ProductListDto, or a null Retail, shows the default value
                // 0. For example, Retail 12.5 is shown as 12.5, a space, and the company's
                // currency name.
                cellBuilder.AddContent(236, (product?.Retail).GetValueOrDefault());
                cellBuilder.AddContent(237, " ");
                // The currency name is read from the active company on each cell render.
                cellBuilder.AddContent(238, SharedAuthService.ActiveCompany.CurrencyName);
                cellBuilder.CloseElement();
            }));
            builder.CloseComponent();

            if (!ViewOnly)
            {
                // Cost is shown only with the "VCOST" permission key, and never in ViewOnly mode.
                if (perms.ContainsKey("VCOST"))
                {
                    builder.OpenComponent<GridColumn>(239);
                    builder.AddComponentParameter(240, "Field", "Cost");
                    builder.AddComponentParameter(241, "HeaderText", TranslateTxt("Cost"));
                    builder.CloseComponent();
                }
                builder.OpenComponent<GridColumn>(242);
                builder.AddComponentParameter(243, "Field", "Stock");
                builder.AddComponentParameter(244, "HeaderText", TranslateTxt("Qty"));
                builder.CloseComponent();
                builder.AddMarkupContent(245, "\n                                    ");
                builder.OpenComponent<GridColumn>(246);
                builder.AddComponentParameter(247, "Field", "ProductSupplierCode");
                builder.AddComponentParameter(248, "HeaderText", TranslateTxt("Reference"));
                builder.CloseComponent();
            }

            // The tags column shows TagString and cannot be sorted.
            builder.OpenComponent<GridColumn>(249);
            builder.AddComponentParameter(250, "Field", "TagString");
            builder.AddComponentParameter(251, "AllowSorting", false);
            builder.AddComponentParameter(252, "HeaderText", TranslateTxt("Tags"));
            builder.CloseComponent();
        }
        #endregion


    }//End of class
}//End of namespace
