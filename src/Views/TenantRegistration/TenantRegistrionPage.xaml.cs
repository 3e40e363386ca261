/*
 * Binds the page to the tenant registration view model it is given, shows the app version in a
 * label, keeps the hardware back button from leaving the page and puts the cursor in the tenant ID
 * field each time the page appears.
 */
using TalriTra.ViewModels.TenantPage;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalriTra.Views.TenantRegistration
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public partial class TenantRegistrionPage : ContentPage
    {
        public INotifyPropertyChanged Model { get; set; }
   
        public TenantRegistrionPage(TenantRegistraionViewModel model)
        {
            Model = model;
            InitializeComponent();
            // Bindings declared in the XAML resolve against the view model passed to the
            // constructor.
            BindingContext = Model;
           lblVersion.Text="(Version " + AppInfo.VersionString + ")";
        }
        protected override bool OnBackButtonPressed()
        {
            try
            {
                // Returning true marks the back press as handled, so the page stays open.
                return true;
            }
            catch (Exception exp)
            {
                return false;
            }
        }


        /// <summary>
        /// Because this is async void, nothing can await it, so any errors are caught inside it.
        /// </summary>
        protected override async void OnAppearing()
        {
            try
            {
                // Focus is requested 100 ms after the page appears, not at once.
                await Task.Delay(100);
                txttenantId.Focus();
            }
            catch (Exception exp)
            {
               
            }

        }

    }
}
