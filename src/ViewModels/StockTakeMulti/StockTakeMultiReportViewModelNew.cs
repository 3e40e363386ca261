/*
 * Holds the multi stock-take lines passed in for a report and shows their total quantity. The
 * constructor stores the collection and computes SumQty from it once. Adding or removing lines
 * later does not change SumQty unless it is set again. The other properties raise change
 * notifications when they are assigned, and SubmitCommand is not assigned by this constructor.
 */
using TalriTra.DB;
using TalriTra.Helpers;
using TalriTra.Models;
using TalriTra.Models.StockTake;
using TalriTra.SqliteModel;
using TalriTra.Views.StockTake;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Connectivity;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using Xamarin.Forms;

namespace TalriTra.ViewModels.StockTakeMulti
{
    public class StockTakeMultiReportViewModelNew : ViewModelBase
    {
        ObservableCollection<MultiStockTakeModule> stockTakeData;
        private ObservableCollection<StockTakeSqlModel> stockTakeLocalData;
        bool _runSpinner;
        private bool _buttonEnDB;
        private string _processText;
        private decimal _SumQty;
        Popup_ViewModel pv = new Popup_ViewModel();
        public ObservableCollection<MultiStockTakeModule> StockTakeData
        {
            get { return stockTakeData; }
            // A null assignment is ignored, so StockTakeData keeps its previous value and stays
            // null if it was never set.
            set { if (value != null) { stockTakeData = value; OnPropertyChanged("StockTakeData"); } }
        }
        public ObservableCollection<StockTakeSqlModel> StockTakeLocalData
        {
            get { return stockTakeLocalData; }
            set { if (value != null) { stockTakeLocalData = value; OnPropertyChanged("StockTakeLocalData"); } }
        }
        public bool RunSpinner
        {
            get { return _runSpinner; }
            set
            {
                _runSpinner = value;
                OnPropertyChanged("RunSpinner");
            }
        }
        public bool ButtonEnDB
        {
            get { return _buttonEnDB; }
            set
            {
                _buttonEnDB = value;
                OnPropertyChanged("ButtonEnDB");
            }
        }
        public string ProcessText
        {
            get { return _processText; }
            set
            {
                _processText = value;
                OnPropertyChanged("ProcessText");
            }
        }
        public decimal SumQty
        {
            get
            {
                return _SumQty;
            }
            set
            {
                _SumQty = value;
                OnPropertyChanged("SumQty");
            }
        }
        public Command SubmitCommand { get; set; }
        public StockTakeMultiReportViewModelNew(ObservableCollection<MultiStockTakeModule> data)
         {
            ButtonEnDB = true;
            StockTakeData = data;
            // The total is computed once here: for example, lines with Qty 2.5, 1 and 4 give
            // SumQty 7.5, and an empty collection gives 0. The data argument must not be null,
            // because the setter ignores null and Sum would then run on a null StockTakeData.
            SumQty = StockTakeData.Sum(a => a.Qty);
        }
    }
}
