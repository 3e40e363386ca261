// Stand-in for Plugin.Connectivity: CrossConnectivity hands on to the platform's implementation, which the
// phone stand-in registers in the DependencyService.
using System.Threading.Tasks;
using Plugin.Connectivity.Abstractions;
using Xamarin.Forms;

namespace Plugin.Connectivity.Abstractions
{
    public interface IConnectivity
    {
        bool IsConnected { get; }

        Task<bool> IsRemoteReachable(string host, int port = 80, int msTimeout = 5000);
    }
}

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        public static IConnectivity Current => DependencyService.Get<IConnectivity>();
    }
}
