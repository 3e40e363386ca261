/*
 * Keeps a purchase order's tax-exclusive and tax-inclusive cost prices in step on a page bound to
 * an LPODetailsViewModel. When editing of either price entry completes or loses focus, its handler
 * reads the bound view model and recomputes the other price from TaxPerc plus CessPerc. The
 * hardware back button is consumed, and a tap opens the home page as a modal.
 */
using System;
using TalriTra.Views.Home;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalriTra.Views.LPOModule
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LPODetailsPage : ContentPage
    {
        public System.ComponentModel.INotifyPropertyChanged Model { get; set; }
        public LPODetailsPage(ViewModels.LPOModule.LPODetailsViewModel model)
        {
            Model = model;
            InitializeComponent();
            // The handlers below cast BindingContext back to LPODetailsViewModel; if it holds
            // anything else, the cast gives null and the catch swallows the resulting exception,
            // so no price changes.
            BindingContext = Model;
        }
        protected async override void OnAppearing()
        {
            var layout = BindingContext;
        }

        protected override bool OnBackButtonPressed()
        {
            try
            {
                // Returning true marks the back press as handled, so the page is not popped.
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
            
        }
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            await Application.Current.MainPage.Navigation.PushModalAsync(new HomePage(new ViewModels.Home.HomePageViewModel()));
        }

        private void Excl_CP_Completed(object sender, EventArgs e)
        {
            try
            {
                var lpoModel = BindingContext as ViewModels.LPOModule.LPODetailsViewModel;
                // Adds the combined tax and cess rate to the exclusive price, e.g. ACP 100 with
                // TaxPerc 5 and CessPerc 1 gives CostPrice 100 + 600 / 100 = 106.
                lpoModel.CostPrice = lpoModel.ACP + (lpoModel.ACP * (lpoModel.TaxPerc + lpoModel.CessPerc)) / 100m;
            }
            catch(Exception ex)
            {
            }
           
        }

        private void Excl_CP_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                var lpoModel = BindingContext as ViewModels.LPOModule.LPODetailsViewModel;
                lpoModel.CostPrice = lpoModel.ACP + (lpoModel.ACP * (lpoModel.TaxPerc + lpoModel.CessPerc)) / 100m;
            }
            catch (Exception ex)
            {
            }
        }

        private void Incl_CP_Completed(object sender, EventArgs e)
        {
            try
            {
                var lpoModel = BindingContext as ViewModels.LPOModule.LPODetailsViewModel;
                // Inverts the exclusive-to-inclusive formula, e.g. CostPrice 106 with TaxPerc 5
                // and CessPerc 1 gives ACP 10600 / 106 = 100.
                lpoModel.ACP = (lpoModel.CostPrice * 100m) / (100m + lpoModel.TaxPerc + lpoModel.CessPerc);
            }
            catch (Exception ex)
            {
            }
        }

        private void Incl_CP_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                var lpoModel = BindingContext as ViewModels.LPOModule.LPODetailsViewModel;
                lpoModel.ACP = (lpoModel.CostPrice * 100m) / (100m + lpoModel.TaxPerc + lpoModel.CessPerc);
            }
            catch (Exception ex)
            {
            }
        }
    }
}
