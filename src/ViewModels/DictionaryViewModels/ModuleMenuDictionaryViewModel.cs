/*
 * One keyed text entry per language for a module menu, whose menu link may be null.
 */
namespace GaldaTra.Common.ViewModels.DictionaryViewModels
{
    public class ModuleMenuDictionaryViewModel
    {
        public int Id { get; set; }
        public int? ModuleMenuId { get; set; }
        public string KeyName { get; set; }
        public string Lang { get; set; }
    }
}
