/*
 * Runs a transfer-out-with-indent screen. On first appearance it copies the saved indent lines
 * from the local database into the view model's IndentListItems, then empties that local store.
 * Items arrive as text typed or wedge-scanned into Scantxt, or read by the camera scanner page;
 * both hand the text to the view model through ScanedText. Row quantities change through the plus
 * and minus buttons and the quantity entry, which check each change against QOH, IndentQty and,
 * for batch rows, BatchQTY, showing an alert on rejection. A message subscription and repeated
 * Focus calls keep the cursor in Scantxt for the next scan.
 */
using TalriTra.DB;
using TalriTra.Helpers;
using TalriTra.Models.TO;
using TalriTra.Renderers;
using TalriTra.SqliteModel;
using TalriTra.ViewModels.Home;
using TalriTra.ViewModels.TOWithIndent;
using TalriTra.Views.Home;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;
using System.ComponentModel;

namespace TalriTra.Views.TOWithIndent
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TOWithIndentPage : ContentPage 
    {
        /// <summary>
        /// Kept in a field so the OnScanResult handler stops scanning on the same instance that
        /// Button_Clicked pushed. Each tap of the camera button replaces it with a new page.
        /// </summary>
        ZXingScannerPage scanPage;

        /// <summary>
        /// Holds the view model passed to the constructor. The handlers reach the same object
        /// through BindingContext, cast to TOWithIndentViewModel.
        /// </summary>
        public INotifyPropertyChanged Model { get; set; }
        public TOWithIndentPage(TOWithIndentViewModel model)
        {
            Model = model;
            InitializeComponent();
            // The row template is built in code by LoadItemTemplate and is set before
            // BindingContext, so the list already has it when the items are bound.
            list.ItemTemplate = new DataTemplate(LoadItemTemplate);
            BindingContext = this.Model;
            
            // Refocuses Scantxt whenever a string sender posts this message; the bool argument is
            // ignored. Focus is posted to the main thread so it runs there whatever thread sends
            // the message.
            MessagingCenter.Subscribe<string, bool>("LordaliaPo", "LordaliaTOIndent", (sender, arg) =>
            {
                Device.BeginInvokeOnMainThread(() => {
                    Scantxt.Focus();
                });
            });
        }

        /// <summary>
        /// This is an async void override that nothing awaits, so failures stop at its own catch.
        /// The 100 ms delay gives the page time to show before Focus is requested. Items load only
        /// when the list is empty. Returning from a modal page such as home or the scanner
        /// therefore keeps the rows already edited; the database copy has been deleted by then
        /// anyway.
        /// </summary>
        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                await Task.Delay(100);
                Scantxt.Focus();

                if ((BindingContext as TOWithIndentViewModel).IndentListItems.Count() <= 0)
                {
                    await LoadItems(true);
                }

            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Each stored TOIndentModel is copied field by field into a new ToutIndent. The whole
        /// collection is then published at once by replacing IndentListItems. ItemCount comes from
        /// the stored row count. IndentNo is overwritten on each pass, so it ends as the last row's
        /// value, and with no rows it keeps whatever it held before.
        /// </summary>
        private async Task LoadItems(bool showActivityIndicator)
        {
            // BindingContext is expected to be a TOWithIndentViewModel; with any other
            // context viewModel is null and the catch in OnAppearing swallows the failure silently.
            var viewModel = BindingContext as TOWithIndentViewModel;
            List<TOIndentModel> list = LordaliaLocalDB.Instance.GetTOIndentLocalData();
            viewModel.ItemCount = list.Count();
            ObservableCollection<ToutIndent> tOUTtableModels = new ObservableCollection<ToutIndent>();
            foreach (var i in list)
            {
                ToutIndent tOUT = new ToutIndent();
                tOUT.SKUCode = i.SKUCode;
                tOUT.EanCode = i.EanCode;
                tOUT.SkuLongName = i.SkuLongName;
                tOUT.EanCode = i.EanCode;
                tOUT.Qty = i.Qty;
                tOUT.HSNCode = i.HSNCode;
                tOUT.BatchFlag = i.BatchFlag;
                tOUT.BatchType = i.BatchType;
                tOUT.BatchNo = i.BatchNo;
                tOUT.NoOfDays = i.NoOfDays;
                tOUT.ExpiryDate = i.ExpiryDate;
                tOUT.QOH = i.QOH;
                tOUT.IndentQty = i.IndentQty;
                tOUT.BatchId = i.BatchId;
                tOUT.MultipriceId = i.MultipriceId;
                tOUTtableModels.Add(tOUT);
                viewModel.IndentNo = i.IndentNo;
            }
            viewModel.IndentListItems = tOUTtableModels;
            // Deletion runs only after IndentListItems is replaced, so a throw while
            // reading or copying leaves the saved lines in the database for the next
            // open.
            LordaliaLocalDB.Instance.DeleteTOIndentLocalData();
        }
        /// <summary>
        /// These unsubscribe calls must use the same sender type, argument type and message names
        /// as the subscriptions, or the handlers stay registered after the page is gone. A page
        /// opened over this one (the camera) leaves it open, still listening.
        /// </summary>
        protected override void OnDisappearing()
        {
            // While this page itself is on the modal stack, it returns early and all four
            // subscriptions stay in place.
            if (Application.Current.MainPage.Navigation.ModalStack.Contains(this))
                return;
            MessagingCenter.Unsubscribe<string, ToutIndent>("LordaliaTO", "SendBatchToutIndentData");
            MessagingCenter.Unsubscribe<string, LocationsTOModel>("LordaliaTransferOut", "StoreLocSubmit");
            MessagingCenter.Unsubscribe<string, string>("LordaliaTO", "IndentListItems");
            MessagingCenter.Unsubscribe<string, bool>("LordaliaPo", "LordaliaTOIndent");
        }
        /// <summary>
        /// Returning true tells Xamarin.Forms that the back press is handled, so the hardware back
        /// button does not leave this page.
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

        /// <summary>
        /// Leaves by pushing a new HomePage with a new view model modally on top of this page; this
        /// page is not popped.
        /// </summary>
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            await Application.Current.MainPage.Navigation.PushModalAsync(new HomePage(new HomePageViewModel()));
        }

        /// <summary>
        /// Fires when entry is completed, for example on the Enter key. The try only covers posting
        /// the work; the posted lambda runs later, outside it.
        /// </summary>
        private async void Scantxt_Completed(object sender, EventArgs e)
        {
            var vm = BindingContext as TOWithIndentViewModel;
            try
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    var msg = string.Empty;
                    await Task.Delay(80);
                    // After the 80 ms wait the text is read, then handed to ScanedText before the
                    // entry is cleared. The entry is then refocused so the next scan starts empty.
                    msg = Scantxt.Text;

                    vm.ScanedText = msg;
                    Scantxt.Text = "";
                    Scantxt.Focus();
                });
            }
            catch (Exception ex)
            {
            }
        }

        private void stepper_ValueChanged(object sender, ValueChangedEventArgs e)
        {

        }

        /// <summary>
        /// The button's BindingContext is the ToutIndent row of its template, so the handler edits
        /// that row directly. QOH is checked first: with QOH 3, IndentQty 5 and Qty 3, the QOH
        /// alert shows even though the indent would allow more.
        /// </summary>
        private async void btnIncrease_Click(object sender, EventArgs e)
        {
            try
            {
                var a = (ToutIndent)((Button)sender).BindingContext;
                // Qty may rise by one only while it is below QOH and below IndentQty. With
                // IndentQty 5 and Qty 5 the indent alert shows and Qty stays at 5.
                if (a.Qty < a.QOH)
                {
                    if (a.Qty >= a.IndentQty)
                    {
                        await Application.Current.MainPage.DisplayAlert("Info", "Quantity Should Not Be Greater Than Indent Qty  " + a.IndentQty, "Return");
                        return;
                    }
                    a.Qty = a.Qty + 1;
                  
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Info", "Quantity Should Not Be Greater Than QOH Qty  " + a.QOH, "Return");
                }

            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// A Qty of 0 or below stops with an alert, so a tap can take Qty from 1 to 0 but never to
        /// -1. The new row Qty is also copied to the view model's Qty.
        /// </summary>
        private async void btnDecrease_Click(object sender, EventArgs e)
        {
            try
            {
                var vm = BindingContext as TOWithIndentViewModel;
                var a = (ToutIndent)((Button)sender).BindingContext;
                if (a.Qty <= 0)
                {
                    await Application.Current.MainPage.DisplayAlert("Info", "Quantity Should Not Be Less Than Zero", "Return");
                    return;
                }
                a.Qty = a.Qty- 1;
               
                vm.Qty = a.Qty;
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Pulling focus back on every Unfocused keeps keyboard-wedge scans landing in Scantxt.
        /// </summary>
        private void Scantxt_Unfocused(object sender, FocusEventArgs e)
        {
            Scantxt.Focus();
        }

        private async void DeleteBtn_Clicked(object sender, EventArgs e)
        {
            try
            {
                var vm = BindingContext as TOWithIndentViewModel;
                var img = (Image)sender;
                // The sender is the tapped delete Image, and its BindingContext is the row.
                // Choosing Cancel changes nothing.
                var tempList = (ToutIndent)img.BindingContext;
                if (await DisplayAlert("Confirmation", "Are you sure you want to Remove?", "OK", "Cancel"))
                {
                    // The tapped line is removed. ItemCount is lowered by one to stay in step with
                    // the list.
                    vm.IndentListItems.Remove(tempList);
                    vm.ItemCount = vm.ItemCount-1;

                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Matches one or more digits with an optional point and up to three decimals. For example,
        /// 12, 12., 12.5 and 12.125 match, while -1, .5, 12.1234 and an empty string do not. A null
        /// input makes Regex.IsMatch throw ArgumentNullException.
        /// </summary>
        public bool IsNumber(string input)
        {
            return System.Text.RegularExpressions.Regex.IsMatch(input, @"^\d+(?:\.\d{0,3})?$");
        }

        /// <summary>
        /// Checks each edit of a row's quantity entry. Decimal rows must first pass IsNumber. Both
        /// kinds of row then total Qty over all rows with the same SKU, ignoring case, and compare
        /// that total with the row's QOH and IndentQty. Batch rows also compare the typed value
        /// with BatchQTY. Each rejection restores OldTextValue, shows an alert, then sends the
        /// refocus message and drops its subscription.
        /// </summary>
        private async void QTYtxt_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                var vm = BindingContext as TOWithIndentViewModel;
                var ent = (Entry)sender;
                var tempList = (ToutIndent)ent.BindingContext;
                string strQty = ent.Text;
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
                                MessagingCenter.Send("LordaliaPo", "LordaliaTOIndent", false);
                                // Send runs the constructor's handler synchronously, so focus is
                                // queued back to Scantxt before the unsubscribe. After that, later
                                // sends from this page reach no handler, because only the
                                // constructor subscribes.
                                MessagingCenter.Unsubscribe<string, bool>("LordaliaPo", "LordaliaTOIndent");
                            }
                        }
                        // For example, rows with SKU ABC and abc holding Qty 2 and 3 give a total
                        // of 5. Against QOH 4 this goes to the QOH alert branch.
                        var sumOfQty = vm.IndentListItems.Where(a => a.SKUCode.ToLower() == tempList.SKUCode.ToLower()).Sum(a => a.Qty);
                        var ExistingQty = Convert.ToDecimal(sumOfQty);
                        // The total may equal QOH, for decimal and whole-number lines alike.
                        if (ExistingQty <= tempList.QOH)
                        {
                            var AvailableQty = Convert.ToDecimal(sumOfQty); 
                            // Within QOH, the same total must also stay within IndentQty: a total
                            // of 5 against IndentQty 4 reverts and alerts. The batch check below
                            // still runs afterwards.
                            if (AvailableQty > tempList.IndentQty)
                            {
                                ent.Text = e.OldTextValue;
                                await Application.Current.MainPage.DisplayAlert("Info", "Quantity Should Not Be Greater than Indent Qty ", "Return");
                                MessagingCenter.Send("LordaliaPo", "LordaliaTOIndent", false);
                                MessagingCenter.Unsubscribe<string, bool>("LordaliaPo", "LordaliaTOIndent");
                            }
                            if (tempList.BatchFlag)
                            {
                                // Batch rows compare the typed value itself with BatchQTY, not the
                                // SKU total. For example, typing 7 against BatchQTY 6 reverts.
                                var AvailableBatchQty = Convert.ToDecimal(strQty);
                                if (AvailableBatchQty > tempList.BatchQTY)
                                {
                                    ent.Text = e.OldTextValue;
                                    await Application.Current.MainPage.DisplayAlert("Info", "Quantity Should Not Be Greater than Batch Qty ", "Return");
                                    MessagingCenter.Send("LordaliaPo", "LordaliaTOIndent", false);
                                    MessagingCenter.Unsubscribe<string, bool>("LordaliaPo", "LordaliaTOIndent");
                                }
                            }
                        }
                        else
                        {
                            ent.Text = e.OldTextValue;
                            await Application.Current.MainPage.DisplayAlert("Info", "Quantity Should Not Be Greater than QOH Qty", "Return");
                            MessagingCenter.Send("LordaliaPo", "LordaliaTOIndent", false);
                            MessagingCenter.Unsubscribe<string, bool>("LordaliaPo", "LordaliaTOIndent");
                        }
                    }
                    else
                    {
                        // Text that fails IsNumber, such as letters, a minus sign, more than three
                        // decimals or an empty box, is reverted with no alert.
                        ent.Text = e.OldTextValue;
                    }
                }
                else
                {
                    // Whole-number rows skip IsNumber, so only a minus sign or a point is handled
                    // here. A minus resets the text to 0, and a point is removed, turning 12.5
                    // into 125. Setting Text raises this handler again with the new value, while
                    // strQty keeps the old string for the rest of this call.
                    if (!string.IsNullOrWhiteSpace(strQty))
                    {
                        if (strQty.Contains('-'))
                        {
                            ent.Text = "0";
                            await Application.Current.MainPage.DisplayAlert("Info", "Quantity Should Not Be Less Than Zero", "Return");
                            MessagingCenter.Send("LordaliaPo", "LordaliaTOIndent", false);
                            MessagingCenter.Unsubscribe<string, bool>("LordaliaPo", "LordaliaTOIndent");
                        }
                        if (strQty.Contains('.'))
                        {
                            ent.Text = strQty.Replace(".", string.Empty);
                        }
                    }
                    var sumOfQty = vm.IndentListItems.Where(a => a.SKUCode.ToLower() == tempList.SKUCode.ToLower()).Sum(a => a.Qty);
                    var existingQuantity = Convert.ToDecimal(sumOfQty);
                    if (existingQuantity <= tempList.QOH)
                    {
                        var availableQty = Convert.ToDecimal(sumOfQty);
                        if (availableQty > tempList.IndentQty)
                        {
                            ent.Text = e.OldTextValue;
                            // The alert task is discarded here rather than awaited, so Send and
                            // Unsubscribe run while the alert is still open.
                            _ = Application.Current.MainPage.DisplayAlert("Info", "Quantity Should Not Be Greater than Indent Qty ", "Return");
                            MessagingCenter.Send("LordaliaPo", "LordaliaTOIndent", false);
                            MessagingCenter.Unsubscribe<string, bool>("LordaliaPo", "LordaliaTOIndent");
                        }
                        if (tempList.BatchFlag)
                        {
                            // An empty entry makes Convert.ToDecimal throw FormatException, which
                            // the outer catch swallows with no alert.
                            var AvailableBatchQty = Convert.ToDecimal(strQty);
                            if (AvailableBatchQty > tempList.BatchQTY)
                            {
                                ent.Text = e.OldTextValue;
                                await Application.Current.MainPage.DisplayAlert("Info", "Quantity Should Not Be Greater than Batch Qty ", "Return");
                                MessagingCenter.Send("LordaliaPo", "LordaliaTOIndent", false);
                                MessagingCenter.Unsubscribe<string, bool>("LordaliaPo", "LordaliaTOIndent");
                            }
                        }
                    }
                    else
                    {
                        ent.Text = e.OldTextValue;
                        await Application.Current.MainPage.DisplayAlert("Info", "Quantity Should Not Be Greater than QOH Qty", "Return");
                        MessagingCenter.Send("LordaliaPo", "LordaliaTOIndent", false);
                        MessagingCenter.Unsubscribe<string, bool>("LordaliaPo", "LordaliaTOIndent");
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Opens the camera scanner as a modal page. On a result the handler sets IsScanning to
        /// false, then on the main thread pops the scanner and waits 80 ms. It then passes the text
        /// to ScanedText as a typed scan would, and refocuses Scantxt.
        /// </summary>
        private async void Button_Clicked(object sender, EventArgs e)
        {
            try
            {
                scanPage = new ZXingScannerPage();

                scanPage.OnScanResult += (result) =>
                {
                    scanPage.IsScanning = false;
                    var format = result.BarcodeFormat.ToString();

                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await Application.Current.MainPage.Navigation.PopModalAsync();
                        var msg = string.Empty;
                        await Task.Delay(80);
                        msg = result.Text;
                        var vm = BindingContext as TOWithIndentViewModel;
                        vm.ScanedText = msg;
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

        /// <summary>
        /// Sets the view model's KB to true and returns focus to the scan entry.
        /// </summary>
        private void Button_Clicked_1(object sender, EventArgs e)
        {
            try
            {
                (BindingContext as TOWithIndentViewModel).KB = true;
                Scantxt.Focus();

            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Shows TOWithIndentStoreList as a popup over this page with a new
        /// TOWithIndentLocationViewModel; this page stays underneath.
        /// </summary>
        public async void LocationButton_Clicked(object sender, System.EventArgs e)
        {
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new TOWithIndentStoreList(new ViewModels.TOWithIndent.TOWithIndentLocationViewModel()));
        }

        private async void IndentLoad_Clicked(object sender, EventArgs e)
        {
        }
    }
}
