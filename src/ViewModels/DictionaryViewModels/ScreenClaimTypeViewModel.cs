/*
 * Pairs a byte id with a claim type name for lookup lists.
 */
namespace GaldaTra.Common.ViewModels.DictionaryViewModels
{
    public class ScreenClaimTypeViewModel
    {
        public byte Id { get; set; }
        public string ClaimTypeName { get; set; }
    }
}
