using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace JallaTra.Core.Networking.Interfaces
{
    public interface IHttpClient
    {
        /// <summary>GETs a path under the client's base address and answers the body.</summary>
        Task<string> GetStringAsync(string path);
    }
}

namespace JallaTra.Core.Networking.Generic
{
    /// <summary>
    /// An http client bound to one service: its base address and, where the service wants one, its api key.
    /// </summary>
    public class HttpClient : Interfaces.IHttpClient
    {
        protected string Key { get; }

        protected System.Net.Http.HttpClient InternalHttpClient { get; }

        public HttpClient(string baseUri, string key, HttpClientHandler clientHandler)
        {
            Key = key;
            InternalHttpClient = new System.Net.Http.HttpClient(clientHandler) { BaseAddress = new Uri(baseUri) };
        }

        public Task<string> GetStringAsync(string path)
        {
            return InternalHttpClient.GetStringAsync(path);
        }
    }
}
