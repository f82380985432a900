/*
 * Shows one product master and its variants, and lets the user edit, deactivate, reactivate,
 * duplicate, create or delete it, with each action gated by permissions. OnInitializedAsync
 * prepares the screen dictionary and sets Renderpage. OnParametersSetAsync resolves the master id,
 * loads the details and sets InformationFetched. BuildPage draws nothing until both flags are set.
 * The whole tree is built by hand inside a Perm component, which passes a permission dictionary
 * down to every builder method. Child components captured during rendering (the dialogs, the tags
 * and the per-variant details) replace the placeholder instances created when the fields are
 * initialised, and SaveChanges relies on those captured instances.
 */
using System.Linq.Expressions;
using Blazored.Toast.Configuration;
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Cards;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.RichTextEditor;
using GaldaTra.Common.Components.ProductComponents;
using GaldaTra.Common.Components.SyncfusionAdaptors;
using GaldaTra.Common.Components.Utilities;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.Pages.InventoryQuavoto.Products;
using GaldaTra.Common.Pages.Products.CreateProducts;
using GaldaTra.Common.Pages.Products.ProductDetails;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.AuthproviderServices;
using GaldaTra.Common.Services.Product;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.ViewModels.Categories;
using static GaldaTra.Common.UIComponents.MdButton;

namespace GaldaTra.Common.Pages.Products.ProductDetailsComponents
{
	/// <summary>
	/// The second route also selects a starting variant. For /ProductDetails/0/15, ProductMasterId
	/// is 0, so it is looked up from product 15, and the tab for product 15 is selected.
	/// </summary>
	[Authorize]
	[Route("/ProductDetails/{ProductMasterId:int}")]
	[Route("/ProductDetails/{ProductMasterId:int}/{ProductId:int}")]
	[Layout(typeof(MainLayout))]
	public class MasterProductDetailsPage : ComponentBase
	{

		[Parameter]
		public bool ShowSidebar { get; set; } = true;
		[Parameter]
		public bool ShowToolbar { get; set; } = true;
		[Parameter]
		public int ProductMasterId { get; set; }
		[Parameter]
		public int ProductId { get; set; }
		/// <summary>
		/// Passed to CreateProductDialog as a nullable int when the dialog is rendered.
		/// </summary>
		[Parameter]
		public int ScreenExpCAllerID { get; set; } = 2;
		#region Properties
		//injection
		[Inject]
		public DictionaryService DictionarySrv { get; set; }
		/// <summary>
		/// Duplicate, SaveChanges and ConfirmDeleteProduct report exceptions here; the default
		/// instance is only used when no cascading value is supplied.
		/// </summary>
		[CascadingParameter]
		public Shared.Error Error { get; set; } = new();
		[Inject]
		public SharedAuthService SharedAuthService { get; set; }
		[Inject]
		public Helper.LanguageHelper _languageHelper { get; set; }
		[Inject]
		public NavigationManager NavigationManager { get; set; }
		[Inject]
		public IToastService ToastService { get; set; }
		[Inject]
		public ProductsService ProductsService { get; set; }
		/// <summary>
		/// This one screen key is used to prepare the dictionary, for Translate lookups, and is
		/// passed to each ProductDetailsComponent.
		/// </summary>
		public int ScreenId { get; set; } = 38;

		//variables
		public bool Renderpage { get; set; }
		/// <summary>
		/// Set only after the details have loaded; together with Renderpage it gates all page
		/// output.
		/// </summary>
		public bool InformationFetched { get; set; }
		/// <summary>
		/// Chooses between the view and edit toolbars and is passed down to the category, tags and
		/// details components. Save, Cancel and a state change clear it; only the Edit button sets
		/// it.
		/// </summary>
		public bool EditState { get; set; }
		public bool ShowEcommerceDescription { get; set; }
		/// <summary>
		/// Index of the selected variant tab, two-way bound to the SfTab SelectedItem.
		/// </summary>
		public int SelectedVariant { get; set; }
		/// <summary>
		/// True when the active company's language code, lowercased, equals the current UI language
		/// code.
		/// </summary>
		public bool CurrentLangISDefault { get; set; }
		/// <summary>
		/// Replaced by the server's response after a successful save.
		/// </summary>
		public ProductDetailDto ProductMaster { get; set; } = new();
		/// <summary>
		/// Placeholder until the combo box in BuildCategory renders in edit mode and its reference
		/// capture assigns the real instance.
		/// </summary>
		public SfComboBox<int, SearchCategories> CategoriesComboBox { get; set; } = new();
		/// <summary>
		/// Asks the category search for only CategoryName, at most 20 rows, and includes the total
		/// count so virtual scrolling can size itself.
		/// </summary>
		public Query CategoriesQuery { get; set; } = new Query().Select(["CategoryName"]).Take(20).RequiresCount();
		/// <summary>
		/// Rich text toolbar commands in display order; each Separator entry draws a divider
		/// between groups.
		/// </summary>
		public List<ToolbarItemModel> DescriptionEditingTools = new() { new ToolbarItemModel() { Command = ToolbarCommand.Bold }, new ToolbarItemModel() { Command = ToolbarCommand.Italic }, new ToolbarItemModel() { Command = ToolbarCommand.Underline }, new ToolbarItemModel() { Command = ToolbarCommand.StrikeThrough }, new ToolbarItemModel() { Command = ToolbarCommand.FontName }, new ToolbarItemModel() { Command = ToolbarCommand.FontSize }, new ToolbarItemModel() { Command = ToolbarCommand.Separator }, new ToolbarItemModel() { Command = ToolbarCommand.OrderedList }, new ToolbarItemModel() { Command = ToolbarCommand.UnorderedList }, new ToolbarItemModel() { Command = ToolbarCommand.Separator }, new ToolbarItemModel() { Command = ToolbarCommand.Alignments }, new ToolbarItemModel() { Command = ToolbarCommand.Separator }, new ToolbarItemModel() { Command = ToolbarCommand.Indent }, new ToolbarItemModel() { Command = ToolbarCommand.Outdent }, new ToolbarItemModel() { Command = ToolbarCommand.CreateLink }, new ToolbarItemModel() { Command = ToolbarCommand.Image }, new ToolbarItemModel() { Command = ToolbarCommand.Separator }, new ToolbarItemModel() { Command = ToolbarCommand.SourceCode }, new ToolbarItemModel(){Command = ToolbarCommand.ClearFormat } };
		/// <summary>
		/// Every field from here to DetailsComp is reassigned by a reference capture on each
		/// render.
		/// </summary>
		public ProductTags ProductTagsComp { get; set; } = new();
		public CreateProductDialog CreateProductDialog { get; set; } = new();
		public ProductDetailsComponent DetailsComp { get; set; }
		//methods
		public string Translate(string key)
		{
			// Unlike TranslateTxt, this lookup is scoped to ScreenId.
			return DictionarySrv.GetDictionaryValue(key, ScreenId);
		}
		#endregion
		#region RenderMethods
		/// <summary>
		/// Rendering is gated by shouldRender, which only the delete flow turns off and a failed
		/// delete or SaveChanges turns back on.
		/// </summary>
		protected override bool ShouldRender() => shouldRender;
		public bool shouldRender { get; set; } = true;
		protected override async Task OnInitializedAsync()
		{
			try
			{
				// Must finish before any Translate call; Renderpage is set only afterwards, so
				// nothing renders with an unprepared dictionary.
				await DictionarySrv.PrepareScreenDictionaryAsync(ScreenId);
				ShowEcommerceDescription = true;
				// Awaits the active company and compares its lowercased language code with the
				// helper's current code.
				CurrentLangISDefault = (await SharedAuthService.GetActiveUserCompany(false)).LanguageCode.ToLower() == _languageHelper.LangCode;
				Renderpage = true;
			}
			catch (Exception ex)
			{
				throw;
			}

		}
		/// <summary>
		/// Runs after OnInitializedAsync and again whenever route parameters change, so moving to
		/// another product reloads the details.
		/// </summary>
		protected override async Task OnParametersSetAsync()
		{
			try
			{
				// A route id of 0 means only a product id is known; its master is fetched first.
				if (ProductMasterId == 0)
				{
					ProductMasterId = await ProductsService.GetProductMasterId(ProductId);
				}
				ProductMaster = await ProductsService.GetProductsDetails(ProductMasterId);
				if (ProductId != 0)
				{
					// If Products is null, the null-conditional chain yields null and the index
					// falls back to 0. If no variant has ProductId, First throws and the exception
					// propagates.
					var index = ProductMaster.Products?.ToList().IndexOf(ProductMaster.Products.First(p => p.Id == ProductId)) ?? 0;
					// Each variant has one tab, in list order, so its index is the tab to select.
					SelectedVariant = index;
				}
				// Set last, so a failed load leaves the page gated off.
				InformationFetched = true;
			}
			catch (Exception ex)
			{
				throw;
			}
		}
		#endregion
		#region Logic
		/// <summary>
		/// Uses TranslateTxt, which is not screen-scoped. The modal's ConfirmationChanged callback
		/// routes the user's answer to DeactivateProduct.
		/// </summary>
		public void OpenDeactivateConfirmation()
		{
			DeactivateMessage = (TranslateTxt("Deactivate") + " " + ProductMaster.ProductTitle + " ?");
			DeactivateConfirmation.Show();
		}
		/// <summary>
		/// A false answer (cancel) changes nothing.
		/// </summary>
		public async Task DeactivateProduct(bool deletConfirmed)
		{
			if (deletConfirmed)
			{
				await UpdateProductState(true);
			}
		}
		public async Task Reactivate()
		{
			await UpdateProductState(false);
		}
		/// <summary>
		/// The server is updated before the local flag, so a failed call leaves
		/// ProductMaster.Disabled as it was. Leaving edit mode shows the view toolbar, where
		/// Disabled decides between the Edit button and the deactivated label.
		/// </summary>
		private async Task UpdateProductState(bool IsDisabled)
		{
			try
			{
				await ProductsService.ProductActiveState(ProductMaster.Id, IsDisabled);
				ProductMaster.Disabled = IsDisabled;
				EditState = false;
				StateHasChanged();
			}
			catch (Exception ex)
			{
				throw;
			}
		}
		/// <summary>
		/// The dialog is rendered with ForceReloadAfterSave set to true.
		/// </summary>
		public async void AddProduct()
		{
			await CreateProductDialog.OpenDialog();
		}
		/// <summary>
		/// Errors go to Error.ProcessError instead of propagating to the caller.
		/// </summary>
		public async Task Duplicate()
		{
			try
			{
				await CreateProductDialog.CreateDuplicate(ProductMaster.Id);
			}
			catch (Exception ex)
			{
				await Error.ProcessError(ex);
			}
		}
		/// <summary>
		/// Steps run in order: the child details save, then tags leave edit mode, then the master
		/// update is sent. A failure at any step reports through Error and leaves EditState on.
		/// </summary>
		public async Task SaveChanges()
		{
			try
			{
				// DetailsComp is whichever ProductDetailsComponent last ran its reference capture.
				// A false result stops before the tags or the master are touched.
				if (!await DetailsComp.SaveChanges()) { return; }
				ProductTagsComp.CloseEditMode();
				// The response replaces the local copy, so the view shows what the server stored.
				var productMaster = await ProductsService.UpdateProductDetails(ProductMasterId, ProductMaster);
				ProductMaster = productMaster;
				// Turns rendering back on in case an earlier failed delete had turned it off.
				shouldRender = true;
				EditState = false;
				ToastService.ShowSuccess(Translate("Product data has been updated successfully."));
			}
			catch (Exception ex)
			{
				await Error.ProcessError(ex);
			}
		}
		#endregion
		#region State
		/// <summary>
		/// Only leaves edit mode; nothing is sent to the server.
		/// </summary>
		public void EndEdit()
		{
			EditState = false;
			StateHasChanged();
		}
		#endregion
		#region Delete
		public string DeleteMessage { get; set; } = string.Empty;
		public DeleteConfirmModal DeleteConfirmation { get; set; } = new();
		/// <summary>
		/// The message is built from two screen-scoped phrases around the product title.
		/// </summary>
		public void Delete()
		{
			DeleteMessage = $"{Translate("Are you sure you want to delete the")} {ProductMaster.ProductTitle} {Translate("from the product list?")}";
			DeleteConfirmation.Show();
		}
		public async Task ConfirmDeleteProduct(bool deletConfirmed)
		{
			try
			{
				if (deletConfirmed)
				{
					// Rendering stays off from here on, so nothing redraws while the master is
					// deleted and the page navigates away. If the delete throws, the catch turns
					// rendering back on and reports the error.
					shouldRender = false;
					await ProductsService.DeleteProductMaster(ProductMasterId);
					// Navigates without a forced reload and without replacing the history entry.
					NavigationManager.NavigateTo("BO/Products", false, false);
				}
			}
			catch (Exception ex)
			{
				shouldRender = true;
				await Error.ProcessError(ex);
			}
		}
		public string TranslateTxt(string key)
		{
			return DictionarySrv.GetDictionaryValue(key);
		}
		#endregion
		#region
		/// <summary>
		/// Cancels tab changes started by a swipe; clicks and other selections go through.
		/// </summary>
		public void Select(SelectingEventArgs args)
		{
			if (args.IsSwiped)
				args.Cancel = true;
		}
		#endregion
		public string DeactivateMessage { get; set; } = string.Empty;
		public DeleteConfirmModal DeactivateConfirmation { get; set; } = new();
		#region Layout
		/// <summary>
		/// Perm receives the screen code and a redirect route, then supplies the permission
		/// dictionary to the ChildContent fragment. The style block sits outside Perm, so it is
		/// emitted regardless.
		/// </summary>
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenComponent<Perm>(0);
			builder.AddComponentParameter(1, "ScreenCode", "IPRO");
			builder.AddComponentParameter(2, "RedirectRoute", "Products");
			// RenderFragment<T> is a function from the permissions to a RenderFragment, so
			// BuildPage runs inside Perm with that dictionary.
			builder.AddAttribute(3, "ChildContent", (RenderFragment<Dictionary<string, string>>)(perms => page => BuildPage(page, perms)));
			builder.CloseComponent();
			builder.AddMarkupContent(4, "<style>\n\t.e-card .e-card-content {\n\t\tpadding: 1rem;\n\t}\n\n\t.e-tab .e-tab-header .e-toolbar-item.e-active {\n\t\tborder: solid 2px #2699FB;\n\t}\n</style>");
		}
		private void BuildPage(RenderTreeBuilder builder, Dictionary<string, string> perms)
		{
			// Returns an empty fragment until the dictionary is prepared and the details are
			// loaded.
			if (!Renderpage || !InformationFetched)
				return;
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "Page-Layout");
			if (!EditState)
				BuildViewToolbar(builder, perms);
			else
				BuildEditToolbar(builder, perms);
			// Sequence numbers are fixed literals, spaced per region, so the renderer can diff
			// frames consistently between renders.
			builder.OpenComponent<SfCard>(200);
			builder.AddAttribute(201, "ChildContent", (RenderFragment)(card =>
			{
				card.OpenComponent<CardContent>(0);
				card.AddAttribute(1, "ChildContent", (RenderFragment)(content => BuildCardContent(content, perms)));
				card.CloseComponent();
			}));
			builder.CloseComponent();
			builder.CloseElement();

			// The dialog and both modals sit outside the Page-Layout div but inside the gate, so
			// their references exist only once data is loaded.
			builder.OpenComponent<CreateProductDialog>(210);
			builder.AddComponentParameter(211, "ScreenExpCAllerID", (int?)ScreenExpCAllerID);
			builder.AddComponentParameter(212, "ForceReloadAfterSave", true);
			builder.AddComponentReferenceCapture(213, value => CreateProductDialog = (CreateProductDialog)value);
			builder.CloseComponent();

			builder.OpenComponent<DeleteConfirmModal>(220);
			// Only the deactivate modal sets Confirmation; the delete modal uses the component's
			// default.
			builder.AddComponentParameter(221, "Confirmation", true);
			builder.AddComponentParameter(222, "ConfirmationMessage", DeactivateMessage);
			builder.AddComponentParameter(223, "ConfirmationChanged", EventCallback.Factory.Create<bool>(this, DeactivateProduct));
			builder.AddComponentReferenceCapture(224, value => DeactivateConfirmation = (DeleteConfirmModal)value);
			builder.CloseComponent();

			builder.OpenComponent<DeleteConfirmModal>(230);
			builder.AddComponentParameter(231, "ConfirmationMessage", DeleteMessage);
			builder.AddComponentParameter(232, "ConfirmationChanged", EventCallback.Factory.Create<bool>(this, ConfirmDeleteProduct));
			builder.AddComponentReferenceCapture(233, value => DeleteConfirmation = (DeleteConfirmModal)value);
			builder.CloseComponent();
		}
		private void BuildViewToolbar(RenderTreeBuilder builder, Dictionary<string, string> perms)
		{
			builder.OpenElement(10, "div");
			builder.AddAttribute(11, "class", "d-flex justify-content-between");
			builder.OpenElement(12, "div");
			builder.AddAttribute(13, "class", "d-flex gap-2");
			// An active product gets an Edit button. Passing height "" still sends a Height
			// parameter, because only null omits it.
			if (!ProductMaster.Disabled)
			{
				AddButton(builder, 20, EventCallback.Factory.Create(this, () => { EditState = true; }), "fa-sharp fa-solid fa-pencil", "Edit", height: "");
			}
			else
			{
				builder.OpenElement(30, "b");
				builder.AddAttribute(31, "class", "red-message");
				builder.AddContent(32, Translate("Deactivated Product"));
				builder.CloseElement();
			}
			builder.CloseElement();
			builder.OpenElement(40, "div");
			builder.AddAttribute(41, "class", "d-flex gap-2");
			// Reactivate needs both a disabled product and the DISABLE permission.
			if (ProductMaster.Disabled && perms.ContainsKey("DISABLE"))
			{
				AddButton(builder, 50, EventCallback.Factory.Create(this, Reactivate), "fa-sharp fa-solid fa-rotate", "Reactivate");
			}
			if (perms.ContainsKey("ADD"))
			{
				// Duplicate appears only for product type ids 1 and 5; Create New Product appears
				// for any type with ADD.
				if (ProductMaster.ProductTypeId == 1 || ProductMaster.ProductTypeId == 5)
				{
					AddButton(builder, 60, EventCallback.Factory.Create(this, Duplicate), "fa-sharp fa-solid fa-copy", "Duplicate", Colors.White);
				}
				AddButton(builder, 70, EventCallback.Factory.Create(this, AddProduct), "fa-solid fa-plus", "Create New Product", Colors.White);
			}
			builder.CloseElement();
			builder.CloseElement();
		}
		private void BuildEditToolbar(RenderTreeBuilder builder, Dictionary<string, string> perms)
		{
			builder.OpenElement(100, "div");
			builder.AddAttribute(101, "class", "d-flex justify-content-between");
			builder.OpenElement(102, "div");
			builder.AddAttribute(103, "class", "d-flex gap-2");
			AddButton(builder, 110, EventCallback.Factory.Create(this, SaveChanges), "fa-solid fa-save", "Save");
			AddButton(builder, 120, EventCallback.Factory.Create(this, EndEdit), "fa-solid fa-xmark", "Cancel", Colors.White);
			builder.CloseElement();
			builder.OpenElement(130, "div");
			builder.AddAttribute(131, "class", "d-flex gap-2");
			// Delete and Deactivate appear only in edit mode, each behind its own permission.
			if (perms.ContainsKey("DELETE"))
			{
				AddButton(builder, 140, EventCallback.Factory.Create(this, Delete), "fa-solid fa-trash-can", "Delete", Colors.Red);
			}
			if (perms.ContainsKey("DISABLE"))
			{
				AddButton(builder, 150, EventCallback.Factory.Create(this, OpenDeactivateConfirmation), "fa-sharp fa-solid fa-ban", "Deactivate", Colors.White);
			}
			builder.CloseElement();
			builder.CloseElement();
		}
		/// <summary>
		/// Each call reserves sequence through sequence+5, and callers space their buttons by 10.
		/// For sequence 110, MdButton is at 110, OnClick at 112 and IconClass at 114; Height (111)
		/// and Color (113) are skipped when not given. The button text is translated with the
		/// screen dictionary.
		/// </summary>
		private void AddButton(RenderTreeBuilder builder, int sequence, EventCallback onClick, string iconClass, string text, Colors? color = null, string height = null)
		{
			builder.OpenComponent<MdButton>(sequence);
			if (height != null)
				builder.AddComponentParameter(sequence + 1, "Height", height);
			builder.AddComponentParameter(sequence + 2, "OnClick", onClick);
			if (color.HasValue)
				builder.AddComponentParameter(sequence + 3, "Color", color.Value);
			builder.AddComponentParameter(sequence + 4, "IconClass", iconClass);
			builder.AddAttribute(sequence + 5, "ChildContent", (RenderFragment)(content => content.AddContent(0, Translate(text))));
			builder.CloseComponent();
		}
		/// <summary>
		/// Uses sequence through sequence+2; the label is translated while the content fragment is
		/// passed through unchanged.
		/// </summary>
		private void AddProperty(RenderTreeBuilder builder, int sequence, string label, RenderFragment content)
		{
			builder.OpenComponent<PropertyValueComp>(sequence);
			builder.AddAttribute(sequence + 1, "PropertyLabel", (RenderFragment)(labelBuilder => labelBuilder.AddContent(0, Translate(label))));
			builder.AddAttribute(sequence + 2, "ChildContent", content);
			builder.CloseComponent();
		}
		private void BuildCardContent(RenderTreeBuilder builder, Dictionary<string, string> perms)
		{
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "row");
			builder.OpenElement(2, "div");
			builder.AddAttribute(3, "class", "col-md");
			// BuildCategory matches RenderFragment's signature, so the method group is passed
			// directly as the content.
			AddProperty(builder, 10, "Product Category", BuildCategory);
			AddProperty(builder, 20, "Product Tags", tags =>
			{
				tags.OpenComponent<ProductTags>(0);
				tags.AddComponentParameter(1, "Perms", perms);
				tags.AddComponentParameter(2, "DisableEditing", !EditState);
				tags.AddComponentParameter(3, "ProductMasterId", ProductMasterId);
				tags.AddComponentReferenceCapture(4, value => ProductTagsComp = (ProductTags)value);
				tags.CloseComponent();
			});
			builder.CloseElement();
			builder.OpenElement(30, "div");
			builder.AddAttribute(31, "class", "col-md");
			builder.OpenElement(32, "div");
			builder.AddAttribute(33, "class", "MasterProduct-Info-Grid");
			AddProperty(builder, 40, "Product Type", type =>
			{
				type.OpenElement(0, "div");
				// Shows TypeName for English and ForeignTypeName for any other language code.
				type.AddContent(1, _languageHelper.LangCode == "en" ? ProductMaster.TypeName : ProductMaster.ForeignTypeName);
				type.CloseElement();
			});
			AddProperty(builder, 50, "UoM Category", unit =>
			{
				unit.OpenElement(0, "div");
				unit.AddContent(1, ProductMaster.UnitCategoryName);
				unit.CloseElement();
			});
			AddProperty(builder, 60, "Sales Tax", tax => BuildTax(tax, ProductMaster.SalesTax));
			AddProperty(builder, 70, "Purchase Tax", tax => BuildTax(tax, ProductMaster.PurchaseTax));
			// The checkbox appears only when Expires is true and is always disabled, so here it is
			// display-only.
			if (ProductMaster.Expires)
			{
				builder.OpenElement(80, "div");
				builder.AddAttribute(81, "class", "FlexStart");
				builder.OpenComponent<SfCheckBox<bool>>(82);
				builder.AddComponentParameter(83, "Disabled", true);
				builder.AddComponentParameter(84, "Checked", ProductMaster.Expires);
				builder.AddComponentParameter(85, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => { ProductMaster.Expires = value; }));
				builder.AddComponentParameter(86, "CheckedExpression", (Expression<Func<bool>>)(() => ProductMaster.Expires));
				builder.CloseComponent();
				builder.AddContent(87, " ");
				builder.AddContent(88, Translate("Expirable"));
				builder.CloseElement();
			}
			builder.CloseElement();
			builder.CloseElement();
			builder.CloseElement();

			// With LoadOn set to Demand, tab content loads only when the tab is selected.
			// SelectedItem and its callback keep SelectedVariant in sync.
			builder.OpenComponent<SfTab>(100);
			builder.AddComponentParameter(101, "LoadOn", ContentLoad.Demand);
			builder.AddComponentParameter(102, "EnableRtl", _languageHelper.IsRTL);
			builder.AddComponentParameter(103, "SelectedItem", SelectedVariant);
			builder.AddComponentParameter(104, "SelectedItemChanged", EventCallback.Factory.Create<int>(this, value => { SelectedVariant = value; }));
			builder.AddAttribute(105, "ChildContent", (RenderFragment)(tabs => BuildTabs(tabs, perms)));
			builder.CloseComponent();
		}
		/// <summary>
		/// The hierarchy component always renders; the search combo box is added only in edit mode.
		/// Both write the chosen id into ProductMaster.CategoryId.
		/// </summary>
		private void BuildCategory(RenderTreeBuilder builder)
		{
			builder.OpenComponent<CategoryHierarchyComp>(0);
			builder.AddComponentParameter(1, "EditState", EditState);
			builder.AddComponentParameter(2, "ShowSelectedCategory", !EditState);
			builder.AddComponentParameter(3, "CategoryId", ProductMaster.CategoryId);
			builder.AddComponentParameter(4, "CategoryIdChanged", EventCallback.Factory.Create<int>(this, value => { ProductMaster.CategoryId = value; }));
			builder.CloseComponent();
			if (EditState)
			{
				builder.OpenComponent<SfComboBox<int, SearchCategories>>(10);
				builder.AddComponentParameter(11, "Enabled", EditState);
				builder.AddComponentParameter(12, "Placeholder", Translate("Search Categories By Name"));
				builder.AddComponentParameter(13, "Query", CategoriesQuery);
				builder.AddComponentParameter(14, "Autofill", true);
				builder.AddComponentParameter(15, "AllowFiltering", true);
				builder.AddComponentParameter(16, "EnableVirtualization", true);
				builder.AddComponentParameter(17, "ShowClearButton", false);
				builder.AddComponentParameter(18, "Value", ProductMaster.CategoryId);
				builder.AddComponentParameter(19, "ValueChanged", EventCallback.Factory.Create<int>(this, value => { ProductMaster.CategoryId = value; }));
				builder.AddComponentParameter(20, "ValueExpression", (Expression<Func<int>>)(() => ProductMaster.CategoryId));
				builder.AddAttribute(21, "ChildContent", (RenderFragment)(options =>
				{
					options.OpenComponent<SfDataManager>(0);
					// The combo box gets its data through a CustomAdaptor that queries the
					// category search endpoint, with CategoryName as the text and Id as the value.
					options.AddComponentParameter(1, "Adaptor", Adaptors.CustomAdaptor);
					options.AddAttribute(2, "ChildContent", (RenderFragment)(adaptor =>
					{
						adaptor.OpenComponent<CustomAdaptor<SearchCategories>>(0);
						adaptor.AddComponentParameter(1, "Url", "api/Product/SearchCategories");
						adaptor.CloseComponent();
					}));
					options.CloseComponent();
					options.OpenComponent<ComboBoxFieldSettings>(3);
					options.AddComponentParameter(4, "Text", "CategoryName");
					options.AddComponentParameter(5, "Value", "Id");
					options.CloseComponent();
				}));
				builder.AddComponentReferenceCapture(22, value => CategoriesComboBox = (SfComboBox<int, SearchCategories>)value);
				builder.CloseComponent();
			}
		}
		/// <summary>
		/// A null tax shows a red Not Applicable label instead of a name.
		/// </summary>
		private void BuildTax(RenderTreeBuilder builder, ProductTax tax)
		{
			if (tax == null)
			{
				builder.OpenElement(0, "b");
				builder.AddAttribute(1, "class", "red-message");
				builder.AddContent(2, Translate("Not Applicable"));
				builder.CloseElement();
				return;
			}
			builder.OpenElement(3, "span");
			builder.AddContent(4, tax.TaxName);
			builder.CloseElement();
		}
		/// <summary>
		/// Adds one tab per entry in Products; every header shows the same translated text. An
		/// empty or null list adds no tabs.
		/// </summary>
		private void BuildTabs(RenderTreeBuilder builder, Dictionary<string, string> perms)
		{
			builder.OpenComponent<TabItems>(0);
			builder.AddAttribute(1, "ChildContent", (RenderFragment)(items =>
			{
				if (ProductMaster.Products == null || !ProductMaster.Products.Any())
					return;
				foreach (var product in ProductMaster.Products)
				{
					// A null entry is replaced by an empty DTO so it still gets a tab, keeping tab
					// indexes aligned with the list positions used by SelectedVariant.
					var productDetail = product ?? new NewProductDto();
					items.OpenComponent<TabItem>(0);
					items.AddAttribute(1, "HeaderTemplate", (RenderFragment)(header => header.AddContent(0, Translate("Product Details"))));
					items.AddAttribute(2, "ContentTemplate", (RenderFragment)(detail => BuildProductDetails(detail, productDetail, perms)));
					items.CloseComponent();
				}
			}));
			builder.CloseComponent();
			// Swipe-started selections are cancelled through Select, and both animation directions
			// are set to no effect.
			builder.OpenComponent<TabEvents>(3);
			builder.AddComponentParameter(4, "Selecting", EventCallback.Factory.Create<SelectingEventArgs>(this, Select));
			builder.CloseComponent();
			builder.OpenComponent<TabAnimationSettings>(5);
			builder.AddAttribute(6, "ChildContent", (RenderFragment)(animation =>
			{
				animation.OpenComponent<TabAnimationNext>(0);
				animation.AddComponentParameter(1, "Effect", AnimationEffect.None);
				animation.CloseComponent();
				animation.OpenComponent<TabAnimationPrevious>(2);
				animation.AddComponentParameter(3, "Effect", AnimationEffect.None);
				animation.CloseComponent();
			}));
			builder.CloseComponent();
		}
		/// <summary>
		/// Each variant receives its own DTO plus master-level values (category, unit category,
		/// expiry, sales tax, disabled and variant flags). UnitCategoryId is cast to int and then
		/// to a nullable int to match the child's parameter.
		/// </summary>
		private void BuildProductDetails(RenderTreeBuilder builder, NewProductDto product, Dictionary<string, string> perms)
		{
			builder.AddMarkupContent(0, "<br>");
			builder.OpenComponent<ProductDetailsComponent>(1);
			builder.AddComponentParameter(2, "Product", product);
			builder.AddComponentParameter(3, "Perms", perms);
			builder.AddComponentParameter(4, "ScreenId", ScreenId);
			builder.AddComponentParameter(5, "EditState", EditState);
			builder.AddComponentParameter(6, "Disabled", ProductMaster.Disabled);
			builder.AddComponentParameter(7, "HasVariants", ProductMaster.HasVariants);
			builder.AddComponentParameter(8, "CategoryId", ProductMaster.CategoryId);
			builder.AddComponentParameter(9, "UnitCategory", (int?)(int)ProductMaster.UnitCategoryId);
			builder.AddComponentParameter(10, "Expires", ProductMaster.Expires);
			builder.AddComponentParameter(11, "SalesTax", ProductMaster.SalesTax);
			builder.AddComponentReferenceCapture(12, value => DetailsComp = (ProductDetailsComponent)value);
			builder.CloseComponent();
		}
		#endregion
	}
}
