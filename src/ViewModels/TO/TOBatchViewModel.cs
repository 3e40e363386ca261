/*
 * Loads batch records for one SKU from the server and shows them to a bound view through
 * BatchItems. Each constructor sets RefreshCommand to run one of two nearly identical loaders:
 * TOBatchList takes the SKU from the passed model, and TOBatchListNew takes it from the SkuCode
 * property at the moment the command runs. Each loader checks connectivity and calls the
 * ToutBatchGet endpoint with the tenant's location code. It then decodes a JSON-encoded string
 * into a list, and either replaces BatchItems or clears it. RunSpinner and ButtonEnDB are shared
 * UI flags set throughout, and failures are reported through popup alerts on pv.
 */
using Newtonsoft.Json;
using TalriTra.DB;
using TalriTra.Models.TO;
using TalriTra.SqliteModel;
using System;
using System.Collections.ObjectModel;
using System.Net.Http;
using Xamarin.Forms;
using Plugin.Connectivity;
using System.Net.NetworkInformation;

namespace TalriTra.ViewModels.TO
{
    public class TOBatchViewModel : ViewModelBase
    {
        private bool _runSpinner;
        /// <summary>
        /// Backing field for ButtonEnDB. The loaders write this field directly, so those writes
        /// change the value without raising a property-change notification; only the ButtonEnDB
        /// setter notifies the view.
        /// </summary>
        private bool buttonEnDB;


        /// <summary>
        /// Backing field for BatchItems. It is public, so assigning it from outside raises no
        /// BatchItems notification.
        /// </summary>
        public ObservableCollection<ToutBatchdata> batchItems;

        private TOutModel _TOutModelObjBatchOld;
        private TOutModelBatch _TOutModelObjBatch;
        private ToutBatchdata selectedBillItem;



        private string _skuCode;

        private bool runSpinnerED;
        public bool RunSpinner
        {
            get { return _runSpinner; }
            set
            {
                _runSpinner = value; OnPropertyChanged("RunSpinner");
            }

        }
        public bool ButtonEnDB
        {
            get { return buttonEnDB; }
            set { buttonEnDB = value; OnPropertyChanged("ButtonEnDB"); }
        }

        public ObservableCollection<ToutBatchdata> BatchItems
        {
            get
            {
                return batchItems;
            }
            set
            {
                // Null is ignored, so the list never becomes null after the constructor. A null
                // deserialization result leaves the previous items on screen.
                if (value != null)
                {
                    batchItems = value;
                    OnPropertyChanged("BatchItems");
                }
            }
        }
        public TOutModel TOutModelObjBatchOld
        {
            get { return _TOutModelObjBatchOld; }
            set
            {

                _TOutModelObjBatchOld = value;
                OnPropertyChanged("TOutModelObjBatchOld");
            }
        }
        public TOutModelBatch TOutModelObjBatch
        {
            get { return _TOutModelObjBatch; }
            set
            {

                _TOutModelObjBatch = value;
                OnPropertyChanged("TOutModelObjBatch");
            }
        }
        public ToutBatchdata SelectedBillItem
        {
            get { return selectedBillItem; }
            set
            {
                selectedBillItem = value;
                OnPropertyChanged("SelectedBillItem");
            }
        }
        public string SkuCode
        {
            get { return _skuCode; }
            set
            {
                // Null assignments are dropped, so the refresh command keeps using the last
                // non-null SKU.
                if (value != null)
                {
                    _skuCode = value;
                    OnPropertyChanged("SkuCode");
                }
            }
        }
        public bool RunSpinnerED
        {
            get { return runSpinnerED; }
            set
            {
                runSpinnerED = value;
                OnPropertyChanged("RunSpinnerED");
            }
        }
        public Command RefreshCommand { get; set; }
        /// <summary>
        /// Popup helper used for every alert in this view model.
        /// </summary>
        Popup_ViewModel pv = new Popup_ViewModel();
        public TOBatchViewModel(TOutModel model)
        {
            ButtonEnDB = true;
            BatchItems = new ObservableCollection<ToutBatchdata>();
            // The loader is async void and is not awaited. ButtonEnDB is therefore set back to
            // true as soon as the loader returns control, typically at its first await, and not
            // when loading finishes.
            RefreshCommand = new Command(async () =>
            {
                ButtonEnDB = false;
                TOBatchList(model);
                ButtonEnDB = true;
            });
        }
        /// <summary>
        /// Used when the SKU is supplied separately. The model is kept in TOutModelObjBatchOld and
        /// the SKU in SkuCode.
        /// </summary>
        public TOBatchViewModel(TOutModel model, String strSKuCOde)
        {
           
            SkuCode = strSKuCOde;
            ButtonEnDB = true;
            TOutModelObjBatchOld = model;
            BatchItems = new ObservableCollection<ToutBatchdata>();
            // The lambda reads the SkuCode property when it runs, so a later change to SkuCode
            // alters the next query, while the model argument stays fixed.
            RefreshCommand = new Command(async () =>
            {
                ButtonEnDB = false;
                TOBatchListNew(model, SkuCode);
                ButtonEnDB = true;
            });
        }
        /// <summary>
        /// Fetches batches for the SkuCode argument; the model argument is not read in this method.
        /// </summary>
        public async void TOBatchListNew(TOutModel model, String SkuCode)
        {
            buttonEnDB = false;
            try
            {
                buttonEnDB = false;
                // IsConnected only reports that a network is present. The reachability probe then
                // checks for a real route to a public host on port 80, waiting up to 5000 ms.
                if (CrossConnectivity.Current.IsConnected)
                {

                    var reachable = await CrossConnectivity.Current.IsRemoteReachable("https://google.com", 80, 5000);
                    if (reachable == true)
                    {
                        RunSpinner = true;

                        buttonEnDB = false;
                        HttpClient httpClient = new HttpClient();
                        // TimeSpan(0, 20, 0) is hours, minutes, seconds, so this gives 20 minutes
                        // and replaces the client's default timeout.
                        httpClient.Timeout = new TimeSpan(0, 20, 0);
                        String uri = string.Empty;
                        TenantAPIURLInfo OTenantAPIURLInfo = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();

                        // Example: LocCode L01 and SKU A1 give ApplicationURL +
                        // /api/POAPI/ToutBatchGet?zumo-api-version=2.0.0&LocCode=L01&Readtype=batchdata&Parameter=A1,
                        // with the SKU appended as is.
                        uri = Constants.ApplicationURL + "/api/POAPI/ToutBatchGet?zumo-api-version=2.0.0&LocCode=" + OTenantAPIURLInfo.LocCode + "&Readtype=batchdata&Parameter=" + SkuCode;
                        HttpResponseMessage response = await httpClient.GetAsync(new Uri(uri));
                        RunSpinner = true;
                        buttonEnDB = false;
                        if (response.IsSuccessStatusCode)
                        {
                            buttonEnDB = false;
                            // GetAsync buffers the body by default, so .Result here reads content
                            // that has already been loaded.
                            string json = response.Content.ReadAsStringAsync().Result;
                            // An empty body matches neither branch below, so the list and
                            // RunSpinner are left as they were.
                            if (json.Length > 0)
                            {
                                // The body is a JSON string literal whose text is itself a JSON
                                // array, so it is decoded twice. For example, the quoted body
                                // "[{...}]" becomes the text [{...}], which is then parsed into
                                // items.
                                string batchesJson = JsonConvert.DeserializeObject<string>(json);
                                // Only the exact text [] counts as no data. Variants such as [ ]
                                // go to the deserializer instead and yield an empty collection.
                                if (batchesJson != "[]")
                                {
                                    buttonEnDB = false;
                                    ObservableCollection<ToutBatchdata> batches = JsonConvert.DeserializeObject<ObservableCollection<ToutBatchdata>>(batchesJson);
                                    // Replaces the whole collection through the setter, which
                                    // raises BatchItems so the view rebinds.
                                    BatchItems = batches;
                                    RunSpinner = false;
                                    buttonEnDB = true;

                                }
                                else
                                {
                                    buttonEnDB = false;
                                    pv.PopupAlertMethod("Info", "Data is not available", "Return");
                                    // Empties the existing instance in place, so the bound list
                                    // clears without swapping the collection.
                                    BatchItems.Clear();
                                    buttonEnDB = true;
                                }
                                RunSpinner = false;
                            }

                        }
                        else
                        {
                            RunSpinner = false;
                            buttonEnDB = true;
                            pv.PopupAlertMethod("Error", "Unable to load batch data", "OK");
                        }

                    }
                    else
                    {
                        pv.PopupAlertMethod("Network Error", "Bad internet connectivity", "OK");
                        // RunSpinner has not been set on this path yet, so only the alert is shown
                        // before returning.
                        return;
                    }
                }
                else
                {
                    pv.PopupAlertMethod("Network Error", "You don't have internet connection", "OK");
                }
            }
            catch (Exception ex)
            {
                // Any failure lands here, including invalid JSON, a bad URI or the 20-minute
                // timeout. Because the method is async void it cannot pass errors to a caller, so
                // it shows the exception message in a popup.
                RunSpinner = false;
                buttonEnDB = true;
                pv.PopupAlertMethod("Error", ex.Message, "OK");
            }
        }
        /// <summary>
        /// Same flow as TOBatchListNew, except the SKU comes from model.SkuCode.
        /// </summary>
        public async void TOBatchList(TOutModel model)
        {
            buttonEnDB = false;
            try
            {
                buttonEnDB = false;
                if (CrossConnectivity.Current.IsConnected)
                {

                    var reachable = await CrossConnectivity.Current.IsRemoteReachable("https://google.com", 80, 5000);
                    if (reachable == true)
                    {
                        RunSpinner = true;

                        buttonEnDB = false;
                        HttpClient httpClient = new HttpClient();
                        httpClient.Timeout = new TimeSpan(0, 20, 0);
                        String uri = string.Empty;
                        TenantAPIURLInfo OTenantAPIURLInfo = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();

                        uri = Constants.ApplicationURL + "/api/POAPI/ToutBatchGet?zumo-api-version=2.0.0&LocCode=" + OTenantAPIURLInfo.LocCode + "&Readtype=batchdata&Parameter=" + model.SkuCode;
                        HttpResponseMessage response = await httpClient.GetAsync(new Uri(uri));
                        RunSpinner = true;
                        buttonEnDB = false;
                        // This method has no else branch for a non-success status, so no alert
                        // appears and RunSpinner stays true.
                        if (response.IsSuccessStatusCode)
                        {
                            buttonEnDB = false;
                            string json = response.Content.ReadAsStringAsync().Result;
                            if (json.Length > 0)
                            {
                                string batchesJson = JsonConvert.DeserializeObject<string>(json);
                                if (batchesJson != "[]")
                                {
                                    buttonEnDB = false;
                                    ObservableCollection<ToutBatchdata> batches = JsonConvert.DeserializeObject<ObservableCollection<ToutBatchdata>>(batchesJson);
                                    BatchItems = batches;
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

                    }
                    else
                    {
                        pv.PopupAlertMethod("Network Error", "Bad internet connectivity", "OK");
                        return;
                    }
                }
                else
                {
                    pv.PopupAlertMethod("Network Error", "You don't have internet connection", "OK");
                }
            }
            catch (Exception ex)
            {
                RunSpinner = false;
                buttonEnDB = true;
                pv.PopupAlertMethod("Error", ex.Message, "OK");
            }
        }

    }
}
