// Stand-in for the Toolbelt.Blazor.HttpClientInterceptor package (not the real one): a service
// whose events are raised before each request of the intercepted HttpClient and after its
// response arrives.
namespace Toolbelt.Blazor
{
    public class HttpClientInterceptor
    {
        public event EventHandler<HttpClientInterceptorEventArgs> BeforeSend;

        public event EventHandler<HttpClientInterceptorEventArgs> AfterSend;

        internal void OnBeforeSend(HttpClientInterceptorEventArgs args) => BeforeSend?.Invoke(this, args);

        internal void OnAfterSend(HttpClientInterceptorEventArgs args) => AfterSend?.Invoke(this, args);
    }

    public class HttpClientInterceptorEventArgs : EventArgs
    {
        public HttpClientInterceptorEventArgs(HttpRequestMessage request, HttpResponseMessage response)
        {
            Request = request;
            Response = response;
        }

        public HttpRequestMessage Request { get; }

        /// <summary>Null before the request is sent.</summary>
        public HttpResponseMessage Response { get; }
    }
}
