/*
 * Fetches the vendor list for the tenant's location for LPO work and exposes it as a bindable
 * collection. RunSpinner and ButtonEnDB track the request, and a back command closes the modal
 * page. The constructor binds an empty collection first, then starts VendorLoad without awaiting
 * it, so the list fills after construction. If an exception occurs, it is caught, the flags are
 * reset and its message is shown in an alert.
 */
using Newtonsoft.Json;
using TalriTra.DB;
using TalriTra.Models.LPOModel;
using TalriTra.SqliteModel;
using System;
using System.Net.Http;
using Xamarin.Forms;
using Plugin.Connectivity;
using System.Collections.ObjectModel;

namespace TalriTra.ViewModels.LPOModule
{
    public class LPOVendorViewModel : ViewModelBase
    {
        private string scanedText;
        public string ScanedText
        {
            get
            { return scanedText; }
            set
            {
                // A null assignment is ignored: the last non-null scanned text is kept and no
                // change notification fires.
                if (value != null)
                {
                    scanedText = value;
                    OnPropertyChanged("ScanedText");
                }
            }
        }

        private bool _kb;
        public bool KB
        {
            get { return _kb; }
            set
            {
                _kb = value;
                OnPropertyChanged("KB");
            }
        }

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



        private ObservableCollection<LPOVendor> _LPOVendors;
        public ObservableCollection<LPOVendor> LPOVendors
        {
            get { return _LPOVendors; }
            set
            {
                _LPOVendors = value;
                OnPropertyChanged("LPOVendors");
            }
        }

        public Command BackCommand
        { get; set; }
        public Command PostCommand { get; set; }

        private Popup_ViewModel pv = new Popup_ViewModel();


        public LPOVendorViewModel()
        {
            // The list is bound before VendorLoad runs. This gives the view a list from the start
            // and gives the Clear in the empty-result branch an instance to act on.
            LPOVendors = new ObservableCollection<LPOVendor>();
            VendorLoad();

            // Pops the topmost modal page of the app's main page, so the page using this view
            // model is expected to have been shown with a modal push.
            BackCommand = new Command(async () =>
            {
                await Application.Current.MainPage.Navigation.PopModalAsync();
            });

        }

        public async void VendorLoad()
        {

            ButtonEnDB = false;
            try
            {
                ButtonEnDB = false;
                if (CrossConnectivity.Current.IsConnected)
                {
                    // Both the connectivity flag and a 5000 ms reachability probe must pass. If
                    // either fails, only an alert is shown, and ButtonEnDB stays false because
                    // this method has no finally block to reset it.
                    if (await CrossConnectivity.Current.IsRemoteReachable("https://google.com", 80, 5000))
                    {
                        RunSpinner = true;
                        ButtonEnDB = false;
                        HttpClient client = new HttpClient();
                        client.Timeout = TimeSpan.FromMinutes(20);

                        string _url = string.Empty;

                        #region API-URL
                        TenantAPIURLInfo varTenantUrlInfo = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();
                        // Every filter other than LocCode is sent as the literal text null, so the
                        // reply covers all vendors of the tenant's location.
                        _url = varTenantUrlInfo.TenantAPIUrl + "/api/LPO/LPOVendorsGet?zumo-api-version=2.0.0&LocCode=" + varTenantUrlInfo.LocCode + "&ReadType=null&Parameter=null&VendorCode=null";

                        #endregion
                        var response = await client.GetAsync(new Uri(_url));
                        RunSpinner = true;
                        ButtonEnDB = false;
                        if (response.IsSuccessStatusCode)
                        {
                            buttonEnDB = false;
                            var str = response.Content.ReadAsStringAsync().Result;
                            if (str.Length > 0)
                            {
                                // The body is a JSON string whose text is the vendor array, so it
                                // is deserialized twice. The exact text [] means there are no
                                // vendors: an info alert is shown and the bound list is emptied.
                                string vendorsJson = JsonConvert.DeserializeObject<string>(str);
                                if (vendorsJson != "[]")

                                {
                                    ButtonEnDB = false;
                                    ObservableCollection<LPOVendor> vendors =
            JsonConvert.DeserializeObject<ObservableCollection<LPOVendor>>(vendorsJson);
                                    LPOVendors = vendors;
                                    RunSpinner = false;
                                    ButtonEnDB = true;
                                }
                                else
                                {
                                    ButtonEnDB = false;
                                    pv.PopupAlertMethod("Info", "Data is not available", "Return");
                                    LPOVendors.Clear();
                                    ButtonEnDB = true;
                                }
                                RunSpinner = false;
                            }
                        }
                        // Reached after any HTTP outcome, including a non-success status or an
                        // empty body, neither of which shows anything to the user.
                        RunSpinner = false;
                        ButtonEnDB = true;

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
                // Exceptions from the probe, the request, reading the body or either
                // deserialization land here. The flags are reset so the page is usable again.
                RunSpinner = false;
                ButtonEnDB = true;
                pv.PopupAlertMethod("Error", ex.Message, "OK");
            }
        }
    }
}
