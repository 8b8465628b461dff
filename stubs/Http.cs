// Stand-in for the UnityHTTP plugin (HTTP.Request): the requests go out through HttpClient. The
// callback runs once the answer is in, on the caller's thread. HTTP_REDIRECT ("FROM=TO" pairs
// separated by ';') sends an address that starts with FROM to TO instead; no other is rewritten.
using System;
using System.Collections;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;

namespace HTTP
{
    public class Response
    {
        public int status;

        public string Text { get; internal set; }
    }

    public class Request
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        readonly HttpRequestMessage message;

        public Response response;

        public Request(string method, string uri)
        {
            message = new HttpRequestMessage(new HttpMethod(method.ToUpperInvariant()), Redirect(uri));
        }

        public Request(string method, string uri, Hashtable data) : this(method, uri)
        {
            message.Content = new StringContent(JSON.JsonEncode(data), Encoding.UTF8, "application/json");
        }

        static string Redirect(string uri)
        {
            string setting = Environment.GetEnvironmentVariable("HTTP_REDIRECT") ?? string.Empty;
            foreach (string pair in setting.Split(';', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] fromTo = pair.Split('=', 2);
                if (fromTo.Length == 2 && uri.StartsWith(fromTo[0]))
                    return fromTo[1] + uri.Substring(fromTo[0].Length);
            }
            return uri;
        }

        public void AddHeader(string name, string value)
        {
            message.Headers.TryAddWithoutValidation(name, value);
        }

        /// <summary>
        /// Send blocks until the answer arrives or ten seconds pass, and runs the callback before
        /// it returns, unlike UnityHTTP, whose Send returns at once and runs the callback later on
        /// Unity's main thread.
        /// </summary>
        public void Send(Action<Request> callback)
        {
            try
            {
                using (HttpResponseMessage answer = client.Send(message))
                {
                    response = new Response { status = (int)answer.StatusCode, Text = answer.Content.ReadAsStringAsync().Result };
                }
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException)
            {
                Debug.Log("[HTTP] " + message.RequestUri + ": " + e.Message);
            }
            callback(this);
        }
    }
}
