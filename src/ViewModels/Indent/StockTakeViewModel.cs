using Newtonsoft.Json;
using Plugin.Connectivity;
using Plugin.SimpleAudioPlayer;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using TalriTra.DB;
using TalriTra.Models.StockTake;
using TalriTra.Pages;
using TalriTra.ViewModels.StockTakeNew;
using TalriTra.Views.StockTakeNew;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace TalriTra.ViewModels.Indent
{
    /// <summary>
    /// The count sheet: counts a store's items by scanning, beside their stock on hand, and posts
    /// the counts as a stock take (or keeps them on the phone while it is offline).
    /// </summary>
    [Preserve(AllMembers = true)]
    public class StockTakeViewModel : ViewModelBase
    {
        Popup_ViewModel pv = new Popup_ViewModel();

        private bool _runSpinner;
        public bool RunSpinner
        {
            get { return _runSpinner; }
            set { _runSpinner = value; OnPropertyChanged("RunSpinner"); }
        }

        private bool _buttonEnDB;
        public bool ButtonEnDB
        {
            get { return _buttonEnDB; }
            set { _buttonEnDB = value; OnPropertyChanged("ButtonEnDB"); }
        }

        private bool _kb;
        public bool KB
        {
            get { return _kb; }
            set { _kb = value; OnPropertyChanged("KB"); }
        }

        /// <summary>
        /// There is no equality check, so setting the same code again runs the lookup again and
        /// counts one more. A null value is ignored and never counts.
        /// </summary>
        private string scanedText;
        public string ScanedText
        {
            get { return scanedText; }
            set
            {
                if (value != null)
                {
                    // The lookup is async void. The setter stores the text and returns before a
                    // network lookup finishes.
                    AssignScannedItemToList(value);
                    scanedText = value;
                    OnPropertyChanged("ScanedText");
                }
            }
        }

        private ObservableCollection<StockTakeModel> _stockTakeData;
        public ObservableCollection<StockTakeModel> StockTakeData
        {
            get { return _stockTakeData; }
            set { _stockTakeData = value; OnPropertyChanged("StockTakeData"); }
        }

        public Command ReturnCommand { get; set; }
        public Command ReportCommand { get; set; }
        public Command SubmitCommand { get; set; }

        public StockTakeViewModel()
        {
            ButtonEnDB = true;
            KB = false;
            StockTakeData = new ObservableCollection<StockTakeModel>();

            ReturnCommand = new Command(async () =>
            {
                // The buttons stay off during the prompt so a second tap cannot open another.
                ButtonEnDB = false;
                // Leaving drops the unsaved lines, so confirmation is asked only when there are
                // some.
                if (StockTakeData.Count() > 0)
                {
                    var answer = await new Popup_View(pv.ClearMethod("Info", "This will clear your StockTake Items,Are you sure?", "Ok", "Return")).Show();
                    ButtonEnDB = true;
                    if (answer)
                        await Application.Current.MainPage.Navigation.PopModalAsync(true);
                }
                else
                {
                    ButtonEnDB = true;
                    await Application.Current.MainPage.Navigation.PopModalAsync(true);
                }
            });

            ReportCommand = new Command(async () =>
            {
                await PopupNavigation.Instance.PushAsync(new StockTakereportNew(new StockTakeReportViewModelNew(CountedLines())), true);
            });

            SubmitCommand = new Command(async () =>
            {
                ButtonEnDB = false;
                RunSpinner = true;
                try
                {
                    // Checks run in order: no lines, no positive count, offline (offer a local
                    // save), reachable (post), otherwise a connectivity message.
                    if (StockTakeData.Count() <= 0)
                    {
                        await Application.Current.MainPage.DisplayAlert("Info", "Data is not found", "Return");
                    }
                    else if (!StockTakeData.Any(a => a.StockQty > 0))
                    {
                        pv.PopupAlertMethod("Info", "Quantity is Required Please Check Once", "Return");
                    }
                    else if (!CrossConnectivity.Current.IsConnected)
                    {
                        // LocalDBSave returns before its prompt is answered, so the resets after
                        // the try run at once; it releases the spinner and buttons itself as well.
                        LocalDBSave();
                    }
                    else if (await CrossConnectivity.Current.IsRemoteReachable("https://google.com", 80, 5000))
                    {
                        var tenant = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();
                        var stockNewModel = new StockNewModel { LocCode = tenant.LocCode, UserId = LordaliaLocalDB.UserId, NonSelectedSKUZero = false, JsonData = CountedLines() };
                        var content = new StringContent(JsonConvert.SerializeObject(stockNewModel), Encoding.UTF8, "application/json");
                        string url = tenant.TenantAPIUrl + "/api/StockTakeApi/StockPost?zumo-api-version=2.0.0&strEmpt=&strEmptyStock=";
                        HttpResponseMessage response = await new HttpClient { Timeout = TimeSpan.FromMinutes(20) }.PostAsync(new Uri(url), content);
                        if (response.IsSuccessStatusCode)
                        {
                            // The reply is a JSON string holding the message. Only text containing
                            // "successfully", in any case, clears the sheet and leaves it; any
                            // other text is shown as a failure and the lines stay.
                            var result = JsonConvert.DeserializeObject<string>(await response.Content.ReadAsStringAsync());
                            if (result.ToLower().Contains("successfully"))
                            {
                                await Application.Current.MainPage.DisplayAlert("Success", result.ToUpper(), "Return");
                                StockTakeData.Clear();
                                await Xamarin.Essentials.TextToSpeech.SpeakAsync(result);
                                await Application.Current.MainPage.Navigation.PopModalAsync(true);
                            }
                            else
                            {
                                await Application.Current.MainPage.DisplayAlert("Fail", result.ToUpper(), "Return");
                            }
                        }
                    }
                    else
                    {
                        pv.PopupAlertMethod("Network Error", "Bad internet connectivity", "OK");
                    }
                }
                catch (Exception)
                {
                }
                RunSpinner = false;
                ButtonEnDB = true;
            });
        }

        /// <summary>
        /// The counted lines in the stock take post's form: the count as Qty, stock on hand less
        /// the count as the variance.
        /// </summary>
        private ObservableCollection<StockModel> CountedLines()
        {
            // Variance is stock on hand minus the count: Qoh 10 counted 7 gives 3, counted 12
            // gives -2. BatchNo is always sent empty.
            return new ObservableCollection<StockModel>(StockTakeData.Select(a => new StockModel
            {
                SkuCode = a.SkuCode,
                EanCode = a.EanCode,
                SkuLongName = a.SkuLongName,
                Qty = a.StockQty,
                Qoh = a.Qoh,
                Variance = a.Qoh - a.StockQty,
                BatchNo = "",
            }));
        }

        private Stream GetStreamFromFile(string filename)
        {
            // Sounds are embedded resources named with the TalriTra.Helpers. prefix.
            // GetManifestResourceStream returns null when the name is not embedded.
            return typeof(App).GetTypeInfo().Assembly.GetManifestResourceStream("TalriTra.Helpers." + filename);
        }

        private void Play(string filename)
        {
            // A single shared player is used. Each Load replaces the sound before playing it.
            var player = CrossSimpleAudioPlayer.Current;
            player.Load(GetStreamFromFile(filename));
            player.Play();
        }

        /// <summary>
        /// Keeps the counted lines on the phone, to be brought back by the next open of the count
        /// sheet.
        /// </summary>
        public async void LocalDBSave()
        {
            // The prompt waits for the user, so the spinner and buttons are released before it.
            RunSpinner = false;
            ButtonEnDB = true;
            if (await new Popup_View(pv.ClearMethod("Alert", "Internet is not available, Do you want to save in Local", "Ok", "Return")).Show())
            {
                var tenant = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();
                // Each line is stamped with the location and user in place, so the stored rows
                // carry where and by whom they were counted.
                foreach (var item in StockTakeData)
                {
                    item.LocCode = tenant.LocCode;
                    item.UserId = LordaliaLocalDB.UserId;
                }
                // Appends to any count lines already kept on the phone.
                LordaliaLocalDB.Instance.InsertStockCountLocalData(StockTakeData);
                StockTakeData.Clear();
                await Application.Current.MainPage.Navigation.PopModalAsync(true);
            }
        }

        /// <summary>
        /// A listed code (SKU or EAN) counts one more and moves to the top; another code is looked
        /// up with its stock on hand at this location and added with a count of one.
        /// </summary>
        public async void AssignScannedItemToList(string strScannedItem)
        {
            try
            {
                // Case is ignored on both codes, and the first line that matches by SKU or EAN
                // wins.
                var found = StockTakeData.FirstOrDefault(a => string.Equals(a.SkuCode, strScannedItem, StringComparison.OrdinalIgnoreCase) || string.Equals(a.EanCode, strScannedItem, StringComparison.OrdinalIgnoreCase));
                if (found != null)
                {
                    found.StockQty = found.StockQty + 1;
                    // Moving the line to the top keeps the last scanned item first.
                    StockTakeData.Move(StockTakeData.IndexOf(found), 0);
                    Play("avand.mp3");
                }
                else if (!CrossConnectivity.Current.IsConnected)
                {
                    pv.PopupAlertMethod("Network Error", "You don't have internet connection", "OK");
                }
                else if (!await CrossConnectivity.Current.IsRemoteReachable("https://google.com", 80, 5000))
                {
                    pv.PopupAlertMethod("Network Error", "Bad internet connectivity", "OK");
                }
                else
                {
                    RunSpinner = true;
                    var tenant = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();
                    string url = tenant.TenantAPIUrl + "/api/StockTakeApi/StockskuGet?zumo-api-version=2.0.0&LocCode=" + tenant.LocCode + "&Readtype=skucodelist&strParameter=" + strScannedItem;
                    HttpResponseMessage response = await new HttpClient { Timeout = TimeSpan.FromMinutes(20) }.GetAsync(new Uri(url));
                    // The spinner stops as soon as the reply arrives, whatever its status.
                    RunSpinner = false;
                    if (response.IsSuccessStatusCode)
                    {
                        var status = JsonConvert.DeserializeObject<string>(await response.Content.ReadAsStringAsync());
                        // The reply is a JSON string; the text [] means no item with that code at
                        // this location.
                        if (status != "[]")
                        {
                            // Only the first item returned is added, and its count starts at one.
                            var sku = JsonConvert.DeserializeObject<ObservableCollection<StockSkuCodeListdata>>(status).First();
                            StockTakeData.Insert(0, new StockTakeModel
                            {
                                SkuCode = sku.SkuCode,
                                SkuLongName = sku.SkuLongName,
                                EanCode = string.IsNullOrEmpty(sku.EanCode) ? "" : sku.EanCode,
                                Qoh = sku.Qoh,
                                StockQty = 1,
                            });
                            Play("avand.mp3");
                        }
                        else
                        {
                            Play("mbeep.mp3");
                            await Application.Current.MainPage.DisplayAlert("Info", "SKU/EAN is not found", "Return");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                RunSpinner = false;
                pv.PopupAlertMethod("Alert", "Something went Wrong " + ex.Message, "Return");
            }
            finally
            {
                // KB is reset on every path, including errors.
                KB = false;
            }
        }
    }
}
