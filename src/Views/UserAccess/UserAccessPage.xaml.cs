/*
 * Code-behind for a Xamarin.Forms page that binds its XAML to the view model passed in, puts
 * keyboard focus on the username field when the page appears, and blocks the hardware back button.
 */
using System;
using System.ComponentModel;
using TalriTra.ViewModels.UserAccess;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalriTra.Views.UserAccess
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserAccessPage : ContentPage
    {
        public INotifyPropertyChanged Model { get; set; }

        public UserAccessPage(UserAccessPageViewModel model)
        {
            Model = model;
            InitializeComponent();
            // The given view model becomes the binding source for the page's XAML bindings.
            BindingContext = Model;
        }

        protected override async void OnAppearing()
        {
            TxtUsername.Focus();
        }

        protected override bool OnBackButtonPressed()
        {
            try
            {
                // Returning true marks the back press as handled, so the page stays open.
                return true;

            }
            catch (Exception)
            {
                return false;
            }
        }

        void LoginCommand(object sender, EventArgs e)
        {

        }
    }
}
