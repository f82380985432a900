
/*
 * One module menu entry with its names, path, owning module and order, plus optional ParentId and
 * ScreenId links.
 */
namespace GaldaTra.Common.ViewModels.DictionaryViewModels
{
    public class ModuleMenuViewModel
    {
        public int Id { get; set; }
        public string MenuName { get; set; }
        public string TranslatedName { get; set; }
        public string ScreenName { get; set; }
        public string MenuPath { get; set; }
        public string ModuleCode { get; set; }
        public int? ParentId { get; set; }
        public int? ScreenId { get; set; }
        public byte? Ordinal { get; set; }
        /// <summary>
        /// Entries show in the side bar unless this is set false.
        /// </summary>
        public bool AccessibleInSideBar { get; set; } = true;
    }
}
