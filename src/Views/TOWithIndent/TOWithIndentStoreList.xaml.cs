using System;
using System.Collections.Generic;
using System.ComponentModel;
using TalriTra.Models.TO;
using TalriTra.ViewModels;
using TalriTra.ViewModels.Home;
using TalriTra.Views.Home;
using TalriTra.Views.POList;
using TalriTra.ViewModels.TOWithIndent;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using TalriTra.Helpers;

namespace TalriTra.Views.TOWithIndent
{
    /// <summary>
    /// Page To Load Store Location List For TO Document
    /// </summary>
    [Preserve(AllMembers = true)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TOWithIndentStoreList : Rg.Plugins.Popup.Pages.PopupPage
    {
        public string Loc;

        #region Constructor
        /// <summary>
        /// Constructor Which Initialize TO Store Location Page
        /// </summary>
        public TOWithIndentStoreList(TOWithIndentLocationViewModel model)
        {
            Model = model;
            InitializeComponent();
            BindingContext = Model;
        }
        #endregion
        public INotifyPropertyChanged Model { get; set; }
        Popup_ViewModel pv = new Popup_ViewModel();

        /// <summary>
        /// This mehtod calling on appearing for refreshing the store locations.
        /// </summary>
        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                // Delays for 100 ms so the refresh starts after the popup animation begins rather
                // than blocking it. The cast assumes the BindingContext is a
                // TOWithIndentLocationViewModel; any other type throws, and the catch block
                // swallows that exception.
                await System.Threading.Tasks.Task.Delay(100);
                (BindingContext as TOWithIndentLocationViewModel).RefreshCommand.Execute(true);
            }
            catch (Exception ex)
            {

            }
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Opens the home page modally with a new view model on top of MainPage; this popup is
            // not closed first.
            await Application.Current.MainPage.Navigation.PushModalAsync(new HomePage(new HomePageViewModel()));

        }

        private async void ClosePopUp(object sender, EventArgs e)
        {
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
        }

        /// <summary>
        /// Send the selected store location and close the popup on item selected
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public async void SelectedStoreItem(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            try
            {
                LocationsTOModel selectedStore = e.ItemData as LocationsTOModel;

                // Only the location is passed on; the transfer screen is expected to subscribe
                // with the sender key "LordaliaTransferOut" and message "StoreLocSubmit". If
                // either string differs, the message is dropped without an error. If the tapped
                // item is not a LocationsTOModel, null is sent.
                MessagingCenter.Send<string, LocationsTOModel>("LordaliaTransferOut", "StoreLocSubmit", selectedStore);

                // Sending before popping lets subscribers receive the location while this popup is
                // still on the stack. Exceptions are caught, so if popping fails the popup stays
                // open.
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
            }
            catch (Exception ex)
            {

            }
        }
    }
}
