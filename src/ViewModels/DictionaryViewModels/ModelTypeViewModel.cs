/*
 * Pairs a byte id with a model name for lookup lists.
 */
namespace GaldaTra.Common.ViewModels.DictionaryViewModels
{
    public class ModelTypeViewModel
    {
        public byte Id { get; set; }
        public string ModelName { get; set; }
    }
}
