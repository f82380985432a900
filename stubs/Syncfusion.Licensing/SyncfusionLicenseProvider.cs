// Stand-in for the Syncfusion licensing package (not the real package): it keeps the key it is
// given and never counts any key valid.
namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        // Kept only; nothing here ever accepts it.
        private static string _licenseKey;

        public static void RegisterLicense(string licenseKey) => _licenseKey = licenseKey;
    }
}
