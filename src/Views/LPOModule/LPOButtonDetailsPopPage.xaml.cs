/*
 * Shows the bill summary bound to the given price view model as a popup, which the close handler
 * dismisses.
 */
using System;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using TalriTra.ViewModels.LPOModule;
using Xamarin.Forms.Xaml;

namespace TalriTra.Views.LPOModule
{
    /// <summary>
    /// The bill summary of the listed lines.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LPOButtonDetailsPopPage : PopupPage
    {
        public LPOButtonDetailsPopPage(LPOButtonPriceViewModel model)
        {
            InitializeComponent();
            BindingContext = model;
        }

        private async void ClosePopUp(object sender, EventArgs e)
        {
            // Pops the topmost popup with animation.
            await PopupNavigation.Instance.PopAsync(true);
        }
    }
}
