using System;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using TalriTra.ViewModels.POScan;
using Xamarin.Forms.Xaml;

namespace TalriTra.Views.POScan
{
    /// <summary>
    /// The bill summary of the scanned PO lines, over the scan page.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class POButtonDetailsPopPage : PopupPage
    {
        public POButtonDetailsPopPage(POButtonPriceViewModel model)
        {
            InitializeComponent();
            BindingContext = model;
        }

        async void Close_Clicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync();
        }
    }
}
