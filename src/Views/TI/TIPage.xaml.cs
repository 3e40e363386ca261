/*
 * Runs a transfer-in screen where a shared list of received lines, held by the TIViewModel bound
 * as page context, is filled from receipts saved on the device, then added to by typed or camera
 * scans and edited row by row. On first appearance LoadItems copies the saved rows into TIData and
 * empties the local store. Scanned text from the entry or the camera page is handed to the view
 * model through ScanedText. Quantity buttons and the quantity entry keep each line's Qty between
 * zero and its transfer-out Quantity, warning with an alert when a change would leave that range.
 */
using TalriTra.ViewModels.TI;
using System.ComponentModel;
using System;
using TalriTra.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using System.Collections.Generic;
using Xamarin.Forms.Xaml;
using System.Text.RegularExpressions;
using TalriTra.Models;
using System.Linq;
using System.Collections.ObjectModel;
using TalriTra.Models.TI;
using Plugin.SimpleAudioPlayer;
using Rg.Plugins.Popup.Services;
using ZXing;
using ZXing.Mobile;
using ZXing.Net.Mobile.Forms;
using TalriTra.Views.Home;
using TalriTra.ViewModels.Home;
using Syncfusion.DataSource.Extensions;
using TalriTra.DB;
using System.Threading.Tasks;
using TalriTra.SqliteModel;
using TalriTra.Views.TO;

namespace TalriTra.Views.TI
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	[Preserve(AllMembers = true)]
    public partial class TIPage : ContentPage
    {
        /// <summary>
        /// Holds the same view model that becomes BindingContext; the handlers below read it back
        /// by casting BindingContext to TIViewModel.
        /// </summary>
        public INotifyPropertyChanged Model { get; set; }

        public TIPage(TIViewModel model)
        {
            Model = model;
            InitializeComponent();

            BindingContext = Model;

            // Any "LordaliaTransferInScan" message from sender "LordaliaPo" returns focus to the
            // scan entry, on the main thread because the message may arrive from elsewhere.
            MessagingCenter.Subscribe<string, bool>("LordaliaPo", "LordaliaTransferInScan", (sender, arg) =>
             {
                 Device.BeginInvokeOnMainThread(() =>
                 {
                     Scantxt.Focus();
                 });
             });
        }
         /// <summary>
         /// Kept as a field so the scan-result handler can stop scanning on the same page it was
         /// attached to.
         /// </summary>
         ZXingScannerPage scanPage;

        #region Base overrides
        protected async override void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                // The short wait lets the page finish showing before the entry takes focus.
                await Task.Delay(100);
                Scantxt.Focus();

                // Loading only when the list is empty keeps lines already in memory when the page
                // reappears, for example after the home or camera modal closes; any exception here
                // ends the method with no message.
                if ((this.BindingContext as TIViewModel).TIData.Count() <= 0)
                    await LoadItems(true);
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
            // Both subscriptions are removed together, so the constructor's refocus handler no
            // longer fires once the page has gone.
            MessagingCenter.Unsubscribe<string, TransferInModel>("LordaliaTI", "SendBatchTInData");
            MessagingCenter.Unsubscribe<string, bool>("LordaliaPo", "LordaliaTransferInScan");

        }
        protected override bool OnBackButtonPressed()
        {
            try
            {
                // Returning true marks the hardware back press as handled, so it does not leave
                // this page.
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        #endregion
        private async Task LoadItems(bool showActivityIndicator)
        {
            var vm = this.BindingContext as TIViewModel;
            List<TISqlModel> orders;

            // Receipts saved on the device are read back into the list and counted, then deleted
            // from the local store, so from then on the only copy is TIData in memory.
            orders = LordaliaLocalDB.Instance.GetTILocalData();
            // ItemCount starts as the number of saved rows, one per line, and later deletions
            // lower it by one each.
            vm.ItemCount = orders.Count();
            ObservableCollection<TransferInModel> temData = new ObservableCollection<TransferInModel>();
            foreach (var item in orders)
            {
                // Every stored field, batch data included, is copied across so a line behaves the
                // same as one built from a fresh scan.
                var tempList = new TransferInModel()
                {
                    SkuCode = item.SkuCode,
                    Remarks = item.Remarks,
                    SkuLongName = item.SkuLongName,
                    Qoh = item.Qoh,
                    EanCode = item.EanCode,
                    Qty = item.Qty,
                    HSNCode = item.HSNCode,
                    TOutNo = item.TOutNo,
                    LocCode = item.LocCode,
                    Quantity = item.Quantity,

                    BatchFlag=item.BatchFlag,
                    BatchType=item.BatchType,
                    BatchQty=item.BatchQty,
                    BatchNo=item.BatchNo,
                    NoOfDays=item.NoOfDays,
                    ExpiryDate=item.ExpiryDate,
                    BatchId=item.BatchId,
                    MultiPriceId=item.MultiPriceId,
                    AllowDecimal=item.AllowDecimal
                };

                temData.Add(tempList);
            }
            vm.TIData = temData;
            // The source store and the transfer come back with the lines, so they post as counted.
            if (orders.Count > 0)
            {
                vm.ToLocation = vm.LocationName = orders[0].LocCode;
                vm.TransferInNo = new ObservableCollection<TransferInNo> { new TransferInNo { TOutNo = orders[0].TOutNo } };
                // Selects the single transfer number just placed in TransferInNo.
                TxtPicker.SelectedIndex = 0;
            }

            LordaliaLocalDB.Instance.DeleteTILocalData();

        }
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Opens the home page modally with a new view model rather than going back through
            // navigation.
            await Application.Current.MainPage.Navigation.PushModalAsync(new HomePage(new HomePageViewModel()));

        }

        private async void Scantxt_Completed(object sender, EventArgs e)
        {
            var vm = this.BindingContext as TIViewModel;

            try
            {
                // The 80 ms wait on the main thread lets the entry settle before its text is read;
                // the text then goes to ScanedText, and the entry is cleared and refocused for the
                // next scan.
                Device.BeginInvokeOnMainThread(async () =>
               {
                   string sam = string.Empty;
                   await Task.Delay(80);

                   sam = Scantxt.Text;
                   vm.ScanedText = sam;
                   Scantxt.Text = "";
                   Scantxt.Focus();
               });
            }
            catch (Exception Ex)
            {
                
            }
        }
        private void stepper_ValueChanged(object sender, ValueChangedEventArgs e)
        {

        }
        private async void btnIncrease_Click(object sender, EventArgs e)
        {

            // Each row's button is bound to its own TransferInModel, so the line comes from the
            // sender.
            var tempList = (TransferInModel)((Button)sender).BindingContext;
            // The upper limit is the transfer-out Quantity: with Quantity 10, Qty 9 becomes 10,
            // and a further press at 10 only shows the alert.
            if (tempList.Qty >= tempList.Quantity)
            {
                await Application.Current.MainPage.DisplayAlert("Info", "Quantity Should Not Be Greater than TransferOut Quantity", "Return");
            }
            else
            {
                tempList.Qty = tempList.Qty + 1;
            }
        }
        private async void btnDecrease_Click(object sender, EventArgs e)
        {
            var vm = this.BindingContext as TIViewModel;
            var tempList = (TransferInModel)((Button)sender).BindingContext;

            // Zero is the floor: at Qty 0 the alert is shown and Qty stays 0; otherwise Qty drops
            // by one and is copied into the view model's Qty.
            if (tempList.Qty <= 0)
            {
                await Application.Current.MainPage.DisplayAlert("Info", "Quantity Should Not Be Less Than Zero", "Return");

            }
            else
            {
                tempList.Qty = tempList.Qty - 1;

                vm.Qty = tempList.Qty;
            }
        }

        private void Scantxt_Unfocused(object sender, FocusEventArgs e)
        {
            // Focus is taken back at once, so input keeps landing in the scan entry.
            Scantxt.Focus();
        }

        private async void DeleteBtn_Clicked(object sender, EventArgs e)
        {
            var vm = BindingContext as TIViewModel;
            // The delete control is an Image, and its binding context is the row to remove.
            var Image = (Image)sender;
            var tempList = (TransferInModel)Image.BindingContext;

            if (await DisplayAlert("Confirmation", "Are you sure you want to Remove?", "OK", "Cancel") == true)
            {
                // The tapped line is removed; other batches of the same SkuCode stay. ItemCount is
                // reduced by one to match.
                vm.TIData.Remove(tempList);
                vm.ItemCount = vm.ItemCount - 1;
            }
        }
        public bool IsNumber(string input)
        {
            // Accepts digits with an optional point and at most three decimals: "12", "5." and
            // "12.125" match, while "12.1256", "-1" and "" do not.
            return Regex.IsMatch(input, @"^\d+(?:\.\d{0,3})?$");
        }

        private async void QTYtxt_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                var vm = BindingContext;
                var ent = (Xamarin.Forms.Entry)sender;
                var tempList = (TransferInModel)ent.BindingContext;

                var strQty = ent.Text;

                // Lines with AllowDecimal accept up to three decimals; any text the pattern
                // rejects is put back to the previous value.
                if (tempList.AllowDecimal)
                {
                    if (IsNumber(strQty))
                    {
                        if (!string.IsNullOrWhiteSpace(strQty))
                        {
                            if (strQty.Contains('-'))
                            {
                                ent.Text = "0";
                                await Application.Current.MainPage.DisplayAlert("Info", "Quantity Should Not Be Less Than Zero", "Return");
                                // After each warning, false is sent on "LordaliaIndent" and this
                                // page stops listening on that message.
                                MessagingCenter.Send<string, bool>("LordaliaPo", "LordaliaIndent", false);
                                MessagingCenter.Unsubscribe<string, bool>("LordaliaPo", "LordaliaIndent");
                            }
                            // A value above the transfer-out amount is undone: with Quantity 10,
                            // typing "10.5" restores the old text and names 10 in the alert.
                            if (Convert.ToDecimal(strQty) > tempList.Quantity)
                            {
                                ent.Text = e.OldTextValue;
                                await Application.Current.MainPage.DisplayAlert("Info", "Quantity Should Not Be Greater Than TransferOut Quantity " + tempList.Quantity.ToString(), "Return");
                                MessagingCenter.Send<string, bool>("LordaliaPo", "LordaliaIndent", false);
                                MessagingCenter.Unsubscribe<string, bool>("LordaliaPo", "LordaliaIndent");
                                return;
                            }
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
                    // Whole-number lines lose any point: "12.5" is rewritten as "125", and that
                    // rewrite raises this handler again with the new text.
                    if (!string.IsNullOrWhiteSpace(strQty))
                    {
                        if (strQty.Contains('-'))
                        {
                            ent.Text = "0";
                            await Application.Current.MainPage.DisplayAlert("Info", "Quantity Should Not Be Less Than Zero", "Return");
                            MessagingCenter.Send<string, bool>("LordaliaPo", "LordaliaIndent", false);
                            MessagingCenter.Unsubscribe<string, bool>("LordaliaPo", "LordaliaIndent");
                        }
                        if (strQty.Contains('.'))
                        {
                            ent.Text = strQty.Replace(".", string.Empty);
                        }
                    }

                    // The check still uses the text from this call, so with Quantity 10, "12" is
                    // put back to the old value and the alert is shown.
                    if (Convert.ToDecimal(strQty) > tempList.Quantity)
                    {
                        ent.Text = e.OldTextValue;
                        await Application.Current.MainPage.DisplayAlert("Info", "Quantity Should Not Be Greater Than TransferOut Quantity " + tempList.Quantity.ToString(), "Return");
                        MessagingCenter.Send<string, bool>("LordaliaPo", "LordaliaIndent", false);
                        MessagingCenter.Unsubscribe<string, bool>("LordaliaPo", "LordaliaIndent");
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
                // A new camera page is built for each press, each with its own result handler.
                scanPage = new ZXingScannerPage();
                scanPage.OnScanResult += (result) =>
                {
                    // Scanning stops on the first result so only one code is handled.
                    scanPage.IsScanning = false;
                    var value = result.BarcodeFormat.ToString();

                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // The camera page is closed first, then the scanned text goes to
                        // ScanedText and focus returns to the scan entry.
                        await Application.Current.MainPage.Navigation.PopModalAsync();

                        string sam = string.Empty;
                        await Task.Delay(80);

                        sam = result.Text;

                        var vm = this.BindingContext as TIViewModel;
                        vm.ScanedText = sam;
                        OnPropertyChanged(vm.ScanedText);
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
                (this.BindingContext as TIViewModel).KB = true;
                Scantxt.Focus();
            }
            catch (Exception ex)
            {
                
            }
           
        }

        public async void LocationButton_Clicked(object sender, EventArgs e)
        {
            // Opens the store list as a popup over this page, with a new location view model.
            await PopupNavigation.Instance.PushAsync(new TIStoreList(new TILocationViewModel()));

        }
    }
}
