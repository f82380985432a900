namespace GaldaTra.Common.ViewModels.BarcodePrinting
{
    /// <summary>
    /// Choices of the barcode sticker setup: printer density (dots per millimetre), ZPL barcode
    /// type code and field orientation.
    /// </summary>
    public class PrinterDensity
    {
        public byte Density { get; set; }
        public string DensityName { get; set; } = string.Empty;
    }

    public class ZPLBarcodeType
    {
        public string TypeCode { get; set; } = string.Empty;
        public string TypeName { get; set; } = string.Empty;
    }

    public class Orientation
    {
        public string Rotation { get; set; } = string.Empty;
        public string Degree { get; set; } = string.Empty;
    }
}
