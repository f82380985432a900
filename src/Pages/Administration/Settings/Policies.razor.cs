/*
 * Renders an administration page that lists policy groups in Syncfusion grids and lets users with
 * edit permission change them. OnInitializedAsync loads the groups from PolicySetupService and
 * snapshots each group's policy list and each policy's value and batch size. Filter and Discard
 * use that snapshot to restore lists that filtering narrowed and values the user changed. Groups
 * with DisplayType 1 are edited locally and queued in UpdatedPolicies until SavePolicyChanges
 * validates and sends them, then reloads. Groups with DisplayType 2 are saved at once through
 * UpdateMultiplePolicies, which switches off the other policies of the same feature, and the
 * hand-built render tree sits inside a Perm wrapper whose permissions decide whether editing is
 * enabled.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Grids;
using SoldaRa.Application.Shared.Custom_Exceptions;
using GaldaTra.Common.Components.Input;
using GaldaTra.Common.Components.Utilities;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.Shared;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.Product;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.ViewModels.GeneralViewModels;

namespace GaldaTra.Common.Pages.Administration.Settings
{
    /// <summary>
    /// Only authorized users reach this route; the finer edit right comes from the permission
    /// dictionary that Perm passes to RenderPage.
    /// </summary>
    [Layout(typeof(MainLayout))]
    [Route("/BO/Policies")]
    [Authorize]
    public class Policies : ComponentBase
    {
        #region Injections

        /// <summary>
        /// Cascaded error handler; OnInitializedAsync and SavePolicyChanges hand unexpected
        /// exceptions to its ProcessError. The default instance applies only when no value is
        /// cascaded.
        /// </summary>
        [CascadingParameter]
        public Error Error { get; set; } = new Error();

        [Inject]
        public Blazored.Toast.Services.IToastService ToastService { get; set; } = null!;

        [Inject]
        public DictionaryService DictionaryService { get; set; } = null!;

        [Inject]
        public LanguageHelper _languageHelper { get; set; }


        /// <summary>
        /// Looks up the display string for key in this screen's dictionary. It relies on
        /// PrepareScreenDictionaryAsync having run for ScreenCode, which OnInitializedAsync does
        /// before anything is rendered.
        /// </summary>
        public string TranslateTxt(string key)
        {
            return DictionaryService.GetDictionaryValue(key, ScreenCode);
        }

        [Inject]
        public PolicySetupService PolicySetupService { get; set; } = null!;

        #endregion

        #region Variables

        /// <summary>
        /// Screen code used for preparing and reading translations; it is separate from the "IPOL"
        /// code given to Perm.
        /// </summary>
        public int ScreenCode { get; set; } = 30;

        /// <summary>
        /// Groups currently shown. After a load it is the same list instance as PoliciesList;
        /// Filter replaces it with a narrowed list whose groups have had their Policies cut down in
        /// place.
        /// </summary>
        public List<PolicySetupViewModel> FilteredPoliciesList { get; set; } = new();

        /// <summary>
        /// Every group from the last load. Its group objects are shared with FilteredPoliciesList,
        /// so filtering changes their Policies until RestoreGroupPolicies puts the snapshot back.
        /// </summary>
        public List<PolicySetupViewModel> PoliciesList { get; set; } = new();


        /// <summary>
        /// True while there are unsaved queued edits; it shows Save and Discard and is passed to
        /// NavigationLockComponent.
        /// </summary>
        public bool ShowSaveButton { get; set; }
        /// <summary>
        /// Set only after the initial load succeeds; RenderPage draws nothing until then.
        /// </summary>
        public bool IsRender { get; set; }
        /// <summary>
        /// Captured grid reference; every rendered grid writes this same field, so after rendering
        /// it holds the last group's grid.
        /// </summary>
        public SfGrid<Policy> PoliciesGrid { get; set; } = new();
        /// <summary>
        /// Policies edited but not yet saved, in edit order. The handlers remove an earlier entry
        /// for the same policy before adding, so each policy is queued once.
        /// </summary>
        public List<Policy> UpdatedPolicies { get; set; } = new();

        /// <summary>
        /// Snapshot of each group's full policy list, keyed by group instance.
        /// ReferenceEqualityComparer keys by object identity, so lookups match only the exact
        /// objects from the last load and ignore any Equals override.
        /// </summary>
        private readonly Dictionary<PolicySetupViewModel, List<Policy>> _groupPolicies = new(ReferenceEqualityComparer.Instance);
        /// <summary>
        /// Value and batch size each policy had when loaded, keyed by policy instance; Discard uses
        /// it to undo local edits.
        /// </summary>
        private readonly Dictionary<Policy, (bool Value, double? BatchSize)> _loadedValues = new(ReferenceEqualityComparer.Instance);

        /// <summary>
        /// Page CSS appended after the Perm component; it hides the grids' header table and lays
        /// the page out as a scrolling column of grey cards.
        /// </summary>
        private const string PageStyle = "<style>\n    .e-gridheader .e-table {\n        display: none;\n    }\n\n    .page-container {\n        display: flex;\n        flex-direction: column;\n        gap: 1rem;\n        height: 100%;\n    }\n\n    .page-details {\n        height: 100%;\n        overflow: auto;\n    }\n\n    .policy-cards {\n        margin: 10px 0;\n        background: #e8e8e8;\n        padding: 5px;\n        border-radius: 6px;\n    }\n</style>";

        #endregion

        #region Methods

        /// <summary>
        /// Prepares translations before loading so rendered text resolves, then loads groups and
        /// snapshots them. IsRender is set last, so a failure anywhere leaves the page blank and
        /// passes the exception to Error.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {

            try
            {
                await DictionaryService.PrepareScreenDictionaryAsync(ScreenCode);

                FilteredPoliciesList = (await PolicySetupService.GetAllPolicies()).ToList();
                PoliciesList = FilteredPoliciesList;
                RememberLoadedPolicies();



                IsRender = true;
            }
            catch (Exception ex)
            {
                await Error.ProcessError(ex);
            }

        }

        /// <summary>
        /// Keeps only groups and policies whose PolicyName contains args, ignoring case and
        /// surrounding spaces. Example: a group with "Tax rate" and "Batch" searched with " TAX "
        /// keeps the group holding only "Tax rate"; a later search for "batch" first restores both
        /// and then keeps only "Batch". An empty search matches every policy but still drops groups
        /// with no policies.
        /// </summary>
        public void Filter(string args)
        {
            // Must come first: the previous search cut group.Policies down in place, so without
            // restoring, a broader search could not find policies removed earlier.
            RestoreGroupPolicies();
            FilteredPoliciesList = PoliciesList;

            // Drops groups with no matching policy; the kept groups are the same objects as in
            // PoliciesList.
            FilteredPoliciesList = FilteredPoliciesList
                .Where(x => x.Policies != null && x.Policies.Any(a => a.PolicyName.ToLower().Contains(args.Trim().ToLower()))).ToList();

            foreach (var item in FilteredPoliciesList)
            {
                List<Policy> policies = new();
                if (item.Policies != null)
                {
                    foreach (var pol in item.Policies)
                    {
                        if (pol.PolicyName.ToLower().Contains(args.Trim().ToLower()))
                            policies.Add(pol);
                    }
                }
                // Overwrites the group's list in place rather than copying the group, which is why
                // the snapshot in _groupPolicies is needed to undo it.
                item.Policies = policies;
            }
        }



        /// <summary>
        /// Validates every queued policy before sending any, so a validation failure sends nothing
        /// and leaves the queue and Save button in place for correction. After all updates succeed
        /// it clears the queue and reloads from the service, which replaces every object and
        /// refreshes the snapshot; the reloaded list is shown unfiltered.
        /// </summary>
        public async Task SavePolicyChanges()
        {


            try
            {



                if (UpdatedPolicies == null)
                    return;

                // Any exception thrown here stops the save before the first update is sent.
                UpdatedPolicies.ForEach(x => { x.ValidatePolicy(); });

                foreach (var item in UpdatedPolicies)
                {

                    // Updates are sent one at a time; if one fails, earlier ones are already
                    // stored while the queue stays as it was and the error goes to Error.
                    await PolicySetupService.UpdatePolicy(item);
                }

                UpdatedPolicies = new();
                ShowSaveButton = false;

                FilteredPoliciesList = (await PolicySetupService.GetAllPolicies()).ToList();
                PoliciesList = FilteredPoliciesList;
                RememberLoadedPolicies();

            }
            catch (ValidationException ex)
            {
                // Builds one warning from all message keys, each translated and followed by a
                // space; when Messages is null the warning text is empty.
                string message = "";


                if (ex.Messages != null)
                {
                    foreach (var item in ex.Messages)
                    {
                        message += TranslateTxt(item) + " ";

                    }
                }


                ToastService.ShowWarning(message);
            }
            catch (Exception ex)
            {
                await Error.ProcessError(ex);
            }
        }



        /// <summary>
        /// Undoes unsaved local edits: each queued policy gets back the value and batch size
        /// recorded at load, then full group lists are restored and the search filter is cleared.
        /// Changes already saved by UpdateMultiplePolicies are not in the queue and are not undone.
        /// </summary>
        public void Discard()
        {
            UpdatedPolicies.ForEach(p =>
            {
                // Policies missing from the snapshot keep their current values.
                if (_loadedValues.TryGetValue(p, out var v))
                {
                    p.PolicyValue = v.Value;
                    p.BatchSize = v.BatchSize;
                }
            });
            UpdatedPolicies = new();
            RestoreGroupPolicies();
            FilteredPoliciesList = PoliciesList;
            ShowSaveButton = false;
        }

        /// <summary>
        /// Runs after each load to record a copy of every group's policy list and each policy's
        /// value and batch size. Groups with null Policies are skipped, so Filter and Discard leave
        /// them untouched.
        /// </summary>
        private void RememberLoadedPolicies()
        {
            _groupPolicies.Clear();
            _loadedValues.Clear();
            foreach (var group in PoliciesList)
            {
                if (group.Policies == null)
                    continue;
                // ToList copies the list, so later reassignment or filtering of group.Policies
                // cannot change the snapshot.
                var all = group.Policies.ToList();
                _groupPolicies[group] = all;
                foreach (var p in all)
                    _loadedValues[p] = (p.PolicyValue, p.BatchSize);
            }
        }

        /// <summary>
        /// Puts each group's full loaded list back, undoing Filter; groups not in the snapshot are
        /// left as they are.
        /// </summary>
        private void RestoreGroupPolicies()
        {
            foreach (var group in PoliciesList)
            {
                if (_groupPolicies.TryGetValue(group, out var all))
                    group.Policies = all;
            }
        }

        /// <summary>
        /// Handles a saved cell in an editable grid. The row is queued by Id, so editing the same
        /// policy twice leaves one entry holding the latest data.
        /// </summary>
        public void OnCellEditHander(CellSaveArgs<Policy> args)
        {
            // IsChangeHappend decides whether the cell counts as changed; otherwise nothing is
            // queued and the Save button is not shown.
            if (!args.IsChangeHappend())
                return;

            UpdatedPolicies.RemoveAll(x => x.Id == args.Data.Id);

            UpdatedPolicies.Add(args.Data);
            ShowSaveButton = true;

        }

        /// <summary>
        /// Handles a switch in an editable grid and keeps two linked policies consistent: turning
        /// off policy 27 is refused while policy 26 is on, and turning on 26 also turns on 27.
        /// Example: with 26 on, switching 27 off shows an info toast, sets 27 back to true and
        /// queues nothing.
        /// </summary>
        public void CheckedChanged(Policy policy, Syncfusion.Blazor.Buttons.ChangeEventArgs<bool> value)
        {
            if (policy.Id == 27 && !value.Checked)
            {
                // Get tax inclusive policy to show info message
                Policy TAXInclusive = _groupPolicies.Values.SelectMany(f => f).FirstOrDefault(d => d.Id == 26);

                if (TAXInclusive != null && TAXInclusive.PolicyValue)
                {
                    ToastService.ShowInfo(TranslateTxt("If the retail price is set as tax-inclusive, the price printed on the barcode must also be tax-inclusive"));

                    // Sets the value back to 26's value, which is true here, and returns before
                    // queuing so the refused change is never saved.
                    policy.PolicyValue = TAXInclusive.PolicyValue;
                    return;
                }

            }

            policy.PolicyValue = value.Checked;

            // Remove before Add keeps a single entry for the policy, now at the end of the queue.
            UpdatedPolicies.Remove(policy);
            UpdatedPolicies.Add(policy);

            // Uses the new value, so switching 26 on also switches 27 on and queues it; switching
            // 26 off leaves 27 as it is.
            if (policy.Id == 26 && policy.PolicyValue)
            {
                // Searches the snapshot rather than FilteredPoliciesList, so policy 27 is found
                // even when the current search hides it.
                Policy AllowReserve = _groupPolicies.Values.SelectMany(f => f).FirstOrDefault(d => d.Id == 27);
                if (AllowReserve != null)
                {
                    AllowReserve.PolicyValue = value.Checked;

                    UpdatedPolicies.Remove(AllowReserve);
                    UpdatedPolicies.Add(AllowReserve);
                }
            }


            ShowSaveButton = true;
        }

        /// <summary>
        /// Handles a switch in an exclusive group and saves at once instead of queuing. It compares
        /// the local value with the stored one from getSinglePolicy; when they differ, every other
        /// policy of the group whose Id equals the stored FeatureId is set to false and saved, then
        /// this policy is saved. Only siblings in the group's current, possibly filtered, list are
        /// switched off.
        /// </summary>
        public async Task UpdateMultiplePolicies(Syncfusion.Blazor.Buttons.ChangeEventArgs<bool> args, Policy policy)
        {
            try
            {
                policy.ValidatePolicy();

                var checker = await PolicySetupService.getSinglePolicy(policy.Id);

                // When the stored value already matches, no request is sent and no re-render is
                // requested.
                if (policy.PolicyValue != checker.PolicyValue)
                {
                    foreach (var item in FilteredPoliciesList)
                    {
                        if (item.Id == checker.FeatureId && item.Policies != null)
                        {
                            foreach (var childPolicies in item.Policies)
                            {
                                if (childPolicies.Id != checker.Id)
                                {
                                    childPolicies.PolicyValue = false;
                                    await PolicySetupService.UpdatePolicy(childPolicies);
                                }


                            }
                        }
                    }

                    await PolicySetupService.UpdatePolicy(policy);

                    // Re-renders so the siblings' switches show their new false values.
                    StateHasChanged();
                }



            }
            catch (ValidationException ex)
            {

                // Shows the exception's own message as is, unlike SavePolicyChanges, which
                // translates each message key.
                ToastService.ShowWarning(ex.Message);
            }

        }

        #endregion

        #region Rendering

        /// <summary>
        /// Wraps the page in Perm with screen code IPOL; Perm calls RenderPage with the user's
        /// permissions. Each fixed sequence number marks a source position for Blazor's diffing, so
        /// numbers should stay constant and not repeat within one fragment.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Perm>(0);
            builder.AddComponentParameter(1, "ScreenCode", "IPOL");
            builder.AddAttribute(2, "ChildContent", (RenderFragment<Dictionary<string, string>>)RenderPage);
            builder.CloseComponent();
            // The style markup sits outside Perm, so it is emitted regardless of permissions and
            // load state.
            builder.AddMarkupContent(133, "\n\n\n");
            builder.AddMarkupContent(134, PageStyle);
        }

        /// <summary>
        /// Builds the page body from the permission dictionary; the presence of the EDIT key alone
        /// enables editing, otherwise switches and editors are disabled.
        /// </summary>
        private RenderFragment RenderPage(Dictionary<string, string> perms) => builder =>
        {
            bool edit = perms.ContainsKey("EDIT");
            bool isDisabled = !edit;

            // Nothing here, not even the navigation lock, renders until loading has succeeded.
            if (!IsRender)
                return;

            builder.OpenComponent<PageTemplate>(3);
            builder.AddAttribute(4, "TopLeft", (RenderFragment)(top =>
            {
                top.OpenElement(5, "h1");
                top.AddContent(6, TranslateTxt("Policies"));
                top.CloseElement();
            }));
            builder.AddAttribute(7, "TopRight", (RenderFragment)(top =>
            {
                top.OpenComponent<SearchBar2>(8);
                top.AddComponentParameter(9, "PlaceHolder", TranslateTxt("Search Policies"));
                top.AddComponentParameter(10, "OnChange", EventCallback.Factory.Create<string>(this, Filter));
                top.CloseComponent();
            }));
            // Save and Discard go in the bottom-right slot, the policy groups in ChildContent.
            builder.AddAttribute(11, "BottomRight", RenderActions(edit));
            builder.AddAttribute(30, "ChildContent", RenderPolicyGroups(edit, isDisabled));
            builder.CloseComponent();

            // Two-way binding of ShowSaveButton tells the lock component about unsaved edits and
            // lets it clear the flag through its callback.
            builder.OpenComponent<NavigationLockComponent>(130);
            builder.AddComponentParameter(131, "ChangeHasOccured", ShowSaveButton);
            builder.AddComponentParameter(132, "ChangeHasOccuredChanged", EventCallback.Factory.Create<bool>(this, value => { ShowSaveButton = value; }));
            builder.CloseComponent();
        };

        /// <summary>
        /// Shows Save and Discard only when edits are queued and the user has EDIT; both buttons
        /// set Confirm.
        /// </summary>
        private RenderFragment RenderActions(bool edit) => builder =>
        {
            if (!(ShowSaveButton & edit))
                return;

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "d-flex flex-wrap gap-3");

            builder.OpenComponent<MdButton>(14);
            builder.AddComponentParameter(15, "Confirm", true);
            builder.AddComponentParameter(16, "OnClick", EventCallback.Factory.Create(this, SavePolicyChanges));
            builder.AddComponentParameter(17, "IconClass", "fa-solid fa-save");
            builder.AddComponentParameter(18, "FontSize", 1.5);
            builder.AddAttribute(19, "ChildContent", (RenderFragment)(content => content.AddContent(20, TranslateTxt("Save"))));
            builder.CloseComponent();

            builder.AddMarkupContent(21, "\n\n                        ");

            builder.OpenComponent<MdButton>(22);
            builder.AddComponentParameter(23, "Confirm", true);
            builder.AddComponentParameter(24, "OnClick", EventCallback.Factory.Create(this, Discard));
            builder.AddComponentParameter(25, "FontSize", 1.5);
            builder.AddComponentParameter(26, "IconClass", "fa-solid fa-times");
            builder.AddComponentParameter(27, "IsWhite", true);
            builder.AddAttribute(28, "ChildContent", (RenderFragment)(content => content.AddContent(29, TranslateTxt("Discard"))));
            builder.CloseComponent();

            builder.CloseElement();
        };

        private RenderFragment RenderPolicyGroups(bool edit, bool isDisabled) => builder =>
        {
            // Renders nothing when filtering left no groups.
            if (FilteredPoliciesList.Count <= 0)
                return;

            foreach (var item in FilteredPoliciesList)
            {
                // DisplayType 1 gets the batch-editable grid with queued saves, DisplayType 2 the
                // exclusive grid with immediate saves; groups with any other value are not
                // rendered.
                if (item.DisplayType == 1)
                {
                    builder.OpenElement(31, "div");
                    builder.AddAttribute(32, "class", "policy-cards");
                    builder.OpenComponent<SfGrid<Policy>>(33);
                    builder.AddComponentParameter(34, "DataSource", item.Policies);
                    builder.AddComponentParameter(35, "AllowTextWrap", true);
                    builder.AddComponentParameter(36, "AllowResizing", true);
                    builder.AddAttribute(37, "ChildContent", RenderEditableGrid(item, edit, isDisabled));
                    builder.AddComponentReferenceCapture(93, grid => PoliciesGrid = (SfGrid<Policy>)grid);
                    builder.CloseComponent();
                    builder.CloseElement();
                }

                if (item.DisplayType == 2)
                {
                    builder.OpenElement(94, "div");
                    builder.AddAttribute(95, "class", "policy-cards");
                    builder.OpenComponent<SfGrid<Policy>>(96);
                    builder.AddComponentParameter(97, "DataSource", item.Policies);
                    builder.AddAttribute(98, "ChildContent", RenderExclusiveGrid(item, isDisabled));
                    builder.AddComponentReferenceCapture(129, grid => PoliciesGrid = (SfGrid<Policy>)grid);
                    builder.CloseComponent();
                    builder.CloseElement();
                }
            }
        };

        /// <summary>
        /// Grid toolbar whose only item is the translated feature name as a heading; a null name is
        /// translated from an empty key.
        /// </summary>
        private RenderFragment RenderFeatureToolbar(PolicySetupViewModel item) => builder =>
        {
            builder.OpenComponent<Syncfusion.Blazor.Navigations.SfToolbar>(38);
            builder.AddAttribute(39, "ChildContent", (RenderFragment)(toolbar =>
            {
                toolbar.OpenComponent<Syncfusion.Blazor.Navigations.ToolbarItems>(40);
                toolbar.AddAttribute(41, "ChildContent", (RenderFragment)(items =>
                {
                    items.OpenComponent<Syncfusion.Blazor.Navigations.ToolbarItem>(42);
                    items.AddAttribute(43, "Template", (RenderFragment)(header =>
                    {
                        header.OpenElement(44, "h3");
                        header.AddContent(45, TranslateTxt(item.FeatureName ?? string.Empty));
                        header.CloseElement();
                    }));
                    items.CloseComponent();
                }));
                toolbar.CloseComponent();
            }));
            builder.CloseComponent();
        };

        /// <summary>
        /// Columns for DisplayType 1 groups. Batch editing without a confirm dialog commits each
        /// cell through OnCellSave into the queue; the switch column is not grid-editable because
        /// the switch writes PolicyValue itself and CheckedChanged queues it.
        /// </summary>
        private RenderFragment RenderEditableGrid(PolicySetupViewModel item, bool edit, bool isDisabled) => builder =>
        {
            builder.AddContent(38, RenderFeatureToolbar(item));
            builder.AddMarkupContent(46, "\n                                    ");

            builder.OpenComponent<GridEditSettings>(47);
            builder.AddComponentParameter(48, "AllowEditing", edit);
            builder.AddComponentParameter(49, "ShowConfirmDialog", false);
            builder.AddComponentParameter(50, "AllowEditOnDblClick", true);
            builder.AddComponentParameter(51, "Mode", Syncfusion.Blazor.Grids.EditMode.Batch);
            builder.CloseComponent();
            builder.AddMarkupContent(52, "\n\n\n                                    ");

            builder.OpenComponent<GridEvents<Policy>>(53);
            builder.AddComponentParameter(54, "OnCellSave", EventCallback.Factory.Create<CellSaveArgs<Policy>>(this, OnCellEditHander));
            builder.CloseComponent();
            builder.AddMarkupContent(55, "\n\n                                    ");

            builder.OpenComponent<GridColumns>(56);
            builder.AddAttribute(57, "ChildContent", (RenderFragment)(columns =>
            {
                columns.OpenComponent<GridColumn>(58);
                columns.AddComponentParameter(59, "Field", "PolicyName");
                // Policy names stay read-only.
                columns.AddComponentParameter(60, "AllowEditing", false);
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(62);
                columns.AddComponentParameter(63, "TextAlign", ColumnAlignment());
                columns.AddComponentParameter(64, "Field", "BatchSize");
                // BatchSize is shown and edited only for policy 5 while it is on; other rows leave
                // the cell empty.
                columns.AddAttribute(65, "Template", (RenderFragment<object>)RenderBatchSize);
                columns.AddAttribute(68, "EditTemplate", (RenderFragment<object>)(context => RenderBatchSizeEditor(context, edit, isDisabled)));
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(77);
                columns.AddComponentParameter(78, "Field", "PolicyValue");
                columns.AddComponentParameter(79, "TextAlign", ColumnAlignment());
                columns.AddComponentParameter(80, "Width", "100px");
                columns.AddComponentParameter(81, "AllowEditing", false);
                columns.AddAttribute(82, "Template", (RenderFragment<object>)(context =>
                {
                    // A context that is not a Policy gets a fresh Policy, so a switch still
                    // renders, but its changes reach no loaded policy.
                    Policy policy = context as Policy ?? new Policy();
                    return RenderPolicySwitch(policy, isDisabled,
                        EventCallback.Factory.Create<Syncfusion.Blazor.Buttons.ChangeEventArgs<bool>>(this, e => CheckedChanged(policy, e)));
                }));
                columns.CloseComponent();
            }));
            builder.CloseComponent();
        };

        /// <summary>
        /// Columns for DisplayType 2 groups. There are no edit settings, so the grid never edits
        /// cells and each switch change goes straight to UpdateMultiplePolicies.
        /// </summary>
        private RenderFragment RenderExclusiveGrid(PolicySetupViewModel item, bool isDisabled) => builder =>
        {
            builder.AddContent(99, RenderFeatureToolbar(item));
            builder.AddMarkupContent(107, "\n\n                                    ");

            builder.OpenComponent<GridColumns>(108);
            builder.AddAttribute(109, "ChildContent", (RenderFragment)(columns =>
            {
                columns.OpenComponent<GridColumn>(110);
                columns.AddComponentParameter(111, "Field", "PolicyName");
                columns.AddComponentParameter(112, "HeaderText", TranslateTxt("Polices"));
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(114);
                columns.AddComponentParameter(115, "Width", "100px");
                columns.AddComponentParameter(116, "TextAlign", ColumnAlignment());
                columns.AddComponentParameter(117, "HeaderText", string.Empty);
                columns.AddAttribute(118, "Template", (RenderFragment<object>)(context => content =>
                {
                    // Unlike the editable grid, a context that is not a Policy renders no switch.
                    if (context is Policy policy)
                    {
                        content.AddContent(119, RenderPolicySwitch(policy, isDisabled,
                            EventCallback.Factory.Create<Syncfusion.Blazor.Buttons.ChangeEventArgs<bool>>(this, e => UpdateMultiplePolicies(e, policy))));
                    }
                }));
                columns.CloseComponent();
            }));
            builder.CloseComponent();
        };

        /// <summary>
        /// Right-aligns value columns for right-to-left languages and centers them otherwise.
        /// </summary>
        private Syncfusion.Blazor.Grids.TextAlign ColumnAlignment()
        {
            return _languageHelper.IsRTL ? Syncfusion.Blazor.Grids.TextAlign.Right : Syncfusion.Blazor.Grids.TextAlign.Center;
        }

        /// <summary>
        /// Read-only BatchSize cell: for policy 5 while it is on, it shows the number, or a
        /// translated prompt when none is set. Example: BatchSize 10 shows "10", null shows the
        /// prompt.
        /// </summary>
        private RenderFragment RenderBatchSize(object context) => builder =>
        {
            Policy policy = context as Policy ?? new Policy();

            if (policy.PolicyValue && policy.Id == 5)
            {
                string batchSize = policy.BatchSize.HasValue
                    ? policy.BatchSize.ToString() ?? ""
                    : TranslateTxt("Please enter number");

                builder.OpenElement(66, "span");
                builder.AddContent(67, batchSize);
                builder.CloseElement();
            }
        };

        /// <summary>
        /// Batch size editor under the same condition as RenderBatchSize. ValueChanged writes
        /// straight into the Policy, so the grid's cell save then queues that same object. Without
        /// EDIT it is both disabled and read-only, since isDisabled is the negation of edit.
        /// </summary>
        private RenderFragment RenderBatchSizeEditor(object context, bool edit, bool isDisabled) => builder =>
        {
            Policy policy = context as Policy ?? new Policy();

            if (policy.PolicyValue && policy.Id == 5)
            {
                builder.OpenComponent<Syncfusion.Blazor.Inputs.SfNumericTextBox<double?>>(69);
                builder.AddComponentParameter(70, "Enabled", edit);
                builder.AddComponentParameter(71, "Readonly", isDisabled);
                builder.AddComponentParameter(72, "Width", "150px");
                builder.AddComponentParameter(73, "Value", policy.BatchSize);
                builder.AddComponentParameter(74, "ValueChanged", EventCallback.Factory.Create<double?>(this, value => { policy.BatchSize = value; }));
                builder.AddComponentParameter(75, "ValueExpression", (Expression<Func<double?>>)(() => policy.BatchSize));
                builder.CloseComponent();
            }
        };

        /// <summary>
        /// Yes/No switch bound two-way to PolicyValue: CheckedChanged writes the new state into the
        /// policy, and valueChange runs the page handler that queues or saves it. It is disabled
        /// when the user lacks EDIT.
        /// </summary>
        private RenderFragment RenderPolicySwitch(Policy policy, bool isDisabled, EventCallback<Syncfusion.Blazor.Buttons.ChangeEventArgs<bool>> valueChange) => builder =>
        {
            builder.OpenElement(83, "div");
            builder.AddAttribute(84, "style", "margin-left: 2px; margin-top:2px;");
            builder.OpenComponent<Syncfusion.Blazor.Buttons.SfSwitch<bool>>(85);
            builder.AddComponentParameter(86, "Disabled", isDisabled);
            builder.AddComponentParameter(87, "OffLabel", TranslateTxt("NO"));
            builder.AddComponentParameter(88, "OnLabel", TranslateTxt("YES"));
            builder.AddComponentParameter(89, "ValueChange", valueChange);
            builder.AddComponentParameter(90, "Checked", policy.PolicyValue);
            builder.AddComponentParameter(91, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => { policy.PolicyValue = value; }));
            builder.AddComponentParameter(92, "CheckedExpression", (Expression<Func<bool>>)(() => policy.PolicyValue));
            builder.CloseComponent();
            builder.CloseElement();
        };

        #endregion
    }
}
