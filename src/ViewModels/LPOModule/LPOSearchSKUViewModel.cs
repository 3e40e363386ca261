/*
 * Loads the SKU code list for one vendor from the tenant's LPO advance-search endpoint into a
 * bindable collection. While the request runs, RunSpinner and ButtonEnDB tell the view what state
 * it is in. The constructor starts LoadLPOData without awaiting it, so the view model is returned
 * before any data arrives, and SkuLoadData fills in later through change notification. The base
 * URL and location code come from the tenant record in the local database. The reply is a JSON
 * string whose text is itself a JSON array.
 */
using Newtonsoft.Json;
using TalriTra.DB;
using TalriTra.Models.LPOModel;
using TalriTra.SqliteModel;
using System;
using System.Net.Http;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using Plugin.Connectivity;
using TalriTra.ViewModels.LPOModule;

namespace TalriTra.ViewModels.LPOModule
{
    public class LPOSearchSKUViewModel : ViewModelBase
    {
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

        private ObservableCollection<LPOSkucodelist> _SkuLoadData;
        public ObservableCollection<LPOSkucodelist> SkuLoadData
        {
            get { return _SkuLoadData; }
            set
            {
                _SkuLoadData = value;
                OnPropertyChanged("SkuLoadData");
            }
        }


        private Popup_ViewModel pv = new Popup_ViewModel();

        /// <summary>
        /// The vendor code goes unchanged into the request's query string. The load returns to the
        /// caller at its first await, so construction does not wait for the network.
        /// </summary>
        public LPOSearchSKUViewModel(string VedorCode)
        {
            LoadLPOData(VedorCode);
        }

        public async void LoadLPOData(string VedorCode)
        {

            // A fresh empty collection is bound before any check, so a reload never shows the
            // previous vendor's SKUs. It also means the Clear in the empty-result branch always
            // has an instance to act on.
            SkuLoadData = new ObservableCollection<LPOSkucodelist>();
            ButtonEnDB = false;
            try
            {
                ButtonEnDB = false;
                if (CrossConnectivity.Current.IsConnected)
                {
                    // Being connected is not enough on its own: a reachability probe with a 5000
                    // ms timeout must also succeed before the request is sent. Each failing stage
                    // shows its own alert.
                    if (await CrossConnectivity.Current.IsRemoteReachable("https://google.com", 80, 5000))
                    {
                        RunSpinner = true;
                        ButtonEnDB = false;
                        HttpClient client = new HttpClient();
                        client.Timeout = TimeSpan.FromMinutes(20);

                        string _url = string.Empty;

                        #region API-URL
                        TenantAPIURLInfo varTenantUrlInfo = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();

                        // Only LocCode and VendorCode vary. Parameter=skucodelist selects the SKU
                        // list, and the remaining filters are sent as the literal text null.
                        _url = varTenantUrlInfo.TenantAPIUrl + "/api/LPO/LPOAdvanceSearchGet?zumo-api-version=2.0.0&LocCode=" + varTenantUrlInfo.LocCode + "&ReadType=null&Parameter=skucodelist&VendorCode=" + VedorCode + "&Strempty=null&InvoiceEmpty=null&AdvanceSearch=null";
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

                                // The body is encoded twice. It is first read as a JSON string,
                                // and that string's text is the array. An array with no items
                                // arrives as the exact text [] and takes the alert branch instead.
                                string itemsJson = JsonConvert.DeserializeObject<string>(str);
                                if (itemsJson != "[]")
                                {
                                    ButtonEnDB = false;
                                    ObservableCollection<LPOSkucodelist> items = JsonConvert.DeserializeObject<ObservableCollection<LPOSkucodelist>>(itemsJson);
                                    SkuLoadData = items;
                                    RunSpinner = false;
                                    buttonEnDB = true;
                                }
                                else
                                {
                                    ButtonEnDB = false;
                                    pv.PopupAlertMethod("Info", "Data is not available", "Return");
                                    SkuLoadData.Clear();
                                    ButtonEnDB = true;
                                }
                                RunSpinner = false;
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
                // This runs on every exit, including a non-success status, an empty body or a
                // caught exception. Whatever happened above, the button ends enabled and the
                // spinner stopped.
                ButtonEnDB = true;
                RunSpinner = false;

            }
        }
    }
}
