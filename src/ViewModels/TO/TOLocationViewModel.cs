/*
 * Loads the store locations for the current tenant and lets the user choose a destination store.
 * RefreshCommand runs TOLocationListLoad, which checks connectivity and reports each stage through
 * ProcessText. It then calls the tenant's own API base URL with its location code and either
 * replaces or clears StoreItems. LoadPOSCommand requires ToLocation to be set before it toggles
 * ButtonEnDB and RunSpinnerED. BackButtonCommand closes the current modal page.
 */
using Newtonsoft.Json;
using TalriTra.DB;
using TalriTra.Models.TO;
using TalriTra.SqliteModel;
using TalriTra.Views;
using System;
using System.Collections.ObjectModel;
using System.Net.Http;
using Xamarin.Forms;
using Plugin.Connectivity;
using TalriTra.Views.TO;
using System.Net.NetworkInformation;

namespace TalriTra.ViewModels.TO
{
    public class TOLocationViewModel : ViewModelBase
    {
        private bool _runSpinner;
        /// <summary>
        /// Backing field for ButtonEnDB. TOLocationListLoad writes it directly, so those changes
        /// raise no notification.
        /// </summary>
        private bool buttonEnDB;
        public ObservableCollection<LocationsTOModel> storeItems;
        private LocationsTOModel selectedItem;

        private bool runSpinnerED;

        private String toLocation;

        private string _processText;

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


        public ObservableCollection<LocationsTOModel> StoreItems
        {
            get
            {
                return storeItems;
            }
            set
            {
                // Null is ignored, so StoreItems stays non-null after the constructor; the
                // loader's Clear call depends on this.
                if (value != null)
                {
                    storeItems = value;
                    OnPropertyChanged("StoreItems");
                }
            }
        }
        public LocationsTOModel SelectedItem
        {
            get { return selectedItem; }
            set
            {
                selectedItem = value;
                OnPropertyChanged("SelectedItem");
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

        /// <summary>
        /// Must be non-null before LoadPOSCommand goes past its check. Nothing in this class
        /// assigns it, so it is set from outside.
        /// </summary>
        public String ToLocation
        {
            get { return toLocation; }
            set
            {
                toLocation = value;
                OnPropertyChanged("ToLocation");
            }
        }

        public String ProcessText
        {
            get { return _processText; }
            set
            {
                _processText = value;
                OnPropertyChanged("ProcessText");
            }
        }

        public Command LoadPOSCommand { get; set; }

        public Command BackButtonCommand { get; set; }

        public Command RefreshCommand { get; set; }

        Popup_ViewModel pv = new Popup_ViewModel();
        public TOLocationViewModel()
        {
            ButtonEnDB = true;
            StoreItems = new ObservableCollection<LocationsTOModel>();
            // The loader is async void and is not awaited, so ButtonEnDB returns to true once the
            // loader yields, typically at its first await.
            RefreshCommand = new Command(async () =>
            {
                ButtonEnDB = false;
                TOLocationListLoad();
                ButtonEnDB = true;
            });

            LoadPOSCommand = new Command(async () =>
            {

                // Only null is rejected; an empty string passes this check.
                if (ToLocation == null)
                {
                    pv.PopupAlertMethod("Required", "Please Select Store", "Return");
                }
                else
                {

                    try
                    {

                        ButtonEnDB = false;
                        // Derived from ButtonEnDB, so the spinner is on exactly while the button
                        // is disabled. The order matters because this line reads the value just
                        // set.
                        RunSpinnerED = !ButtonEnDB;
                        HttpClient httpClient = new HttpClient();
                        httpClient.Timeout = new TimeSpan(0, 20, 0);
                        TenantAPIURLInfo OTenantAPIURLInfo = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();

                        // Restores both flags in the same order, ending with ButtonEnDB true and
                        // RunSpinnerED false.
                        ButtonEnDB = true;
                        RunSpinnerED = !ButtonEnDB;
                    }


                    catch (Exception ex)
                    {

                    }
                }

            });

            BackButtonCommand = new Command(async () =>
            {
                // Pops the top modal page from the current main page's navigation stack, with
                // animation.
                await Application.Current.MainPage.Navigation.PopModalAsync(true);
            });
        }
        public async void TOLocationListLoad()
        {
            buttonEnDB = false;
            try
            {
                buttonEnDB = false;
                ProcessText = "Checking Internet Available Or not";
                // IsConnected only reports that a network is present. The probe that follows
                // checks for a real route to a public host on port 80 within 5000 ms.
                if (CrossConnectivity.Current.IsConnected)
                {
                    ProcessText = "Checking Mobile Data";
                    var reachable = await CrossConnectivity.Current.IsRemoteReachable("https://google.com", 80, 5000);
                    if (reachable == true)
                    {
                        RunSpinner = true;

                        buttonEnDB = false;
                        HttpClient httpClient = new HttpClient();
                       
                        // 20 minutes, expressed as hours, minutes, seconds.
                        httpClient.Timeout = new TimeSpan(0,20,0);
                        string url = string.Empty;
                        TenantAPIURLInfo OTenantAPIURLInfo = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();

                        // The base is the tenant's stored API URL, not Constants.ApplicationURL as
                        // in the batch loaders. Example: base B and LocCode L01 give
                        // B/api/POAPI/Get?zumo-api-version=2.0.0&LocCode=L01.
                        url = OTenantAPIURLInfo.TenantAPIUrl + "/api/POAPI/Get?zumo-api-version=2.0.0&LocCode=" + OTenantAPIURLInfo.LocCode;
                        HttpResponseMessage response = await httpClient.GetAsync(new Uri(url));
                        RunSpinner = true;
                        buttonEnDB = false;
                        if (response.IsSuccessStatusCode)
                        {
                            buttonEnDB = false;
                            string json = response.Content.ReadAsStringAsync().Result;
                            if (json.Length > 0)
                            {
                                // The body is a JSON string holding array text, so it is decoded
                                // once to text and, unless that text is exactly [], decoded again
                                // into locations.
                                string locationsJson = JsonConvert.DeserializeObject<string>(json);
                                if (locationsJson != "[]")
                                {
                                    buttonEnDB = false;
                                    ObservableCollection<LocationsTOModel> LocationDetails = JsonConvert.DeserializeObject<ObservableCollection<LocationsTOModel>>(locationsJson);

                                    StoreItems = LocationDetails;
                                    RunSpinner = false;
                                    buttonEnDB = true;

                                }
                                else
                                {
                                    buttonEnDB = false;
                                    pv.PopupAlertMethod("Info", "Data is not available", "Return");
                                    // Clears the existing instance in place, so the bound list
                                    // empties without replacing the collection.
                                    StoreItems.Clear();
                                    buttonEnDB = true;
                                }
                                RunSpinner = false;
                            }

                        }
                        else
                        {
                            // On a non-success status the spinner is stopped and an alert is
                            // shown, while the buttonEnDB field stays false.
                            RunSpinner = false;
                            pv.PopupAlertMethod("Error", "Unable to load locations", "OK");
                        }

                    }
                    else
                    {
                        pv.PopupAlertMethod("Network Error", "Bad internet connectivity", "OK");
                        // On this path ProcessText keeps its last stage text, whereas the offline
                        // branch below clears it.
                        return;
                    }
                }
                else
                {
                    pv.PopupAlertMethod("Network Error", "You don't have internet connection", "OK");
                    ProcessText = string.Empty;
                }
            }
            catch (Exception ex)
            {
                // Every exception shows the same fixed message, because ex is not read here.
                RunSpinner = false;
                pv.PopupAlertMethod("Error", "Unable to load locations", "OK");
            }

        }

    }
}
