using System.ComponentModel;

namespace TalriTra.ViewModels
{
    /// <summary>
    /// Base of the view models and of the models the screens bind to: tells the bindings that the
    /// named property changed.
    /// </summary>
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
