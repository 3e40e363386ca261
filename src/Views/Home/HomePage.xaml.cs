using System.ComponentModel;
using TalriTra.ViewModels.Home;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalriTra.Views.Home
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage
    {
        public INotifyPropertyChanged Model { get; set; }

        public HomePage(HomePageViewModel model)
        {
            Model = model;
            InitializeComponent();
            BindingContext = Model;
        }

        /// <summary>
        /// Home is left only through a module or by closing the app, so the back button is consumed.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }
    }
}
