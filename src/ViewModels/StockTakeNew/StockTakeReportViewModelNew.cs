/*
 * Backs a stock take report screen: it holds the counted items handed in by the caller and their
 * total quantity. It can also save those items to the local database after the user confirms.
 * LocalDBSave shows a confirmation popup. On "yes" it copies every item into a local row, stamps
 * all rows with one shared batch Id, inserts them, clears the on-screen list, broadcasts a clear
 * message and closes the modal page.
 */
using TalriTra.DB;
using TalriTra.Models.StockTake;
using TalriTra.SqliteModel;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace TalriTra.ViewModels.StockTakeNew
{
    public class StockTakeReportViewModelNew : ViewModelBase
    {
        private ObservableCollection<StockModel> stockTakeData;
        /// <summary>
        /// The setter ignores null, so assigning null keeps the previous list and raises no change
        /// notification.
        /// </summary>
        public ObservableCollection<StockModel> StockTakeData
        {
            get { return stockTakeData; }
            set
            {
                if (value != null)
                {
                    stockTakeData = value;
                    OnPropertyChanged("StockTakeData");
                }

            }
        }

        /// <summary>
        /// Starts empty and is reused as the insert buffer on every save.
        /// </summary>
        private ObservableCollection<StockTakeSqlModel> stockTakeLocalData = new ObservableCollection<StockTakeSqlModel>();
        public ObservableCollection<StockTakeSqlModel> StockTakeLocalData
        {
            get { return stockTakeLocalData; }
            set
            {
                if (value != null)
                {
                    stockTakeLocalData = value;
                    OnPropertyChanged("StockTakeLocalData");
                }

            }
        }

        private bool _runSpinner;
        public bool RunSpinner
        {
            get { return _runSpinner; }
            set
            {
                _runSpinner = value;
                OnPropertyChanged("RunSpinner");
            }
        }


        private bool _buttonEnDB;
        public bool ButtonEnDB
        {
            get { return _buttonEnDB; }
            set
            {
                _buttonEnDB = value;
                OnPropertyChanged("ButtonEnDB");
            }
        }

        private string _processText;
        public string ProcessText
        {
            get { return _processText; }
            set
            {
                _processText = value;
                OnPropertyChanged("ProcessText");
            }
        }

        /// <summary>
        /// Computed once in the constructor; later edits to StockTakeData, including the clear
        /// after saving, do not update it.
        /// </summary>
        private decimal _SumQty;
        public decimal SumQty
        {
            get { return _SumQty; }
            set
            {
                _SumQty = value;
                OnPropertyChanged("SumQty");
            }
        }
        public Command SubmitCommand { get; set; }
        /// <summary>
        /// Supplies the content for the confirmation popup shown by LocalDBSave.
        /// </summary>
        Popup_ViewModel pv = new Popup_ViewModel();
        public StockTakeReportViewModelNew(ObservableCollection<StockModel> data)
        {
            ButtonEnDB = true;
            StockTakeData = data;
            // Because the setter skips null, a null data argument leaves StockTakeData null and
            // this Sum throws. With quantities 2 and 3.5, SumQty is 5.5.
            SumQty = StockTakeData.Sum(a => a.Qty);
        }

        /// <summary>
        /// Being async void, callers cannot await it or observe failures; results show only as
        /// database rows, UI changes and navigation.
        /// </summary>
        public async void LocalDBSave()
        {
            var saveLocalPopup = new Pages.Popup_View(pv.ClearMethod("Alert", "Internet is not available or Unable to Post, Do you want to save data Local", "Ok", "Return"));
            var saveLocal = await saveLocalPopup.Show();
            // Any answer other than true leaves the data untouched.
            if (saveLocal == true)
            {
                try
                {
                    // Read once for the whole batch; if it returns null, reading LocCode below
                    // throws and the catch block shows the alert.
                    TenantAPIURLInfo getLocCode = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();
                    // Every row gets this same Id so the batch can be told apart later. It is
                    // built from 4 GUID characters, the current date and time, and the item count,
                    // so for 3 items it ends in "Items Count3".
                    string shipId = "Indent -" + Guid.NewGuid().ToString().Substring(0, 4) + DateTime.Now.ToString("dd/MMM/yyy") + "- " + DateTime.Now.ToShortTimeString() + "Items Count" + StockTakeData.Count.ToString();
                    // Cleared first so rows from an earlier failed attempt are not inserted again.
                    StockTakeLocalData.Clear();
                    foreach (var item in StockTakeData)
                    {
                        StockTakeSqlModel stock = new StockTakeSqlModel();
                        stock.Id = shipId;
                        stock.LocCode = getLocCode.LocCode;
                        stock.UserId = LordaliaLocalDB.UserId;
                        stock.SkuCode = item.SkuCode;
                        stock.SkuLongName = item.SkuLongName;
                        stock.Qty = item.Qty;
                        stock.EanCode = item.EanCode;
                        stock.HSNCode = item.HSNCode;
                        stock.BatchFlag = item.BatchFlag;
                        stock.BatchType = item.BatchType;
                        stock.BatchNo = item.BatchNo;
                        stock.NoOfDays = item.NoOfDays;
                        stock.ExpiryDate = item.ExpiryDate;
                        stock.BatchId = item.BatchId;
                        stock.MultipriceId = item.MultipriceId;
                        stock.Qoh = item.Qoh;
                        stock.AllowDecimal = item.AllowDecimal;
                        StockTakeLocalData.Add(stock);
                    }
                    LordaliaLocalDB.Instance.InsertStockTakeLocalData(StockTakeLocalData);
                    // Runs only after the insert returns, so if the insert throws, the counted
                    // items stay on screen.
                    StockTakeData.Clear();
                    // Other screens subscribed to "LordaliaStockTakeClear" with sender type string
                    // are told to clear their count. The bool sent is false.
                    MessagingCenter.Send<string, bool>("LordaliaPo", "LordaliaStockTakeClear", false);
                    await App.Current.MainPage.Navigation.PopModalAsync(true);
                }
                catch (Exception)
                {
                    // Catches failures from any step above, including the navigation after a
                    // successful save.
                    await App.Current.MainPage.DisplayAlert("Alert", "Unable to save data Local", "Ok");
                }
            }

        }



    }
}
