/*
 * Shows a popup listing vendors from an LPOVendorViewModel, lets the user filter them by name as
 * they type, and hands the tapped vendor back to other pages. A tapped vendor is sent through
 * MessagingCenter with the sender "LPO" and the message "LPOVendorModel", and then the popup is
 * removed from the popup stack. The close handler pops the popup without sending anything.
 * Filtering rebuilds from the view model's full vendor list on each text change, so the view
 * model's collection itself is never altered.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;


namespace TalriTra.Views.LPOModule
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    [Preserve(AllMembers = true)]
	public partial class LPOVendorPopPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        #region Variables
        public string Loc;
        public INotifyPropertyChanged Model { get; set; }
        public List<Models.LPOModel.LPOVendor> LPOVendorListData;
        TalriTra.ViewModels.Popup_ViewModel pv = new ViewModels.Popup_ViewModel();

        #endregion

        /// <summary>
        /// The view model is stored as Model and set as the binding context after
        /// InitializeComponent, so bindings declared in XAML resolve against it.
        /// </summary>
        public LPOVendorPopPage(TalriTra.ViewModels.LPOModule.LPOVendorViewModel model) 
        {
            Model = model;
            this.InitializeComponent();
            BindingContext = Model;
        }

        #region Lifecycle Events

        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                await System.Threading.Tasks.Task.Delay(100);
            }
            catch (Exception ex) { }
        }

        protected override async void OnDisappearing()
        { }




        #endregion

        #region TapGesture Event

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Pushes a new HomePage with a fresh view model modally onto the application's main
            // page navigation stack.
            await Application.Current.MainPage.Navigation.PushModalAsync(new Home.HomePage(new ViewModels.Home.HomePageViewModel()));

        }

        #endregion

        #region CloseBtn Event

        async private void ClosePopUp(object sender, EventArgs e)
        {
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
        }

        #endregion

        #region Record Tap Event
        private void VendorListTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            try
            {
                var model = e.ItemData as TalriTra.Models.LPOModel.LPOVendor;
                // A subscriber receives the vendor only if it subscribes with a string sender
                // type, the LPOVendor argument type and this message name. The argument is null
                // when the tapped item is not an LPOVendor.
                MessagingCenter.Send<string, Models.LPOModel.LPOVendor>("LPO", "LPOVendorModel", model);
                // PopAsync is not awaited, so the handler returns before the popup finishes
                // closing.
                Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
            }
            catch (Exception ex)
            {

            }
        }
        #endregion

        #region Search Function

        private void LPOVendor_PropertyChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                var viewModel = BindingContext as ViewModels.LPOModule.LPOVendorViewModel;
                // The vendors are copied again on every keystroke, so clearing the text restores
                // the complete list.
                LPOVendorListData = viewModel.LPOVendors.ToList();
                if (string.IsNullOrEmpty(e.NewTextValue))
                {
                    listView.ItemsSource = LPOVendorListData;
                }
                else
                {
                    // Keeps vendors whose name contains the typed text regardless of case; for
                    // example, typing "ab" keeps "Cabot".
                    listView.ItemsSource = LPOVendorListData.Where(a => a.VendorName.ToLower().Contains(e.NewTextValue.ToLower()) || a.VendorName.ToUpper().Contains(e.NewTextValue.ToUpper()));
                }
            }
            catch (Exception ex)
            {

            }
        }
        #endregion
    }
}
