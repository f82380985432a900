/*
 * Lookup entry for a level: byte id with primary and foreign names.
 */
namespace GaldaTra.Common.ViewModels.SeenCRM
{
   public class LevelLookUpView
    {
        public byte Id { get; set; }

        public string LevelName { get; set; } = string.Empty;

        public string LevelForignName { get; set; } = string.Empty ;
    }
}
