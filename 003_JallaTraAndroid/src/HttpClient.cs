using System;
using System.Net.Http;
using Android.Content;
using Android.Content.PM;
using JallaTra.Core.Networking.Generic;

namespace JallaTra.Android
{
	public class HttpClient : JallaTra.Core.Networking.Generic.HttpClient
    {
        public HttpClient(string baseUri, string key = null) : this(baseUri, key, new HttpClientHandler())
        {
        }

        /// <summary>
        /// The headers are added to the shared client once, so every request sent through
        /// InternalHttpClient carries them.
        /// </summary>
        public HttpClient(string baseUri, string key, HttpClientHandler clientHandler) : base(baseUri, key, clientHandler)
        {
            //We need this, so we can tell what platform is using our API for reporting purposes.
            InternalHttpClient.DefaultRequestHeaders.Add("X-RG-Lineups-OS", "Android");
            InternalHttpClient.DefaultRequestHeaders.Add("X-RG-Lineups-Version", Application.Version.ToString());
        }
    }
}
