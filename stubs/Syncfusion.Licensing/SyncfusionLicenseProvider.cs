// Stand-in for the Syncfusion licensing package (not the real package): it takes the key it is
// given and checks nothing.
namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        public static void RegisterLicense(string licenseKey) { }
    }
}
