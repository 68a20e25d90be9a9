// Stand-in for the WatsonWebserver HTTP server library (namespaces WatsonWebserver and
// WatsonWebserver.Core), which no package feed serves. Written from BelleVan's callers only:
// a small HTTP server on System.Net.HttpListener with static and {name}-parameter routes,
// per-route exception handlers, and the request/response members the handlers read and write.
// A request that matches no route is answered 404.
using System.Collections.Specialized;
using System.Net;
using System.Text;
using WatsonWebserver.Core;
using HttpMethod = WatsonWebserver.Core.HttpMethod;

namespace WatsonWebserver
{
    public class Webserver
    {
        private readonly HttpListener _listener = new HttpListener();

        public WebserverRoutes Routes { get; } = new WebserverRoutes();

        public Webserver(string hostname, int port)
        {
            // HttpListener takes "*" for every address.
            if (hostname == "0.0.0.0") hostname = "*";
            _listener.Prefixes.Add($"http://{hostname}:{port}/");
        }

        public void Start()
        {
            _listener.Start();
            Task.Run(AcceptLoop);
        }

        public void Stop()
        {
            _listener.Stop();
        }

        private async Task AcceptLoop()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext raw;
                try { raw = await _listener.GetContextAsync(); }
                catch { return; }
                _ = Task.Run(() => Process(raw));
            }
        }

        private async Task Process(HttpListenerContext raw)
        {
            var ctx = new HttpContextBase(raw);
            try
            {
                Route route = Routes.PreAuthentication.Static.Match(ctx)
                    ?? Routes.PreAuthentication.Parameter.Match(ctx);
                if (route == null)
                {
                    // With no matching route this stub answers 404 itself. The library instead
                    // hands such requests to the default route given to its server, and it also
                    // tries content and dynamic route groups, which this stub does not have.
                    ctx.Response.StatusCode = 404;
                }
                else
                {
                    try
                    {
                        await route.Handler(ctx);
                    }
                    catch (Exception ex) when (route.ExceptionHandler != null)
                    {
                        await route.ExceptionHandler(ctx, ex);
                    }
                }
            }
            catch
            {
                ctx.Response.StatusCode = 500;
            }
            finally
            {
                // A handler that sets a status and returns without Send still ends the response.
                await ctx.Response.Send("");
            }
        }
    }

    public class WebserverRoutes
    {
        public RoutingGroup PreAuthentication { get; } = new RoutingGroup();
    }

    public class RoutingGroup
    {
        public RouteManager Static { get; } = new RouteManager(false);
        public RouteManager Parameter { get; } = new RouteManager(true);
    }

    internal class Route
    {
        public HttpMethod Method;
        public string[] Segments;
        public Func<HttpContextBase, Task> Handler;
        public Func<HttpContextBase, Exception, Task> ExceptionHandler;
    }

    public class RouteManager
    {
        private readonly bool _parameters;
        private readonly List<Route> _routes = new List<Route>();

        internal RouteManager(bool parameters)
        {
            _parameters = parameters;
        }

        public void Add(HttpMethod method, string path, Func<HttpContextBase, Task> handler, Func<HttpContextBase, Exception, Task> exceptionHandler = null)
        {
            lock (_routes)
                _routes.Add(new Route { Method = method, Segments = Split(path), Handler = handler, ExceptionHandler = exceptionHandler });
        }

        internal Route Match(HttpContextBase ctx)
        {
            string[] segments = Split(ctx.Request.Url.RawWithoutQuery);
            lock (_routes)
            {
                foreach (Route route in _routes)
                {
                    if (route.Method.ToString() != ctx.Request.Method || route.Segments.Length != segments.Length) continue;
                    var parameters = new NameValueCollection();
                    bool matches = true;
                    for (int i = 0; i < segments.Length && matches; i++)
                    {
                        string part = route.Segments[i];
                        if (_parameters && part.StartsWith('{') && part.EndsWith('}'))
                            parameters[part.Substring(1, part.Length - 2)] = WebUtility.UrlDecode(segments[i]);
                        else
                            matches = string.Equals(part, segments[i], StringComparison.OrdinalIgnoreCase);
                    }
                    if (!matches) continue;
                    ctx.Request.Url.Parameters = parameters;
                    return route;
                }
            }
            return null;
        }

        private static string[] Split(string path) => path.Split('/', StringSplitOptions.RemoveEmptyEntries);
    }
}

namespace WatsonWebserver.Core
{
    /// <summary>
    /// This stub's enum has only four methods, while the library's HttpMethod also defines HEAD,
    /// PATCH, OPTIONS and others, so routes for those cannot be declared here.
    /// </summary>
    public enum HttpMethod
    {
        GET,
        POST,
        PUT,
        DELETE
    }

    public class HttpContextBase
    {
        public HttpRequestBase Request { get; }
        public HttpResponseBase Response { get; }

        internal HttpContextBase(HttpListenerContext raw)
        {
            Request = new HttpRequestBase(raw.Request);
            Response = new HttpResponseBase(raw.Response);
        }
    }

    public class HttpRequestBase
    {
        private readonly HttpListenerRequest _raw;

        internal HttpRequestBase(HttpListenerRequest raw)
        {
            _raw = raw;
            Query = new QueryDetails { Elements = raw.QueryString };
            Url = new UrlDetails(raw);
            Source = new SourceDetails { IpAddress = raw.RemoteEndPoint.Address.ToString() };
        }

        internal string Method => _raw.HttpMethod;
        public NameValueCollection Headers => _raw.Headers;
        public QueryDetails Query { get; }
        public UrlDetails Url { get; }
        public SourceDetails Source { get; }
        public Stream Data => _raw.InputStream;

        public string DataAsString
        {
            get
            {
                using var reader = new StreamReader(_raw.InputStream, _raw.ContentEncoding ?? Encoding.UTF8);
                return reader.ReadToEnd();
            }
        }
    }

    public class QueryDetails
    {
        public NameValueCollection Elements { get; internal set; }
    }

    public class SourceDetails
    {
        public string IpAddress { get; internal set; }
    }

    public class UrlDetails
    {
        private readonly Uri _full;

        internal UrlDetails(HttpListenerRequest raw)
        {
            _full = raw.Url;
            RawWithoutQuery = raw.RawUrl.Split('?')[0];
        }

        public NameValueCollection Parameters { get; internal set; } = new NameValueCollection();
        public string RawWithoutQuery { get; }
        public string Scheme => _full.Scheme;
        public string Host => _full.Host;
        public int? Port => _full.Port;

        public override string ToString() => _full.ToString();
    }

    public class HttpResponseBase
    {
        private readonly HttpListenerResponse _raw;
        private bool _sent;

        internal HttpResponseBase(HttpListenerResponse raw)
        {
            _raw = raw;
        }

        public int StatusCode { get; set; } = 200;
        public NameValueCollection Headers { get; } = new NameValueCollection();

        /// <summary>
        /// Writes the status, headers and body and ends the response; later calls do nothing.
        /// </summary>
        public async Task Send(string data)
        {
            lock (this)
            {
                if (_sent) return;
                _sent = true;
            }
            try
            {
                _raw.StatusCode = StatusCode;
                foreach (string key in Headers.AllKeys)
                    _raw.Headers[key] = Headers[key];
                byte[] body = Encoding.UTF8.GetBytes(data ?? "");
                _raw.ContentLength64 = body.Length;
                await _raw.OutputStream.WriteAsync(body);
            }
            finally
            {
                _raw.Close();
            }
        }
    }
}
