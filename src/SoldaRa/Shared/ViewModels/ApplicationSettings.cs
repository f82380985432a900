namespace SoldaRa.Shared.ViewModels
{
    /// <summary>
    /// Client settings read from configuration; empty strings are the defaults when a setting is
    /// missing.
    /// </summary>
    public class ApplicationSettings
    {
        public string BaseAddress { get; set; } = string.Empty;
        public string WhatsappApiAddress { get; set; } = string.Empty;
        public string Subdomain { get; set; } = string.Empty;
        public string UIFramework { get; set; } = string.Empty;
        /// <summary>
        /// Base address (ending in "/") of the label service that draws the barcode sticker
        /// preview from its ZPL.
        /// </summary>
        public string LabelServiceAddress { get; set; } = string.Empty;
    }
}
