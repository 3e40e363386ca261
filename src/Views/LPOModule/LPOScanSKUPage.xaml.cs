/*
 * Declares the named XAML controls of this popup: the search bar and the Syncfusion list view
 * whose ItemsSource the text-change handler replaces.
 */
#pragma warning disable 1591

namespace TalriTra.Views.LPOModule {
    [global::Xamarin.Forms.Internals.PreserveAttribute(AllMembers=true)]
    [global::Xamarin.Forms.Xaml.XamlFilePathAttribute("Views\\LPOModule\\LPOScanSKUPage.xaml")]
    public partial class LPOScanSKUPage : global::Rg.Plugins.Popup.Pages.PopupPage {
        
        #pragma warning disable 0169, 0649
        private global::Xamarin.Forms.SearchBar LPOVendorSearch;
        private global::Syncfusion.ListView.XForms.SfListView listView;
        #pragma warning restore 0169, 0649, 0109
    }
}
#pragma warning restore 1591
