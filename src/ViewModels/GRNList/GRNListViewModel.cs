using System;
using System.Collections.ObjectModel;
using System.Net.Http;
using Newtonsoft.Json;
using Plugin.Connectivity;
using TalriTra.DB;
using TalriTra.Models.GRNList;
using TalriTra.SqliteModel;
using TalriTra.ViewModels.Home;
using TalriTra.Views.Home;
using Xamarin.Forms;

namespace TalriTra.ViewModels.GRNList
{
    /// <summary>
    /// Lists the location's GRNs that are waiting to be stacked.
    /// </summary>
    public class GRNListViewModel : ViewModelBase
    {
        private bool _runSpinner;
        public bool RunSpinner
        {
            get { return _runSpinner; }
            set { _runSpinner = value; OnPropertyChanged("RunSpinner"); }
        }

        ObservableCollection<GRNListModel> grnData;
        public ObservableCollection<GRNListModel> GrnData
        {
            get => grnData;
            set { grnData = value; OnPropertyChanged("GrnData"); }
        }

        Popup_ViewModel pv = new Popup_ViewModel();
        public Command ReturnCommand { get; set; }
        public Command RefreshCommand { get; set; }

        public GRNListViewModel()
        {
            GrnData = new ObservableCollection<GRNListModel>();
            ReturnCommand = new Command(async () =>
            {
                await Application.Current.MainPage.Navigation.PushModalAsync(new HomePage(new HomePageViewModel()));
            });
            // Reloads the same list; results replace GrnData rather than adding to it.
            RefreshCommand = new Command(() => GRNListLoad());
        }

        /// <summary>
        /// Fetches the GRN numbers not yet stacked at the location; an empty answer clears the
        /// list and says so.
        /// </summary>
        public async void GRNListLoad()
        {
            try
            {
                // No network means no request and no change to the list.
                if (!CrossConnectivity.Current.IsConnected)
                {
                    pv.PopupAlertMethod("Network Error", "You don't have internet connection", "OK");
                    return;
                }
                // Probes a public host on port 80 with a 5000 ms limit. A phone that is connected
                // but cannot reach it gets its own message.
                if (!await CrossConnectivity.Current.IsRemoteReachable("https://google.com", 80, 5000))
                {
                    pv.PopupAlertMethod("Network Error", "Bad internet connectivity", "OK");
                    return;
                }
                // The spinner starts only after both checks pass, so an early return leaves it
                // off.
                RunSpinner = true;
                TenantAPIURLInfo apiURLInfo = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();
                HttpClient httpClient = new HttpClient { Timeout = TimeSpan.FromMinutes(20) };
                // The location comes from the stored tenant; before registration this tenant is
                // null.
                HttpResponseMessage respo = await httpClient.GetAsync(new Uri(apiURLInfo.TenantAPIUrl + "/api/StockingAPI/Read_GRNList?zumo-api-version=2.0.0&LocCode=" + apiURLInfo.LocCode));
                // A non-success status leaves the list as it was and shows nothing.
                if (respo.IsSuccessStatusCode)
                {
                    // The body is a JSON string that itself holds JSON, so it is deserialized
                    // twice: the body "\"[]\"" becomes the text [], then the list.
                    string dataDesc = JsonConvert.DeserializeObject<string>(await respo.Content.ReadAsStringAsync());
                    // Only the exact text [] counts as empty. Any other text is parsed as the
                    // list.
                    if (dataDesc != "[]")
                        GrnData = JsonConvert.DeserializeObject<ObservableCollection<GRNListModel>>(dataDesc);
                    else
                    {
                        GrnData.Clear();
                        pv.PopupAlertMethod("Info", "Data is not available", "Return");
                    }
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
