/*
 * A module with its code, name, image and menu entries; code, name and the menu list start empty
 * rather than null, while ImageUrl may be null.
 */
using System.Collections.Generic;

namespace GaldaTra.Common.ViewModels.DictionaryViewModels
{
    public class ModuleViewModel
    {
        public string ModuleCode { get; set; } = string.Empty;
        public string ModuleName { get; set; } = string.Empty;
        public string ImageUrl { get; set; }
        public List<ModuleMenuViewModel> ModuleMenus { get; set; } = new List<ModuleMenuViewModel>();
    }
}
