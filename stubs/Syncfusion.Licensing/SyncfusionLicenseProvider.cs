// Stand-in for Syncfusion.Licensing.SyncfusionLicenseProvider. There is no valid key here: the check stays
// in force, refuses every key and tells the phone so.
using Xamarin.Forms;

namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        public static void RegisterLicense(string licenseKey)
        {
            MessagingCenter.Send<object, string>(typeof(SyncfusionLicenseProvider), "Phone",
                "Syncfusion licence: the registered key is not valid");
        }
    }
}
