using TalriTra.Pages;

namespace TalriTra.ViewModels
{
    /// <summary>
    /// Texts of the message popup: a title, a message, the OK button and, for a question, the
    /// Cancel button.
    /// </summary>
    public class Popup_ViewModel : ViewModelBase
    {
        private string _title;
        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                OnPropertyChanged("Title");
            }
        }

        private string _message;
        public string Message
        {
            get { return _message; }
            set
            {
                _message = value;
                OnPropertyChanged("Message");
            }
        }

        private string _okText;
        public string OkText
        {
            get { return _okText; }
            set
            {
                _okText = value;
                OnPropertyChanged("OkText");
            }
        }

        private string _cancelText;
        public string CancelText
        {
            get { return _cancelText; }
            set
            {
                _cancelText = value;
                OnPropertyChanged("CancelText");
                OnPropertyChanged("CancelVisible");
            }
        }

        public bool CancelVisible
        {
            get { return !string.IsNullOrEmpty(_cancelText); }
        }

        /// <summary>
        /// Shows a message with one button; the caller does not wait for it to be closed.
        /// </summary>
        public void PopupAlertMethod(string title, string message, string button)
        {
            Popup_View view = new Popup_View(new Popup_ViewModel().ClearMethod(title, message, button, null));
            view.Show();
        }

        /// <summary>
        /// Sets the texts of a question and returns them for a Popup_View to show.
        /// </summary>
        public Popup_ViewModel ClearMethod(string title, string message, string okText, string cancelText)
        {
            Title = title;
            Message = message;
            OkText = okText;
            CancelText = cancelText;
            return this;
        }
    }
}
