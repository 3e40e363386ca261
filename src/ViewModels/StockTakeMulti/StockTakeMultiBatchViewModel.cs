/*
 * Fetches the batch rows for one stock-take SKU from the server and exposes them as BatchItems for
 * binding. Each constructor wires RefreshCommand to a loader. The one-argument form takes the SKU
 * from the module, and the two-argument form keeps the SKU in SkuCode and reads it when the
 * command runs. Each loader checks for a network, checks that a public host can be reached, sends
 * a GET built from the tenant location code and the SKU, and then decodes a JSON string that
 * itself holds a JSON array of StockBatchdata. RunSpinner and ButtonEnDB are busy and enable flags
 * set around the request, user-facing messages go through a shared Popup_ViewModel, and caught
 * exceptions go only to the audit log.
 */
using TalriTra.DB;
using TalriTra.Helpers;
using TalriTra.Models.StockTake;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Http;
using Xamarin.Forms;
using Plugin.Connectivity;
using TalriTra.SqliteModel;
using TalriTra.Views.StockTake;
using TalriTra.Models;

namespace TalriTra.ViewModels.StockTakeMulti
{
   public class StockTakeMultiBatchViewModel : ViewModelBase
    {
        bool _runSpinner;
        private bool buttonEnDB;
        public ObservableCollection<StockBatchdata> batchItems;
        /// <summary>
        /// A single popup helper shared by both loaders for every alert they raise: no connection,
        /// host not reachable, HTTP error or no data.
        /// </summary>
        Popup_ViewModel pv = new Popup_ViewModel();
        /// <summary>
        /// Set only by the two-argument constructor; the loaders use the module passed to them
        /// rather than reading this property.
        /// </summary>
        private MultiStockTakeModule _TOutModelObjBatchOld;
        private StockModelBatch _TOutModelObjBatch;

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
            get { return buttonEnDB; }
            set
            {
                buttonEnDB = value;
                OnPropertyChanged("ButtonEnDB");
            }
        }

        /// <summary>
        /// For getting and seting the batch items of the selected SKU.
        /// </summary>
        public ObservableCollection<StockBatchdata> BatchItems
        {
            get { return batchItems; }
            // A null assignment is ignored, so BatchItems stays non-null once the constructor has
            // run; setting BatchItems = null keeps the previous rows.
            set { if (value != null) { batchItems = value; OnPropertyChanged("BatchItems"); } }
        }
        public MultiStockTakeModule TOutModelObjBatchOld
        {
            get { return _TOutModelObjBatchOld; }
            set { _TOutModelObjBatchOld = value; OnPropertyChanged("TOutModelObjBatchOld"); }
        }
        public StockModelBatch TOutModelObjBatch
        {
            get { return _TOutModelObjBatch; }
            set { _TOutModelObjBatch = value; OnPropertyChanged("TOutModelObjBatch"); }
        }

        StockBatchdata selectedBillItem;
        /// <summary>
        /// For getting and seting selected billed Item of search result.
        /// </summary>
        public StockBatchdata SelectedBillItem
        {
            get { return selectedBillItem; }
            set { selectedBillItem = value; OnPropertyChanged("SelectedBillItem"); }
        }

        public Command RefreshCommand { get; set; }
        string _skuCode;
        public string SkuCode
        {
            get { return _skuCode; }
            // A null SKU is ignored and the earlier value is kept, so a refresh never sends a null
            // Parameter from this property.
            set { if(value != null) { _skuCode = value; OnPropertyChanged("SkuCode"); } }
        }
        bool runSpinnerED;
        public bool RunSpinnerED
        {
            get { return runSpinnerED; }
            set
            {
                runSpinnerED = value;
                OnPropertyChanged("RunSpinnerED");
            }
        }
        /// <summary>
        /// Used when the module carries its own SKU; nothing is loaded until RefreshCommand runs,
        /// and each run passes model.SkuCode to the server.
        /// </summary>
        public StockTakeMultiBatchViewModel(MultiStockTakeModule model)
        {
            ButtonEnDB = true;
            BatchItems = new ObservableCollection<StockBatchdata>();
            RefreshCommand = new Command(async () =>
            {
                ButtonEnDB = false;
                // TOBatchList is async void and is not awaited, so control comes back at its first
                // await and ButtonEnDB is set to true again before the reply arrives.
                TOBatchList(model);
                ButtonEnDB = true;
            });
        }

        /// <summary>
        /// Used when the SKU is chosen separately; the lambda reads the SkuCode property each time
        /// it runs, so a SkuCode changed after construction is the one the next refresh sends.
        /// </summary>
        public StockTakeMultiBatchViewModel(MultiStockTakeModule model, string strSKuCOde)
        {
            SkuCode = strSKuCOde;
            ButtonEnDB = true;
            TOutModelObjBatchOld = model;
            BatchItems = new ObservableCollection<StockBatchdata>();
            RefreshCommand = new Command(async () =>
            {
                ButtonEnDB = false;
                TOBatchListNew(model, SkuCode);
                ButtonEnDB = true;
            });
        }

        /// <summary>
        /// Loads batches for the SkuCode argument; the model is used only for the audit text. Being
        /// async void, callers cannot await it or see when BatchItems has been replaced.
        /// </summary>
        public async void TOBatchListNew(MultiStockTakeModule model, string SkuCode)
        {
            AuditController.AuditLog("MultiStockTake", "MultiStock BatchListNew List Opened with Skucode " + model.SkuCode + " and SkuLongName " + model.SkuLongName + " ");
            buttonEnDB = false;
            try
            {
                buttonEnDB = false;
                // Two checks come before any request: the device must report a network, and then a
                // public host must answer on port 80 within 5000 ms. Each check that fails shows
                // its own Network Error popup and sends nothing.
                if (CrossConnectivity.Current.IsConnected)
                {
                    var reachable = await CrossConnectivity.Current.IsRemoteReachable("https://google.com", 80, 5000);
                    if (reachable)
                    {
                        RunSpinner = true;
                        buttonEnDB = false;
                        HttpClient httpClient = new HttpClient();
                        // TimeSpan(0, 20, 0) means 0 hours, 20 minutes and 0 seconds, which
                        // replaces HttpClient's default 100-second timeout for this request.
                        httpClient.Timeout = new TimeSpan(0, 20, 0);
                        // Tenant info is read from the local database; its LocCode chooses the
                        // location whose batches the server returns.
                        var up = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();

                        // The location comes from the locally stored tenant info and the product
                        // from the SkuCode argument; both are concatenated without URL encoding.
                        string uri = Constants.ApplicationURL + "/api/StockTakeApi/BatchStockGet?zumo-api-version=2.0.0&LocCode=" + up.LocCode + "&Readtype=batchdata&Parameter=" + SkuCode;
                        HttpResponseMessage response = await httpClient.GetAsync(new Uri(uri));
                        RunSpinner = true;
                        buttonEnDB = false;
                        // On a non-success status an error is shown to the user and RunSpinner is
                        // cleared.
                        if (response.IsSuccessStatusCode)
                        {
                            buttonEnDB = false;
                            // GetAsync has already buffered the whole body, so blocking on .Result
                            // here only waits for the buffered content to be turned into a string.
                            string result = response.Content.ReadAsStringAsync().Result;
                            // An empty body leaves BatchItems untouched; the spinner is stopped
                            // and the user is told no data is available.
                            if (result.Length > 0)
                            {
                                // The body is a JSON-encoded string whose value is again JSON, so
                                // it is decoded twice: a body such as "[{...}]" (quotes included)
                                // first becomes the text [{...}], which the second call parses
                                // into rows.
                                var batchResult = JsonConvert.DeserializeObject<string>(result);
                                // Only the exact text [] counts as no data; any other text goes on
                                // to the second parse, and JSON that fails to parse ends in the
                                // catch block.
                                if (batchResult != "[]")
                                {
                                    buttonEnDB = false;
                                    var batchData = JsonConvert.DeserializeObject<ObservableCollection<StockBatchdata>>(batchResult);
                                    // Replaces the whole collection instead of adding to it, so
                                    // the view rebinds through the BatchItems notification and
                                    // earlier rows are gone.
                                    BatchItems = batchData;
                                    RunSpinner = false;
                                    buttonEnDB = true;
                                }
                                else
                                {
                                    buttonEnDB = false;
                                    pv.PopupAlertMethod("Info", "Data is not available", "Return");
                                    // Clears the current collection in place, so rows from an
                                    // earlier refresh do not stay on screen after a query that
                                    // finds no data.
                                    BatchItems.Clear();
                                    buttonEnDB = true;
                                }
                                // This runs after both branches, so the spinner stops whether rows
                                // arrived or the array was empty.
                                RunSpinner = false;
                            }
                            else
                            {
                                RunSpinner = false;
                                pv.PopupAlertMethod("Info", "Data is not available", "Return");
                            }
                        }
                        else
                        {
                            RunSpinner = false;
                            pv.PopupAlertMethod("Error", "Unable to load batch data", "OK");
                        }
                    }
                    else
                    {
                        pv.PopupAlertMethod("Network Error", "Bad internet connectivity", "OK");
                    }
                }
                else
                    pv.PopupAlertMethod("Network Error", "You don't have internet connection", "OK");
            }
            catch (Exception connectEx)
            {
                // Any exception inside the try, such as a network failure, a timeout or malformed
                // JSON, is only written to the audit log. No popup is shown, and RunSpinner keeps
                // whatever value it had.
                AuditController.AuditLog("MultiStockTake", "MultiStock BatchListNew List Method with Exception " + connectEx.Message + "");
            }
        }
        /// <summary>
        /// Sends the same request and parses the reply the same way as TOBatchListNew. Only the
        /// Parameter value differs, taken here from model.SkuCode, and an empty response body ends
        /// without a popup.
        /// </summary>
        public async void TOBatchList(MultiStockTakeModule model)
        {
            AuditController.AuditLog("MultiStockTake", "MultiStock BatchList Opened with Skucode " + model.SkuCode + " and SkuLongName " + model.SkuLongName + " ");
            buttonEnDB = false;
            try
            {
                buttonEnDB = false;
                if (CrossConnectivity.Current.IsConnected)
                {
                    var reachable = await CrossConnectivity.Current.IsRemoteReachable("https://google.com", 80, 5000);
                    if (reachable)
                    {
                        RunSpinner = true;
                        buttonEnDB = false;
                        HttpClient httpClient = new HttpClient();
                        httpClient.Timeout = new TimeSpan(0, 20, 0);
                        var up = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();
                       
                        // The query string matches TOBatchListNew: LocCode comes from the stored
                        // tenant info, and Parameter is the module's own SKU, concatenated without
                        // URL encoding.
                        string uri = Constants.ApplicationURL + "/api/StockTakeApi/BatchStockGet?zumo-api-version=2.0.0&LocCode=" + up.LocCode + "&Readtype=batchdata&Parameter=" + model.SkuCode;
                        HttpResponseMessage response = await httpClient.GetAsync(new Uri(uri));
                        RunSpinner = true;
                        buttonEnDB = false;
                        if (response.IsSuccessStatusCode)
                        {
                            buttonEnDB = false;
                            string result = response.Content.ReadAsStringAsync().Result;
                            if (result.Length > 0)
                            {
                                var batchResult = JsonConvert.DeserializeObject<string>(result);
                                if (batchResult != "[]")
                                {
                                    buttonEnDB = false;
                                    var batchData = JsonConvert.DeserializeObject<ObservableCollection<StockBatchdata>>(batchResult);
                                    BatchItems = batchData;
                                    RunSpinner = false;
                                    buttonEnDB = true;
                                }
                                else
                                {
                                    buttonEnDB = false;
                                    pv.PopupAlertMethod("Info", "Data is not available", "Return");
                                    BatchItems.Clear();
                                    buttonEnDB = true;
                                }
                                RunSpinner = false;
                            }
                        }
                        else
                        {
                            RunSpinner = false;
                            pv.PopupAlertMethod("Error", "Unable to load batch data", "OK");
                        }
                    }
                    else
                    {
                        pv.PopupAlertMethod("Network Error", "Bad internet connectivity", "OK");
                    }
                }
                else
                    pv.PopupAlertMethod("Network Error", "You don't have internet connection", "OK");
            }
            catch (Exception connectEx)
            {
                AuditController.AuditLog("MultiStockTake", "MultiStock BatchList List Method with Exception " + connectEx.Message + "");
            }
        }
       
    }
}
