/*
 * Loads the list of destination stores for the current tenant location so the page can pick one
 * before moving on. TOLocationListLoad checks connectivity, probes reachability, issues a GET, and
 * decodes the JSON twice into StoreItems, updating ProcessText to describe the current step. The
 * commands refresh that list, require ToLocation before continuing, and close the modal page.
 */
using Newtonsoft.Json;
using TalriTra.DB;
using TalriTra.Models.TO;
using TalriTra.SqliteModel;
using Plugin.Connectivity;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using Xamarin.Forms;

namespace TalriTra.ViewModels.TOWithIndent
{
    public class TOWithIndentLocationViewModel : ViewModelBase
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
        /// Assigning this field directly bypasses the null guard and the StoreItems notification.
        /// </summary>
        public ObservableCollection<LocationsTOModel> storeItems;
        public ObservableCollection<LocationsTOModel> StoreItems
        {
            get { return storeItems; }
            set
            {
                // A null value is ignored, so a response that deserializes to null keeps the
                // previous stores.
                if (value != null)
                {
                    storeItems = value;
                    OnPropertyChanged("StoreItems");
                }
            }
        }
        private LocationsTOModel selectedItem;

        public LocationsTOModel SelectedItem
        {
            get { return selectedItem; }
            set
            {
                selectedItem = value;
                OnPropertyChanged("SelectedItem");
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

        /// <summary>
        /// LoadPOSCommand only checks this value for null, so an empty string passes the
        /// required-store check.
        /// </summary>
        private string toLocation;
        public string ToLocation
        {
            get { return toLocation; }
            set
            {
                toLocation = value;
                OnPropertyChanged("ToLocation");
            }
        }
        /// <summary>
        /// Step text for the page: it moves from the internet check to the mobile-data check as
        /// TOLocationListLoad runs.
        /// </summary>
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
        public Command StoreSelectedCommand { get; set; }
        public Command LoadPOSCommand { get; set; }
        public Command BackButtonCommand { get; set; }
        public Command RefreshCommand { get; set; }
        //Object of Model Popup_ViewModel.cs
        Popup_ViewModel pv = new Popup_ViewModel();
        public TOWithIndentLocationViewModel()
        {
            ButtonEnDB = true;
            StoreItems = new ObservableCollection<LocationsTOModel>();

            // TOLocationListLoad is async void and not awaited, so ButtonEnDB is set back to true
            // before the stores arrive.
            RefreshCommand = new Command(async () =>
            {
                ButtonEnDB = false;
                TOLocationListLoad();
                ButtonEnDB = true;
            });

            StoreSelectedCommand = new Command(async () =>
            {
                return;
            });

            LoadPOSCommand = new Command(async () =>
            {
                // A null store stops the command with a "Required" popup before any spinner or
                // network work starts.
                if (ToLocation == null)
                {
                    pv.PopupAlertMethod("Required", "Please Select Store", "Return");
                }
                else
                {
                    try
                    {
                        ButtonEnDB = false;
                        // RunSpinnerED is kept as the inverse of ButtonEnDB, so this spinner shows
                        // exactly while the button is disabled.
                        RunSpinnerED = !ButtonEnDB;

                        //Web API access begins
                        HttpClient client = new HttpClient();
                        client.Timeout = TimeSpan.FromMinutes(20);
                        // Local Database Connection
                        TenantAPIURLInfo tenantinfo = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();

                        ButtonEnDB = true;
                        RunSpinnerED = !ButtonEnDB;

                    }
                    catch (Exception ex)
                    {
                    }
                }
            });

            // Closes the page by popping the modal stack, so the page must have been pushed
            // modally.
            BackButtonCommand = new Command(async () =>
            {
                await Application.Current.MainPage.Navigation.PopModalAsync();
            });
        }
        /// <summary>
        /// Writes to buttonEnDB inside this method raise no notification; only the catch block
        /// re-enables the button through the property.
        /// </summary>
        public async void TOLocationListLoad()
        {
            buttonEnDB = false;
            try
            {
                buttonEnDB = false;
                //Network Connection Check Start
                ProcessText = "Checking Internet Available Or not";
                if (CrossConnectivity.Current.IsConnected)
                {
                    ProcessText = "Checking Mobile Data";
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

                        // Unlike the other loaders, the host comes from the tenant record's
                        // TenantAPIUrl, not from Constants.ApplicationURL. Example: TenantAPIUrl
                        // "X" and LocCode "L7" give
                        // "X/api/POAPI/Get?zumo-api-version=2.0.0&LocCode=L7".
                        url = tenantinfo.TenantAPIUrl + "/api/POAPI/Get?zumo-api-version=2.0.0&LocCode=" + tenantinfo.LocCode + "";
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
                                // The body is a JSON string that holds JSON, so it is decoded to a
                                // string first and then to the store list.
                                var Response = JsonConvert.DeserializeObject<string>(ApiResponse);
                                if (Response != "[]")
                                {
                                    buttonEnDB = false;
                                    var result = JsonConvert.DeserializeObject<ObservableCollection<LocationsTOModel>>(Response);
                                    StoreItems = result;
                                    RunSpinner = false;
                                    buttonEnDB = true;
                                }
                                else
                                {
                                    buttonEnDB = false;
                                    pv.PopupAlertMethod("Info", "Data is not available", "Return");
                                    // Empties the currently bound store collection in place after
                                    // the "Data is not available" popup.
                                    StoreItems.Clear();
                                    buttonEnDB = true;
                                }
                                RunSpinner = false;
                            }
                            else
                            {
                                pv.PopupAlertMethod("Info", "Data is not available", "Return");
                            }
                        }
                        else
                        {
                            // A non-success status only shows a popup. The spinner is switched off
                            // after the branch, together with the success and empty-body cases.
                            pv.PopupAlertMethod("Error", "Unable to load stores", "OK");
                        }
                        RunSpinner = false;

                    }
                    else
                    {
                        //Remote server not reachable
                        pv.PopupAlertMethod("Network Error", "Bad internet connectivity", "OK");
                    }//Network Connection Check End                   
                }
                else
                {
                    //No internet available
                    pv.PopupAlertMethod("Network Error", "You don't have internet connection", "OK");
                    // ProcessText is cleared only on the no-connection path; every other ending
                    // leaves the last step text on screen.
                    ProcessText = string.Empty;
                }
            }
            catch (Exception ex)
            {
                RunSpinner = false;
                // Uses the property, so the button is re-enabled with notification, and the popup
                // shows the raw exception message.
                ButtonEnDB = true;
                pv.PopupAlertMethod("Error", ex.Message, "OK");
            }
        }
    }
}
