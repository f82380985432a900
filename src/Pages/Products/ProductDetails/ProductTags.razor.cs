/*
 * Shows the tags linked to one product and lets permitted users change them. The tags are loaded
 * from TagsService when parameters are set, and the page renders nothing but its style block until
 * a load has succeeded. In read mode each tag is a link. In edit mode a Syncfusion multi-select
 * reads its options from the api/Tags endpoint and saves each add or remove at once through the
 * service. A modal dialog creates a brand-new tag, links it to the product, then reloads the list
 * and the multi-select's data source.
 */
using System.Linq.Expressions;

using Blazored.Toast.Services;

using EldeLin.Blazor.Shared.Services.InventoryServices.ProductSetups;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

using Syncfusion.Blazor;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Popups;

using GaldaTra.Common.Helper;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.Services;
using GaldaTra.Common.Shared;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.ViewModels.Masters;

namespace GaldaTra.Common.Pages.Products.ProductDetails
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/ProductTagsComp")]
    public class ProductTags : ComponentBase
    {
        /// <summary>
        /// CSS emitted after the component on every render. It styles the multi-select chips and
        /// the read-mode .tag boxes, and puts a '#' glyph before each tag name through the ::before
        /// content escape.
        /// </summary>
        private const string TagStyles = "<style>\n\t.e-multiselect .e-multi-select-wrapper .e-chips .e-chipcontent {\n\t\tfont-family: sans-serif;\n\t\t-webkit-text-fill-color: #90929F;\n\t}\n\n\t.e-multi-select-wrapper .e-chips {\n\t\tbackground-color: #E3E5EF;\n\t}\n\n\t.e-multiselect .e-multi-select-wrapper .e-chips .e-chipcontent:before {\n\t\tcontent: \"\\23\";\n\t\tdisplay: inline-block;\n\t\tpadding-right: 3px;\n\t\tvertical-align: middle;\n\t}\n\n\t.e-multi-select-wrapper .e-chips .e-chips-close::before {\n\t\t-webkit-text-fill-color: red;\n\t\tcolor: red;\n\t\tfont-size: 14px;\n\t}\n\n\t.Tagscontainer {\n\t\tdisplay: flex;\n\t\tflex-flow: wrap;\n\t}\n\n\t.tag {\n\t\tdisplay: flex;\n\t\talign-items: center;\n\t\tpadding: 0.5rem 1rem;\n\t\tbackground-color: #E3E5EF;\n\t\tborder-radius: 7px;\n\t\tmargin: 0.1rem;\n\t\tfont-size: 1.2rem;\n\t\tfont-weight: bold;\n\t\tcolor: #90929F;\n\t\tflex-flow: wrap;\n\t}\n\n\t\t.tag::before {\n\t\t\tcontent: \"\\23\";\n\t\t\tdisplay: inline-block;\n\t\t\tpadding-right: 3px;\n\t\t\tvertical-align: middle;\n\t\t}\n</style>";

        [Inject]
        public TagsService tagsService { get; set; }
        [Inject]
        public LanguageHelper _languageHelper { get; set; }
        [Inject]
        public IToastService ToastService { get; set; }
        [Inject]
        public DictionaryService DictionarySrv { get; set; }

        [Parameter]
        public int ProductMasterId { get; set; }
        [Parameter]
        public bool DisableEditing { get; set; }
        [Parameter]
        public Dictionary<string, string> Perms { get; set; } = new Dictionary<string, string>();
        [Parameter]
        public EventCallback<bool> DisableEditingChanged { get; set; }


        [CascadingParameter]
        public Error Error { get; set; } = new Error();
        /// <summary>
        /// Every visible label goes through this dictionary lookup, so the UI text depends on
        /// DictionarySrv's current language entries.
        /// </summary>
        public string TranslateTxt(string Txt)
        {
            return DictionarySrv.GetDictionaryValue(Txt);
        }
        public List<ProductTagVM> TagsList { get; set; } = new List<ProductTagVM>();
        /// <summary>
        /// Set true only after OnParametersSetAsync loads the tags without throwing. Rendering is
        /// gated on it, so a failed first load leaves the tag UI hidden.
        /// </summary>
        public bool dic { get; set; }

        /// <summary>
        /// Tag ids currently selected in the multi-select, kept two-way bound to it. Rebuilt from
        /// TagsList whenever the list is reloaded.
        /// </summary>
        public int[] SelectedTags { get; set; } = new int[] { };
        /// <summary>
        /// Shared by the multi-select's filter text and the new-tag dialog's textbox. Text typed
        /// into the filter therefore pre-fills the dialog when the user then clicks "Add a Tag".
        /// </summary>
        public string NewTag { get; set; } = string.Empty;

        /// <summary>
        /// Replaced through the component reference capture only when edit mode renders the real
        /// multi-select. AddnewTag uses it to refresh the options.
        /// </summary>
        public SfMultiSelect<int[], TagVM> TagsMultiSelect { get; set; } = new SfMultiSelect<int[], TagVM>();
        public bool EditMode { get; set; }

        public bool NewTagDialog { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // A zero ProductMasterId or a load that has not yet succeeded renders only the styles.
            if (this.ProductMasterId != 0 && dic)
            {
                if (EditMode)
                {
                    // Each selection or removal calls a handler that persists the change
                    // immediately. No edit is held back until Save.
                    builder.OpenComponent<SfMultiSelect<int[], TagVM>>(0);
                    builder.AddAttribute(1, "Placeholder", TranslateTxt("Product Tags"));
                    builder.AddAttribute(2, "FloatLabelType", FloatLabelType.Never);
                    builder.AddAttribute(3, "Mode", VisualMode.Box);
                    builder.AddAttribute(4, "ShowClearButton", false);
                    builder.AddAttribute(5, "Width", "100%");
                    builder.AddAttribute(6, "AllowFiltering", true);
                    builder.AddAttribute(7, "ShowDropDownIcon", true);
                    builder.AddAttribute(8, "EnableVirtualization", true);
                    builder.AddAttribute(9, "Value", this.SelectedTags);
                    // ValueChanged and ValueExpression together give the two-way binding that
                    // keeps SelectedTags in step with the chips.
                    builder.AddAttribute(10, "ValueChanged", EventCallback.Factory.Create<int[]>(this, value => this.SelectedTags = value));
                    builder.AddAttribute(11, "ValueExpression", (Expression<Func<int[]>>)(() => this.SelectedTags));
                    builder.AddAttribute(12, "ChildContent", (RenderFragment)(content =>
                    {
                        content.OpenComponent<SfDataManager>(13);
                        // Options are fetched from this relative URL through the WebApiAdaptor,
                        // independently of TagsService.
                        content.AddAttribute(14, "Url", "api/Tags");
                        content.AddAttribute(15, "Adaptor", Adaptors.WebApiAdaptor);
                        content.CloseComponent();

                        content.OpenComponent<MultiSelectEvents<int[], TagVM>>(17);
                        content.AddAttribute(18, "OnValueSelect", EventCallback.Factory.Create<SelectEventArgs<TagVM>>(this, OnValueSelecthandler));
                        content.AddAttribute(19, "ValueRemoved", EventCallback.Factory.Create<RemoveEventArgs<TagVM>>(this, ValueRemovedhandler));
                        // Records whatever the user types while filtering, so the new-tag dialog
                        // can offer it as the tag name.
                        content.AddAttribute(20, "Filtering", EventCallback.Factory.Create<FilteringEventArgs>(this, args => this.NewTag = args.Text));
                        content.CloseComponent();

                        content.OpenComponent<MultiSelectTemplates<TagVM>>(22);
                        // Shown when filtering finds no existing tag. It offers to open the dialog
                        // for creating one.
                        content.AddAttribute(23, "NoRecordsTemplate", (RenderFragment)(template =>
                        {
                            template.OpenElement(24, "div");
                            template.AddAttribute(25, "class", "d-flex justify-content-center align-items-center flex-column");
                            template.OpenComponent<MdButton>(26);
                            template.AddAttribute(27, "OnClick", EventCallback.Factory.Create(this, () =>
                            {
                                this.NewTagDialog = true;
                                // Forces a re-render so the dialog's Visible attribute picks up
                                // the flag.
                                this.StateHasChanged();
                            }));
                            template.AddAttribute(28, "ChildContent", (RenderFragment)(label => label.AddContent(29, TranslateTxt("Add a Tag"))));
                            template.CloseComponent();
                            template.CloseElement();
                        }));
                        content.CloseComponent();

                        content.OpenComponent<MultiSelectFieldSettings>(31);
                        // Maps TagVM.Id to the selected int values and TagVM.TagName to the chip
                        // text.
                        content.AddAttribute(32, "Value", "Id");
                        content.AddAttribute(33, "Text", "TagName");
                        content.CloseComponent();
                    }));
                    builder.AddComponentReferenceCapture(34, component => this.TagsMultiSelect = (SfMultiSelect<int[], TagVM>)component);
                    builder.CloseComponent();

                    builder.OpenElement(36, "div");
                    builder.AddAttribute(37, "class", " m-2 p-1");
                    builder.OpenComponent<SfButton>(38);
                    // Adds and removes were already saved by the handlers. This button just leaves
                    // edit mode and shows a confirmation toast.
                    builder.AddAttribute(39, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
                    {
                        EditMode = false;
                        this.ToastService.ShowSuccess(TranslateTxt("Tag Saved."));
                    }));
                    builder.AddAttribute(40, "ChildContent", (RenderFragment)(label => label.AddContent(41, TranslateTxt("Save"))));
                    builder.CloseComponent();
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(42, "div");
                    builder.AddAttribute(43, "class", "Tagscontainer");
                    // Sequence numbers 44–48 repeat on every iteration. Blazor expects this
                    // because sequence numbers identify positions in source, not individual loop
                    // items.
                    foreach (var tag in this.TagsList)
                    {
                        // Each tag links to the products-by-tag page, using the tag name as the
                        // last path segment.
                        var link = "/BO/ProductsByTag/" + tag.TagName;
                        builder.OpenElement(44, "div");
                        builder.AddAttribute(45, "class", "tag");
                        builder.OpenElement(46, "a");
                        builder.AddAttribute(47, "href", link);
                        builder.AddContent(48, tag.TagName);
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                    // The edit button appears only when editing is not disabled by the parent and
                    // the permission dictionary has an "EDIT" key.
                    if (!DisableEditing && Perms.ContainsKey("EDIT"))
                    {
                        builder.OpenElement(49, "div");
                        builder.AddAttribute(50, "class", "AddButton");
                        builder.OpenComponent<SfButton>(51);
                        builder.AddAttribute(52, "IsPrimary", true);
                        builder.AddAttribute(53, "IconCss", "e-icons e-edit");
                        builder.AddAttribute(54, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => EditMode = true));
                        builder.CloseComponent();
                        builder.CloseElement();
                    }
                    builder.CloseElement();
                }

                // The dialog sits outside the edit/read branch, so it is part of the tree in both
                // modes. Its visibility follows NewTagDialog both ways, so the close icon and
                // Escape also clear the flag.
                builder.OpenComponent<SfDialog>(55);
                builder.AddAttribute(56, "IsModal", true);
                builder.AddAttribute(57, "Width", "300");
                builder.AddAttribute(58, "ShowCloseIcon", true);
                builder.AddAttribute(59, "CloseOnEscape", true);
                builder.AddAttribute(60, "Visible", this.NewTagDialog);
                builder.AddAttribute(61, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => this.NewTagDialog = value));
                builder.AddAttribute(62, "ChildContent", (RenderFragment)(dialog =>
                {
                    dialog.OpenComponent<DialogTemplates>(63);
                    dialog.AddAttribute(64, "Content", (RenderFragment)(body =>
                    {
                        body.OpenComponent<GridItem>(65);
                        body.AddAttribute(66, "NameTemplate", (RenderFragment)(name => name.AddContent(67, TranslateTxt("New Product Tag"))));
                        body.AddAttribute(68, "ChildContent", (RenderFragment)(item =>
                        {
                            item.OpenComponent<SfTextBox>(69);
                            item.AddAttribute(70, "Value", this.NewTag);
                            item.AddAttribute(71, "ValueChanged", EventCallback.Factory.Create<string>(this, value => this.NewTag = value));
                            item.AddAttribute(72, "ValueExpression", (Expression<Func<string>>)(() => this.NewTag));
                            item.CloseComponent();
                        }));
                        body.CloseComponent();
                    }));
                    dialog.AddAttribute(73, "FooterTemplate", (RenderFragment)(footer =>
                    {
                        footer.OpenElement(74, "div");
                        footer.AddAttribute(75, "class", "d-flex justify-content-end");
                        footer.OpenComponent<MdButton>(76);
                        // Saving runs AddnewTag, which creates the tag, links it, and closes this
                        // dialog.
                        footer.AddAttribute(77, "OnClick", EventCallback.Factory.Create(this, AddnewTag));
                        footer.AddAttribute(78, "ChildContent", (RenderFragment)(label => label.AddContent(79, TranslateTxt("Save"))));
                        footer.CloseComponent();
                        footer.CloseElement();
                    }));
                    dialog.CloseComponent();
                }));
                builder.CloseComponent();
            }
            builder.AddMarkupContent(80, TagStyles);
        }

        /// <summary>
        /// Runs on every parameter update from the parent, not only the first. Each run overwrites
        /// TagsList and SelectedTags with the server's current state.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            try
            {
                this.TagsList = await this.tagsService.GetProductTags(this.ProductMasterId);
                this.SelectedTags = this.TagsList.Select(p => p.TagId).ToArray();
                dic = true;
            }
            catch (Exception ex)
            {
                // Exceptions go to the cascaded Error handler. dic is not changed, so it keeps its
                // earlier value.
                await Error.ProcessError(ex);
            }
        }

        /// <summary>
        /// Called when a chip is picked. It creates the product-tag link on the server, then
        /// appends the result locally, so read mode shows it without a reload.
        /// </summary>
        private async Task OnValueSelecthandler(SelectEventArgs<TagVM> args)
        {
            var ProductTag = new ProductTagVM() { ProductMasterId = this.ProductMasterId, TagId = args.ItemData.Id };
            ProductTag = await this.tagsService.NewProductTag(ProductTag);
            // The name is copied from the picked option so the read-mode link has text to display.
            ProductTag.TagName = args.ItemData.TagName;
            this.TagsList.Add(ProductTag);
        }
        /// <summary>
        /// Deletes the link for this product and tag on the server before updating local state. If
        /// the delete throws, the toast and the local removal are skipped.
        /// </summary>
        private async Task ValueRemovedhandler(RemoveEventArgs<TagVM> args)
        {

            await this.tagsService.DeleteProductTag(args.ItemData.Id, this.ProductMasterId);
            this.ToastService.ShowSuccess(TranslateTxt("Tag Removed."));
            // RemoveAll drops every local entry with that tag id, not only the first.
            this.TagsList.RemoveAll(t => t.TagId == args.ItemData.Id);
        }

        /// <summary>
        /// Creates the tag from the dialog text, then links it to the current product. Steps run in
        /// order, and each depends on the result of the one before.
        /// </summary>
        public async Task AddnewTag()
        {
            var tag = await this.tagsService.NewTag(NewTag);
            var ProductTag = new ProductTagVM() { ProductMasterId = this.ProductMasterId, TagId = tag.Id };
            ProductTag = await this.tagsService.NewProductTag(ProductTag);
            // The list is reloaded from the server rather than appended to. SelectedTags is then
            // rebuilt from it so the chips match the stored links.
            TagsList = await this.tagsService.GetProductTags(this.ProductMasterId);
            this.SelectedTags = this.TagsList.Select(p => p.TagId).ToArray();
            // Re-queries api/Tags so the newly created tag exists as an option and its selected id
            // can be shown as a chip.
            await this.TagsMultiSelect.RefreshDataAsync();
            this.NewTagDialog = false;
            this.StateHasChanged();
        }
        /// <summary>
        /// Lets a parent switch the component back to read mode. StateHasChanged is needed because
        /// the call comes from outside this component's own event handling.
        /// </summary>
        public void CloseEditMode()
        {
            EditMode = false;
            this.StateHasChanged();
        }


    } //class
}
