/*
 * A shelf-label page that uses its ShelfLabelViewModel as the binding context, and every handler
 * casts it back to that type. When the page appears it copies stored shelf-label rows into the
 * view model if it has none yet. Codes reach the view model's ScanedText from two sources: text
 * typed into the Scantxt entry, or a camera scan on a modal ZXing page. Both paths return focus to
 * Scantxt. The hardware back button is swallowed, and leaving the page goes through the tap
 * handler instead.
 */
using TalriTra.DB;
using TalriTra.Models.Indent;
using TalriTra.Models.ShelfLabel;
using TalriTra.Renderers;
using TalriTra.SqliteModel;
using TalriTra.ViewModels.Home;
using TalriTra.ViewModels.ShelfLabel;
using TalriTra.Views.Home;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;
using System.Text.RegularExpressions;
using System.Collections.ObjectModel;

namespace TalriTra.Views.ShelfLabel
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Preserve(AllMembers = true)]
    public partial class ShelfLabelPage : ContentPage
    {
        ZXingScannerPage scanPage;
        public List<IndentModel> IndentModelsList;
        public INotifyPropertyChanged Model { get; set; }
        public ShelfLabelPage(ShelfLabelViewModel model)
        {
            Model = model;
            InitializeComponent();
            BindingContext = Model;
        }
        /// <summary>
        /// async void override, so any exception in the body is caught by the local catch and
        /// ignored.
        /// </summary>
        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                await Task.Delay(100);
                Scantxt.Focus();
                // Loads only when the collection is empty, so returning to the page keeps rows
                // already in the view model.
                if(((ShelfLabelViewModel)this.BindingContext).ShelfLabelData.Count() <= 0)
                {
                    await LoadItems(true);
                }
                
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// The showActivityIndicator argument is not read.
        /// </summary>
        async Task LoadItems(bool showActivityIndicator)
        {
            var Shelf = BindingContext as ShelfLabelViewModel;
            var AllDetails = LordaliaLocalDB.Instance.GetShelfLableLocalData();
            // ItemCount is taken from the stored rows, so it equals the number of models added
            // below.
            Shelf.ItemCount = AllDetails.Count();

            // Builds the whole collection first and assigns it once, so the binding sees one
            // replacement instead of one change per row.
            var results = new ObservableCollection<ShelfLabelModel>();
            foreach (var item in AllDetails)
            {
                var shelfModel = new ShelfLabelModel()
                {
                    SkuCode = item.SkuCode,
                    SkuLongName = item.SkuLongName,
                    EanCode = item.EanCode,
                    Scannedstatus = item.Scannedstatus,
                    Printstatus = item.Printstatus,
                    Stickstatus = item.Stickstatus
                };
                results.Add(shelfModel);

            }

            Shelf.ShelfLabelData = results;
            // Called only after the rows have been copied into the view model.
            LordaliaLocalDB.Instance.ShelfLabelDelete();
        }
        protected override bool OnBackButtonPressed()
        {
            try
            {
                // Returning true marks the back press as handled, so Xamarin.Forms does not pop
                // this page.
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            await Application.Current.MainPage.Navigation.PushModalAsync(new HomePage(new HomePageViewModel()));
        }

        private async void Scantxt_Completed(object sender, EventArgs e)
        {
            var vm = BindingContext as ShelfLabelViewModel;
            try
            {
                // Marshals to the UI thread, then waits 80 ms before reading the entry. The entry
                // is cleared and refocused so the next scan starts in an empty field.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    string text = string.Empty;
                    await Task.Delay(80);
                    text = Scantxt.Text;
                    vm.ScanedText = text;
                    Scantxt.Text = "";
                    Scantxt.Focus();
                });

            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Refocusing on every unfocus keeps Scantxt ready to receive scanner input.
        /// </summary>
        private void Scantxt_Unfocused(object sender, FocusEventArgs e)
        {
            Scantxt.Focus();
        }
        public bool IsNumber(string input)
        {
            // Digits with an optional dot and up to three decimals: "12.345" and "12." match,
            // "12.3456" and ".5" do not.
            return Regex.IsMatch(input, @"^\d+(?:\.\d{0,3})?$");
        }


        private async void Button_Clicked(object sender, EventArgs e)
        {
            try
            {
                scanPage = new ZXingScannerPage();

                scanPage.OnScanResult += (result) =>
                {
                    // Stops decoding so no further results arrive while the page closes.
                    scanPage.IsScanning = false;
                    var format = result.BarcodeFormat.ToString();

                    // OnScanResult can be called from a worker thread, and all UI-updates need to occur on the main thread, 

                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // The scanner page is popped before the result is written, so focus lands
                        // on this page's entry.
                        await Application.Current.MainPage.Navigation.PopModalAsync();
                        string text = string.Empty;
                        await Task.Delay(80);
                        text = result.Text;

                        var vm = BindingContext as ShelfLabelViewModel;
                        vm.ScanedText = text;
                        OnPropertyChanged(vm.ScanedText);
                        Scantxt.Focus();
                    });

                };
                await Application.Current.MainPage.Navigation.PushModalAsync(scanPage);
            }
            catch (Exception)
            {
            }

        }

        private void Button_Clicked_1(object sender, EventArgs e)
        {
            var cal = BindingContext as ShelfLabelViewModel;
            // Sets the view model's KB flag, then returns focus to the entry.
            cal.KB = true;
            Scantxt.Focus();
        }
    }
}
