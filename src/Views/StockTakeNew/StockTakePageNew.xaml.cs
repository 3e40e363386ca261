/*
 * Runs a stock-take screen. On its first appearance it copies the locally stored stock rows into
 * the view model's StockData and then clears that store, so from then on the rows live only in the
 * page. Scanned codes reach the view model's ScanedText either from the Scantxt entry or from a
 * modal ZXing camera page, and the entry is refocused after each step so scanner input keeps
 * landing there. Each quantity edit is checked for the row and turned into a Variance against
 * BatchQty for batch rows or Qoh otherwise.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using TalriTra.DB;
using TalriTra.Models.StockTake;
using TalriTra.Renderers;
using TalriTra.SqliteModel;
using TalriTra.ViewModels.Home;
using TalriTra.ViewModels.StockTakeNew;
using TalriTra.Models.TO;
using TalriTra.Views.Home;

namespace TalriTra.Views.StockTakeNew {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	[Preserve(AllMembers = true)]
	public partial class StockTakePageNew : ContentPage {
		public INotifyPropertyChanged Model { get; set; }
		ZXing.Net.Mobile.Forms.ZXingScannerPage scanPage;

		public StockTakePageNew(ViewModels.StockTakeNew.StockTakeViewModelNew model) {
			Model = model;
			InitializeComponent();
			BindingContext = Model;
			// The quantity handler sends this message after its negative-quantity alert and then
			// unsubscribes it, so only the first such alert refocuses the scan box.
			MessagingCenter.Subscribe<string, bool>("LordaliaPo", "LordaliaIndent", delegate (string sender, bool arg) {
				Device.BeginInvokeOnMainThread(() =>
				{
					Scantxt.Focus();
					return;
				});
				return;
			});
		}

		protected async override void OnAppearing() {
			try {
				base.OnAppearing();
				// The short delay lets the page finish appearing before focus is asked for.
				// Loading runs only while StockData is empty, so coming back from the modal
				// scanner does not reload.
				await Task.Delay(100);
				Scantxt.Focus();
				if((BindingContext as StockTakeViewModelNew).StockData.Count() <= 0) {
					await LoadItems(true);
				}
			} catch(Exception) { }
		}

		/// <summary>
		/// Always consumes the hardware back button, so the page is left through the tap handler's
		/// navigation to HomePage.
		/// </summary>
		protected override bool OnBackButtonPressed() {
			try {
				return true;
			} catch(Exception) {
				return false;
			}
		}

		private async Task LoadItems(bool showActivityIndicator) {
			var vm = BindingContext as StockTakeViewModelNew;
			// ItemCount is set from the number of stored rows before any copying. Each row is then
			// copied field by field into a new StockModel.
			var llist = LordaliaLocalDB.Instance.GetStockLocalData();
			vm.ItemCount = llist.Count();

			ObservableCollection<StockModel> list = new ObservableCollection<StockModel>();
			foreach(var l in llist) {
				StockModel obj = new StockModel();
				obj.SkuCode = l.SkuCode;
				obj.SkuLongName = l.SkuLongName;
				obj.EanCode = l.EanCode;
				obj.Qty = l.Qty;
				obj.HSNCode = l.HSNCode;
				obj.BatchFlag = l.BatchFlag;
				obj.BatchType = l.BatchType;
				obj.BatchNo = l.BatchNo;
				obj.NoOfDays = l.NoOfDays;
				obj.ExpiryDate = l.ExpiryDate;
				obj.BatchId = l.BatchId;
				obj.MultipriceId = l.MultipriceId;
				obj.Qoh = l.Qoh;
				obj.BatchQty = l.BatchQty;
				obj.AllowDecimal = l.AllowDecimal;
				list.Add(obj);
			}
			vm.StockData = list;
			// The store is cleared only after the copy, so an exception before this line leaves
			// the stored rows for the next load.
			LordaliaLocalDB.Instance.DeleteStockLocalData();
		}
		async void TapGestureRecognizer_Tapped(object sender, EventArgs e) {
			await Application.Current.MainPage.Navigation.PushModalAsync(new HomePage(new HomePageViewModel()));
		}

		async void Scantxt_Completed(object sender, EventArgs e) {
			StockTakeViewModelNew vm = BindingContext as StockTakeViewModelNew;
			try {
				// The text is read after an 80 ms delay and handed to the view model, then the
				// entry is emptied so the next scan starts clean.
				Device.BeginInvokeOnMainThread(async () =>
				{
					var scannedData = string.Empty;
					await Task.Delay(80);
					scannedData = Scantxt.Text;
					vm.ScanedText = scannedData;
					Scantxt.Text = "";
					Scantxt.Focus();
				});
			} catch(Exception) { }
		}

		protected override void OnDisappearing() {
			// A page opened over this one (the camera) leaves it open, still listening.
			if (Application.Current.MainPage.Navigation.ModalStack.Contains(this))
				return;
			MessagingCenter.Unsubscribe<string, StockModelBatch>("LordaliaTO", "SendBatchToutData");
		}

		void stepper_ValueChanged(object sender, ValueChangedEventArgs e) {
		}

		async void btnIncrease_Click(object sender, EventArgs e) {
			var item = (StockModel)((Button)sender).BindingContext;
			// Only the row object changes here, while the decrease handler also copies the new
			// value into the view model's Quantity.
			item.Qty += 1;
		}
		async void btnDecrease_Click(object sender, EventArgs e) {
			var dtl = BindingContext as StockTakeViewModelNew;
			var item = (StockModel)((Button)sender).BindingContext;
			item.Qty -= 1;
			dtl.Quantity = item.Qty;
		}

		private void Scantxt_Unfocused(object sender, FocusEventArgs e) {
			// Pulls focus back whenever the scan entry loses it.
			Scantxt.Focus();
		}

		private async void DeleteBtn_Clicked(object sender, EventArgs e) {
			try {
				var vm = BindingContext as StockTakeViewModelNew;
				var item = (Image)sender;
				var tempList = (StockModel)item.BindingContext;
				// Batch rows are matched case-insensitively by SkuCode plus ExpiryDate, and other
				// rows by SkuCode alone. Only the first match is removed, and ItemCount drops by
				// one for each confirmed removal.
				if(tempList.BatchFlag == true) {
					var res = await DisplayAlert("Confirmation", "Are you sure you want to Remove?", "OK", "Cancel");
					if(res) {
						tempList = vm.StockData.Where(a => (a.SkuCode.ToLower() == tempList.SkuCode.ToLower() && a.ExpiryDate.ToLower() == tempList.ExpiryDate.ToLower())).FirstOrDefault();
						vm.StockData.Remove(tempList);
						vm.ItemCount -= 1;
					}
				} else {
					var res = await DisplayAlert("Confirmation", "Are you sure you want to Remove?", "OK", "Cancel");
					if(res) {
						tempList = vm.StockData.Where(a => a.SkuCode.ToLower() == tempList.SkuCode.ToLower()).FirstOrDefault();
						vm.StockData.Remove(tempList);
						vm.ItemCount -= 1;
					}
				}
			} catch(Exception) { }
		}
		public bool IsNumber(string input) {
			// Matches digits with an optional point and up to three decimals, so "12", "12." and
			// "12.345" pass, while "12.3456", "-1" and "" fail. A null input throws, which the
			// caller's catch absorbs.
			return Regex.IsMatch(input, @"^\d+(?:\.\d{0,3})?$");
		}
		private async void QTYtxt_TextChanged(object sender, TextChangedEventArgs e) {
			try {
				var vm = BindingContext;
				var ent = (Entry)sender;
				var tempList = (StockModel)ent.BindingContext;
				var strQty = ent.Text;
				// For decimal rows, text that fails IsNumber is reverted to the old value, so an
				// empty box or a minus sign is undone here.
				if(tempList.AllowDecimal == true) {
					if(IsNumber(strQty) == false) {
						ent.Text = e.OldTextValue;
						return;
					}
					if(!string.IsNullOrWhiteSpace(strQty)) {
						if(strQty.Contains('-') == true) {
							ent.Text = "0";
							await Application.Current.MainPage.DisplayAlert("Info", "Quantity Should Not Be Less Than Zero", "Return");
							MessagingCenter.Send("LordaliaPo", "LordaliaIndent", false);
							MessagingCenter.Unsubscribe<string, bool>("LordaliaPo", "LordaliaIndent");
						}
					}
					if(tempList.BatchFlag == true) {
						// Variance is the expected amount minus the counted one: BatchQty 10 with
						// text "7.5" gives 2.5.
						tempList.Variance = tempList.BatchQty - Convert.ToDecimal(strQty);
					} else {
						tempList.Variance = tempList.Qoh - Convert.ToDecimal(strQty);
					}
				} else {
					if(!string.IsNullOrWhiteSpace(strQty)) {
						if(strQty.Contains('-') == true) {
							ent.Text = "0";
							await Application.Current.MainPage.DisplayAlert("Info", "Quantity Should Not Be Less Than Zero", "Return");
							MessagingCenter.Send("LordaliaPo", "LordaliaIndent", false);
							MessagingCenter.Unsubscribe<string, bool>("LordaliaPo", "LordaliaIndent");
							return;
						}
						// Whole-number rows drop the point instead, so "12." becomes "12". Setting
						// Text raises this handler again, and that second run computes the
						// variance.
						if(strQty.Contains('.')) {
							ent.Text = strQty.Replace(".", string.Empty);
							return;
						}
						if(tempList.BatchFlag == true) {
							// This uses strQty as read at the start of the handler. Any
							// conversion failure is caught by the handler's catch block.
							tempList.Variance = tempList.BatchQty - Convert.ToDecimal(strQty);
						} else {
							// For example, Qoh 20 with text "18" gives a Variance of 2.
							tempList.Variance = tempList.Qoh - Convert.ToDecimal(strQty);
						}
					}
				}
			} catch(Exception) { }
		}

		private async void Button_Clicked(object sender, EventArgs e) {
			try {
				scanPage = new ZXing.Net.Mobile.Forms.ZXingScannerPage();
				// Stops scanning, then on the main thread closes the modal scanner and passes the
				// decoded text to ScanedText after an 80 ms delay.
				scanPage.OnScanResult += delegate (ZXing.Result result) {
					scanPage.IsScanning = false;
					var format = result.BarcodeFormat.ToString();
					Device.BeginInvokeOnMainThread(async () =>
					{
						await Application.Current.MainPage.Navigation.PopModalAsync();
						var scannedText = string.Empty;
						await Task.Delay(80);
						scannedText = result.Text;
						StockTakeViewModelNew vm = BindingContext as StockTakeViewModelNew;
						vm.ScanedText = scannedText;
						OnPropertyChanged(vm.ScanedText);
						Scantxt.Focus();
					});
				};
				// A new scanner page is built on every click and replaces the one held in the
				// field.
				await Application.Current.MainPage.Navigation.PushModalAsync(scanPage);
			} catch(Exception) { }
		}
		private void Button_Clicked_1(object sender, EventArgs e) {
			try {
				(BindingContext as StockTakeViewModelNew).KB = true;
				// Turns on the view model's KB flag before refocusing the scan entry.
				Scantxt.Focus();
			} catch(Exception) { }
		}
	}
}
