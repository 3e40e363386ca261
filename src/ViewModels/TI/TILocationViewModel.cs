/*
 * Loads the current tenant's locations from the tenant's API into StoreItems, which the view binds
 * to. RefreshCommand calls TILocationListLoad. That method checks connectivity and reachability
 * first, then reads the tenant's API URL and location code from the local database. It fetches the
 * locations, decodes the JSON twice and reports each failed step through a popup.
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

namespace TalriTra.ViewModels.TI
{
    /// <summary>
    /// The other locations of the tenant, for choosing the store a transfer in comes from.
    /// </summary>
    public class TILocationViewModel : ViewModelBase
    {
        private bool _runSpinner;
        private ObservableCollection<LocationsTOModel> storeItems;

        public bool RunSpinner
        {
            get { return _runSpinner; }
            set
            {
                _runSpinner = value; OnPropertyChanged("RunSpinner");
            }
        }

        public ObservableCollection<LocationsTOModel> StoreItems
        {
            get { return storeItems; }
            set
            {
                if (value != null)
                {
                    storeItems = value;
                    OnPropertyChanged("StoreItems");
                }
            }
        }

        public Command RefreshCommand { get; set; }

        Popup_ViewModel pv = new Popup_ViewModel();
        public TILocationViewModel()
        {
            StoreItems = new ObservableCollection<LocationsTOModel>();
            // The command starts the async void load and returns at once; the result shows only
            // through StoreItems and RunSpinner.
            RefreshCommand = new Command(() => TILocationListLoad());
        }

        public async void TILocationListLoad()
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    // Being connected is not enough: a remote host must answer on port 80 within
                    // 5000 ms, otherwise the bad-connectivity popup is shown.
                    var reachable = await CrossConnectivity.Current.IsRemoteReachable("https://google.com", 80, 5000);
                    if (reachable == true)
                    {
                        RunSpinner = true;
                        HttpClient httpClient = new HttpClient();
                        // TimeSpan(0, 20, 0) is 0 hours, 20 minutes and 0 seconds.
                        httpClient.Timeout = new TimeSpan(0, 20, 0);
                        TenantAPIURLInfo OTenantAPIURLInfo = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();

                        // The tenant record is the one saved at registration; its LocCode is
                        // passed as a query parameter.
                        string url = OTenantAPIURLInfo.TenantAPIUrl + "/api/POAPI/Get?zumo-api-version=2.0.0&LocCode=" + OTenantAPIURLInfo.LocCode;
                        HttpResponseMessage response = await httpClient.GetAsync(new Uri(url));
                        if (response.IsSuccessStatusCode)
                        {
                            string json = response.Content.ReadAsStringAsync().Result;
                            if (json.Length > 0)
                            {
                                // The body is a JSON string whose value is itself JSON, so it is
                                // decoded twice: first to text such as [] or a list of objects,
                                // then that text to the locations.
                                string locationsJson = JsonConvert.DeserializeObject<string>(json);
                                if (locationsJson != "[]")
                                {
                                    StoreItems = JsonConvert.DeserializeObject<ObservableCollection<LocationsTOModel>>(locationsJson);
                                }
                                else
                                {
                                    pv.PopupAlertMethod("Info", "Data is not available", "Return");
                                    // An empty list clears the existing items in place instead of
                                    // leaving the previous ones shown.
                                    StoreItems.Clear();
                                }
                            }
                        }
                        // A non-success status leaves StoreItems as they were and only stops the
                        // spinner.
                        RunSpinner = false;
                    }
                    else
                    {
                        pv.PopupAlertMethod("Network Error", "Bad internet connectivity", "OK");
                    }
                }
                else
                {
                    pv.PopupAlertMethod("Network Error", "You don't have internet connection", "OK");
                }
            }
            catch (Exception ex)
            {
                // Any exception stops the spinner so the view does not stay busy; no popup is
                // shown here.
                RunSpinner = false;
            }
        }
    }
}
