/*
 * Code-behind for a page that lists TOutModel lines bound to a TOViewModel, fills them once from
 * the local database, and takes codes typed or scanned into the Scantxt entry. Scans arrive either
 * as text completed in the entry or from a ZXing camera page pushed modally. Both paths hand the
 * text to the view model's ScanedText and put focus back on Scantxt. A line's quantity is changed
 * by buttons or typed into an entry, and is kept within the line's Qoh and, for batch lines, its
 * BatchQty. MessagingCenter links the page with other code, and the subscriptions are dropped in
 * OnDisappearing unless the page is still on the modal stack.
 */
using TalriTra.DB;
using TalriTra.Helpers;
using TalriTra.Models;
using TalriTra.Models.TO;
using TalriTra.SqliteModel;
using TalriTra.ViewModels.TO;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing;
using ZXing.Mobile;
using ZXing.Net.Mobile.Forms;

namespace TalriTra.Views.TO
{
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TOPage : ContentPage
    {
        /// <summary>
        /// Set on each camera button click; the result handler reads it to stop scanning on that
        /// same page.
        /// </summary>
        ZXingScannerPage scanPage;
        public INotifyPropertyChanged Model { get; set; }

        public TOPage(TOViewModel model)
        {
            // Model is set before InitializeComponent and becomes the BindingContext right after,
            // so bindings resolve against the given TOViewModel.
            Model = model;
            InitializeComponent();
            BindingContext = Model;
            // A "LordaliaTout" message from a "LordaliaPo" sender refocuses the scan entry on the
            // main thread; the subscription is removed in OnDisappearing.
            MessagingCenter.Subscribe<string, bool>("LordaliaPo", "LordaliaTout",
               (sender, arg) =>
               {
                   Device.BeginInvokeOnMainThread(() =>
                   {
                       Scantxt.Focus();
                   });
               }
               );

        }

        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                
                // The short delay gives the page time to finish appearing before focus is
                // requested, so the scan entry actually receives it.
                await Task.Delay(100);
                Scantxt.Focus();
                var getCount = (BindingContext as TOViewModel).TOData.Count();
                // Loading runs only while the list is empty. Returning from the camera page or a
                // popup with 3 lines already present keeps them instead of reloading.
                if (getCount <= 0)
                {
                    await LoadItems(true);

                }

            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Returning true marks the back press as handled, so the hardware back button does not
        /// leave this page.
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

            var r = BindingContext as TOViewModel;

            // ItemCount is taken from the stored row count. Later deletes on this page keep it
            // equal to the list length.
            List<TOSqlModel> sqlLiteList = LordaliaLocalDB.Instance.GetTOLocalData();
            r.ItemCount = sqlLiteList.Count();

            ObservableCollection<TOutModel> data = new ObservableCollection<TOutModel>();
            foreach (TOSqlModel item in sqlLiteList)
            {
                // Each stored row is copied field by field into a bindable TOutModel, so the list
                // no longer refers to the database rows.
                var val = new TOutModel
                {
                    SkuCode = item.SkuCode,
                    SkuLongName = item.SkuLongName,
                    EanCode = item.EanCode,
                    Qty = item.Qty,
                    HSNCode = item.HSNCode,
                    BatchFlag = item.BatchFlag,
                    BatchType = item.BatchType,
                    BatchNo = item.BatchNo,
                    NoOfDays = item.NoOfDays,
                    ExpiryDate = item.ExpiryDate,
                    BatchId = item.BatchId,
                    MultipriceId = item.MultipriceId,
                    Qoh = item.Qoh,
                    AllowDecimal = item.AllowDecimal,
                    BatchQty = item.BatchQty

                };
                data.Add(val);

            }
            r.TOData = data;
            // The stored rows are cleared once copied. From here on the lines exist only in the
            // view model, which is why OnAppearing does not reload a list that is already filled.
            LordaliaLocalDB.Instance.DeleteTOLocalData();
        }
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            await Application.Current.MainPage.Navigation.PushModalAsync(new Views.Home.HomePage(new ViewModels.Home.HomePageViewModel()));
        }

        private async void Scantxt_Completed(object sender, EventArgs e)
        {
            TOViewModel vm = BindingContext as TOViewModel;

            try
            {
                // The 80 ms wait lets the entry finish receiving the scanned text before it is
                // read. Clearing the entry afterwards means the next scan starts from an empty
                // field.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    string getScannedValue = string.Empty;
                    await Task.Delay(80);
                    getScannedValue = Scantxt.Text;
                    vm.ScanedText = getScannedValue;
                    Scantxt.Text = "";
                    Scantxt.Focus();
                });
            }
            catch (Exception ex)
            {
            }
        }
        protected override void OnDisappearing()
        {
            // The camera page covers this page without closing it: the subscriptions stay until
            // the page itself is closed.
            if (Application.Current.MainPage.Navigation.ModalStack.Contains(this))
                return;
            MessagingCenter.Unsubscribe<string, TOutModelBatch>("LordaliaTO", "SendBatchToutData");
            MessagingCenter.Unsubscribe<string, bool>("LordaliaPo", "LordaliaTout");

        }

        private void stepper_ValueChanged(object sender, ValueChangedEventArgs e)
        {

        }

        private async void btnIncrease_Click(object sender, EventArgs e)
        {
            var list = (sender as Button).BindingContext as TOutModel;

            // Qty is capped at Qoh. For example, with Qoh 5, a Qty of 4 becomes 5, while a Qty of
            // 5 shows the alert and stays 5.
            if (list.Qty >= list.Qoh)
            {
                await Application.Current.MainPage.DisplayAlert("Info", "Qty Should Not be More Than" + list.Qoh, "Return");
            }
            else
            {

                list.Qty += 1;

            }
        }

        private async void btnDecrease_Click(object sender, EventArgs e)
        {

            var vm = BindingContext as TOViewModel;
            var list = (sender as Button).BindingContext as TOutModel;

            // A Qty of 0 only shows the alert. A Qty of 1 becomes 0, and that value is also copied
            // to the view model's Quantity.
            if (list.Qty <= 0)
            {
                await Application.Current.MainPage.DisplayAlert("Info", "Quantity Should Not Be Less Than Zero", "Return");
                return;
            }
            else
            {
                list.Qty = list.Qty - 1;
                vm.Quantity = list.Qty;
            }
        }

        private void Scantxt_Unfocused(object sender, FocusEventArgs e)
        {
            // Focus is taken back at once, so keystrokes from a hardware scanner keep landing in
            // the scan entry.
            Scantxt.Focus();
        }

        private async void DeleteBtn_Clicked(object sender, EventArgs e)
        {
            try
            {

                var vm = BindingContext as TOViewModel;
                // The delete control is an Image, and its BindingContext is the TOutModel line it
                // sits on.
                var Delete_btn = (Image)sender;
                var tempList = (TOutModel)Delete_btn.BindingContext;
                if (await DisplayAlert("Confirmation", "Are you sure you want to Remove?", "OK", "Cancel"))

                {
                    // The tapped line is removed; other lines of the same SkuCode (other batches)
                    // stay.
                    vm.TOData.Remove(tempList);
                    // ItemCount is lowered together with the removal so it matches the number of
                    // lines.
                    vm.ItemCount = vm.ItemCount - 1;

                }
            }
            catch
            {
            }
        }
        public bool IsNumber(string input)
        {
            // The pattern accepts digits with an optional dot and up to three decimals. For
            // example, "12", "12." and "1.234" pass, while "1.2345", "-1" and "" fail.
            if (Regex.IsMatch(input, @"^\d+(?:\.\d{0,3})?$")) //this line matches and returns true or false
                return true;
            else
                return false;
        }

        private async void QTYtxt_TextChanged(object sender, TextChangedEventArgs e)
        {
          
                try
                {

                    var vm = this.BindingContext;
                    var ent = (Entry)sender;
                    var tempList = (TOutModel)ent.BindingContext;
                    string strQty = ent.Text;
                    // Decimal lines are checked with IsNumber, and text that fails is reverted to
                    // the previous value. Setting Text raises TextChanged again, so the restored
                    // value is checked once more.
                    if (tempList.AllowDecimal)
                {
                    if (IsNumber(strQty))
                    {
                        if (!string.IsNullOrWhiteSpace(strQty) && strQty.Contains("-"))
                        {
                            ent.Text = "0";
                            await Application.Current.MainPage.DisplayAlert("Info", "Quantity Should Not Be Less Than Zero", "Return");
                            // Each failed check sends false under its own message name to any
                            // subscriber, then removes the "LordaliaPo" string/bool subscription
                            // for that name.
                            MessagingCenter.Send("LordaliaPo", "LordaliaIndent", false);
                            MessagingCenter.Unsubscribe<string, bool>("LordaliaPo", "LordaliaIndent");
                        }
                        // For example, with Qoh 10, typing "12" restores the previous text and
                        // shows the limit alert.
                        if (Convert.ToDecimal(strQty) > tempList.Qoh)
                        {
                            ent.Text = e.OldTextValue;
                            await Application.Current.MainPage.DisplayAlert("Info", "Qty Should Not be More Than " + tempList.Qoh, "Return");
                            MessagingCenter.Send("LordaliaPo", "LordaliaAllowTOQOH", false);
                            MessagingCenter.Unsubscribe<string, bool>("LordaliaPo", "LordaliaAllowTOQOH");
                        }
                        // Batch lines are also held to BatchQty. With BatchQty 4, typing "6"
                        // reverts the text even when Qoh would allow it.
                        if (tempList.BatchFlag && Convert.ToDecimal(strQty) > tempList.BatchQty)
                        {
                            ent.Text = e.OldTextValue;
                            await Application.Current.MainPage.DisplayAlert("Info", "Quantity Should Not Be Greater than Batch Qty " + tempList.BatchQty, "Return");
                            MessagingCenter.Send("LordaliaPo", "LordaliaBatchTOPage", false);
                            MessagingCenter.Unsubscribe<string, bool>("LordaliaPo", "LordaliaBatchTOPage");
                            return;
                        }
                    }
                    else
                    {
                        ent.Text = e.OldTextValue;
                        return;
                    }
                }
                else
                {
                    // Whole-number lines lose any dot. "3.5" becomes "35", and the resulting
                    // TextChanged checks "35" against the limits.
                    if (!string.IsNullOrWhiteSpace(strQty))
                    {
                        if (strQty.Contains("-"))
                        {
                            ent.Text = "0";
                            await Application.Current.MainPage.DisplayAlert("Info", "Quantity Should Not Be Less Than Zero", "Return");
                            MessagingCenter.Send("LordaliaPo", "LordaliaIndent", false);
                            MessagingCenter.Unsubscribe<string, bool>("LordaliaPo", "LordaliaIndent");
                        }
                        if (strQty.Contains("."))
                        {
                            ent.Text = strQty.Replace(".", string.Empty);
                        }
                    }
                    // An empty entry makes the conversion throw, and the catch below ends the
                    // handler with the text left empty.
                    if (Convert.ToDecimal(strQty) > tempList.Qoh)
                    {
                        ent.Text = e.OldTextValue;
                        await Application.Current.MainPage.DisplayAlert("Info", "Qty Should Not be More Than " + tempList.Qoh, "Return");
                        MessagingCenter.Send("LordaliaPo", "LordaliaTransferOUtQOH", false);
                        MessagingCenter.Unsubscribe<string, bool>("LordaliaPo", "LordaliaTransferOUtQOH");
                    }
                    if (tempList.BatchFlag && Convert.ToDecimal(strQty) > tempList.BatchQty)
                    {
                        ent.Text = e.OldTextValue;
                        await Application.Current.MainPage.DisplayAlert("Info", "Quantity Should Not Be Greater than Batch Qty " + tempList.BatchQty, "Return");
                        MessagingCenter.Send("LordaliaPo", "LordaliaTransferOUtBatch", false);
                        MessagingCenter.Unsubscribe<string, bool>("LordaliaPo", "LordaliaTransferOUtBatch");
                        return;
                    }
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
                // A new scanner page is built for each click, so each result handler belongs to
                // one scanning session.
                scanPage = new ZXingScannerPage();

                scanPage.OnScanResult += (result) =>
                {

                    // Stop scanning
                    scanPage.IsScanning = false;
                    var format = result.BarcodeFormat.ToString();
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // The camera page is popped before the text is handed over, so focus
                        // returns to this page's entry.
                        await Application.Current.MainPage.Navigation.PopModalAsync();

                        string getScannedValue = string.Empty;
                        await Task.Delay(80);
                        getScannedValue = result.Text;
                        var vm = BindingContext as TOViewModel;
                        vm.ScanedText = getScannedValue;
                        this.OnPropertyChanged(vm.ScanedText);
                        Scantxt.Focus();
                    });

                };

                await Application.Current.MainPage.Navigation.PushModalAsync(scanPage);
            }
            catch (Exception ex)
            {

            }
        }

        private void Button_Clicked_1(object sender, EventArgs e)
        {
            try
            {
                (base.BindingContext as TOViewModel).KB = true;
                Scantxt.Focus();

            }
            catch (Exception ex)
            {

            }
        }
        public async void LocationButton_Clicked(object sender, System.EventArgs e)
        {
            // The store list opens as a popup over this page and gets its own new
            // TOLocationViewModel.
            await PopupNavigation.Instance.PushAsync(new TOStoreList(new TOLocationViewModel()));
        }
    }
}
