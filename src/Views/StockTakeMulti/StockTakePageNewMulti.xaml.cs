using TalriTra.DB;
using TalriTra.Helpers;
using TalriTra.Models.StockTake;
using TalriTra.Models.TO;
using TalriTra.Renderers;
using TalriTra.ViewModels.Home;
using TalriTra.ViewModels.StockTakeMulti;
using TalriTra.Views.Home;
using Rg.Plugins.Popup.Services;
using Syncfusion.SfNumericTextBox.XForms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;
using static Xamarin.Forms.Internals.Profile;
using ZXing.Net.Mobile.Forms;
using Newtonsoft.Json;
using ZXing;
using Xamarin.Forms.Internals;
using Plugin.Connectivity;

namespace TalriTra.Views.StockTakeMulti
{
    [Preserve(AllMembers = true)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StockTakePageNewMulti : ContentPage
    {
        public INotifyPropertyChanged Model { get; set; }
        ZXingScannerPage scanPage;
        public StockTakePageNewMulti(StockTakeMultiViewModelNew model)
        {
            // Audit log to track when the Stock Take page is opened
            AuditController.AuditLog("MultiStockTake", "Multi Stock Take Page Opened");
            // Model is assigned before InitializeComponent, so bindings see the view model as soon
            // as BindingContext is set.
            Model = model;
            InitializeComponent();
            this.BindingContext = this.Model;
            // Subscribe to a message that brings focus back to the scan field
            MessagingCenter.Subscribe<string, bool>("LordaliaPo", "StockTakeMulti", (sender, arg) =>
            {

                // Focus must be set on the UI thread, since the message can be sent from
                // elsewhere.
                Device.BeginInvokeOnMainThread(() =>
                {
                    Scantxt.Focus();
                });
            });
        }
        protected override async void OnAppearing()
        {

            try
            {
                base.OnAppearing();

                // Short wait before focusing, so the entry exists on screen when Focus is called
                // during appearing.
                await Task.Delay(100);
                Scantxt.Focus();
                // Items are loaded from the local database only when the collection is empty.
                // Reappearing after the scanner modal keeps the in-memory rows and their edits.
                if (((BindingContext as StockTakeMultiViewModelNew).StockData.Count()) <= 0)
                {
                    await LoadItems(true);
                }
            }
            catch (Exception exc)
            { }
        }
        protected override bool OnBackButtonPressed()
        {
            try
            {
                // Returning true consumes the hardware back button, so this page cannot be left
                // that way. Navigation goes through the tap handler or the modal pop.
                return true;
            }
            catch (Exception exc)
            {
                return false;
            }
        }
        private async Task LoadItems(bool showActivityIndicator)
        {
            StockTakeMultiViewModelNew vm = this.BindingContext as StockTakeMultiViewModelNew;

            try
            {
                var multiStockData = LordaliaLocalDB.Instance.GetMultiStockLocalData();

                // ItemCount starts from the stored row count. The delete handler then decrements
                // it, one row at a time.
                vm.ItemCount = multiStockData.Count();
                vm.StockData = multiStockData;
                vm.DropRestoredUserWiseData();
                AuditController.AuditLog("MultiStockTake", "LoadItems " + JsonConvert.SerializeObject(vm.StockData).ToString());
            }
            catch (Exception ex)
            {
                // This logs through vm.UniqueIdString, so if the failure came from a missing view
                // model the logging itself throws and escapes LoadItems.
                AuditController.AuditLog("MultiStockTake", "LoadItems Exception " + JsonConvert.SerializeObject(vm.StockData).ToString()
                    + ex.Message, vm.UniqueIdString.ToString());
            }
        }

        // Event handler for tap gesture to navigate back to home page
        async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            await Application.Current.MainPage.Navigation.PushModalAsync(new HomePage(new HomePageViewModel()));

        }

        // Event handler for completion of text entry in the Scantxt field
        async void Scantxt_Completed(object sender, EventArgs e)
        {
            StockTakeMultiViewModelNew vm = this.BindingContext as StockTakeMultiViewModelNew;
            try
            {
                // Process the scanned text on the main thread to ensure UI updates
                Device.BeginInvokeOnMainThread(async () =>
                {
                    string ScanValue = string.Empty;
                    // The text is read after a brief wait so the completed entry has settled. The
                    // field is then cleared for the next scan.
                    await Task.Delay(80); // Small delay for smooth transition
                    ScanValue = Scantxt.Text;
                    // Handing the value to the view model's ScanedText is what triggers item
                    // lookup; the page itself only collects the text.
                    vm.ScanedText = ScanValue;
                    // Clear the text field
                    Scantxt.Text = "";
                    // Refocus on the text entry field to allow further scanning
                    Scantxt.Focus();

                    return;
                });
            }
            catch (Exception ex)
            { }
        }
        protected override void OnDisappearing()
        {
            // A page opened over this one (the camera) leaves it open, still listening.
            if (Application.Current.MainPage.Navigation.ModalStack.Contains(this))
                return;
            // Unsubscribe from messages related to batch stock data
            MessagingCenter.Unsubscribe<string, StockModelBatch>("LordaliaStockTake", "SendBatchStocktData");
        }

        // Variance is the expected stock minus the counted quantity: the batch quantity for batch
        // items, stock on hand for the rest. For example, Qoh 10 and a count of 11 give -1, meaning
        // one more was counted than expected; BatchQty 4 and a count of 6 give -2, whatever Qoh holds.
        static decimal VarianceOf(MultiStockTakeModule line, decimal counted) => (line.BatchFlag ? line.BatchQty : line.Qoh) - counted;

        async void btnIncrease_Click(object sender, EventArgs e)
        {
            StockTakeMultiViewModelNew vm = BindingContext as StockTakeMultiViewModelNew;
            var ItemtoIncrease = ((Button)sender).BindingContext as MultiStockTakeModule;
            ItemtoIncrease.Qty = ItemtoIncrease.Qty + 1;
            ItemtoIncrease.Variance = VarianceOf(ItemtoIncrease, ItemtoIncrease.Qty);

            // The row is replaced as a whole: the old record is deleted by Id and the updated
            // object is inserted, so every field the object carries, not only Qty and Variance, is
            // written back locally.
            LordaliaLocalDB.Instance.DeleteMultiStockLocalDataSingle(ItemtoIncrease.Id);
            LordaliaLocalDB.Instance.InsertMultiStockTakeLocalData(ItemtoIncrease);
            AuditController.AuditLog("MultiStockTake", "btnIncrease_Clicked SkuCode " + ItemtoIncrease.SkuCode + "Total QTY" + ItemtoIncrease.Qty.ToString(), vm.UniqueIdString.ToString());
        }

        async void btnDecrease_Click(object sender, EventArgs e)
        {
            StockTakeMultiViewModelNew vm = BindingContext as StockTakeMultiViewModelNew;
            var ItemtoDecrease = ((Button)sender).BindingContext as MultiStockTakeModule;
            // There is no lower bound here, so repeated taps can take Qty below zero. Variance
            // then grows past Qoh, for example Qoh 5 and Qty -1 give 6.
            ItemtoDecrease.Qty = ItemtoDecrease.Qty - 1;
            // Unlike the increase handler, the decremented quantity is also copied to the view
            // model.
            vm.Quantity = ItemtoDecrease.Qty;
            ItemtoDecrease.Variance = VarianceOf(ItemtoDecrease, ItemtoDecrease.Qty);

            // Same delete-then-insert by Id as in the increase handler, so the stored row matches
            // the object shown.
            LordaliaLocalDB.Instance.DeleteMultiStockLocalDataSingle(ItemtoDecrease.Id);
            LordaliaLocalDB.Instance.InsertMultiStockTakeLocalData(ItemtoDecrease);

            AuditController.AuditLog("MultiStockTake", "btnDecrease_Click SkuCode " + ItemtoDecrease.SkuCode + " Total QTY" + ItemtoDecrease.Qty.ToString(), vm.UniqueIdString.ToString());
        }

        // Event handler for losing focus on the Scantxt field
        private void Scantxt_Unfocused(object sender, FocusEventArgs e)
        {
            // Bring focus back to the Scantxt field if it becomes unfocused
            Scantxt.Focus();
        }

        // Handles the logic for deleting a stock take item with user confirmation
        async void DeleteBtn_Clicked(object sender, EventArgs e)
        {
            var vm = this.BindingContext as StockTakeMultiViewModelNew; // Get the ViewModel from BindingContext
            Image btn=null;
            string stringURL = "";
            HttpContent content = null;
            try
            {
                btn = (Image)sender; // Cast the sender to an Image control
                MultiStockTakeModule tempList = ((Image)sender).BindingContext as MultiStockTakeModule; // Get the linked MultiStockTakeModule from BindingContext

                if (tempList.BatchFlag) // Check if the item has a batch flag set
                {
                    if (await DisplayAlert("Confirmation", "Are you sure you want to Remove?", "OK", "Cancel")) // Show confirmation dialog
                    {
                        // Batch items are matched ignoring case on both SkuCode and ExpiryDate, so
                        // rows with the same SKU but a different expiry are kept. Only the first
                        // match is removed.
                        tempList = vm.StockData.Where(a => ((a.SkuCode.ToLower()) == (tempList.SkuCode.ToLower())) && ((a.ExpiryDate.ToLower()) == (tempList.ExpiryDate.ToLower()))).FirstOrDefault(); // Find matching item in StockData by SkuCode and ExpiryDate
                        LordaliaLocalDB.Instance.DeleteMultiStockLocalDataSingle(tempList.Id); // Delete from local database
                        vm.StockData.Remove(tempList); // Remove item from StockData collection
                        // ItemCount is kept in step by hand with each removal, because the check
                        // below relies on it reaching zero rather than on StockData.Count.
                        vm.ItemCount = vm.ItemCount - 1; // Decrement ItemCount
                    }
                    else
                    {
                        return; // Exit if the user cancels
                    }

                }
                else
                {
                    if (await DisplayAlert("Confirmation", "Are you sure you want to Remove?", "OK", "Cancel")) // Show confirmation dialog
                    {
                        // Non-batch items match on SkuCode alone, ignoring case. The first row
                        // with that SKU is the one deleted.
                        tempList = vm.StockData.Where(a => (a.SkuCode.ToLower()) == (tempList.SkuCode.ToLower())).FirstOrDefault(); // Find matching item by SkuCode
                        LordaliaLocalDB.Instance.DeleteMultiStockLocalDataSingle(tempList.Id); // Delete from local database
                        vm.StockData.Remove(tempList); // Remove item from StockData collection
                        vm.ItemCount = vm.ItemCount - 1; // Decrement ItemCount
                    }
                    else
                    {
                        return; // Exit if the user cancels
                    }
                }

                // Clearing the server-side scan session happens only when the last item goes. When
                // offline, nothing is sent and the page stays open.
                if (vm.ItemCount == 0) // Check if no items remain in stock data
                {
                    stringURL = string.Empty;
                    content = null; // Initialize content

                    if (CrossConnectivity.Current.IsConnected) // Check internet connection
                    {
                        UserScanStatusModel obj = new UserScanStatusModel();
                        obj.LocCode = LordaliaLocalDB.Tenantdata.LocCode;
                        obj.DeviceId = vm.DeviceID;
                        obj.UserId = LordaliaLocalDB.UserId;
                        obj.UniqueId = vm.UniqueIdString;

                        // Convert object to JSON string
                        var scanparamaters = JsonConvert.SerializeObject(obj);
                        content = new StringContent(scanparamaters, Encoding.UTF8, "application/json");

                        // Every query parameter after the API version is sent as an empty value.
                        // The actual identifiers travel in the JSON body.
                        stringURL = Constants.ApplicationURL + "/api/StockTakeApi/DeleteUserScanPOST?ZUMO-API-VERSION=2.0.0"
                                + "&approvalModule=" + string.Empty + "" +
                                "&strEmpt=" + string.Empty + "" +
                                "&strEmptyStock=" + string.Empty + "" +
                                "&strMultiStockTake=" + string.Empty + "" +
                                "&strApprovalStock=" + string.Empty + "" +
                                "&userScanData=" + string.Empty + "" +
                                "&deletescandata=" + string.Empty + "";

                        // Each call creates a new client with a 20-minute timeout, so a slow
                        // server can hold this handler for a long time before the page closes.
                        var httpClient = new HttpClient { Timeout = TimeSpan.FromMinutes(20) };
                        // Send request to delete the user's scan status
                        var httpResponse = await httpClient.PostAsync(new Uri(stringURL), content);
                        // The modal is closed after the POST completes, whatever status the
                        // response carries. Failures are caught and only audited.
                        await Application.Current.MainPage.Navigation.PopModalAsync(true);
                    }
                }

                // tempList now refers to the row found in StockData, so the logged SKU is the one
                // actually removed.
                AuditController.AuditLog("MultiStockTake", "DeleteBtn_Clicked and this Item " + tempList.SkuCode, vm.UniqueIdString.ToString()); // Log the deletion action
            }
            catch (Exception ex)
            {
                AuditController.AuditLog("MultiStockTake", "DeleteBtn_Clicked and Exception" + ex.Message, vm.UniqueIdString.ToString()); // Log any exceptions
            }
        }

        // Event handler for button click in the toolbar
        async void Button_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Audit log for scan action
                AuditController.AuditLog("MultiStockTake", "Button_Clicked and Barcode Scanner Opened",
                    (this.BindingContext as StockTakeMultiViewModelNew).UniqueIdString.ToString());
                // Create a ZXing scanner page instance
                scanPage = new ZXingScannerPage(null, null);

                // Event handler for scan result
                scanPage.OnScanResult += result =>
                {
                   
                    // Stop scanning and close the modal
                    scanPage.IsScanning = false;

                    var detectedFormat = result.BarcodeFormat.ToString(); // Get barcode format
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // Pop the modal page
                        await Application.Current.MainPage.Navigation.PopModalAsync();

                        // Process the scan result
                        string ScanValue = string.Empty;
                        await Task.Delay(80); // Delay for smooth transition

                        // The scanner path feeds the same ScanedText property as typed entry, so
                        // both inputs are handled identically by the view model.
                        ScanValue = result.Text;
                        var vm = BindingContext as StockTakeMultiViewModelNew;
                        vm.ScanedText = ScanValue;
                        OnPropertyChanged(vm.ScanedText);
                        // Focus back on the scan input field
                        Scantxt.Focus();
                        return;
                    });
                };

                // Push the scanner page as a modal
                await Application.Current.MainPage.Navigation.PushModalAsync(scanPage);
            }
            catch (Exception ex)
            { }


        }

        // Validates whether the input string represents a valid number up to three decimal places
        public bool IsNumber(string input)
        {
            // Only plain unsigned digits match, optionally followed by a dot and at most three
            // digits. "12", "12." and "12.345" pass, while "-1", ".5", "12.3456" and "" do not.
            return Regex.IsMatch(input, @"^\d+(?:\.\d{0,3})?$"); // Regular expression for numbers with up to three decimal places
        }

        // Event handler for button click to toggle keyboard display
        private void Button_Clicked_1(object sender, EventArgs e)
        {
            try
            {
                var vm = BindingContext as StockTakeMultiViewModelNew;
                // KB flags the keyboard as requested. The quantity unfocus handler resets it to
                // false once an edit is saved.
                vm.KB = true;
                Scantxt.Focus();
                AuditController.AuditLog("MultiStockTake", "Button_Clicked_1");
            }
            catch (Exception exc)
            {

            }
        }

        // Handles updates when the focus is lost from the quantity field (Qtytxt)
        async void Qtytxt_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                var vm = BindingContext;
                Entry ent = (Entry)sender;

                var tempList = ((Entry)sender).BindingContext as MultiStockTakeModule;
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
                                // Focus is restored through the message handler registered in the
                                // constructor, and that handler is then removed. After this, later
                                // "StockTakeMulti" messages no longer refocus the scan field on
                                // this page instance.
                                MessagingCenter.Send<string, bool>("LordaliaPo", "StockTakeMulti", false);
                                MessagingCenter.Unsubscribe<string, bool>("LordaliaPo", "StockTakeMulti");
                            }
                            // Variance is taken from the typed text, not from a bound Qty, so it
                            // reflects exactly what was entered. For example, Qoh 20 and "18.5"
                            // give 1.5.
                            tempList.Variance = VarianceOf(tempList, Convert.ToDecimal(strQty));
                        }
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("Info", "Please Provide Proper Value", "Return");
                        ent.Text = string.Empty;
                    }

                }
                else
                {
                    if (!string.IsNullOrWhiteSpace(strQty))
                    {
                        if (strQty.Contains('-'))
                        {
                            ent.Text = "0";
                            strQty = ent.Text;
                            await Application.Current.MainPage.DisplayAlert("Info", "Quantity Should Not Be Less Than Zero", "Return");
                        }
                        if (strQty.ToString().Contains('.'))
                        {
                            var a = Convert.ToDecimal(strQty);
                            // Whole-number items drop the fraction rather than rounding, so "7.9"
                            // becomes "7". The entry and strQty are both updated so the variance
                            // and the audit use the truncated value.
                            ent.Text = Math.Truncate(a).ToString();
                            strQty = ent.Text;
                        }
                        tempList.Variance = VarianceOf(tempList, Convert.ToDecimal(strQty));

                    }

                }


                // Save runs even when the text was rejected or blank, so the stored row keeps the
                // last computed variance.
                LordaliaLocalDB.Instance.DeleteMultiStockLocalDataSingle(tempList.Id);
                LordaliaLocalDB.Instance.InsertMultiStockTakeLocalData(tempList);


                // Audit log for updates made in the quantity field
                AuditController.AuditLog("MultiStockTake", "Qtytxt_Unfocused And SkuCode " + tempList.SkuCode + " Given  QTY " + strQty + " and Clicked"
                    , (this.BindingContext as StockTakeMultiViewModelNew).UniqueIdString.ToString());
                (this.BindingContext as StockTakeMultiViewModelNew).KB = false;

            }
            catch (Exception ex)
            {

            }
            finally
            {

                // Focus always returns to the scan field after a quantity edit, even when parsing
                // or saving threw.
                Scantxt.Focus();
            }


        }
        #region "QTY event"
        async void QtyText_Completed(object sender, EventArgs e)
        {

            try
            {
                var vm = BindingContext;
                Entry ent = (Entry)sender;

                var tempList = ((Entry)sender).BindingContext as MultiStockTakeModule;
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
                                // Same send-then-unsubscribe sequence as in the unfocus handler,
                                // with the same effect on later refocus messages.
                                MessagingCenter.Send<string, bool>("LordaliaPo", "StockTakeMulti", false);
                                MessagingCenter.Unsubscribe<string, bool>("LordaliaPo", "StockTakeMulti");
                            }
                            tempList.Variance = VarianceOf(tempList, Convert.ToDecimal(strQty));
                        }
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("Info", "Please Provide Proper Value", "Return");
                        ent.Text = string.Empty;
                    }

                }
                else
                {
                    if (!string.IsNullOrWhiteSpace(strQty))
                    {
                        if (strQty.Contains('-'))
                        {
                            ent.Text = "0";
                            strQty = ent.Text;
                            await Application.Current.MainPage.DisplayAlert("Info", "Quantity Should Not Be Less Than Zero", "Return");
                        }

                        if (strQty.ToString().Contains('.'))
                        {
                            var a = Convert.ToDecimal(strQty);
                            ent.Text = Math.Truncate(a).ToString();
                            strQty = ent.Text;
                        }
                        // Same batch rule as the decimal branch, applied after any fraction has
                        // been truncated away.
                        tempList.Variance = VarianceOf(tempList, Convert.ToDecimal(strQty));
                    }


                }
                #region audit
                // Persisted the same way as the unfocus path, delete by Id then insert, so both
                // entry events leave one row per Id.
                LordaliaLocalDB.Instance.DeleteMultiStockLocalDataSingle(tempList.Id);
                LordaliaLocalDB.Instance.InsertMultiStockTakeLocalData(tempList);
                // Audit log for updates made in the quantity field
                AuditController.AuditLog("MultiStockTake", "QtyText_Completed And SkuCode " + tempList.SkuCode + "  Given QTY " + strQty + " and Clicked"
                    , (this.BindingContext as StockTakeMultiViewModelNew).UniqueIdString.ToString());


                #endregion




            }
            catch (Exception ex)
            {
                AuditController.AuditLog("MultiStockTake", "QtyText_Completed And " + ex.Message, (this.BindingContext as StockTakeMultiViewModelNew).UniqueIdString.ToString());

            }

        }
        #endregion


    }

}
