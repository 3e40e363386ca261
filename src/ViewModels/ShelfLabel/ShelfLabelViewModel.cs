/*
 * Keeps the shelf labels for the store's location on screen and posts their statuses to the tenant
 * API. LoadShelfLabels merges the server's pending labels by SKU code. Setting ScanedText runs
 * AssignScannedItemToList, which marks a matching row as scanned or fetches the SKU and inserts it
 * at the top. SubmitCommand posts the whole list with the location and user; when the device
 * reports no connection, it goes through LocalDBSave instead. That method writes the rows to the
 * local database and closes the modal page. RunSpinner and IsPostButtonEnableDisable are switched
 * around each operation, and ItemCount is reset after each step that adds or clears rows.
 */
using Newtonsoft.Json;
using Plugin.Connectivity;
using Plugin.SimpleAudioPlayer;
using TalriTra.DB;
using TalriTra.Models.ShelfLabel;
using TalriTra.Pages;
using TalriTra.SqliteModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace TalriTra.ViewModels.ShelfLabel
{
    /// <summary>
    /// The labels a store must change at its location: LOAD brings the pending ones, a scan marks a
    /// label scanned (or adds the scanned item), the page's Stick check marks it stuck, SUBMIT posts
    /// the rows, or saves them on the device while there is no connection.
    /// </summary>
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public class ShelfLabelViewModel : ViewModelBase
    {
        #region Declaration
        bool _runSpinner;
        /// <summary>
        /// Bound to the page buttons; it is false while an operation runs so a second one cannot
        /// start.
        /// </summary>
        bool isPostButtonEnableDisable;
        bool _kb;
        string scanedText;
        int _ItemCount;
        ObservableCollection<ShelfLabelModel> shelfLabelData;

        /// <summary>
        /// Shared by every question this class asks. ClearMethod overwrites its texts each time and
        /// returns the same instance for the Popup_View.
        /// </summary>
        Popup_ViewModel pv = new Popup_ViewModel();
        #endregion

        #region Properties
        public bool RunSpinner
        {
            get { return _runSpinner; }
            set
            {
                _runSpinner = value;
                OnPropertyChanged("RunSpinner");
            }
        }

        public bool IsPostButtonEnableDisable
        {
            get { return isPostButtonEnableDisable; }
            set
            {
                isPostButtonEnableDisable = value;
                OnPropertyChanged("IsPostButtonEnableDisable");
            }
        }

        public bool KB
        {
            get { return _kb; }
            set
            {
                _kb = value;
                OnPropertyChanged("KB");
            }
        }

        /// <summary>
        /// Each assignment of a non-null value runs the lookup before the value is stored, even
        /// when the same code is scanned twice. The lookup is async void, so the setter returns at
        /// its first await.
        /// </summary>
        public string ScanedText
        {
            set
            {
                if (value != null)
                {
                    AssignScannedItemToList(value);
                    scanedText = value;
                    OnPropertyChanged("ScanedText");
                }
            }
            get { return scanedText; }
        }

        /// <summary>
        /// A null value is ignored, so the commands can call Count without a null check.
        /// </summary>
        public ObservableCollection<ShelfLabelModel> ShelfLabelData
        {
            set
            {
                if (value != null)
                {
                    shelfLabelData = value;
                    OnPropertyChanged("ShelfLabelData");
                }
            }
            get { return shelfLabelData; }
        }

        /// <summary>
        /// The change is raised only when the value differs, so repeated resets to zero stay
        /// silent.
        /// </summary>
        public int ItemCount
        {
            set
            {
                if (_ItemCount != value)
                {
                    _ItemCount = value;
                    OnPropertyChanged("ItemCount");
                }
            }
            get { return _ItemCount; }
        }
        #endregion

        #region Command
        public Command ReturnCommand { get; set; }
        public Command LoadCommand { get; set; }
        public Command SubmitCommand { get; set; }
        #endregion

        public ShelfLabelViewModel()
        {
            ItemCount = 0;
            IsPostButtonEnableDisable = true;
            RunSpinner = false;
            KB = false;
            ShelfLabelData = new ObservableCollection<ShelfLabelModel>();

            // Leaving with rows on the screen asks first, because the rows are not kept.
            ReturnCommand = new Command(async () =>
            {
                // The buttons stay disabled while the question is open and are re-enabled before
                // any navigation.
                IsPostButtonEnableDisable = false;
                if (ShelfLabelData.Count() > 0)
                {
                    // Passing "Return" as the cancel text makes the cancel button visible. The
                    // page is closed only when Show yields true, and closing it drops the rows.
                    Popup_View clearPopup = new Popup_View(pv.ClearMethod("Info", "This will clear your Shelf Label Items,Are you sure?", "Ok", "Return"));
                    var clear = await clearPopup.Show();
                    IsPostButtonEnableDisable = true;
                    if (clear)
                    {
                        await Application.Current.MainPage.Navigation.PopModalAsync();
                    }
                }
                else
                {
                    IsPostButtonEnableDisable = true;
                    await Application.Current.MainPage.Navigation.PopModalAsync();
                }
            });

            LoadCommand = new Command(async () => await LoadShelfLabels());

            // Posts every row with its statuses. With no connection it offers to save on the device.
            SubmitCommand = new Command(async () =>
            {
                // The button is re-enabled at the end of the handler, or by LocalDBSave on the
                // offline path.
                IsPostButtonEnableDisable = false;
                RunSpinner = true;
                if (ShelfLabelData.Count > 0)
                {
                    // Only a missing connection offers the local save. A connection whose remote
                    // check fails just shows a popup and keeps the rows.
                    if (CrossConnectivity.Current.IsConnected)
                    {
                        if (await CrossConnectivity.Current.IsRemoteReachable("https://google.com", 80, 5000))
                        {
                            try
                            {
                                var tenant = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();
                                // The body carries the location, the user and every row with its
                                // scanned, print and stick statuses.
                                StringContent content = new StringContent(JsonConvert.SerializeObject(
                                          new ShelfLabelModelNewModel
                                          {
                                              LocCode = tenant.LocCode,
                                              UserId = LordaliaLocalDB.UserId,
                                              JsonData = ShelfLabelData
                                          }), Encoding.UTF8, "application/json");
                                string url = tenant.TenantAPIUrl + "/api/ShelfLabelAPI?zumo-api-version=2.0.0";
                                var response = await new HttpClient { Timeout = TimeSpan.FromMinutes(20) }.PostAsync(new Uri(url), content);
                                // The spinner is stopped before the alerts so it does not run
                                // behind them.
                                RunSpinner = false;
                                if (response.IsSuccessStatusCode)
                                {
                                    // The reply is a JSON string decoded once, and success is
                                    // found by a case-insensitive substring. For example, "Updated
                                    // Successfully" contains successfully, so the rows are cleared
                                    // and the count drops to 0. Any other text is shown as a
                                    // failure and the rows stay for another try.
                                    string result = JsonConvert.DeserializeObject<string>(await response.Content.ReadAsStringAsync());
                                    if (result.ToLower().Contains("successfully"))
                                    {
                                        await Application.Current.MainPage.DisplayAlert("Success", result.ToUpper(), "Return");
                                        ShelfLabelData.Clear();
                                        ItemCount = 0;
                                    }
                                    else
                                    {
                                        await Application.Current.MainPage.DisplayAlert("Fail", result.ToUpper(), "Return");
                                    }
                                }
                                else
                                {
                                    // A failed status code keeps every row on screen.
                                    await Application.Current.MainPage.DisplayAlert("Fail", "Shelf Label Not Updated", "Return");
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                        else
                        {
                            pv.PopupAlertMethod("Network Error", "Bad internet connectivity", "OK");
                        }
                    }
                    else
                    {
                        LocalDBSave();
                        // Returning here skips the final reset, because LocalDBSave resets the
                        // spinner and the button itself before it asks.
                        return;
                    }
                }
                else
                {
                    RunSpinner = false;
                    await Application.Current.MainPage.DisplayAlert("Info", "Data is not found", "Return");
                }
                RunSpinner = false;
                IsPostButtonEnableDisable = true;
            });
        }

        /// <summary>
        /// The resource name is the Helpers namespace plus the file name. For example, avand.mp3
        /// becomes TalriTra.Helpers.avand.mp3 inside the App assembly.
        /// </summary>
        private Stream GetStreamFromFile(string filename)
        {
            var assembly = typeof(App).GetTypeInfo().Assembly;
            var stream = assembly.GetManifestResourceStream("TalriTra.Helpers." + filename);
            return stream;
        }

        private void PlaySound(string filename)
        {
            // One shared player is used, so each call replaces the sound loaded before.
            ISimpleAudioPlayer player = CrossSimpleAudioPlayer.Current;
            player.Load(GetStreamFromFile(filename));
            player.Play();
        }

        #region Methods
        /// <summary>
        /// Adds the location's pending labels that are not on the screen yet; rows already on it keep
        /// their statuses.
        /// </summary>
        public async Task LoadShelfLabels()
        {
            IsPostButtonEnableDisable = false;
            RunSpinner = true;
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    if (await CrossConnectivity.Current.IsRemoteReachable("https://google.com", 80, 5000))
                    {
                        var tenant = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();
                        string url = tenant.TenantAPIUrl + "/api/ShelfLabelAPI/Get?zumo-api-version=2.0.0&LocCode=" + tenant.LocCode;
                        var response = await new HttpClient { Timeout = TimeSpan.FromMinutes(20) }.GetAsync(new Uri(url));
                        if (response.IsSuccessStatusCode)
                        {
                            string result = JsonConvert.DeserializeObject<string>(await response.Content.ReadAsStringAsync());
                            List<ShelfLabelGetData> labels = JsonConvert.DeserializeObject<List<ShelfLabelGetData>>(result);
                            // Rows already listed keep their statuses. For example, if SKU A is on
                            // screen as scanned and the server returns A and B, only B is added
                            // and A stays scanned.
                            foreach (var item in labels.Where(l => !ShelfLabelData.Any(a => a.SkuCode == l.SkuCode)))
                            {
                                ShelfLabelData.Add(new ShelfLabelModel
                                {
                                    SkuCode = item.SkuCode,
                                    EanCode = item.EanCode,
                                    SkuLongName = item.SkuLongName,
                                    Scannedstatus = item.Scannedstatus,
                                    Printstatus = item.Printstatus,
                                    Stickstatus = item.Stickstatus
                                });
                            }
                            // The count is taken after the merge, so it covers rows added by scans
                            // as well.
                            ItemCount = ShelfLabelData.Count;
                            // The message depends on the server list being empty, not on whether
                            // anything was added. A reply whose labels are all on screen already
                            // shows nothing.
                            if (labels.Count == 0)
                            {
                                pv.PopupAlertMethod("Info", "No Shelf Labels Pending", "Ok");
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
            catch (Exception)
            {
            }
            finally
            {
                RunSpinner = false;
                IsPostButtonEnableDisable = true;
            }
        }

        /// <summary>
        /// A code on the list (SKU or EAN, any case) marks that label scanned; any other code is
        /// looked up at the location and added as scanned.
        /// </summary>
        public async void AssignScannedItemToList(string strScannedItem)
        {
            // A blank or whitespace scan is ignored before the spinner starts.
            if (string.IsNullOrWhiteSpace(strScannedItem))
                return;
            try
            {
                RunSpinner = true;
                // The trimmed code is compared with both SKU and EAN, ignoring case, and the first
                // match wins. For example, " abc12 " matches a row whose SkuCode is ABC12.
                string code = strScannedItem.Trim();
                var row = ShelfLabelData.FirstOrDefault(a => string.Equals(a.SkuCode, code, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(a.EanCode, code, StringComparison.OrdinalIgnoreCase));
                if (row != null)
                {
                    // A code that is already listed needs no network, so it works offline.
                    row.Scannedstatus = true;
                    PlaySound("avand.mp3");
                    KB = false;
                    return;
                }
                // Only codes not on the list need the connection checks and the server lookup.
                if (!CrossConnectivity.Current.IsConnected)
                {
                    pv.PopupAlertMethod("Network Error", "You don't have internet connection", "OK");
                    return;
                }
                if (!await CrossConnectivity.Current.IsRemoteReachable("https://google.com", 80, 5000))
                {
                    pv.PopupAlertMethod("Network Error", "Bad internet connectivity", "OK");
                    return;
                }
                var tenant = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();
                // The code is escaped because it is placed in the query string.
                string url = tenant.TenantAPIUrl + "/api/ShelfLabelAPI/SkuGet?zumo-api-version=2.0.0&LocCode=" + tenant.LocCode + "&Parameter=" + Uri.EscapeDataString(code);
                var response = await new HttpClient { Timeout = TimeSpan.FromMinutes(20) }.GetAsync(new Uri(url));
                if (response.IsSuccessStatusCode)
                {
                    string result = JsonConvert.DeserializeObject<string>(await response.Content.ReadAsStringAsync());
                    if (result != "[]")
                    {
                        // Only the first SKU in the reply is used. It goes to index 0 so it shows
                        // at the top, with print and stick statuses left at their defaults.
                        var sku = JsonConvert.DeserializeObject<ObservableCollection<ShelfLabelSkuCodeListdata>>(result).FirstOrDefault();
                        ShelfLabelData.Insert(0, new ShelfLabelModel
                        {
                            SkuCode = sku.SkuCode,
                            EanCode = sku.EanCode,
                            SkuLongName = sku.SkuLongName,
                            Scannedstatus = true
                        });
                        ItemCount = ShelfLabelData.Count;
                        PlaySound("avand.mp3");
                        KB = false;
                    }
                    else
                    {
                        // An unknown code plays the error sound and leaves the list unchanged.
                        RunSpinner = false;
                        PlaySound("mbeep.mp3");
                        await Application.Current.MainPage.DisplayAlert("Alert", "Invalid Data", "Return");
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                RunSpinner = false;
            }
        }

        /// <summary>
        /// Saves the rows on the device after the user confirms, then closes the page; the page
        /// brings them back when it opens next.
        /// </summary>
        public async void LocalDBSave()
        {
            // The spinner and the button are reset before waiting, so the page stays usable while
            // the question is open. Choosing Return leaves the rows and the page as they were.
            Popup_View popup = new Popup_View(pv.ClearMethod("Alert", "Internet is not available, Do you want to save in Local", "Ok", "Return"));
            RunSpinner = false;
            IsPostButtonEnableDisable = true;
            if (await popup.Show())
            {
                try
                {
                    var tenant = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();
                    // Each row is copied with the location and user, so the saved data can be
                    // posted later without the server context.
                    LordaliaLocalDB.Instance.InsertShelfLabelLocalData(ShelfLabelData.Select(item => new ShelfLabelSqlModel
                    {
                        LocCode = tenant.LocCode,
                        UserId = LordaliaLocalDB.UserId,
                        SkuCode = item.SkuCode,
                        EanCode = item.EanCode,
                        SkuLongName = item.SkuLongName,
                        Scannedstatus = item.Scannedstatus,
                        Printstatus = item.Printstatus,
                        Stickstatus = item.Stickstatus
                    }).ToList());
                    // The list is cleared only after the insert succeeds. If the insert throws,
                    // the rows stay and the page stays open.
                    ShelfLabelData.Clear();
                    ItemCount = 0;
                    await Application.Current.MainPage.Navigation.PopModalAsync();
                }
                catch (Exception)
                {
                    RunSpinner = false;
                }
            }
        }
        #endregion
    }
}
