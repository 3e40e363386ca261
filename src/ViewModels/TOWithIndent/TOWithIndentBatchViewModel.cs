/*
 * Fetches the batch rows for one SKU from the tenant's web API and exposes them as a bindable
 * list, along with spinner and button-enabled flags for the page. Each constructor stores what it
 * is given and wires RefreshCommand to one of two loaders. Both loaders follow the same path: a
 * connectivity check, a reachability probe, a GET request built from the local tenant record, and
 * a two-step JSON decode into BatchIndentItems. Failures are reported through popups on the shared
 * Popup_ViewModel instance, and no exception is rethrown to the caller.
 */
using Newtonsoft.Json;
using TalriTra.DB;
using TalriTra.Models.TO;
using TalriTra.SqliteModel;
using Plugin.Connectivity;
using System;
using System.Collections.ObjectModel;
using System.Net.Http;
using Xamarin.Forms;

namespace TalriTra.ViewModels.TOWithIndent
{
    public class TOWithIndentBatchViewModel : ViewModelBase
    {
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
        /// <summary>
        /// Backing field for ButtonEnDB. The loaders below write this field directly, so the
        /// getter's value changes but no PropertyChanged is raised; a bound button updates only
        /// when the property setter is used.
        /// </summary>
        private bool buttonEnDB;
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
        /// Assigning this field directly skips both the null guard and the change notification of
        /// the property below.
        /// </summary>
        public ObservableCollection<ToutIndentBatchData> batchIndentItems;
        public ObservableCollection<ToutIndentBatchData> BatchIndentItems
        {
            get { return batchIndentItems; }
            set
            {
                // A null assignment is ignored. If a response deserializes to null, the current
                // list stays on screen and is not unbound.
                if (value != null)
                {
                    batchIndentItems = value;
                    OnPropertyChanged("BatchIndentItems");
                }
            }
        }
        private ToutIndentBatchData selectedBillItem;
        public ToutIndentBatchData SelectedBillItem
        {
            get { return selectedBillItem; }
            set
            {
                selectedBillItem = value;
                OnPropertyChanged("SelectedBillItem");
            }
        }
        private bool runSpinnerED;
        public bool RunSpinnerED
        {
            get { return runSpinnerED; }
            set
            {
                runSpinnerED = value;
                OnPropertyChanged("RunSpinnerED");
            }
        }
        private  string _skuCode;
        public string SkuCode
        {
            get { return _skuCode; }
            set
            {
                // A null value is ignored, so an existing SKU code survives, but an empty string
                // is still accepted.
                if (value != null)
                {
                    _skuCode = value;
                    OnPropertyChanged("SkuCode");
                }
            }
        }
        /// <summary>
        /// Set only by the two-argument constructor.
        /// </summary>
        private ToutIndent _TOutModelObjBatchOld;
        public ToutIndent TOutModelObjBatchOld
        {
            get { return _TOutModelObjBatchOld; }
            set
            {
                _TOutModelObjBatchOld = value;
                OnPropertyChanged("TOutModelObjBatchOld");
            }
        }
        private ToutIndent _TOutModelObjBatch;
        public ToutIndent TOutModelObjBatch
        {
            get { return _TOutModelObjBatch; }
            set
            {
                _TOutModelObjBatch = value;
                OnPropertyChanged("TOutModelObjBatch");
            }
        }
        public Command RefreshCommand { get; set; }
        //Object of Model Popup_ViewModel.cs
        Popup_ViewModel pv = new Popup_ViewModel();
        /// <summary>
        /// This constructor leaves SkuCode unset, so RefreshCommand queries with whatever the page
        /// later assigns to SkuCode.
        /// </summary>
        public TOWithIndentBatchViewModel(ToutIndent model)
        {
            ButtonEnDB = true;
            BatchIndentItems = new ObservableCollection<ToutIndentBatchData>();

            // TOBatchList is async void and is not awaited here. ButtonEnDB goes back to true as
            // soon as the loader reaches its first await, not when the data arrives.
            RefreshCommand = new Command(async () =>
            {
                ButtonEnDB = false;
                TOBatchList(SkuCode);
                ButtonEnDB = true;
            });
        }
        /// <summary>
        /// Keeps the incoming indent in TOutModelObjBatchOld and the SKU for later refreshes.
        /// Nothing is loaded until RefreshCommand runs.
        /// </summary>
        public TOWithIndentBatchViewModel(ToutIndent model, string strSKuCOde)
        {
            SkuCode = strSKuCOde;
            ButtonEnDB = true;
            TOutModelObjBatchOld = model;
            BatchIndentItems = new ObservableCollection<ToutIndentBatchData>();
            RefreshCommand = new Command(async () =>
            {
                ButtonEnDB = false;
                TIIndentBatchListNew(SkuCode);
                ButtonEnDB = true;
            });
        }
        /// <summary>
        /// Same refresh wiring as the two-argument constructor, but with no indent record.
        /// </summary>
        public TOWithIndentBatchViewModel(string strSKuCOde)
        {
            SkuCode = strSKuCOde;
            ButtonEnDB = true;
            BatchIndentItems = new ObservableCollection<ToutIndentBatchData>();
            RefreshCommand = new Command(async () =>
            {
                ButtonEnDB = false;
                TIIndentBatchListNew(SkuCode);
                ButtonEnDB = true;
            });
        }
        /// <summary>
        /// The query parameter comes from the SkuCode property, not from StrSkuCode, so SkuCode
        /// must hold the wanted code before this runs.
        /// </summary>
        public async void TOBatchList(string StrSkuCode)
        {
            buttonEnDB = false;
            try
            {
                buttonEnDB = false;
                // Two checks run before any request: an active network interface, then a probe of
                // a public host on port 80 with a 5000 ms timeout. If either fails, a network
                // popup is shown and the list is left untouched.
                if (CrossConnectivity.Current.IsConnected)
                {
                    var remoteReachable = await CrossConnectivity.Current
                                    .IsRemoteReachable("https://google.com", 80, 5000);
                    if (remoteReachable == true)
                    {
                        RunSpinner = true;
                        buttonEnDB = false;
                        //Web API access begins
                        HttpClient client = new HttpClient();
                        // Twenty-minute timeout; the spinner stays on until the server answers or
                        // the timeout throws into the catch below.
                        client.Timeout = TimeSpan.FromMinutes(20);
                        string url = string.Empty;
                        // The location code comes from the tenant record in the local database,
                        // while the host comes from Constants.ApplicationURL.
                        TenantAPIURLInfo tenantinfo = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();
                        // Example: SkuCode "A1" and LocCode "L7" give
                        // ".../ToutBatchGet?zumo-api-version=2.0.0&LocCode=L7&Readtype=batchdata&Parameter=A1".
                        // The values are appended without URL encoding.
                        url = Constants.ApplicationURL + "/api/POAPI/ToutBatchGet?zumo-api-version=2.0.0&LocCode=" + tenantinfo.LocCode + "&Readtype=batchdata&Parameter=" + SkuCode + "";
                        HttpResponseMessage Res = await client.GetAsync(url);
                        RunSpinner = true;
                        buttonEnDB = false;
                        // A non-success status stops the spinner and alerts the user, and the
                        // existing list stays on screen.
                        if (Res.IsSuccessStatusCode)
                        {
                            buttonEnDB = false;
                            //Storing the response details recieved from web api
                            string ApiResponse = Res.Content.ReadAsStringAsync().Result;
                            //Deserializing the response recieved from web api
                            if (ApiResponse.Length > 0)
                            {
                                // The body is a JSON string whose text is itself JSON, so it is
                                // decoded twice: first to a string, then to the row collection.
                                var Response = JsonConvert.DeserializeObject<string>(ApiResponse);
                                // An empty result arrives as the exact text "[]". Any other
                                // spelling of an empty array, such as one with whitespace, skips
                                // this test and deserializes to an empty list instead of
                                // triggering the alert.
                                if (Response != "[]")
                                {
                                    buttonEnDB = false;
                                    var result = JsonConvert.DeserializeObject<ObservableCollection<ToutIndentBatchData>>(Response);
                                    // Replaces the collection reference and raises
                                    // BatchIndentItems, so the bound list rebinds to the new rows.
                                    BatchIndentItems = result;
                                    RunSpinner = false;
                                    buttonEnDB = true;
                                }
                                else
                                {
                                    buttonEnDB = false;
                                    pv.PopupAlertMethod("Info", "Data is not available", "Return");
                                    // Clears in place, which empties the collection currently
                                    // bound to the page instead of swapping it.
                                    BatchIndentItems.Clear();
                                    buttonEnDB = true;
                                }
                                // Runs after both the filled and the empty branch, so the spinner
                                // is off on either outcome.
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
                        //Remote server not reachable
                        pv.PopupAlertMethod("Network Error", "Bad internet connectivity", "OK");
                    }
                }
                else
                {
                    //No internet available
                    pv.PopupAlertMethod("Network Error", "You don't have internet connection", "OK");
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as a timeout, a failed reachability probe, or malformed
                // JSON, stops the spinner and shows the same message as a non-success status.
                RunSpinner = false;
                pv.PopupAlertMethod("Error", "Unable to load batch data", "OK");
            }
        }
        /// <summary>
        /// Same steps as TOBatchList, except the query parameter is the strSKuCode argument. Any
        /// SKU can be loaded this way without changing SkuCode.
        /// </summary>
        public async void TIIndentBatchListNew(string strSKuCode)
        {
            buttonEnDB = false;
            try
            {
                buttonEnDB = false;
                if (CrossConnectivity.Current.IsConnected)
                {
                    var remoteReachable = await CrossConnectivity.Current
                                    .IsRemoteReachable("https://google.com", 80, 5000);
                    if (remoteReachable == true)
                    {
                        RunSpinner = true;
                        buttonEnDB = false;
                        //Web API access begins
                        HttpClient client = new HttpClient();
                        client.Timeout = TimeSpan.FromMinutes(20);
                        string url = string.Empty;
                        TenantAPIURLInfo tenantinfo = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();
                        // Example: strSKuCode "B2" with LocCode "L7" ends the URL with
                        // "&LocCode=L7&Readtype=batchdata&Parameter=B2".
                        url = Constants.ApplicationURL + "/api/POAPI/ToutBatchGet?zumo-api-version=2.0.0&LocCode=" + tenantinfo.LocCode + "&Readtype=batchdata&Parameter=" + strSKuCode + "";
                        HttpResponseMessage Res = await client.GetAsync(url);
                        RunSpinner = true;
                        buttonEnDB = false;
                        if (Res.IsSuccessStatusCode)
                        {
                            buttonEnDB = false;
                            //Storing the response details recieved from web api
                            string ApiResponse = Res.Content.ReadAsStringAsync().Result;
                            //Deserializing the response recieved from web api
                            if (ApiResponse.Length > 0)
                            {
                                var Response = JsonConvert.DeserializeObject<string>(ApiResponse);
                                if (Response != "[]")
                                {
                                    buttonEnDB = false;
                                    var result = JsonConvert.DeserializeObject<ObservableCollection<ToutIndentBatchData>>(Response);
                                    BatchIndentItems = result;
                                    RunSpinner = false;
                                    buttonEnDB = true;
                                }
                                else
                                {
                                    buttonEnDB = false;
                                    pv.PopupAlertMethod("Info", "Data is not available", "Return");
                                    // As in TOBatchList, the empty result clears the bound list in
                                    // place after the popup is raised.
                                    BatchIndentItems.Clear();
                                    buttonEnDB = true;
                                }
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
                        //Remote server not reachable
                        pv.PopupAlertMethod("Network Error", "Bad internet connectivity", "OK");
                    }
                }
                else
                {
                    //No internet available
                    pv.PopupAlertMethod("Network Error", "You don't have internet connection", "OK");
                }
            }
            catch (Exception ex)
            {
                RunSpinner = false;
                pv.PopupAlertMethod("Error", "Unable to load batch data", "OK");
            }
        }
    }
}
