/*
 * Maintains product tags. On start it loads the translations for screen 304 and the tag list, then
 * renders a grid whose add, edit and delete controls depend on the permissions that Perm passes
 * in. Every grid action goes through TagsBeginHandler. It refuses edits and deletes of tags that
 * TagUsage reports as used by products, and refuses saves that duplicate an existing name after
 * special characters are stripped and case is ignored. Adds and edits call TagsService and then
 * let the grid finish. A delete is held until DeleteConfirmModal reports the user's answer to
 * ConfirmDelete, which removes the tag and reloads the list.
 */
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using EldeLin.Blazor.Shared.Services.InventoryServices.ProductSetups;
using static GaldaTra.Common.Helper.StringExtensions;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.Services;
using GaldaTra.Common.ViewModels.Masters;
using GaldaTra.Common.Components.Utilities;
using GaldaTra.Common.UIComponents;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Buttons;
using GaldaTra.Common.Shared;
using Action = Syncfusion.Blazor.Grids.Action;

namespace GaldaTra.Common.Pages.Products
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/BO/Tags")]
    public partial class Tags : ComponentBase
    {
        /// <summary>
        /// Every exception caught on this page is passed to ProcessError on this cascaded
        /// component.
        /// </summary>
        [CascadingParameter]
        public Error Error { get; set; } = new Error();

        [Inject]
        public IToastService ToastService { get; set; }

        [Inject]
        public DictionaryService DictionarySrv { get; set; }

        [Inject]
        public LanguageHelper _languageHelper { get; set; }

        /// <summary>
        /// Keys this screen's dictionary. Both PrepareScreenDictionaryAsync and every Translate
        /// lookup use it, so changing it changes which translations are loaded and read.
        /// </summary>
        public int ScreenCode { get; set; } = 304;

        public string Translate(string key)
        {
            // Reads from the dictionary that OnInitializedAsync prepared for ScreenCode, so all
            // labels and toast messages on this page come from that one screen's entries.
            return DictionarySrv.GetDictionaryValue(key, ScreenCode);
        }

        [Inject]
        public TagsService tagsService { get; set; }

        /// <summary>
        /// Bound as the grid's DataSource. It is replaced wholesale on load and after a confirmed
        /// delete, while adds and edits are left to the grid's own save once the service call
        /// returns.
        /// </summary>
        public List<TagVM> TagsList { get; set; } = new List<TagVM>();

        /// <summary>
        /// Replaced by the reference capture in BuildRenderTree once the grid renders. The Add
        /// button depends on that captured grid.
        /// </summary>
        public SfGrid<TagVM> TagsGrid { get; set; } = new SfGrid<TagVM>();

        protected override async Task OnInitializedAsync()
        {
            try
            {
                // Translations are prepared before the tags are fetched. If either call throws,
                // the error is reported and TagsList keeps its empty initial list.
                await DictionarySrv.PrepareScreenDictionaryAsync(ScreenCode);
                this.TagsList = await tagsService.GetTags();
            }
            catch (Exception ex)
            {
                await Error.ProcessError(ex);
            }
        }

        /// <summary>
        /// Runs before the grid applies an action, and setting args.Cancel stops the grid's own
        /// handling. Each branch cancels first and re-enables only when its checks pass, so every
        /// early return leaves the action cancelled.
        /// </summary>
        public async Task TagsBeginHandler(ActionEventArgs<TagVM> args)
        {
            try
            {
                #region Edit

                // A tag already used by products cannot be edited. For example, if TagUsage
                // returns 3, the warning names the tag and 3 products, and the row never enters
                // edit mode.
                if (args.RequestType == Action.BeginEdit)
                {
                    args.Cancel = true;

                    var result = await tagsService.TagUsage(args.Data.Id);
                    if (result > 0)
                    {
                        ToastService.ShowWarning(Translate("Cannot Edit") + " \"" + args.Data.TagName + "\", " + Translate("it is used with") + $" {result} " + Translate("products"), null);
                        return;
                    }
                    else
                    {
                        args.Cancel = false;
                    }
                }

                #endregion Edit

                #region Save

                // The duplicate check strips special characters and lower-cases both names, and it
                // skips the record with the same Id, so saving a tag under its own unchanged name
                // passes. For example, with "Summer" held by another Id, saving "summer" matches
                // and is cancelled. The warning shows the stripped name, not the name as typed.
                if (args.RequestType == Action.Save)
                {
                    args.Cancel = true;
                    
                    var CleanTag = args.Data.TagName.RegexRemoveSpecialCharacters();
                    if(TagsList.Any(t => t.TagName.ToLower().RegexRemoveSpecialCharacters() == CleanTag.ToLower() && !(t.Id == args.Data.Id)))
                    {
                        ToastService.ShowWarning(CleanTag + " " + Translate("Already Exists"), null);
                        return;
                    }
                    else
                    {
                        // With Cancel left false, the grid completes its default save using
                        // args.Data. That record is replaced with the tag returned by the service,
                        // so the row carries the stored values.
                        args.Cancel = false;
                        //Create a new Tag
                        if (args.Action == "Add")
                        {
                            args.Data = await tagsService.NewTag(args.Data.TagName);
                            ToastService.ShowSuccess(args.Data.TagName + " " + Translate("Created Successfully"), null);
                        }
                        else
                        {
                            //Edit existing tag
                            args.Data = await tagsService.UpdateTag(args.Data);
                            ToastService.ShowSuccess(Translate("Saved Successfully"), null);
                        }
                    }

                  
                }

                #endregion Save

                #region Delete

                if (args.RequestType == Action.Delete)
                {
                    //This is Prevent the default grid saving record therefore we need to save using the service
                    args.Cancel = true;

                    // Usage is checked before asking for confirmation. An unused tag is kept in
                    // TagToDelete and the modal opens, and the real delete happens later in
                    // ConfirmDelete.
                    var result = await tagsService.TagUsage(args.Data.Id);

                    if (result > 0)
                    {
                        ToastService.ShowWarning(Translate("Cannot Delete") + " \"" + args.Data.TagName + "\", " + Translate("it is used with") + $" {result} " + Translate("products"), null);
                        return;
                    }

                    TagToDelete = args.Data;
                    DeleteMessage = Translate("Are you sure you want to delete") + " \"" + args.Data.TagName  + "\"";
                    DeleteConfirm.Show();
                }
                #endregion
            }
            catch (Exception exc)
            {
                await Error.ProcessError(exc);
            }
        }

        /// <summary>
        /// Called by DeleteConfirmModal with the user's answer. On confirmation the tag is deleted
        /// and the whole list is reloaded from the service, because the grid's own delete was
        /// cancelled and the row is still in its data. The modal is closed whatever the answer.
        /// </summary>
        public async Task ConfirmDelete(bool deletConfirmed)
        {
            if(deletConfirmed)
            {
                await tagsService.DeleteTag(TagToDelete.Id);
                this.TagsList = await tagsService.GetTags();
                ToastService.ShowSuccess(" \"" + TagToDelete.TagName + "\" " + Translate("Deleted Successfully"), null);
            }
            DeleteConfirm.close();
        }

        /// <summary>
        /// Replaced by the captured modal during rendering. TagToDelete and DeleteMessage carry
        /// state from TagsBeginHandler to the modal and to ConfirmDelete, so only one delete can be
        /// pending at a time.
        /// </summary>
        public DeleteConfirmModal DeleteConfirm { get; set; } = new DeleteConfirmModal();
        public String DeleteMessage { get; set; } = string.Empty;
        public TagVM TagToDelete { get; set; } = new TagVM();

        /// <summary>
        /// Perm passes the caller's permissions for TAGS as a dictionary. Its keys ADD, EDIT and
        /// DELETE decide which buttons render and which grid edits are allowed.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<Perm>(0);
            __builder.AddComponentParameter(1, "ScreenCode", "TAGS");
            __builder.AddAttribute(2, "ChildContent", (RenderFragment<Dictionary<string, string>>)(Perms => __builder2 =>
            {
                __builder2.OpenComponent<PageTemplate>(3);
                __builder2.AddAttribute(4, "TopLeft", (RenderFragment)(__builder3 =>
                {
                    if (Perms.ContainsKey("ADD"))
                    {
                        __builder3.OpenComponent<SfButton>(5);
                        __builder3.AddComponentParameter(6, "IsPrimary", true);
                        __builder3.AddComponentParameter(7, "IconCss", "e-icons e-plus");
                        // The lambda discards the Task returned by AddRecordAsync, so the click
                        // handler does not wait for the grid to open the new row.
                        __builder3.AddComponentParameter(8, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { TagsGrid.AddRecordAsync(); }));
                        __builder3.AddAttribute(9, "ChildContent", (RenderFragment)(__builder4 =>
                        {
                            __builder4.AddContent(10, Translate("Add a Tag"));
                        }));
                        __builder3.CloseComponent();
                    }
                }));
                __builder2.AddAttribute(11, "TopCenter", (RenderFragment)(__builder3 =>
                {
                    __builder3.OpenElement(12, "h1");
                    __builder3.AddContent(13, Translate("Product Tags"));
                    __builder3.CloseElement();
                }));
                __builder2.AddAttribute(14, "ChildContent", (RenderFragment)(__builder3 =>
                {
                    __builder3.OpenComponent<SfGrid<TagVM>>(15);
                    __builder3.AddComponentParameter(16, "DataSource", TagsList);
                    __builder3.AddComponentParameter(17, "EnableAdaptiveUI", true);
                    __builder3.AddComponentParameter(18, "AdaptiveUIMode", AdaptiveMode.Desktop);
                    __builder3.AddComponentParameter(19, "RowRenderingMode", RowDirection.Vertical);
                    __builder3.AddAttribute(20, "ChildContent", (RenderFragment)(__builder4 =>
                    {
                        __builder4.OpenComponent<GridEvents<TagVM>>(21);
                        // Wires every grid action to TagsBeginHandler before the grid applies it.
                        __builder4.AddComponentParameter(22, "OnActionBegin", EventCallback.Factory.Create<ActionEventArgs<TagVM>>(this, TagsBeginHandler));
                        __builder4.CloseComponent();

                        __builder4.OpenComponent<GridEditSettings>(24);
                        __builder4.AddComponentParameter(25, "AllowAdding", Perms.ContainsKey("ADD"));
                        __builder4.AddComponentParameter(26, "AllowEditing", Perms.ContainsKey("EDIT"));
                        __builder4.AddComponentParameter(27, "AllowDeleting", Perms.ContainsKey("DELETE"));
                        // Double-click editing is off, so edits start from the Edit command
                        // button.
                        __builder4.AddComponentParameter(28, "AllowEditOnDblClick", false);
                        __builder4.CloseComponent();

                        __builder4.OpenComponent<GridColumns>(30);
                        __builder4.AddAttribute(31, "ChildContent", (RenderFragment)(__builder5 =>
                        {
                            __builder5.OpenComponent<GridColumn>(32);
                            __builder5.AddComponentParameter(33, "Field", "TagName");
                            __builder5.AddComponentParameter(34, "HeaderText", Translate("Tag"));
                            __builder5.AddComponentParameter(35, "TextAlign", TextAlign.Justify);
                            // The grid accepts a tag name only if it is present and between 2 and
                            // 49 characters long.
                            __builder5.AddComponentParameter(36, "ValidationRules", new ValidationRules { Required = true, MinLength = 2, MaxLength = 49 });
                            __builder5.CloseComponent();

                            __builder5.OpenComponent<GridColumn>(38);
                            // The hidden Id column is the primary key the grid uses to identify
                            // rows. It is also the value the handler passes to TagUsage and
                            // DeleteTag.
                            __builder5.AddComponentParameter(39, "IsPrimaryKey", true);
                            __builder5.AddComponentParameter(40, "Field", "Id");
                            __builder5.AddComponentParameter(41, "Visible", false);
                            __builder5.CloseComponent();

                            __builder5.OpenComponent<GridColumn>(43);
                            __builder5.AddAttribute(44, "ChildContent", (RenderFragment)(__builder6 =>
                            {
                                __builder6.OpenComponent<GridCommandColumns>(45);
                                __builder6.AddAttribute(46, "ChildContent", (RenderFragment)(__builder7 =>
                                {
                                    if (Perms.ContainsKey("EDIT"))
                                    {
                                        __builder7.OpenComponent<GridCommandColumn>(47);
                                        __builder7.AddComponentParameter(48, "Type", CommandButtonType.Edit);
                                        __builder7.AddComponentParameter(49, "ButtonOption", new CommandButtonOptions { IconCss = "e-icons e-edit colorBlue", CssClass = "e-flat" });
                                        __builder7.CloseComponent();
                                    }
                                    if (Perms.ContainsKey("DELETE"))
                                    {
                                        __builder7.OpenComponent<GridCommandColumn>(50);
                                        __builder7.AddComponentParameter(51, "Type", CommandButtonType.Delete);
                                        __builder7.AddComponentParameter(52, "ButtonOption", new CommandButtonOptions { IconCss = "e-icons e-delete colorRed", CssClass = "e-flat" });
                                        __builder7.CloseComponent();
                                    }
                                    // Save and Cancel are rendered without any permission check,
                                    // unlike Edit and Delete.
                                    __builder7.OpenComponent<GridCommandColumn>(53);
                                    __builder7.AddComponentParameter(54, "Type", CommandButtonType.Save);
                                    __builder7.AddComponentParameter(55, "ButtonOption", new CommandButtonOptions { IconCss = "e-icons e-update colorBlue", CssClass = "e-flat" });
                                    __builder7.CloseComponent();

                                    __builder7.OpenComponent<GridCommandColumn>(57);
                                    __builder7.AddComponentParameter(58, "Type", CommandButtonType.Cancel);
                                    __builder7.AddComponentParameter(59, "ButtonOption", new CommandButtonOptions { IconCss = "e-icons e-cancel-icon colorRed", CssClass = "e-flat" });
                                    __builder7.CloseComponent();
                                }));
                                __builder6.CloseComponent();
                            }));
                            __builder5.CloseComponent();
                        }));
                        __builder4.CloseComponent();
                    }));
                    __builder3.AddComponentReferenceCapture(60, __value => TagsGrid = (SfGrid<TagVM>)__value);
                    __builder3.CloseComponent();

                    __builder3.OpenComponent<DeleteConfirmModal>(62);
                    __builder3.AddComponentParameter(63, "ConfirmationChanged", EventCallback.Factory.Create<bool>(this, ConfirmDelete));
                    // The message is taken on each render; the handler sets DeleteMessage just
                    // before it calls Show.
                    __builder3.AddComponentParameter(64, "ConfirmationMessage", DeleteMessage);
                    __builder3.AddComponentReferenceCapture(65, __value => DeleteConfirm = (DeleteConfirmModal)__value);
                    __builder3.CloseComponent();
                }));
                __builder2.CloseComponent();
            }));
            __builder.CloseComponent();
            // Hides the grid's header table.
            __builder.AddMarkupContent(67, "<style>\n    .e-gridheader .e-table {\n        display: none;\n    }\n</style>");
        }
    }
   
    }
