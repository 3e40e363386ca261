/*
 * Drives the login screen, first showing tenant branding read from the local database.
 * LoginCommand checks the input, connectivity and reachability, then sends the credentials to the
 * application's user API. It accepts only a first user with a positive id whose location matches
 * the tenant's. On success it stores the user id and tenant record in static members of
 * LordaliaLocalDB, pulls configuration rows into the local database to set the weight-barcode
 * options, and pushes the home page modally. RunSpinner, LoginEnabled and ProcessText give
 * feedback along the way, and the failure branches reset them and show an alert.
 */
using Newtonsoft.Json;
using TalriTra.DB;
using TalriTra.Models;
using TalriTra.SqliteModel;
using TalriTra.Views.Home;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using System.Net.Http.Headers;
using TalriTra.ViewModels.Home;
using Plugin.Connectivity;
using TalriTra.ViewModels;

namespace TalriTra.ViewModels.Login
{
    /// <summary>
    /// Keeps every member through the Xamarin linker, since bindings reach these properties only by
    /// reflection.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class LoginViewModel:ViewModelBase
    {
        #region Binding_VM
        public string _userName;
        public string _password;
        private string _locCode;
        private string _locName;
        private string _companyName;
        private string _companyLogo;
        private string _storeName;
        public bool _rememberMe;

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


        private bool divContentBool;
        public bool DivContentBool
        {
            get { return divContentBool; }
            set
            {
                divContentBool = value;
                OnPropertyChanged("DivContentBool");
            }
        }


        public string LocCode
        {
            get { return _locCode; }
            set
            {
                _locCode = value;
                OnPropertyChanged("_locCode");
            }
        }

        public string LocName
        {
            get { return _locName; }
            set
            {
                _locName = value;
                OnPropertyChanged("LocName");
            }
        }

        public string CompanyName
        {
            get
            {
                return _companyName;
            }
            set
            {
                _companyName = value;
                OnPropertyChanged("CompanyName");
            }
        }

        public string CompanyLogo
        {
            get
            {
                return _companyLogo;
            }
            set
            {
                _companyLogo = value;
                OnPropertyChanged("CompanyLogo");
            }
        }

        /// <summary>
        /// A thin wrapper for callers that goes through RunSpinner, so the change notification
        /// fires.
        /// </summary>
        public void ShowSpiner(bool show)
        {
            RunSpinner = show;
        }
        public string UserName
        {
            get { return _userName; }
            set
            {
                _userName = value;
                OnPropertyChanged("UserName");
            }

        }
        public string Password
        {
            get { return _password; }
            set
            {
                _password = value;
                OnPropertyChanged("Password");
            }

        }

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
        

        private string uniqueCode;
        public string UniqueCode
        {
            get
            { return uniqueCode; }
            set
            {
                uniqueCode = value;
                OnPropertyChanged("UniqueCode");
            }

        }
        private string posNo;
        public string PosNo
        {
            get
            { return posNo; }
            set
            {
                posNo = value;
                OnPropertyChanged("PosNo");
            }

        }


        private bool _loginEnabled;
        public bool LoginEnabled
        {

            get { return _loginEnabled; }
            set
            {
                _loginEnabled = value;
                OnPropertyChanged("LoginEnabled");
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



        public Command LoginCommand { get; set; }





        #endregion
        private Popup_ViewModel pv = new Popup_ViewModel();
        public LoginViewModel()
        {
            LoginEnabled = true;
           
            // The tenant record is read once here and captured by the command below, so LocCode
            // and TenantId at login come from this snapshot. The location check further down reads
            // the record again.
            TenantAPIURLInfo varTenantUrlInfo = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();
            // Blank fields fall back to defaults: the store name becomes a generic title, the
            // location name an empty string and the logo a fixed image. Non-blank names are
            // upper-cased.
            CompanyName = string.IsNullOrWhiteSpace(varTenantUrlInfo.StoreName) ? "eRetail" : varTenantUrlInfo.StoreName.ToUpper();
            LocName = string.IsNullOrWhiteSpace(varTenantUrlInfo.LocName) ? "" : varTenantUrlInfo.LocName.ToUpper();
            CompanyLogo = string.IsNullOrWhiteSpace(varTenantUrlInfo.StoreLogo) ? "https://blobstore.example/skucontainer/plogo.png" : varTenantUrlInfo.StoreLogo;

           


            LoginCommand = new Command(async () =>
            {
                RunSpinner = true;
                try
                {
                    // Stops before any network work when either field is empty, and re-enables the
                    // button so the user can try again.
                    if (string.IsNullOrEmpty(UserName)|| string.IsNullOrEmpty(Password))
                    {
                        RunSpinner = true;
                        pv.PopupAlertMethod("Required", "Please Enter User Name and Password", "Return");
                        LoginEnabled = true;
                        RunSpinner = false;
                        return;
                    }
                    // Disabled for the rest of the attempt so a second tap cannot start a parallel
                    // login. The failure branches below turn it back on.
                    LoginEnabled = false;

                    // Runs on every attempt, before the user id, tenant record and configuration
                    // rows are stored during login.
                    LordaliaLocalDB.Instance.InitLocalDB();
                    #region variable-Initialization
                    // Cleared so values from an earlier attempt cannot carry into this one.
                    // UniqueCode and PosNo are not set again anywhere in this class.
                    UniqueCode = "";
                    PosNo = "";
                    LocCode = "";
                    TenantId = "";
                    #endregion


                    LocCode = varTenantUrlInfo.LocCode;
                    TenantId = varTenantUrlInfo.TenantId;

                    // ProcessText names the current stage for the view and is emptied again on the
                    // failure branches below.
                    ProcessText = "Verifying Internet Available Or not";
                    if (CrossConnectivity.Current.IsConnected)
                    {
                        ProcessText = "Verifying Mobile Data";
                        if (await CrossConnectivity.Current.IsRemoteReachable("https://google.com", 80, 5000))
                        {
                            // The bound fields can change while the awaits above run, so they are
                            // checked again just before being sent.
                            if (string.IsNullOrEmpty(UserName) || string.IsNullOrEmpty(Password))
                            {
                                pv.PopupAlertMethod("Required", "Please Enter User Name and Password", "Return");
                                return;
                            }

                            LoginEnabled = false;
                            ProcessText = "Checking User credentials";
                            HttpClient client = new HttpClient();
                            client.Timeout = TimeSpan.FromMinutes(20);
                            // Both values pass through Uri.EscapeDataString, so characters such as
                            // & or = cannot split the query; for example, a name a&b is sent as
                            // a%26b.
                            string url = Constants.ApplicationURL + "/api/LordaliaInvertryAPI/Get?zumo-api-version=2.0.0&strUserName=" + Uri.EscapeDataString(UserName) + "&strPassword=" + Uri.EscapeDataString(Password);
                            var response = await client.GetAsync(new Uri(url));
                            if (response.IsSuccessStatusCode)
                            {
                                string strReaderCon = response.Content.ReadAsStringAsync().Result;
                                // The reply is a JSON string holding the user array. Blank text or
                                // exactly [] means no user matched and leads to the Invalid
                                // Credentials branch.
                                string str = JsonConvert.DeserializeObject<string>(strReaderCon);
                                if (!string.IsNullOrWhiteSpace(str) && str != "[]")
                                {
                                    List<UserInfo> emplist = JsonConvert.DeserializeObject<List<UserInfo>>(str);

                                    if (emplist == null)
                                    {
                                        pv.PopupAlertMethod("Invalid", "Invalid Credentials", "Return");
                                        LoginEnabled = true;
                                        RunSpinner = false;
                                        return;
                                    }
                                    
                                  TenantAPIURLInfo varTenantAPIURLInfo = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();

                                    LoginEnabled = false;
                                    // Only the first user in the list is considered. Its UserId
                                    // must be non-null and convert to an integer above 0, so "0"
                                    // is rejected. Its LocCode must equal the tenant's ignoring
                                    // case, so tenant ABC accepts user abc. A non-numeric UserId
                                    // throws and ends in the generic failure alert.
                                    if (emplist.FirstOrDefault().UserId!=null)
                                    {
                                        if(Convert.ToInt32(emplist.FirstOrDefault().UserId)>0)
                                        {
                                            if (varTenantAPIURLInfo.LocCode.ToLower() == emplist.FirstOrDefault().LocCode.ToLower())
                                            {
                                                LoginEnabled = false;
                                                // Held in static members so later pages can reach
                                                // the signed-in user and tenant without this view
                                                // model.
                                                LordaliaLocalDB.UserId = emplist.FirstOrDefault().UserId;
                                                LordaliaLocalDB.Tenantdata = varTenantAPIURLInfo;

                                                
                                                // Configuration is loaded before navigation so the
                                                // barcode settings are in place when the home page
                                                // opens. Errors inside it are caught there and do
                                                // not stop the navigation.
                                                await CompleteConfigurationMethod();

                                                await Application.Current.MainPage.Navigation.PushModalAsync(new HomePage(new HomePageViewModel()));
                                            }
                                            else
                                            {
                                                LoginEnabled = true;
                                                RunSpinner = false;
                                                pv.PopupAlertMethod("Invalid", "Invalid Credentials,You are from different location", "Return");
                                                ProcessText = string.Empty;
                                            }
                                        }
                                        else
                                        {

                                            LoginEnabled = true;
                                            RunSpinner = false;
                                            ProcessText = string.Empty;
                                            pv.PopupAlertMethod("Invalid", "Invalid Credentials", "Return");
                                           
                                        }
                                        

                                        
                                    }
                                }
                                else
                                {
                                    ProcessText = string.Empty;
                                    RunSpinner = false;
                                    pv.PopupAlertMethod("Invalid", "Invalid Credentials", "Return");
                                    LoginEnabled = true;
                                    return;
                                }

                            }
                            else
                            {
                                ProcessText = string.Empty;
                                RunSpinner = false;
                                pv.PopupAlertMethod("Error", "Unable to verify credentials, please try again", "Return");
                                LoginEnabled = true;
                            }

                        }
                        else
                        {
                            ProcessText = string.Empty;

                            RunSpinner = false;
                            pv.PopupAlertMethod("Network Error", "Mobile Data Error", "Return");
                            ProcessText = string.Empty;
                            LoginEnabled = true;
                            return;
                        }
                    }
                    else
                    {
                        ProcessText = string.Empty;

                        RunSpinner = false;
                        // Computed from the field that was just set to false, so this branch
                        // always sets DivContentBool to true. No other path in this class assigns
                        // it.
                        DivContentBool = !_runSpinner;
                        pv.PopupAlertMethod("Network Error", "Mobile Data Error", "Return");
                        LoginEnabled = true;
                    }

                }
                catch (Exception ex)
                {
                    // Any exception from the steps above ends here, such as a network failure, a
                    // malformed reply or a non-numeric UserId. The user sees a generic message,
                    // not the exception text.
                    ProcessText = string.Empty;
                    RunSpinner = false;
                    pv.PopupAlertMethod("Error", "Login failed, please try again", "Return");
                    LoginEnabled = true;
                }

            });
        }
        /// <summary>
        /// Downloads the configuration list, writes it to the local database and reads it back, so
        /// the static barcode settings come from the stored rows rather than from the raw reply.
        /// </summary>
        private static async Task CompleteConfigurationMethod()
        {
            try
            {
                HttpClient client1 = new HttpClient();
                client1.Timeout = TimeSpan.FromMinutes(20);
                // Both query values are empty strings, so the request carries no filter.
                string url1 = Constants.ApplicationURL + "/api/ConfigurationSeetingAPI/GetConfigData?zumo-api-version=2.0.0&Type=" + string.Empty + "&strEmptyParam=" + string.Empty + " ";
                var response1 = await client1.GetAsync(new Uri(url1));
                if (response1.IsSuccessStatusCode)
                {
                    string strReader1 = response1.Content.ReadAsStringAsync().Result;
                    string conv = JsonConvert.DeserializeObject<string>(strReader1);
                    // Only a non-empty string is parsed as the list of configuration rows. A
                    // non-success status or an empty string leaves the local rows and static
                    // settings as they were.
                    if (conv.Length > 0)
                    {
                        List<ConfigLocal> configurationModelsJSON = JsonConvert.DeserializeObject<List<ConfigLocal>>(conv);

                        LordaliaLocalDB.Instance.UpdateConfigurationListUpdateAsync(configurationModelsJSON);

                        List<ConfigLocal> configurationModelsLocal = LordaliaLocalDB.Instance.GetConfigureData();
                        // Weight barcodes are switched on only when a row named Barcode has a Type
                        // of exactly "true", since the setting's value is held in Type.
                        // BarcodeLength is read only in that case, and CheckIsDigit only when
                        // BarcodeLength exists. For example, rows Barcode/true and
                        // BarcodeLength/13 give WeightBarcodeEnable true and BarcodeLength 13,
                        // leaving CheckIsDigitLength unchanged. With no such Barcode row, the
                        // static values stay as they were.
                        if (configurationModelsLocal.Where(a => a.Name == "Barcode" && a.Type == "true").Any())
                        {
                            LordaliaLocalDB.WeightBarcodeEnable = true;

                            var RefCondition = configurationModelsLocal.Where(a => a.Name == "BarcodeLength");

                            if (RefCondition.Any())
                            {
                                // Convert.ToInt32 throws on non-numeric text. The catch below then
                                // ends the method with WeightBarcodeEnable already set to true.
                                LordaliaLocalDB.BarcodeLength = Convert.ToInt32(RefCondition.FirstOrDefault().Type);

                                var RefCondition1 = configurationModelsLocal.Where(a => a.Name == "CheckIsDigit");

                                if (RefCondition1.Any())
                                {
                                    LordaliaLocalDB.CheckIsDigitLength = Convert.ToInt32(RefCondition1.FirstOrDefault().Type);
                                }
                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
      
    }

}
