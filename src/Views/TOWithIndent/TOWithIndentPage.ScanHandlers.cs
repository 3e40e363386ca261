/*
 * Connects the scan entry and the tappable labels of the transfer-out-with-indent page to its
 * TOWithIndentViewModel, which is read from BindingContext on each event. Tapping ItemCount
 * reloads the indent rows held in the local database into the view model's list and then deletes
 * those local rows. The Key and Location taps and the entry's key events pass straight to
 * view-model methods. Scan key events switch EAN scanning on or off and save the scanned code.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using TalriTra.Constants;
using TalriTra.DB;
using TalriTra.Models;
using TalriTra.Models.TO;
using TalriTra.Renderers;
using TalriTra.SqliteModel;
using TalriTra.TableModel;
using TalriTra.ViewModels.TOWithIndent;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalriTra.Views.TOWithIndent
{   [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TOWithIndentPage : ContentPage
    {
        /// <summary>
        /// Event and gesture wiring happens once here, after InitializeComponent has created the
        /// named controls it uses.
        /// </summary>
        public TOWithIndentPage()
        {
            InitializeComponent();
            Scantxt.TextChanged += Scantxt_TextChanged;
            Scantxt.HandleKeyNextorEnter += Scantxt_HandleKeyNextorEnter;
            Scantxt.HandleKeyId += Scantxt_HandleKeyId;
            NavigationPageProperties.SetBackButtonTitle(this, LordaliaColors.CommonText.BackButton);
            ItemCount.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(async () =>
                {
                    try
                    {
                        var s = BindingContext as TOWithIndentViewModel;
                        // The stored rows are read first; the count is set from this list before
                        // the display collection is built.
                        List<TOIndentModel> list = LordaliaLocalDB.Instance.GetTOIndentLocalData();
                        s.ItemCount = list.Count();
                        ObservableCollection<ToutIndent> tOUTtableModels = new ObservableCollection<ToutIndent>();
                        // Each stored row is copied field by field into a new ToutIndent, so the
                        // displayed list holds none of the database objects.
                        foreach (var i in list)
                        {
                            ToutIndent tOUT = new ToutIndent();
                            tOUT.SKUCode = i.SKUCode;
                            tOUT.EanCode = i.EanCode;
                            tOUT.SkuLongName = i.SkuLongName;
                            tOUT.EanCode = i.EanCode;
                            tOUT.Qty = i.Qty;
                            tOUT.HSNCode = i.HSNCode;
                            tOUT.BatchFlag = i.BatchFlag;
                            tOUT.BatchType = i.BatchType;
                            tOUT.BatchNo = i.BatchNo;
                            tOUT.NoOfDays = i.NoOfDays;
                            tOUT.ExpiryDate = i.ExpiryDate;
                            tOUT.QOH = i.QOH;
                            tOUT.BatchId = i.BatchId;
                            tOUT.MultipriceId = i.MultipriceId;
                            tOUTtableModels.Add(tOUT);
                        }
                        // The whole collection is replaced rather than added to, so any items
                        // already shown are dropped.
                        s.IndentListItems = tOUTtableModels;
                        // The delete runs only after the copy and assignment succeed; an exception
                        // earlier in the block leaves the local rows in place.
                        LordaliaLocalDB.Instance.DeleteTOIndentLocalData();
                    }
                    catch (Exception)
                    {
                    }
                })
            });
            Key.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    var s = BindingContext as TOWithIndentViewModel;
                    s.KeyBoardPopUp();
                })
            });
            Location.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    var s = BindingContext as TOWithIndentViewModel;
                    s.GetIndentDetailLocations();
                })
            });
        }

        /// <summary>
        /// Key id 0 opens the keyboard popup and turns off EAN scanning; id 1 turns it back on; any
        /// other id changes nothing.
        /// </summary>
        private void Scantxt_HandleKeyId(object sender, int e)
        {
            var s = BindingContext as TOWithIndentViewModel;
            if (e == 0)
            {
                s.KeyBoardPopUp();
                s.EnableDisableScanEan = false;
            }
            else if (e == 1)
            {
                s.EnableDisableScanEan = true;
            }

        }

        private void Scantxt_HandleKeyNextorEnter(object sender, EventArgs e)
        {
            var s = BindingContext as TOWithIndentViewModel;
            // After the scanned code is saved, focus returns to the entry so the next scan lands
            // in the same field.
            s.SaveSkuScanCode();
            Scantxt.Focus();
        }


        private void Scantxt_TextChanged(object sender, TextChangedEventArgs e)
        {

        }
        private async void Scantxt_Completed(object sender, EventArgs e)
        {

        }
    }
}
