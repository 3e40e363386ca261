/*
 * Shows indent items copied from the local database into the bound IndentViewModel, and lets the
 * user add codes by typing or camera scanning and then adjust or remove quantities per row. Both
 * input paths hand the code to the view model only by setting ScanedText. The page keeps pulling
 * focus back to the Scantxt entry: on appearing, after each scan, on unfocus, and through a
 * MessagingCenter subscription made in the constructor. Quantity editing sends a message to that
 * subscription and then unsubscribes it, so that refocus runs at most once per page instance.
 */
using ZXing;
#region Using

using TalriTra.DB;
using TalriTra.Helpers;
using TalriTra.Interfaces;
using TalriTra.Models.Indent;
using TalriTra.SqliteModel;
using TalriTra.ViewModels.Home;
using TalriTra.ViewModels.Indent;
using Rg.Plugins.Popup.Pages;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using TalriTra.Views.Home;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
#endregion

namespace TalriTra.Views.Indent
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public partial class IndentPage : ContentPage
    {
        #region Fields and Properties

        /// <summary>
        /// Kept in a field so the OnScanResult handler can stop scanning on the same page instance
        /// that was pushed.
        /// </summary>
        ZXing.Net.Mobile.Forms.ZXingScannerPage scanPage;
        public List<IndentModel> IndentModelsList;
        public INotifyPropertyChanged Model { get; set; }

        #endregion

        #region Constructor

        
        /// <summary>
        /// The view model is stored and set as BindingContext before any handler runs; every later
        /// handler casts BindingContext back to IndentViewModel.
        /// </summary>
        public IndentPage(IndentViewModel model)
        {
            Model = model;
            this.InitializeComponent();
            this.BindingContext = Model;
            
            // The bool argument is ignored; each message from QTYtxt_TextChanged just refocuses
            // Scantxt on the main thread once the alert has closed.
            MessagingCenter.Subscribe<string, bool>("LordaliaPo", "LordaliaIndent", (sender, arg) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    Scantxt.Focus();
                });
            });
        }
        #endregion
        #region Events

        /// <summary>
        /// Represent when page visual is appearing
        /// </summary>
        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                await Task.Delay(100);
                Scantxt.Focus();

                // Items load only when the view model holds none, so coming back to this page
                // keeps edited quantities instead of reloading them. Any exception here, including
                // one from a null IndentData, is swallowed.
                if ((this.BindingContext as IndentViewModel).IndentData.Count() <= 0)
                {
                    await LoadItems(true);
                }
            }
            catch (Exception)
            {

            }
        }

        protected override bool OnBackButtonPressed()
        {
            try
            {
                // Returning true consumes the hardware back press, so back never leaves this page.
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Load items data
        /// </summary>
        /// <param name="showActivityIndicator">pass value for showing activity indicator or not</param>
        private async Task LoadItems(bool showActivityIndicator)
        {
            IndentViewModel vm = this.BindingContext as IndentViewModel;
          

            // Each row is copied field by field into a new IndentModel, and ItemCount is set to
            // the row count. The showActivityIndicator argument is not read.
            List<IndentSqlModel> indentSqlModelsList = LordaliaLocalDB.Instance.GetIndentLocalData();
         
            vm.ItemCount = indentSqlModelsList.Count();

            ObservableCollection<IndentModel> indentModelsList = new ObservableCollection<IndentModel>();
            foreach (var item in indentSqlModelsList)
            {
                IndentModel iModel = new IndentModel();
                iModel.SkuCode = item.SkuCode;
                iModel.SkuLongName = item.SkuLongName;
                iModel.EanCode = item.EanCode;
                iModel.Quantity = item.Quantity;
                iModel.AllowDecimal = item.AllowDecimal;
                iModel.ParentSkuCode = item.ParentSkuCode;
                iModel.PackItem = item.PackItem;
                iModel.PackType = item.PackType;
                indentModelsList.Add(iModel);

            }
            vm.IndentData = indentModelsList;
            // This call comes only after every row is copied into the new collection, so the view
            // model keeps the copies whatever the call does to the local store.
            LordaliaLocalDB.Instance.DeleteStudent();
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Each tap pushes a new HomePage modally on the application's main page.
            await Application.Current.MainPage.Navigation.PushModalAsync(new Views.Home.HomePage(new HomePageViewModel()));
        }
        private async void Scantxt_Completed(object sender, EventArgs e)
        {
            IndentViewModel vm = this.BindingContext as IndentViewModel;
            try
            {
                // The text is read only after an 80 ms delay inside the main-thread callback. The
                // entry is then cleared and refocused for the next scan.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    string result = string.Empty;
                    await Task.Delay(80);
                    result = Scantxt.Text;
                    vm.ScanedText = result;
                    Scantxt.Text = "";
                    Scantxt.Focus();
                });
            }
            catch (Exception)
            {

            }
        }
        private void stepper_ValueChanged(object sender, ValueChangedEventArgs e)
        {

        }
        /// <summary>
        /// Adds exactly 1 per tap. At 9999 or above it only shows the alert, so 9998 becomes 9999
        /// and the next tap is refused.
        /// </summary>
        private async void btnIncrease_Click(object sender, EventArgs e)
        {
            IndentModel indentModel = (IndentModel)((Button)sender).BindingContext;
            if(indentModel.Quantity >= 9999)
            {
                await Application.Current.MainPage.DisplayAlert("Info", "Quantity Should Not Be Greater Than 9999", "Return");
            }
            else
            {
                indentModel.Quantity = indentModel.Quantity + 1;
            }
        }

        /// <summary>
        /// Subtracts 1 only while the quantity is above 0 and copies the new value into
        /// vm.Quantity. For example, 1 becomes 0 and vm.Quantity becomes 0. The increase handler
        /// does not update vm.Quantity.
        /// </summary>
        private async void btnDecrease_Click(object sender, EventArgs e)
        {
            IndentViewModel vm = this.BindingContext as IndentViewModel;
            IndentModel indentModel = (IndentModel)((Button)sender).BindingContext;
            if (indentModel.Quantity <= 0)
            {
                await Application.Current.MainPage.DisplayAlert("Info", "Quantity Should Not Be Less Than Zero", "Return");
            }
            else
            {
                indentModel.Quantity = indentModel.Quantity - 1;
                vm.Quantity = indentModel.Quantity;
            }
        }

        private void Scantxt_Unfocused(object sender, FocusEventArgs e)
        {
            // Refocusing on every unfocus keeps Scantxt ready for input from a hardware scanner.
            Scantxt.Focus();
        }
        private async void DeleteBtn_Clicked(object sender, EventArgs e)
        {

           try
            {
                IndentViewModel vm = this.BindingContext as IndentViewModel;

                // The sender is the row's delete Image, and its BindingContext is that row's
                // IndentModel.
                var sp = (Xamarin.Forms.Image)sender;
                var tempList = (IndentModel)sp.BindingContext;

                var decision = await DisplayAlert("Confirmation", "Are you sure you want to Remove?", "OK", "Cancel");

                if(decision)
                {
                    // The row is looked up again by case-insensitive SkuCode, so with duplicate
                    // codes only the first match is removed. A null SkuCode throws here and is
                    // swallowed by the empty catch.
                    tempList = vm.IndentData.Where(a => a.SkuCode.ToLower() == tempList.SkuCode.ToLower()).FirstOrDefault();
                    vm.IndentData.Remove(tempList);
                    vm.ItemCount = vm.ItemCount - 1;
                }
               

            }
            catch
            { }
        }
       
        public bool IsNumber(string input)
        {
            // Accepts one or more digits, optionally followed by a dot and up to three digits.
            // "12", "12." and "12.500" match, while "12.3456", "-1" and "" do not.
            return Regex.IsMatch(input, "^\\d+(?:\\.\\d{0,3})?$");
        }
        /// <summary>
        /// Assigning Entry.Text inside this handler raises TextChanged again, so each correction is
        /// checked once more on the next pass.
        /// </summary>
        private async void QTYtxt_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                IndentViewModel vm = this.BindingContext as IndentViewModel;
                var ent = (Entry)sender;
                IndentModel IndentModel = (IndentModel)((Entry)sender).BindingContext;

                string strQty = ((Entry)ent).Text;

                if (IndentModel.AllowDecimal)
                {
                    // In the decimal branch, any text that fails IsNumber is reverted to the
                    // previous value. For example, typing a fourth decimal digit in "1.234"
                    // restores "1.234".
                    if (IsNumber(strQty))
                    {
                        if (!string.IsNullOrWhiteSpace(strQty))
                        {
                            if (strQty.Contains('-'))
                            {
                                ((Entry)ent).Text = 0 + "";
                                await Application.Current.MainPage.DisplayAlert("Info", "Quantity Should Not Be Less Than Zero", "Return");
                                // The message makes the constructor's handler refocus Scantxt.
                                // Unsubscribing right after it means later sends here reach no
                                // handler.
                                MessagingCenter.Send<string, bool>("LordaliaPo", "LordaliaIndent", false);
                                MessagingCenter.Unsubscribe<string, bool>("LordaliaPo", "LordaliaIndent");
                            }
                        }

                        // A value of 9999 is refused as well. For example, "9999" reverts to the
                        // old text and shows the alert.
                        if (Convert.ToDecimal(strQty) >= 9999)
                        {
                            ((Entry)ent).Text = e.OldTextValue;
                            await Application.Current.MainPage.DisplayAlert("Info", "Quantity Should Not Be Greater Than 9999", "Return");
                            MessagingCenter.Send<string, bool>("LordaliaPo", "LordaliaIndent", false);
                            MessagingCenter.Unsubscribe<string, bool>("LordaliaPo", "LordaliaIndent");
                        }
                    }
                    else
                    {
                        ((Entry)ent).Text = e.OldTextValue;
                    }
                }
                else
                {

                    if (!string.IsNullOrWhiteSpace(strQty))
                    {

                        if (strQty.Contains('-'))
                        {
                            ((Entry)ent).Text = 0 + "";
                            await Application.Current.MainPage.DisplayAlert("Info", "Quantity Should Not Be Less Than Zero", "Return");
                            MessagingCenter.Send<string, bool>("LordaliaPo", "LordaliaIndent", false);
                            MessagingCenter.Unsubscribe<string, bool>("LordaliaPo", "LordaliaIndent");
                        }
                        // In the whole-number branch, dots are stripped rather than rejected, so
                        // "12.5" becomes "125".
                        if (strQty.Contains('.'))
                        {
                            ((Entry)ent).Text = strQty.Replace(".", string.Empty);
                        }

                    }

                    // This check uses strQty as captured before any stripping, so "12.5" is
                    // compared as 12.5. Empty text makes Convert.ToDecimal throw, and the catch
                    // swallows it, so clearing the field is left alone.
                    if (Convert.ToDecimal(strQty) >= 9999)
                    {
                        ((Entry)ent).Text = e.OldTextValue;
                        await Application.Current.MainPage.DisplayAlert("Info", "Quantity Should Not Be Greater Than 9999", "Return");
                        MessagingCenter.Send<string, bool>("LordaliaPo", "LordaliaIndent", false);
                        MessagingCenter.Unsubscribe<string, bool>("LordaliaPo", "LordaliaIndent");
                    }
                }
            }
            catch(Exception)
            {

            }
        }
        /// <summary>
        /// After clicking on Scan Barcode Image Button it will call constructor ZXingScannerPage
        /// and there after it will scan the QR/Barcode
        /// and pass the parameters to ViewModel
        /// </summary>
        private async void Button_Clicked(object sender, EventArgs e)
        {
            try
            {
                // A new scanner page and handler are created on each click, replacing the previous
                // one in scanPage.
                scanPage = new ZXing.Net.Mobile.Forms.ZXingScannerPage();
                scanPage.OnScanResult += (result) =>
                {
                    // Scanning stops at the first result, so one push yields one code.
                    scanPage.IsScanning = false;
                    var rtext = result.BarcodeFormat.ToString();
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // The modal scanner is popped first. The text then goes to ScanedText
                        // after an 80 ms delay, the same path the typed entry uses.
                        await Application.Current.MainPage.Navigation.PopModalAsync();
                        string buttonText = string.Empty;
                        await Task.Delay(80);
                        buttonText = result.Text;
                        IndentViewModel vm = this.BindingContext as IndentViewModel;
                        vm.ScanedText = buttonText;
                        OnPropertyChanged(vm.ScanedText);
                        
                        Scantxt.Focus();
                    });
                };
                await Application.Current.MainPage.Navigation.PushModalAsync(scanPage);
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Sets KB on the view model and returns focus to Scantxt.
        /// </summary>
        private void Button_Clicked_1(object sender, EventArgs e)
        {
            (this.BindingContext as IndentViewModel).KB = true;

            Scantxt.Focus();
        }
        #endregion
    }
}
