/*
 * Lookup entry for a level role: byte id with primary and foreign names.
 */
namespace GaldaTra.Common.ViewModels.SeenCRM
{
    public class LevelRoleLookUpView
    {
        public byte Id { get; set; }

        public string LevelRoleName { get; set; } = string.Empty;

        public string LevelroleForeignName { get; set; } = string.Empty;
    }
}
