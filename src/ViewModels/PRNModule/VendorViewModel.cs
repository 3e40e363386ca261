/*
 * Loads the vendors for a purchase return from the tenant API into PRNVendors. The constructor
 * starts the load without waiting for it, so PRNVendors begins as an empty collection and is
 * replaced once the response arrives. The request runs only when the device reports a connection
 * and a remote host answers. Otherwise a popup from the Popup_ViewModel helper explains why.
 * RunSpinner shows progress and is cleared in the finally block on every path through the method.
 */
using System;
using System.Collections.ObjectModel;
using System.Net.Http;
using Newtonsoft.Json;
using Plugin.Connectivity;
using TalriTra.DB;
using TalriTra.Models.PRNModel;
using TalriTra.SqliteModel;

namespace TalriTra.ViewModels.PRNModule
{
    /// <summary>
    /// The vendors a purchase return can go to (the same vendors as local purchase).
    /// </summary>
    public class VendorViewModel : ViewModelBase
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

        private ObservableCollection<PRNVendor> _PRNVendors;
        public ObservableCollection<PRNVendor> PRNVendors
        {
            get { return _PRNVendors; }
            set
            {
                _PRNVendors = value;
                OnPropertyChanged("PRNVendors");
            }
        }

        private Popup_ViewModel pv = new Popup_ViewModel();

        public VendorViewModel()
        {
            PRNVendors = new ObservableCollection<PRNVendor>();
            // VendorLoad is async void, so the constructor returns at its first await. Any
            // exception is handled inside the method rather than by the code that creates the view
            // model.
            VendorLoad();
        }

        public async void VendorLoad()
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    if (await CrossConnectivity.Current.IsRemoteReachable("https://google.com", 80, 5000))
                    {
                        // The spinner is turned on only after both connectivity checks pass, so
                        // failed checks show just their popup.
                        RunSpinner = true;
                        HttpClient client = new HttpClient();
                        client.Timeout = TimeSpan.FromMinutes(20);
                        TenantAPIURLInfo tenant = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();
                        // The location code comes from the tenant info stored on the device; the
                        // other filters are sent as the literal text null.
                        string url = tenant.TenantAPIUrl + "/api/LPO/LPOVendorsGet?zumo-api-version=2.0.0&LocCode=" + tenant.LocCode + "&ReadType=null&Parameter=null&VendorCode=null";
                        var response = await client.GetAsync(new Uri(url));
                        if (response.IsSuccessStatusCode)
                        {
                            var str = response.Content.ReadAsStringAsync().Result;
                            // An empty body leaves the current list unchanged and shows no
                            // message.
                            if (str.Length > 0)
                            {
                                // The body is a JSON string that wraps the array text, so it is
                                // decoded twice. For example, "\"[{...}]\"" first becomes [{...}],
                                // and the next step parses that into vendors.
                                string result = JsonConvert.DeserializeObject<string>(str);
                                if (result != "[]")
                                {
                                    // Assigning a new collection raises the PRNVendors change, so
                                    // the bound list shows the new items.
                                    PRNVendors = JsonConvert.DeserializeObject<ObservableCollection<PRNVendor>>(result);
                                }
                                else
                                {
                                    // An empty array means there are no vendors, so the user is
                                    // told and any earlier list is emptied.
                                    pv.PopupAlertMethod("Info", "Data is not available", "Return");
                                    PRNVendors.Clear();
                                }
                            }
                        }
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
            }
            finally
            {
                RunSpinner = false;
            }
        }
    }
}
