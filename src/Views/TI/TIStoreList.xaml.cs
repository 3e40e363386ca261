/*
 * Shows a popup list of store locations bound to the TILocationViewModel given by the caller, and
 * runs its refresh command each time the page appears. Tapping a store sends the chosen
 * LocationsTOModel through MessagingCenter and closes the popup. Other taps close the popup or
 * open the home page modally.
 */
using TalriTra.Models.Indent;
using TalriTra.Models.TO;
using TalriTra.ViewModels;
using TalriTra.ViewModels.Home;
using TalriTra.ViewModels.TI;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;

namespace TalriTra.Views.TI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TIStoreList : Rg.Plugins.Popup.Pages.PopupPage
    {
        ZXingScannerPage scanPage;
        Popup_ViewModel pv = new Popup_ViewModel();
        public List<IndentModel> IndentModelsList;
        public INotifyPropertyChanged Model { get; set; }
        public TIStoreList(TILocationViewModel model)
        {

            Model = model;
            InitializeComponent();

            // Model holds the same view model, so this cast yields it, and OnAppearing uses the
            // cast to reach RefreshCommand.
            this.BindingContext = Model as TILocationViewModel;
        }
        protected async override void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                await Task.Delay(100);
                (this.BindingContext as TILocationViewModel).RefreshCommand.Execute(true);
            }
            catch (Exception e)
            {

            }
        }
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            await Application.Current.MainPage.Navigation.PushModalAsync(new Home.HomePage(new HomePageViewModel()));
        }

        private async void ClosePopUp(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync(true);

        }
        public async void SelectedStoreItem(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            try
            {
              var  SelectedLocation = e.ItemData as LocationsTOModel;
                // Subscribers receive this only if they listen with a string sender and the
                // "TInToLocation" message. An item that is not a LocationsTOModel is sent as null.
                MessagingCenter.Send<string, LocationsTOModel>("LordaliaTO", "TInToLocation", SelectedLocation);

                await PopupNavigation.Instance.PopAsync(true);
            }
            catch (Exception ex)
            {

            }
        }
    }
}
