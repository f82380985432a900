/*
 * Keyed text entry for a screen; new ones default to model type 1, language code "AR" and an empty
 * screen name.
 */
namespace GaldaTra.Common.ViewModels.DictionaryViewModels
{
    public class ScreenDictionaryViewModel
    {
        public int Id { get; set; }
        public int? ScreenId { get; set; }
        public byte? ModelTypeId { get; set; } = 1;
        public string KeyValue { get; set; }
        public string KeyName { get; set; }
        public string Lang { get; set; } = "AR";
        public string ScreenName { get; set; } = string.Empty;
    }
}
