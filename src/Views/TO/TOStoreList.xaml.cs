using TalriTra.ViewModels.Home;
using TalriTra.Views.Home;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using TalriTra.Models.Indent;
using ZXing;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;
using TalriTra.ViewModels;
using System.Threading.Tasks;
using System.ComponentModel;

namespace TalriTra.Views.TO
{
	/// <summary>
	/// Shows the list of locations mapped to a Store
	/// </summary>
	[Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TOStoreList
    {
        ZXingScannerPage scanPage;
		public List<IndentModel> IndentModelsList;
		public INotifyPropertyChanged Model { get; set; }
        Popup_ViewModel pv = new Popup_ViewModel();

        /// <summary>
        /// Initializes a new instance of the <see cref="TOStoreList" /> class.
        /// </summary>
        /// <param name="model">The model.</param>
        public TOStoreList(ViewModels.TO.TOLocationViewModel model)
        {
            Model = model;
            InitializeComponent();
            // The binding context is set after InitializeComponent, so the XAML bindings
            // (RunSpinner, StoreItems) resolve against the view model passed to the constructor.
            BindingContext = Model;
        }
        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                // The refresh starts about 100 ms after the page appears. The cast below requires
                // a TOLocationViewModel context; otherwise it throws and the catch ends the method
                // silently.
                await Task.Delay(100);
                (BindingContext as ViewModels.TO.TOLocationViewModel).RefreshCommand.Execute(true);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Navigates to the home page.
        /// </summary>
        /// <param name="sender">The <see cref="T:System.Object" /> that raised the event.</param>
        /// <param name="e">The <see cref="T:System.EventArgs" /> that contains the event data.</param>
        async void TapGestureRecognizer_Tapped(object sender, EventArgs e) => await Application.Current.MainPage.Navigation.PushModalAsync(new HomePage(new HomePageViewModel()));

		/// <summary>
		/// Closes the pop up.
		/// </summary>
		/// <param name="sender">The <see cref="T:System.Object" /> that raised the event.</param>
		/// <param name="e">The <see cref="T:System.EventArgs" /> that contains the event data.</param>
        async void ClosePopUp(object sender, EventArgs e) => await PopupNavigation.Instance.PopAsync(true);

        /// <summary>
        /// Selecteds the store item.
        /// </summary>
        /// <param name="sender">The <see cref="T:System.Object" /> that raised the event.</param>
        /// <param name="e">The <see cref="T:Syncfusion.ListView.XForms.ItemTappedEventArgs" /> instance containing the event data.</param>
        public async void SelectedStoreItem(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            try
            {
                var selectedLocation = (e.ItemData as Models.TO.LocationsTOModel);
                // The sender type (string), sender value "LordaliaTO", message "ToutToLocation"
                // and argument type LocationsTOModel must all match the subscriber's Subscribe
                // call, or the transfer screen never receives the location. If the tapped item is
                // not a LocationsTOModel, null is sent.
                MessagingCenter.Send<string, Models.TO.LocationsTOModel>("LordaliaTO", "ToutToLocation", selectedLocation);
                // The popup closes only after the message is sent. Passing true plays the
                // ScaleAnimation out (300 ms, to scale 0.8).
                await PopupNavigation.Instance.PopAsync(true);
            }
            catch (Exception)
            {
            }
        }
    }
}
