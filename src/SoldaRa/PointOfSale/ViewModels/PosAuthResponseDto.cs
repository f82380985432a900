/*
 * Auth result: a success flag, a message, and whether a session is active or may open.
 */
namespace SoldaRa.PointOfSale.ViewModels;

public class PosAuthResponseDto
{
    public bool CanOpenNewSession { get; set; }
    public bool IsSessionActive { get; set; }
    public bool IsSuccessfull { get; set; }
    public string Message { get; set; } = string.Empty;
}
