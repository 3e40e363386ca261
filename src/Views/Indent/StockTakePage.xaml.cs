/*
 * Code-behind for a stock count page bound to a StockTakeViewModel, which holds the rows in
 * StockTakeData and takes scanned text through ScanedText. On first showing, saved count lines are
 * read from the local database into the view model and then deleted from local storage. Scans
 * arrive either from a hardware scanner typing into Scantxt or from a ZXing camera page. Both
 * routes pass the text to the view model and put focus back on the scan box. Row buttons and the
 * quantity entry keep StockQty between 0 and 9999 and show an alert at either limit.
 */
using TalriTra.DB;
using TalriTra.Helpers;
using TalriTra.Models;
using TalriTra.Models.Indent;
using TalriTra.Models.StockTake;
using TalriTra.SqliteModel;
using TalriTra.ViewModels.Indent;
using TalriTra.Views.Home;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Mobile;
using ZXing.Net.Mobile.Forms;

namespace TalriTra.Views.Indent
{
    [XamlCompilation(XamlCompilationOptions.Compile  )]
    public partial class StockTakePage : ContentPage
    {
        #region Variables
        /// <summary>
        /// Kept as a field so the result handler can stop scanning on the same scanner page it was
        /// attached to; each camera button press replaces it with a new page.
        /// </summary>
        ZXingScannerPage scanPage;
        public List<StockTakeModel> IndentModelsList;
        /// <summary>
        /// The view model passed to the constructor, also set as the page's BindingContext, which
        /// every handler below casts back to StockTakeViewModel.
        /// </summary>
        public INotifyPropertyChanged Model { get; set; }
        #endregion

        #region Constructor
        public StockTakePage(StockTakeViewModel model)
        {
            Model = model;
            InitializeComponent();
            BindingContext = Model;
            // The scan box regains focus whenever a "LordaliaStockTake" message arrives from
            // "LordaliaPo", so the next scan goes straight into it after a quantity alert.
            MessagingCenter.Subscribe<string, bool>("LordaliaPo", "LordaliaStockTake", (sender, arg) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    Scantxt.Focus();
                });
            });
        }
        #endregion

        #region Methods

        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                // Focus is requested only after a short pause, not at once, once the page has
                // appeared.
                await Task.Delay(100);
                Scantxt.Focus();
            
                // Rows are loaded only while the collection is empty, so showing the page again
                // does not overwrite rows counted since.
                if (((StockTakeViewModel)this.BindingContext).StockTakeData.Count() <= 0)
                { 
                    await LoadItems(true);
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Returning true marks the hardware back press as handled, so Xamarin.Forms does not pop
        /// this page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            try
            {
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        private async Task LoadItems(bool showActivityIndicator)
        {
            // Each saved line is copied field by field into a new StockTakeModel; for example,
            // three saved rows become three rows in the view model.
            StockTakeViewModel ViewModel = (BindingContext as StockTakeViewModel);
            // The count sheet's own saved lines, not the indent module's.
            List<StockTakeModel> sqlModel = LordaliaLocalDB.Instance.GetStockCountLocalData();
            ObservableCollection<StockTakeModel> observableCollection = new ObservableCollection<StockTakeModel>();
            foreach (var item in sqlModel)
            {
                StockTakeModel serverModels = new StockTakeModel();
                serverModels.SkuCode = item.SkuCode;
                serverModels.SkuLongName = item.SkuLongName;
                serverModels.EanCode = item.EanCode;
                serverModels.StockQty = item.StockQty;
                serverModels.Qoh = item.Qoh;
                observableCollection.Add(serverModels);
            }
            ViewModel.StockTakeData = observableCollection;
            // The local rows are deleted right after the copy, so from here on the counted lines
            // live only in the view model's collection.
            LordaliaLocalDB.Instance.DeleteStockCountLocalData();
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // A new HomePage is pushed modally over the current main page; this page is not popped
            // and stays beneath it.
            await Application.Current.MainPage.Navigation.PushModalAsync(new HomePage(new ViewModels.Home.HomePageViewModel()));
        }

        private async void Scantxt_Completed(object sender, EventArgs e)
        {
            StockTakeViewModel vm = this.BindingContext as StockTakeViewModel;

            try
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    string _txt = string.Empty;
                    // Added delay for scanner to set the scanned result in the text box. Scanner are very fast and causing to read null in text box
                    await Task.Delay(80);
                    _txt = Scantxt.Text;
                    // Handing the text to the view model through ScanedText is the only step taken
                    // here. Clearing the box afterwards leaves it empty for the next scan.
                    vm.ScanedText = _txt;
                    Scantxt.Text = "";
                    Scantxt.Focus();

                });
            }
            catch (Exception ex)
            {
              
            }
        }
        void stepper_ValueChanged(object sender, ValueChangedEventArgs e)
        {
           
        }

        async void btnIncrease_Click(object sender, EventArgs e)
        {
            var button = (Button)sender;

            // The button sits inside a row template, so its BindingContext is that row's
            // StockTakeModel.
            var itemToChange = (StockTakeModel)button.BindingContext;

            // At 9998 a press gives 9999; at 9999 a press only shows the alert.
            if (itemToChange.StockQty >= 9999)
            {
                await Application.Current.MainPage.DisplayAlert("Info", "Stock Qty Should Not Be Greater Than 9999", "Return");
            }
            else
            {
                itemToChange.StockQty = itemToChange.StockQty+1;
            }

        }

        async void btnDecrease_Click(object sender, EventArgs e)
        {
            var vm = this.BindingContext;
            var button = (Button)sender;

            var itemToChange = (StockTakeModel)button.BindingContext;

            // At 1 a press gives 0; at 0 a press only shows the alert, so the quantity never goes
            // negative through this button.
            if (itemToChange.StockQty <= 0)
            {
                await Application.Current.MainPage.DisplayAlert("Info", "Stock Qoh Should Not Be Less Than Zero", "Return");
            }
            else
            {
                itemToChange.StockQty = itemToChange.StockQty - 1;
            }
        }

        /// <summary>
        /// Any loss of focus is undone at once, so the scan box keeps focus for the next scanner
        /// input.
        /// </summary>
        void Scantxt_Unfocused(object sender, FocusEventArgs e)
        {
            Scantxt.Focus();
        }

        void DeleteBtn_Clicked(object sender, EventArgs e)
        {
            StockTakeViewModel vm = base.BindingContext as StockTakeViewModel;
            var button = (Image)sender;
            var tempList = (StockTakeModel)button.BindingContext;
            // The row is found again by a case-insensitive SkuCode match; when several rows share
            // a code, the first match is removed, which need not be the row tapped.
            tempList = vm.StockTakeData.Where(a => a.SkuCode.ToLower() == tempList.SkuCode.ToLower()).FirstOrDefault();
            vm.StockTakeData.Remove(tempList);
        }
        private async void QTYtxt_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                var vm = this.BindingContext;
                var ent = (Entry)sender;

                var selectdItem = (StockTakeModel)ent.BindingContext;
                var strQty = ent.Text;

                // A minus sign resets the entry to 0. strQty still holds the old text, so the
                // range check below sees the negative value and does not fire.
                if (!string.IsNullOrWhiteSpace(strQty) && strQty.Contains('-'))
                {
                    ent.Text = "0";
                    await Application.Current.MainPage.DisplayAlert("Info", "Stock Qty Should Not Be Less Than Zero", "Return");
                    // The send makes the constructor's subscription refocus the scan box. That
                    // subscription is removed straight after, so later alerts on this page are not
                    // followed by a refocus.
                    MessagingCenter.Send("LordaliaPo", "LordaliaStockTake", false);
                    MessagingCenter.Unsubscribe<string, bool>("LordaliaPo", "LordaliaStockTake");
                }
                // Empty text makes Convert.ToDecimal throw a FormatException, which the empty
                // catch swallows. For example, "12000" resets to 0 and shows the alert.
                if (Convert.ToDecimal(strQty) > 9999)
                {
                    ent.Text = "0";
                    await Application.Current.MainPage.DisplayAlert("Info", "Stock Qty Should Not Be Greater Than 9999", "Return");
                    MessagingCenter.Send("LordaliaPo", "LordaliaStockTake", false);
                    MessagingCenter.Unsubscribe<string, bool>("LordaliaPo", "LordaliaStockTake");
                }

            }
            catch (Exception ex)
            {

            }
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            try
            {
                scanPage = new ZXingScannerPage();
                // When a code is read, scanning stops first. Then the scanner's modal page is
                // popped on the main thread before the text reaches the view model.
                scanPage.OnScanResult += (result) =>
                {
                    // stop scanning once result is found
                    scanPage.IsScanning = false;
                    string v = result.BarcodeFormat.ToString();
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await Application.Current.MainPage.Navigation.PopModalAsync();
                        string _txt = string.Empty;
                        // Added delay for scanner to set the scanned result in the text box. Scanner are very fast and causing to read null in text box
                        await Task.Delay(80);
                        _txt = result.Text;
                        
                        var vm = BindingContext as StockTakeViewModel;
                        vm.ScanedText = _txt;
                        this.OnPropertyChanged(vm.ScanedText);
                        Scantxt.Focus();

                    });

                };
                // The scanner is shown modally, so PopModalAsync in the result handler returns to
                // this page.
                await Application.Current.MainPage.Navigation.PushModalAsync(scanPage);
            }
            catch (Exception ex)
            {
            }
        }
        #endregion

        /// <summary>
        /// Sets KB on the view model and gives focus back to the scan box.
        /// </summary>
        private void Button_Clicked_1(object sender, EventArgs e)
        {
            var vm = base.BindingContext as StockTakeViewModel;
            vm.KB = true;
            Scantxt.Focus();
        }
    }
}
