/*
 * Holds a plain bill summary row and a data-contract suggestion whose image path is returned with
 * App.BaseImageUrl in front.
 */
using TalriTra;
using System;
using System.Runtime.Serialization;
using Xamarin.Forms.Internals;

namespace TalriTra.Models.StoreList
{
   public class StoreListModel
    {
        public string BillNo { get; set; }
        public string Guid { get; set; }
        public string LocCode { get; set; }
        public string FontAsm { get; set; }
        public string BillDate { get; set; }
        public decimal NettTotal { get; set; }
       public string UserName { get; set; }
    }

    [Preserve(AllMembers = true)]
    [DataContract]
    public class Suggestion
    {
        private string imagePath;

        [DataMember(Name = "imagePath")]
        public string ImagePath
        {
            // Reading returns the base URL plus the stored value, so assigning ImagePath the value
            // it returned stores the prefix, and the next read holds it twice.
            get { return App.BaseImageUrl + imagePath; }
            set { imagePath = value; }
        }

        [DataMember(Name = "suggestionName")]
        public string SuggestionName { get; set; }

        [DataMember(Name = "id")]
        public string Id { get; set; }


    }
}
