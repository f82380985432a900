namespace GaldaTra.Common.ViewModels.Documents
{
    /// <summary>
    /// The tax types of a document line; the list of them is in ServiceDetail.cs.
    /// </summary>
    public static partial class ServiceTaxTypes
    {
        public enum Type : byte
        {
            Inclusive = 1,
            Exclusive = 2,
            None = 3,
        }
    }
}
