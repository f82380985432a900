// Stand-in for the Toolbelt.Blazor.HttpClientInterceptor package (not the real one): the message
// handler that raises the interceptor's events around each request. The host builds its HttpClient
// over it, e.g. new HttpClient(services.GetRequiredService<HttpClientInterceptorHandler>()).
namespace Toolbelt.Blazor
{
    public class HttpClientInterceptorHandler : DelegatingHandler
    {
        private readonly HttpClientInterceptor interceptor;

        public HttpClientInterceptorHandler(HttpClientInterceptor interceptor)
            : base(new HttpClientHandler())
        {
            this.interceptor = interceptor;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            interceptor.OnBeforeSend(new HttpClientInterceptorEventArgs(request, null));
            var response = await base.SendAsync(request, cancellationToken);
            interceptor.OnAfterSend(new HttpClientInterceptorEventArgs(request, response));
            return response;
        }
    }
}
