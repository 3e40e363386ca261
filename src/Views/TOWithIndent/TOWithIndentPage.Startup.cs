/*
 * Runs a scan-and-lookup screen on one shared TOWithIndentPageVM, which is also the binding
 * context. The constructor starts loading indent data and then focuses the scan entry. Scanned or
 * typed text reaches GetStockValue when the entry completes or through the scan popup's callback.
 * Other buttons toggle the soft keyboard, open the location page or the scan popup, or clear the
 * view model.
 */
using TalriTra.Interfaces;
using TalriTra.Views.Extras;
using TalriTra.ViewModels.Indent;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using TalriTra.Models;
using TalriTra.ViewModels;
using TalriTra.Services;
using TalriTra.Settings;

namespace TalriTra.Views.TOWithIndent
{
    [Preserve(AllMembers = true)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TOWithIndentPage : ContentPage
    {
        TOWithIndentPageVM listDoViewModel;

        public TOWithIndentPage()
        {
            InitializeComponent();
            listDoViewModel = new TOWithIndentPageVM();
            this.BindingContext = listDoViewModel;
            // Startup is not awaited, so the constructor returns before the data load finishes.
            Startup();
        }

    
        public async Task Startup()
        {
            await IndentLoadData();
        }
        public async Task IndentLoadData()
        {
            await listDoViewModel.GetIndentLoadPage();

             // The focus is set only after the view model's load has completed.
             Scantxt.Focus();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the hardware back press as handled, so the back button does not
            // leave this page.
            return true;
        }
        private void Scantxt_Completed(object sender, EventArgs e)
        {
            listDoViewModel.GetStockValue(Scantxt.Text);
        }
        private void LocationButton_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new LocationPage("LocationName"));
        }
        private void Button_Clicked_1(object sender, EventArgs e)
        {
            // Flips the soft keyboard setting; both branches also clear the list selection.
            if (Scantxt.IsSoftKeyboardEnabled == false)
            {
                Scantxt.IsSoftKeyboardEnabled = true;
                list.SelectedItem = null;
                
            }
            else
            {
                Scantxt.IsSoftKeyboardEnabled = false;
                list.SelectedItem = null;
            }
        }
        private void Button_Clicked(object sender, EventArgs e)
        {
            scanpopup();
            list.SelectedItem = null;
        }
        public async void scanpopup()
        {
            ItemsScanPopup popup = new ItemsScanPopup();
            // Each press creates a new popup and subscribes this page's handler to that instance.
            popup.OnSelectScanEvent += Popup_OnSelectScanEvent;
            await Navigation.PushAsync(popup);
        }

        private void Popup_OnSelectScanEvent(bool Istatus, string message, bool Isstatusreset)
        {
            // For example, with Istatus true and Isstatusreset false, the message is only copied
            // into the entry; with both true, stock is also looked up and the selection is
            // cleared.
            if (Istatus == true)
            {
                if (Isstatusreset == true)
                {
                    listDoViewModel.GetStockValue(message);
                    list.SelectedItem = null;
                }
                Scantxt.Text = message;
            }

        }
        private void ResetEvent_Clicked(object sender, EventArgs e)
        {
            listDoViewModel.ClearMethod();
        }
    }
}
