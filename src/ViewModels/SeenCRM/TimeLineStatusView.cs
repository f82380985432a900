/*
 * Lookup entry for a timeline status: byte id with nullable names.
 */
namespace GaldaTra.Common.ViewModels.SeenCRM
{
    public class TimeLineStatusView
    {
        public byte Id { get; set; }

        public string? TimeLineName { get; set; }

        public string? ForeignTimelineName { get; set; }
    }
}
