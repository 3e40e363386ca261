/*
 * Registers the device to a tenant when TenantRegisterCommand runs. The command checks the entered
 * id, connectivity and reachability, then asks the registration server at Constants.ApplicationURL
 * for the tenant. On a valid answer it saves the tenant locally, repoints Constants.ApplicationURL
 * to the tenant's API and opens the user access page modally. TenantEnabled, RunSpinner and
 * ProcessText carry the progress to the view and are reset on every outcome.
 */
using Newtonsoft.Json;
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using TalriTra.DB;
using TalriTra.SqliteModel;
using TalriTra.ViewModels.UserAccess;
using TalriTra.Views.UserAccess;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace TalriTra.ViewModels.TenantPage
{
    /// <summary>
    /// Registers the phone to a tenant: looks the tenant id up on the registration server, keeps
    /// the tenant's row, points the app at the tenant's API and opens the user access check.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class TenantRegistraionViewModel : ViewModelBase
    {
        #region Binding_VM
        private string _tenantId;
        public string TenantId
        {
            get { return _tenantId; }
            set
            {
                _tenantId = value;
                OnPropertyChanged("TenantId");
            }
        }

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

        private bool _tenantEnabled;
        public bool TenantEnabled
        {
            get { return _tenantEnabled; }
            set
            {
                _tenantEnabled = value;
                OnPropertyChanged("TenantEnabled");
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

        public Command TenantRegisterCommand { get; set; }
        #endregion

        private Popup_ViewModel pv = new Popup_ViewModel();
        public TenantRegistraionViewModel()
        {
            // Input starts enabled; the command disables it only while a lookup runs.
            TenantEnabled = true;

            TenantRegisterCommand = new Command(async () =>
            {
                // A blank or whitespace id returns before the input is disabled, so nothing needs
                // resetting.
                if (string.IsNullOrWhiteSpace(TenantId))
                {
                    pv.PopupAlertMethod("Required", "Please Enter Tenant ID", "Return");
                    return;
                }
                TenantEnabled = false;
                RunSpinner = true;
                try
                {
                    ProcessText = "Verifying Internet Available Or not";
                    if (CrossConnectivity.Current.IsConnected)
                    {
                        ProcessText = "Verifying Mobile Data";
                        if (await CrossConnectivity.Current.IsRemoteReachable("https://google.com", 80, 5000))
                        {
                            ProcessText = "Checking Tenant ID";
                            HttpClient client = new HttpClient();
                            client.Timeout = TimeSpan.FromMinutes(20);
                            // The id is trimmed and then escaped: an entered id of ' ab c ' is
                            // sent as ab%20c.
                            string url = Constants.ApplicationURL + "/api/TenantAPI/Get?zumo-api-version=2.0.0&strTenantId=" + Uri.EscapeDataString(TenantId.Trim());
                            var response = await client.GetAsync(new Uri(url));
                            TenantAPIURLInfo tenant = null;
                            if (response.IsSuccessStatusCode)
                            {
                                // The body is a JSON string holding a JSON list of tenants; a
                                // blank inner string or an empty list leaves tenant null.
                                string str = JsonConvert.DeserializeObject<string>(await response.Content.ReadAsStringAsync());
                                if (!string.IsNullOrWhiteSpace(str))
                                    tenant = JsonConvert.DeserializeObject<List<TenantAPIURLInfo>>(str).FirstOrDefault();
                            }
                            // A tenant counts as valid only with a non-blank LocCode; a
                            // non-success status, an empty answer or a missing LocCode all end at
                            // the Invalid Tenant ID popup.
                            if (tenant != null && !string.IsNullOrWhiteSpace(tenant.LocCode))
                            {
                                LordaliaLocalDB.Instance.SaveTenantAPIURLInfo(tenant);
                                // The tenant is saved first and then the app URL is switched, so
                                // later calls in the session go to the tenant's API instead of the
                                // registration server.
                                Constants.ApplicationURL = tenant.TenantAPIUrl;
                                // The state is reset here because the return below skips the
                                // shared reset at the end of the command.
                                ProcessText = string.Empty;
                                RunSpinner = false;
                                TenantEnabled = true;
                                await Application.Current.MainPage.Navigation.PushModalAsync(new UserAccessPage(new UserAccessPageViewModel(tenant.LocCode, tenant.LocName)));
                                return;
                            }
                            pv.PopupAlertMethod("Invalid", "Invalid Tenant ID", "Return");
                        }
                        else
                        {
                            pv.PopupAlertMethod("Network Error", "Mobile Data Error", "Return");
                        }
                    }
                    else
                    {
                        // No connection at all shows the same message as an unreachable host.
                        pv.PopupAlertMethod("Network Error", "Mobile Data Error", "Return");
                    }
                }
                catch (Exception ex)
                {
                    // Any exception, including a failed request or a JSON error, ends here and
                    // then falls through to the shared reset.
                    pv.PopupAlertMethod("Network Error", "Bad internet connectivity", "Return");
                }
                // Every path except success reaches this reset, which re-enables input and stops
                // the spinner.
                ProcessText = string.Empty;
                RunSpinner = false;
                TenantEnabled = true;
            });
        }
    }
}
