/*
 * Shows a popup for picking a vendor from the bound VendorViewModel. Text typed into the search
 * box filters the list by vendor name. Tapping a vendor publishes it through MessagingCenter and
 * closes the popup.
 */
using System;
using Rg.Plugins.Popup.Pages;
using System.Linq;
using Rg.Plugins.Popup.Animations;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using Syncfusion.ListView.XForms;
using TalriTra.Models.PRNModel;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalriTra.Views.PRNModule
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VendorPopPage : PopupPage
    {
        public INotifyPropertyChanged Model { get; set; }
        public string Loc;
        /// <summary>
        /// The model becomes the BindingContext, so the filter handler can cast it back to
        /// VendorViewModel.
        /// </summary>
        public VendorPopPage(ViewModels.PRNModule.VendorViewModel model)
        {
            Model = model;
            InitializeComponent();
            BindingContext = Model;
        }

        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                await Task.Delay(100);
                var item = BindingContext;
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Opens a new HomePage modally on top of the app's main page, with a fresh view model.
        /// </summary>
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Navigate to HomePage
            await Application.Current.MainPage.Navigation.
                PushModalAsync(new Home.HomePage(new TalriTra.ViewModels.Home.HomePageViewModel()));
        }

        public List<PRNVendor> PRNVendorListData;
        private ViewModels.Popup_ViewModel pv = new ViewModels.Popup_ViewModel();
        /// <summary>
        /// Removes the topmost popup with animation.
        /// </summary>
        private async void ClosePopUp(object sender, EventArgs e)
        {
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
        }

        /// <summary>
        /// Sends the tapped PRNVendor with sender "PRN" and message "VendorModel". Subscribers must
        /// use the same type pair and message name to receive it. If the item is not a PRNVendor,
        /// null is sent.
        /// </summary>
        private void VendorListTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            try
            {
                var p = BindingContext;
                var record = e.ItemData;
                var item = e.ItemData as PRNVendor;
                MessagingCenter.Send<String, PRNVendor>
                ("PRN", "VendorModel", item );
                Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// On each text change the vendor list is copied again from the view model. Empty text
        /// restores the full list.
        /// </summary>
        private void PRNVendor_PropertyChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                var viewModel = BindingContext as ViewModels.PRNModule.VendorViewModel;
                PRNVendorListData = viewModel.PRNVendors.ToList();
                if (string.IsNullOrEmpty(e.NewTextValue))
                {
                     listView.ItemsSource = PRNVendorListData;
                }
                else
                {
                    // The filter is a lazy query, run when the list view enumerates it. Typing
                    // "ac" matches a vendor named "ACME" through the lowercase comparison.
                    listView.ItemsSource = PRNVendorListData
                  .Where(a =>
                    a.VendorName.ToLower().Contains(e.NewTextValue.ToLower()) || a.VendorName.ToUpper().Contains(e.NewTextValue.ToUpper()));
                }
            }
            catch (Exception ex) { }
        }
    }
}
