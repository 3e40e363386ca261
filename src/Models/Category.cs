/*
 * Data-contract model for a category with a name, subcategory names and an icon path. Only members
 * marked DataMember are serialized, so IsExpanded is kept in memory and never written or read.
 */
using TalriTra;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using Xamarin.Forms.Internals;


namespace TalriTra.Models
{
    [Preserve(AllMembers = true)]
    [DataContract]
    public class Category
    {
        private string icon;
        bool isExpanded;
        [DataMember(Name = "icon")]
        public string Icon
        {
            // The getter adds App.BaseImageUrl in front of the stored value, so setting Icon to
            // what it returned stores the prefix and the next read holds it twice.
            get { return App.BaseImageUrl + icon; }
            set { icon = value; }
        }
        public bool IsExpanded
        {
            get
            {
                return isExpanded;
            }
            set
            {
                isExpanded = value;
            }
        }
        [DataMember(Name = "name")]
        public string Name { get; set; }
        [DataMember(Name = "subcategories")]
        public List<string> SubCategories { get; set; }

    }



}
