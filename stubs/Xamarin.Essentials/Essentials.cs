// Stand-in for the Xamarin.Essentials calls the app makes: each is the device's, so it tells the phone
// stand-in (a "Phone" message) what the device would do.
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Xamarin.Essentials
{
    static class Phone
    {
        internal static void Tell(string line) => MessagingCenter.Send<object, string>(typeof(Phone), "Phone", line);
    }

    public static class AppInfo
    {
        public static string VersionString => Assembly.GetEntryAssembly()?.GetName().Version?.ToString() ?? "";
    }

    public static class TextToSpeech
    {
        public static Task SpeakAsync(string text, CancellationToken cancelToken = default)
        {
            Phone.Tell("(speaks) " + text);
            return Task.CompletedTask;
        }
    }

    public enum BrowserLaunchMode
    {
        SystemPreferred
    }

    public static class Browser
    {
        public static Task<bool> OpenAsync(string uri, BrowserLaunchMode launchMode)
        {
            Phone.Tell("(opens) " + uri);
            return Task.FromResult(true);
        }
    }
}
