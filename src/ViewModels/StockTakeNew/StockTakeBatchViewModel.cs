/*
 * Loads the batches of one SKU at the user's location for the stock take batch popup. The
 * constructor stores the counted item and the SKU but does not load anything; batches arrive only
 * when RefreshCommand runs BatchList. BatchList checks the connection and a remote host, then
 * replaces BatchItems with the decoded reply or clears it when the reply is empty.
 * SelectedBillItem and TOutModelObjBatch are public for the page; nothing in this class assigns
 * them.
 */
using Newtonsoft.Json;
using Plugin.Connectivity;
using System;
using System.Collections.ObjectModel;
using System.Net.Http;
using TalriTra.DB;
using TalriTra.Models.StockTake;
using Xamarin.Forms;

namespace TalriTra.ViewModels.StockTakeNew
{
    /// <summary>
    /// The batches of one item with stock at the user's location, for the stock take batch popup.
    /// </summary>
    public class StockTakeBatchViewModel : ViewModelBase
    {
        bool _runSpinner;
        ObservableCollection<StockBatchdata> batchItems;
        Popup_ViewModel pv = new Popup_ViewModel();
        private StockModel _TOutModelObjBatchOld;
        private StockModelBatch _TOutModelObjBatch;
        StockBatchdata selectedBillItem;
        string _skuCode;

        public bool RunSpinner
        {
            get { return _runSpinner; }
            set
            {
                _runSpinner = value;
                OnPropertyChanged("RunSpinner");
            }
        }

        public ObservableCollection<StockBatchdata> BatchItems
        {
            get { return batchItems; }
            // A null value is ignored, so BatchItems.Clear in BatchList always has a collection.
            set { if (value != null) { batchItems = value; OnPropertyChanged("BatchItems"); } }
        }

        /// <summary>
        /// The counted item the batch is picked for.
        /// </summary>
        public StockModel TOutModelObjBatchOld
        {
            get { return _TOutModelObjBatchOld; }
            set { _TOutModelObjBatchOld = value; OnPropertyChanged("TOutModelObjBatchOld"); }
        }

        /// <summary>
        /// The item with the picked batch, sent to the stock take page.
        /// </summary>
        public StockModelBatch TOutModelObjBatch
        {
            get { return _TOutModelObjBatch; }
            set { _TOutModelObjBatch = value; OnPropertyChanged("TOutModelObjBatch"); }
        }

        public StockBatchdata SelectedBillItem
        {
            get { return selectedBillItem; }
            set { selectedBillItem = value; OnPropertyChanged("SelectedBillItem"); }
        }

        public string SkuCode
        {
            get { return _skuCode; }
            // A null SKU is ignored; if the constructor is given null, the field stays null.
            set { if (value != null) { _skuCode = value; OnPropertyChanged("SkuCode"); } }
        }

        public Command RefreshCommand { get; set; }

        public StockTakeBatchViewModel(StockModel model, string strSKuCOde)
        {
            SkuCode = strSKuCOde;
            TOutModelObjBatchOld = model;
            BatchItems = new ObservableCollection<StockBatchdata>();
            // The lambda reads SkuCode when the command runs, so a later change to SkuCode is
            // used.
            RefreshCommand = new Command(() => BatchList(SkuCode));
        }

        /// <summary>
        /// Loads the item's batches at the user's location into BatchItems.
        /// </summary>
        public async void BatchList(string skuCode)
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    if (await CrossConnectivity.Current.IsRemoteReachable("https://google.com", 80, 5000))
                    {
                        // The spinner starts only after both connectivity checks pass.
                        RunSpinner = true;
                        HttpClient httpClient = new HttpClient { Timeout = TimeSpan.FromMinutes(20) };
                        var up = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();
                        // The base address comes from Constants.ApplicationURL, while the location
                        // code comes from the stored tenant info.
                        string uri = Constants.ApplicationURL + "/api/StockTakeApi/BatchStockGet?zumo-api-version=2.0.0&LocCode=" + up.LocCode + "&Readtype=batchdata&Parameter=" + skuCode;
                        HttpResponseMessage response = await httpClient.GetAsync(new Uri(uri));
                        if (response.IsSuccessStatusCode)
                        {
                            // The reply is a JSON string holding the array text, so it is decoded
                            // twice, once here and once below.
                            var batchResult = JsonConvert.DeserializeObject<string>(await response.Content.ReadAsStringAsync());
                            if (batchResult != "[]")
                            {
                                // Replacing the collection raises the BatchItems change so the
                                // popup list rebinds.
                                BatchItems = JsonConvert.DeserializeObject<ObservableCollection<StockBatchdata>>(batchResult);
                            }
                            else
                            {
                                pv.PopupAlertMethod("Info", "Data is not available", "Return");
                                // An empty array clears any batches shown from an earlier refresh.
                                BatchItems.Clear();
                            }
                        }
                        // A failed status code reaches this line with the list unchanged and no
                        // message.
                        RunSpinner = false;
                    }
                    else
                    {
                        pv.PopupAlertMethod("Network Error", "Bad internet connectivity", "OK");
                    }
                }
                else
                    pv.PopupAlertMethod("Network Error", "You don't have internet connection", "OK");
            }
            catch (Exception)
            {
                // An exception skips the reset above, so the spinner is stopped here instead.
                RunSpinner = false;
            }
        }
    }
}
