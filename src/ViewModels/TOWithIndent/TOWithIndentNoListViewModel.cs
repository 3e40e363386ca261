/*
 * Fetches the indent numbers for a location from the tenant web API into IndentItems for the
 * page's list. Two entry points send the same ToutIndentNoGet query: RefreshCommand calls
 * TOIndentList with the location given to the constructor, while LoadTypes reads the LocationFrom
 * property when it runs. Both check connectivity and reachability first, decode the body twice,
 * and report failures with popups. TOIndentList also alerts and clears the list when the result is
 * empty, whereas LoadTypes keeps the previous items without an alert.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Newtonsoft.Json;
using TalriTra.Models.TO;
using Xamarin.Forms;
using Plugin.Connectivity;
using System.Net.Http;
using TalriTra.DB;
using TalriTra.SqliteModel;

namespace TalriTra.ViewModels.TOWithIndent
{
    public class TOWithIndentNoListViewModel : ViewModelBase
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
        /// Assigning this field directly skips the null guard and the IndentItems notification.
        /// </summary>
        public ObservableCollection<ToutIndentNo> indentItems;
        public ObservableCollection<ToutIndentNo> IndentItems
        {
            get { return indentItems; }
            set
            {
                // A null value is ignored, so a response that deserializes to null leaves the
                // previous indent numbers bound.
                if (value != null)
                {
                    indentItems = value;
                    OnPropertyChanged("IndentItems");
                }
            }
        }
        private ToutIndentNo selectedBillItem;
        public ToutIndentNo SelectedBillItem
        {
            get { return selectedBillItem; }
            set
            {
                selectedBillItem = value;
                OnPropertyChanged("SelectedBillItem");
            }
        }
        private LocationsTOModel toLocations;
        public LocationsTOModel ToLocations
        {
            get
            {
                return toLocations;
            }
            set
            {
                toLocations = value;
                OnPropertyChanged("ToLocations");
            }
        }
        /// <summary>
        /// Read by LoadTypes when it builds its query, so it must be set before that command runs.
        /// </summary>
        private string locationFrom;
        public string LocationFrom
        {
            get { return locationFrom; }
            set
            {
                locationFrom = value;
                OnPropertyChanged("LocationFrom");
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
        public Command RefreshCommand { get; set; }
        public Command LoadTypes { get; set; }
        //Object of Model Popup_ViewModel.cs
        Popup_ViewModel pv = new Popup_ViewModel();
        /// <summary>
        /// The ToLocation argument is captured by the refresh lambda, so every refresh queries the
        /// location fixed at construction.
        /// </summary>
        public TOWithIndentNoListViewModel(string ToLocation)
        {
            ButtonEnDB = true;
            IndentItems = new ObservableCollection<ToutIndentNo>();

            RefreshCommand = new Command(async () =>
            {
                  ButtonEnDB = false;
                  // TOIndentList is async void and not awaited, so ButtonEnDB returns to true
                  // before the indent numbers arrive.
                  TOIndentList(ToLocation);
                  ButtonEnDB = true; 
            });

            LoadTypes = new Command(async () =>
            {
                try
                {
                    if (CrossConnectivity.Current.IsConnected)
                    {
                        var remoteReachable = await CrossConnectivity.Current
                                        .IsRemoteReachable("https://google.com", 80, 5000);
                        if (remoteReachable == true)
                        {
                            RunSpinner = true;
                            //Web API access begins
                            HttpClient client = new HttpClient();
                            client.Timeout = TimeSpan.FromMinutes(20);
                            string url = string.Empty;
                            TenantAPIURLInfo tenantinfo = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();
                            // Example: LocationFrom "S3" and LocCode "L7" end the URL with
                            // "&LocCode=L7&Readtype=indentno&Parameter=S3&strempty=null". A null
                            // LocationFrom is appended as an empty parameter.
                            url = Constants.ApplicationURL + "/api/POAPI/ToutIndentNoGet?zumo-api-version=2.0.0&LocCode=" + tenantinfo.LocCode + "&Readtype=indentno&Parameter=" + LocationFrom + "&strempty=null";
                            HttpResponseMessage Res = await client.GetAsync(url);
                            if (Res.IsSuccessStatusCode)
                            {
                                //Storing the response details recieved from web api
                                string ApiResponse = Res.Content.ReadAsStringAsync().Result;
                                //Deserializing the response recieved from web api
                                if (ApiResponse.Length > 0)
                                {
                                    // The body is a JSON-encoded string whose text is the JSON
                                    // array of indent numbers, so it is decoded twice.
                                    var Response = JsonConvert.DeserializeObject<string>(ApiResponse);
                                    // An empty "[]" result leaves the current IndentItems
                                    // unchanged and shows no alert, unlike TOIndentList.
                                    if (Response != "[]")
                                    {
                                        var result = JsonConvert.DeserializeObject<ObservableCollection<ToutIndentNo>>(Response);
                                        IndentItems = result;
                                    }
                                    RunSpinner = false;
                                }
                            }
                            else
                            {
                                // The popup text matches the catch block, so a bad status and an
                                // exception look the same to the user.
                                RunSpinner = false;
                                pv.PopupAlertMethod("Error", "Unable to load data", "OK");
                            }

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
                    }
                }
                catch (Exception ex)
                {
                    // Catches failures of the reachability probe, the request, and both JSON
                    // decodes, and stops the spinner.
                    RunSpinner = false;
                    pv.PopupAlertMethod("Error", "Unable to load data", "OK");
                }
            });
        }
        /// <summary>
        /// Unlike the batch loader, this method uses its own ToLocation argument, not a stored
        /// property, as the query parameter.
        /// </summary>
        public async void TOIndentList(string ToLocation)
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
                        // Same query as LoadTypes, but the Parameter value is the ToLocation
                        // argument.
                        url = Constants.ApplicationURL + "/api/POAPI/ToutIndentNoGet?zumo-api-version=2.0.0&LocCode=" + tenantinfo.LocCode + "&Readtype=indentno&Parameter=" + ToLocation + "&strempty=null";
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
                                    var result = JsonConvert.DeserializeObject<ObservableCollection<ToutIndentNo>>(Response);
                                    IndentItems = result;
                                    RunSpinner = false;
                                    buttonEnDB = true;
                                }
                                else
                                {
                                    buttonEnDB = false;
                                    pv.PopupAlertMethod("Info", "Data is not available", "Return");
                                    // Clears the bound collection in place, so the page shows an
                                    // empty list after the "Data is not available" popup.
                                    IndentItems.Clear();
                                    buttonEnDB = true;
                                }
                                RunSpinner = false;
                            }
                        }
                        else
                        {
                            RunSpinner = false;
                            pv.PopupAlertMethod("Error", "Unable to load data", "OK");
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
                // An exception, such as a timeout after twenty minutes or malformed JSON, stops
                // the spinner and shows the generic load error.
                RunSpinner = false;
                pv.PopupAlertMethod("Error", "Unable to load data", "OK");
            }
        }
    }
}
