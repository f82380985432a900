/*
 * Loads the screen list, the module menus, the model types and the modules from the module
 * dictionary service, then attaches to each module the menus that share its ModuleCode so the tree
 * grid can show them. Modules and each module's ModuleMenus hold the same menu data, so a reload
 * of one needs a rebuild of the other before the grid is refreshed. Menu order changes swap the
 * Ordinal of two sibling menus, save both and reload. A screen picked for a cell is held until the
 * cell is saved, and batch saves of the screen dictionary grid go to the service one record at a
 * time.
 */
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Lists;
using Syncfusion.Blazor.TreeGrid;
using GaldaTra.Common.Components.Dictionary;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.Dictionary;
using GaldaTra.Common.ViewModels.DictionaryViewModels;

namespace EldeLin.Blazor.Shared.Pages
{
    public class ModuleMenuDictionaryBase : ComponentBase
    {
        [Inject]
        public NavigationManager NavigationManager { get; set; }
        [Inject]
        public ModuleDictionaryService? moduleDictionaryService { get; set; }
        [Inject]
        public DictionaryService? dictionaryService { get; set; }
        public List<bool> CanEdit { get; set; } = new List<bool>();
        public SfTreeGrid<ModuleMenuViewModel>? ModuleMenuDictionaryGrid { get; set; }
        public List<ModuleMenuViewModel> Modules { get; set; } = new List<ModuleMenuViewModel>();
        public List<ModuleViewModel> ParentModules { get; set; } = new List<ModuleViewModel>();
        /// <summary>
        /// Holds the Id of the screen picked in ChangeValueForScreen until SaveCell copies it into
        /// the edited row; 0 means no screen is waiting to be applied.
        /// </summary>
        public int NewScreenId { get; set; }
        /// <summary>
        /// AddParent sets this to 0 before it opens the add dialog.
        /// </summary>
        public int ParentId { get; set; }
        public int MenuId { get; set; }
        public List<ModelTypeViewModel> modeltypes { get; set; } = new List<ModelTypeViewModel>();
        public bool IsRender { get; set; }
        public string[] PagerDropDown { get; set; } = new string[] { "All", "5", "10", "15", "20" };
        /// <summary>
        /// Groups the grid by its TypeName column when it first shows.
        /// </summary>
        public string[] InitialGrouping { get; set; } = new string[] { "TypeName" };
        /// <summary>
        /// Starts as true so the loading indicator shows until the first data load finishes.
        /// </summary>
        public bool SpinnerVisible { get; set; } = true;
        public string ErrorMessage { get; set; } = string.Empty;

        protected override async Task OnInitializedAsync()
        {
            try
            {
                // The loads run one after another; if any call throws, the rest are skipped,
                // IsRender stays false, SpinnerVisible stays true and the message only goes to the
                // console.
                Screens = (await moduleDictionaryService.GetAllScreens()).ToList();
                Modules = (await moduleDictionaryService.GetModuleMenus()).ToList();
                modeltypes = (await moduleDictionaryService.GetModelTypes()).ToList();
                SpinnerVisible = false;

                ParentModules = (await moduleDictionaryService.GetAllModules()).ToList();
                // Each module gets the menus whose ModuleCode equals its own. For example, with
                // modules A and B and menus coded A, A and C, module A gets two menus, B gets an
                // empty list and the C menu is under no module.
                foreach(var module in ParentModules)
                {
                    module.ModuleMenus = Modules.Where(b => b.ModuleCode == module.ModuleCode).ToList();
                }

                // Set only after every module has its menu list, so markup that waits on this flag
                // sees the grouped data.
                IsRender = true;

                SpinnerVisible = false;

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }


        /// <summary>
        /// Searches the screen dictionary grid (SfGrid) with each typed value, not the module menu
        /// tree grid.
        /// </summary>
        public async void OnInput(InputEventArgs args)
        {
            await SfGrid.SearchAsync(args.Value);
        }


        public AddNewModuleMenu AddModuleMenu { get; set; }

        /// <summary>
        /// Clears ParentId, lets the tree grid render, waits for the add dialog, then reloads
        /// Modules from the service and refreshes the grid; unlike ReloadList, it does not rebuild
        /// the modules' ModuleMenus lists.
        /// </summary>
        public async Task AddParent()
        {
            ParentId = 0;
            ModuleMenuDictionaryGrid.PreventRender(false);

            await AddModuleMenu.OpenDialog();
            Modules = (await moduleDictionaryService.GetModuleMenus()).ToList();
            await ModuleMenuDictionaryGrid.Refresh();

        }
        /// <summary>
        /// Takes the menu list from the caller instead of fetching it, then regroups it under each
        /// module in the same way as OnInitializedAsync.
        /// </summary>
        public async Task ReloadList(IEnumerable<ModuleMenuViewModel> modules)
        {
            Modules = modules.ToList();
            foreach (var module in ParentModules)
            {
                module.ModuleMenus = Modules.Where(b => b.ModuleCode == module.ModuleCode).ToList(); ;
            }
            await ModuleMenuDictionaryGrid.RefreshAsync();
        }
        /// <summary>
        /// Finds the sibling with the same ParentId whose Ordinal is one lower and swaps the two
        /// values. For example, a menu at 3 and its sibling at 2 become 2 and 3, both are saved,
        /// and the list is reloaded. If no sibling sits at Ordinal - 1, as for the first menu,
        /// nothing changes.
        /// </summary>
        public async Task OrdinalUp(ModuleMenuViewModel parent)
        {
            // Allows the grid to render again so the new order shows.
            ModuleMenuDictionaryGrid.PreventRender(false);

            var UpperModule = Modules.FirstOrDefault(b => b.ParentId == parent.ParentId && b.Ordinal == parent.Ordinal - 1);
            if (UpperModule != null)
            {
                // The sibling takes the old Ordinal before the menu's own value is decremented,
                // because that old value is read here.
                UpperModule.Ordinal = parent.Ordinal;
                parent.Ordinal -= 1;
                await moduleDictionaryService.UpdateModuleMenu(parent);
                await moduleDictionaryService.UpdateModuleMenu(UpperModule);
                Modules = (await moduleDictionaryService.GetModuleMenus()).ToList();
                // Only the menu list of the moved menu's module is rebuilt.
                ParentModules.FirstOrDefault(b => b.ModuleCode == parent.ModuleCode).ModuleMenus = Modules.Where(b => b.ModuleCode == parent.ModuleCode).ToList();
            }
        }
        public async Task OrdinalDown(ModuleMenuViewModel parent)
        {
            ModuleMenuDictionaryGrid.PreventRender(false);

            // Mirror of OrdinalUp: the sibling one position lower moves up, and a menu with no
            // sibling at Ordinal + 1 stays where it is.
            var LowerModule = Modules.FirstOrDefault(b => b.ParentId == parent.ParentId && b.Ordinal == parent.Ordinal + 1);
            if (LowerModule != null)
            {
                LowerModule.Ordinal = parent.Ordinal;
                parent.Ordinal += 1;
                await moduleDictionaryService.UpdateModuleMenu(parent);
                await moduleDictionaryService.UpdateModuleMenu(LowerModule);
                Modules = (await moduleDictionaryService.GetModuleMenus()).ToList();
                ParentModules.FirstOrDefault(b => b.ModuleCode == parent.ModuleCode).ModuleMenus = Modules.Where(b => b.ModuleCode == parent.ModuleCode).ToList();
            }
        }
        /// <summary>
        /// Shows the chosen screen's name in the row at once, and keeps its Id for SaveCell, which
        /// writes it into the row's ScreenId.
        /// </summary>
        public async Task ChangeValueForScreen(ScreenViewModel screen, ModuleMenuViewModel menu)
        {
            NewScreenId = screen.Id;
            menu.ScreenName = screen.ScreenName;
        }
        public async Task SaveCell(CellSavedArgs<ModuleMenuViewModel> args)
        {
            if (args?.Data != null)
            {
                // The pending Id is cleared after use so a later edit of another row does not take
                // the same screen.
                if (NewScreenId != 0)
                {
                    args.Data.ScreenId = NewScreenId;
                    NewScreenId = 0;
                }
                await moduleDictionaryService.UpdateModuleMenu(args.Data);
            }
        }

        public List<ScreenDictionaryViewModel> screenDictionaryViewModels { get; set; } = new List<ScreenDictionaryViewModel>();
        public SfGrid<ScreenDictionaryViewModel> SfGrid { get; set; } = new SfGrid<ScreenDictionaryViewModel>();

        /// <summary>
        /// Each added record is sent to the service in turn, then each deleted record is removed by
        /// its Id.
        /// </summary>
        public async Task BeforeBatchSaveHandler(BeforeBatchSaveArgs<ScreenDictionaryViewModel> args)
        {
            var changes = args.BatchChanges.ChangedRecords;
            var adds = args.BatchChanges.AddedRecords;
            var deletes = args.BatchChanges.DeletedRecords;
            foreach (var added in adds)
            {
                await moduleDictionaryService.AddNewScreenDictionary(added);
            }
            foreach (var deleted in deletes)
            {
                await moduleDictionaryService.DeleteScreenDictionary(deleted.Id);
            }
        }

        public List<ScreenViewModel> Screens { get; set; } = new List<ScreenViewModel>();

    }
}
