/*
 * A notifying menu entry that pairs a sub-module name with an icon. Setting Icon raises
 * PropertyChanged on every assignment, while changes to SubModuleName raise nothing.
 */
using TalriTra.ViewModels;

namespace TalriTra.Models.UserAccess
{
    public class UserAccessModel : ViewModelBase
    {
        public string SubModuleName { get; set; }

        private string icon;
        public string Icon
        {
            get { return icon; }
            set
            {
                icon = value;
                OnPropertyChanged("Icon");
            }
        }

    }
}
