using System;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using TalriTra.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalriTra.Pages
{
    /// <summary>
    /// Message popup over the current page. Show completes with true for OK and false for Cancel
    /// or the back button.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Popup_View : PopupPage
    {
        /// <summary>
        /// One completion per popup instance. Once answered, a second Show on the same instance
        /// returns that first answer right away.
        /// </summary>
        private readonly TaskCompletionSource<bool> answer = new TaskCompletionSource<bool>();

        public Popup_View(Popup_ViewModel model)
        {
            InitializeComponent();
            BindingContext = model;
        }

        public async Task<bool> Show()
        {
            await PopupNavigation.Instance.PushAsync(this);
            return await answer.Task;
        }

        private async Task Close(bool result)
        {
            // The page is removed only while the question is unanswered, so a tap after the answer
            // does not try to remove it again. TrySetResult keeps the first answer.
            if (!answer.Task.IsCompleted)
                await PopupNavigation.Instance.RemovePageAsync(this);
            answer.TrySetResult(result);
        }

        private async void OkClicked(object sender, EventArgs e)
        {
            await Close(true);
        }

        private async void CancelClicked(object sender, EventArgs e)
        {
            await Close(false);
        }

        protected override bool OnBackButtonPressed()
        {
            Close(false);
            // Returning true marks the back press as handled, so only the popup closes and the
            // page beneath stays.
            return true;
        }
    }
}
