/*
 * Code-behind for the login screen: it binds the page to the given view model, shows the app
 * version, focuses the username field whenever the page appears, and consumes back-button presses.
 */
using System;
using TalriTra.Helpers;
using TalriTra.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using System.ComponentModel;
using ZXing.Net.Mobile.Forms;
using TalriTra.ViewModels.Login;

namespace TalriTra.Views.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        private Popup_ViewModel pv = new ViewModels.Popup_ViewModel();
        public INotifyPropertyChanged Model { get; set; }

        public LoginPage(LoginViewModel model)
        {
            Model = model;
            InitializeComponent();
            BindingContext = Model;
            // lblVersion exists only after InitializeComponent has run, so this line must follow
            // it.
            lblVersion.Text = $"(Version {AppInfo.VersionString})";
        }

        protected override async void OnAppearing()
        {
            TxtUsername.Focus();
        }
        #region IOS Disable Back Swip
        protected override bool OnBackButtonPressed()
        {
            try
            {
                // Returning true marks the press as handled, so the page stays open.
                return true;
            }
            catch (Exception x)
            {
                return false;
            }
        }
        #endregion
    }
}
