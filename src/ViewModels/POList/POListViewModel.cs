/*
 * Loads the purchase order list from the tenant web API into a bindable collection for the list
 * page. While it works it shows progress text, a spinner and a flag that enables or disables the
 * page buttons. The constructor wires the commands, and the refresh command runs POListLoad.
 * POListLoad checks that a network is present, checks that a known host can be reached, then
 * fetches orders for the location code stored in the local database. It decodes the response in
 * two steps and replaces PoData. Every failure path ends in an alert through the shared popup view
 * model.
 */
using TalriTra.DB;
using TalriTra.SqliteModel;
using TalriTra.ViewModels.Home;
using TalriTra.Views.Home;
using System;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Essentials;

using Newtonsoft.Json;
using TalriTra.ViewModels.LPOModule;
using System.Timers;
using Plugin.Connectivity;


namespace TalriTra.ViewModels.POList
{
    public class POListViewModel : ViewModelBase
    {
        private bool _runSpinner;
        int poNo;
        string _processText;
        private string _PoSearchEntry;
        public bool RunSpinner
        {
            get { return _runSpinner; }
            set { _runSpinner = value; OnPropertyChanged("RunSpinner"); }
        }

        public int PoNo
        {
            get { return poNo; }
            set { poNo = value; OnPropertyChanged("PoNo"); }
        }

        public string ProcessText
        {
            get => _processText;
            set { _processText = value; OnPropertyChanged("ProcessText"); }
        }

        /// <summary>
        /// Backing field for PoData. The load replaces the collection object itself rather than
        /// filling it.
        /// </summary>
        ObservableCollection<POAPIModel> podata;
        public string PoSearchEntry
        {
            get => _PoSearchEntry;
            set { _PoSearchEntry = value; OnPropertyChanged("PoSearchEntry"); }
        }

        public ObservableCollection<POAPIModel> PoData
        {
            get => podata;
            set { podata = value; OnPropertyChanged("PoData"); }
        }

        /// <summary>
        /// Set to false while a command or load is running and back to true when it ends, so bound
        /// buttons cannot fire twice.
        /// </summary>
        bool isPostButtonEnableDisable;
        public bool IsPostButtonEnableDisable
        {
            get => isPostButtonEnableDisable;
            set
            {
                isPostButtonEnableDisable = value;
                OnPropertyChanged("IsPostButtonEnableDisable");
            }
        }
        #region Popup_ViewModel
        /// <summary>
        /// One popup helper is shared by every alert this view model raises.
        /// </summary>
        Popup_ViewModel pv = new Popup_ViewModel();
        #endregion
        public Command ReturnCommand { get; set; }
        public Command ScanCommand { get; set; }
        public Command RefreshCommand { get; set; }
        public POListViewModel()
        {
            PoData = new ObservableCollection<POAPIModel>();
            // The flag stays false while the home page is pushed modally. It is restored once the
            // push completes.
            ReturnCommand = new Command(async () =>
            {
                IsPostButtonEnableDisable = false;
                await Application.Current.MainPage.Navigation.PushModalAsync(new HomePage(new HomePageViewModel()));
                IsPostButtonEnableDisable = true;
            });
            #region Scan Command Page
            ScanCommand = new Command(async () =>
            {
                return;
            });
            #endregion
            #region Refresh Command
            // POListLoad is async void and is not awaited. It returns at its first await, so this
            // handler sets the flag back to true early, and the load later sets it again itself.
            RefreshCommand = new Command(async () =>
            {
                IsPostButtonEnableDisable = false;
                POListLoad();
                IsPostButtonEnableDisable = true;
            });
            #endregion
        }
        /// <summary>
        /// Any exception is caught inside, because an async void method gives the caller nothing to
        /// await or catch.
        /// </summary>
        public async void POListLoad()
        {
           
            IsPostButtonEnableDisable = false;
            try
            {
                IsPostButtonEnableDisable = false;
                ProcessText = "Checking Internet Available Or not";
                // IsConnected only shows that a network interface is up. Reaching port 80 on the
                // named host within 5000 ms, after a 2 second pause, shows that traffic actually
                // flows.
                if (CrossConnectivity.Current.IsConnected)
                {
                    ProcessText = "Checking Mobile Data";
                    await Task.Delay(2000);
                    if (await CrossConnectivity.Current.IsRemoteReachable("https://google.com", 80, 5000))
                    {
                        RunSpinner = true;
                        IsPostButtonEnableDisable = false;
                        // Gets a fresh client on every load, with a 20 minute timeout so large
                        // order lists can finish.
                        HttpClient httpClient = new HttpClient();
                        httpClient.Timeout = TimeSpan.FromMinutes(20);
                        string responseData = string.Empty;
                        TenantAPIURLInfo apiURLInfo = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();
                        responseData = apiURLInfo.TenantAPIUrl + $"/api/POAPI/Get?zumo-api-version=2.0.0&LocCode={apiURLInfo.LocCode}"+ "&POType=po";

                        HttpResponseMessage respo = await httpClient.GetAsync(new Uri($"{responseData}"));
                        RunSpinner = true;
                        IsPostButtonEnableDisable = false;
                        if (respo.IsSuccessStatusCode)
                        {
                            IsPostButtonEnableDisable = false;
                            string responseBodyAsText = respo.Content.ReadAsStringAsync().Result;
                            if (responseBodyAsText.Length > 0)
                            {
                                // The body is a JSON string literal whose content is the array
                                // text. It is first decoded to a string, compared with "[]" to
                                // detect no orders, and then decoded into the model list.
                                string dataDesc = JsonConvert.DeserializeObject<string>(responseBodyAsText);
                                if (dataDesc != "[]")
                                {
                                    IsPostButtonEnableDisable = false;
                                    ObservableCollection<POAPIModel> posData =
                                        JsonConvert.DeserializeObject<ObservableCollection<POAPIModel>>(dataDesc);
                                    // Clearing empties the old collection for any view still bound
                                    // to it. Assigning then raises the PoData change for the new
                                    // list.
                                    PoData.Clear();
                                    PoData = posData;
                                    RunSpinner = false;
                                    IsPostButtonEnableDisable = true;
                                    PoSearchEntry = "";
                                }
                                else
                                {
                                    IsPostButtonEnableDisable = false;
                                    // When there are no orders, the existing list is cleared and
                                    // the search text reset, so stale orders are not left on show.
                                    pv.PopupAlertMethod("Info", "Data is not available", "Return");
                                    PoData.Clear();
                                    IsPostButtonEnableDisable = true;
                                    PoSearchEntry = "";
                                }
                                RunSpinner = false;
                                // Returning here skips the generic error alert below, which is
                                // meant only for a failed status or an empty body.
                                return;
                            }
                        }
                        // Reached when the status code is not a success or the body is empty.
                        RunSpinner = false;
                        IsPostButtonEnableDisable = true;
                        pv.PopupAlertMethod("Error", "Unable to load orders", "OK");
                    }
                    else
                    {
                        pv.PopupAlertMethod("Network Error", "Bad internet connectivity", "OK");
                        // ProcessText is left at its last progress message on this path.
                        return;
                    }
                }
                else
                {
                    // No network at all: alert the user and clear the progress text.
                    pv.PopupAlertMethod("Network Error", "You don't have internet connection", "OK");
                    ProcessText = string.Empty;
                }


            }
            catch (Exception ex)
            {
                // Timeouts, HTTP errors and JSON that cannot be parsed all end here. The spinner
                // is stopped, the buttons are re-enabled and the exception message is shown.
                RunSpinner = false;
                IsPostButtonEnableDisable = true;
                pv.PopupAlertMethod("Error", ex.Message, "OK");
            }
        }

    }
    /// <summary>
    /// One purchase order row as Json.NET decodes it from the API array; every field, including the
    /// date and total quantity, stays a string.
    /// </summary>
    public class POAPIModel
    {
        public string skucode { get; set; }
        public string skuLongName { get; set; }
        public string PONO { get; set; }
        public string PODate { get; set; }
        public string VendorName { get; set; }
        public string Vendorcode { get; set; }
        public string LocCode { get; set; }
        public string LocName { get; set; }
        public string TotalQty { get; set; }

    }
}
