/*
 * Pairs a byte id with a screen type name for lookup lists.
 */
namespace GaldaTra.Common.ViewModels.DictionaryViewModels
{
    public class ScreenTypeViewModel
    {
        public byte Id { get; set; }
        public string ScreenTypeName { get; set; }
    }
}
