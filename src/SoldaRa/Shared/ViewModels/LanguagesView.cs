/*
 * A language choice: its byte id and its display name.
 */
namespace SoldaRa.Shared.ViewModels;

public class LanguagesView
{
    public byte Id { get; set; }
    public string LanguageName { get; set; } = string.Empty;
}
