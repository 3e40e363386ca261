// Part of the phone stand-in: the device behind the app's platform interfaces and the plug-ins' platform
// side: the database file, the device id, closing the app, and the radio.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using Plugin.Connectivity.Abstractions;
using SQLite;
using TalriTra.Interfaces;

namespace PhoneStandIn
{
    sealed class PhoneDevice : ISqLiteConnection, IServiceImei, IAndroidMethods, IConnectivity
    {
        static readonly IWebProxy RadioProxy = HttpClient.DefaultProxy;
        readonly Phone phone;
        SQLiteConnection connection;

        public PhoneDevice(Phone phone) => this.phone = phone;

        string DatabasePath => Path.Combine(phone.Settings.DataFolder, "TalriTra.db3");

        public SQLiteConnection GetConnection() => connection ?? (connection = new SQLiteConnection(DatabasePath));

        public SQLiteAsyncConnection GetAsyncConnection() => new SQLiteAsyncConnection(DatabasePath);

        public void CloseConnection()
        {
            connection?.Close();
            connection = null;
        }

        public void DeleteDatabase()
        {
            CloseConnection();
            File.Delete(DatabasePath);
        }

        public string GetImei() => phone.Settings.DeviceId;

        public void CloseApp() => phone.Close();

        public bool IsConnected => phone.RadioOn;

        /// <summary>
        /// Opens a TCP connection to the phone's probe address (this machine's server), whatever host the
        /// app names, within the timeout.
        /// </summary>
        public async Task<bool> IsRemoteReachable(string host, int port = 80, int msTimeout = 5000)
        {
            if (!phone.RadioOn)
                return false;
            phone.Main.BeginOutside();
            try
            {
                using (var client = new TcpClient())
                {
                    Task connect = client.ConnectAsync(phone.Settings.ProbeHost, phone.Settings.ProbePort);
                    return await Task.WhenAny(connect, Task.Delay(msTimeout)).ConfigureAwait(false) == connect
                        && !connect.IsFaulted && client.Connected;
                }
            }
            catch (SocketException)
            {
                return false;
            }
            finally
            {
                phone.Main.EndOutside();
            }
        }

        /// <summary>With the radio off, no HTTP request leaves the phone.</summary>
        public static void SetRadio(bool on) => HttpClient.DefaultProxy = on ? RadioProxy : new NoNetwork();

        sealed class NoNetwork : IWebProxy
        {
            public ICredentials Credentials { get; set; }

            public Uri GetProxy(Uri destination) => new Uri("http://127.0.0.1:9");

            public bool IsBypassed(Uri host) => false;
        }
    }
}
