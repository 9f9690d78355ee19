using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace SharedQB
{
    public static class Utils
    {
        /// <summary>
        /// Writes and reads JSON properties in camelCase.
        /// </summary>
        public static JsonSerializerSettings DefaultSerializerSettings = new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver()
        };

        /// <summary>whether the device has a network connection.</summary>
        public static bool IsNetworkOnline(Android.Content.Context context)
        {
            // True when any interface other than loopback or tunnel is up; it does not test that a
            // server answers.
            return System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable();
        }

        /// <summary>
        /// signs in through the app's one login (MainViewModel.Login), which stores the user and the credentials.
        /// </summary>
        public static Task<bool> Login(string username, string password)
        {
            return new JallaTra.Android.MainViewModel().Login(username, password);
        }
    }
}
