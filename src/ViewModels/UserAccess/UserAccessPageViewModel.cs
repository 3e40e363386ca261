/*
 * View model behind a login screen: it holds the user name, password and location code, and drives
 * a busy spinner and login-enabled flags through change notifications for bindings. LoginCommand
 * checks that both credentials are filled in, sends them with the location code as query
 * parameters of an HTTP GET, and reads the response body. A body of exactly "true" opens LoginPage
 * modally, while any other body shows an "Unauthorized" popup. LoginEnabled and LoginDisabled
 * share one field, and setting either one also sets the spinner to the opposite state.
 */
using System;
using System.Net.Http;
using TalriTra.DB;
using TalriTra.SqliteModel;
using TalriTra.Views.Login;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace TalriTra.ViewModels.UserAccess
{
    /// <summary>
    /// Preserve with AllMembers keeps every member of this class through linking.
    /// </summary>
    [Preserve(AllMembers = true)]

    public class UserAccessPageViewModel : ViewModelBase
    {



        public string _userName;
        public string _password;

        private bool _runSpinner;
        public bool RunSpinner
        {
            get
            {
                return _runSpinner;

            }
            set
            {
                _runSpinner = value;
                OnPropertyChanged("RunSpinner");
            }
        }
        public void ShowSpiner(bool show)
        {
            RunSpinner = show;
        }

        public string UserName
        {
            get
            {
                return _userName;
            }
            set
            {
                _userName = value;
                OnPropertyChanged("UserName");
            }
        }
        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                _password = value;
                OnPropertyChanged("Password");
            }
        }
        private String locCode;
        public String LocCode
        {
            get
            {
                return locCode;
            }
            set
            {
                locCode = value;
                OnPropertyChanged("LocCode");
            }
        }
        /// <summary>
        /// Backing field for both LoginEnabled and LoginDisabled.
        /// </summary>
        private bool _loginEnabled;
        public bool LoginEnabled
        {
            
            get
            {
                return _loginEnabled;
            }
            set
            {
                _loginEnabled = value;
                // Disabling login turns the spinner on, and enabling it turns the spinner off, so
                // the two always show opposite states.
                ShowSpiner(!_loginEnabled);
                OnPropertyChanged("LoginEnabled");
                // LoginDisabled is computed from the same field, so its binding is told about the
                // change here.
                OnPropertyChanged("LoginDisabled");

            }
        }
        /// <summary>
        /// Negated view of _loginEnabled for bindings that need the inverse flag; its setter
        /// mirrors the LoginEnabled setter.
        /// </summary>
        public bool LoginDisabled
        {
            get
            {
                return !_loginEnabled;
            }
            set
            {
                _loginEnabled = !value;
                ShowSpiner(!_loginEnabled);
                OnPropertyChanged("LoginEnabled");
                OnPropertyChanged("LoginDisabled");

            }
        }

        public System.Windows.Input.ICommand LoginCommand { get; set; }
        Popup_ViewModel pv = new Popup_ViewModel();
        /// <summary>
        /// The command's lambda captures strLocCode from this constructor, so the URL uses the
        /// constructor argument and not the LocCode property.
        /// </summary>
        public UserAccessPageViewModel(String strLocCode,String strLocName)
        {
          



            LocCode = strLocCode;
            
           

            LoginEnabled = true;
            LoginCommand = new Command(async () =>
            {

                // Disabling login here also starts the spinner while the request runs.
                LoginEnabled = false;
                RunSpinner = true;
                try
                {
                    // Empty credentials end the command early and restore the button and spinner
                    // without sending a request.
                    if (string.IsNullOrEmpty(UserName) || string.IsNullOrEmpty(Password))
                    {
                        pv.PopupAlertMethod("Required", "Please Enter User Name and Password", "Return");
                        LoginEnabled = true;
                        RunSpinner = false;
                        return;
                    }
                    else
                    {
                        RunSpinner = true;


                        HttpClient httpClient = new HttpClient();
                        // TimeSpan(0, 20, 0) is hours, minutes, seconds, so this is a
                        // twenty-minute timeout.
                        httpClient.Timeout = new TimeSpan(0, 20, 0);
                        // Each value is escaped, so a user name such as "a&b" is sent as "a%26b"
                        // and does not split into extra query parameters.
                        string url = Constants.ApplicationURL + "/api/Login/Get?zumo-api-version=2.0.0&strLocCode=" + Uri.EscapeDataString(strLocCode) + "&strUserId=" + Uri.EscapeDataString(UserName) + "&strPassword=" + Uri.EscapeDataString(Password);
                        HttpResponseMessage response = await httpClient.GetAsync(new Uri(url));

                        if (response != null)
                        {
                            string json = response.Content.ReadAsStringAsync().Result;
                            if (json != null)
                            {
                                // The comparison is exact and case-sensitive, so a body of "True"
                                // or a quoted "\"true\"" goes to the Unauthorized branch.
                                if (json == "true")
                                {
                                    RunSpinner = false;

                                    // The modal push is awaited before login is enabled again, so
                                    // the button is usable when the user comes back to this page.
                                    await Application.Current.MainPage.Navigation.PushModalAsync(new LoginPage(new ViewModels.Login.LoginViewModel()));
                                    LoginEnabled = true;
                                    return;

                                }
                                else
                                {
                                    RunSpinner = false;

                                    pv.PopupAlertMethod("Unauthorized", "Unauthorized User Or Invalid Credentials", "Cancel");
                                    LoginEnabled = true;
                                    return;
                                }
                            }

                        }
                    }

                   
                }
                catch (Exception ex)
                {
                    // Any thrown exception, such as a network failure or timeout, resets the
                    // button and spinner without showing a message.
                    RunSpinner = false;
                    LoginEnabled = true;
                   
                }

            });


        }
        


    }
}
