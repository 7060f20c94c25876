// Stands in for the maker's server: one HTTPS listener for the library and cloud requests, and a
// plain HTTP one for a library server on another port, for the internet check sent through
// http_proxy and for the player the virtual remote drives.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Requests;
using Rvolution.Api.Common.Results;

namespace Rvolution.Server
{
    /// <summary>
    /// Answers POST /api/1.2/{name} with the handler method of that name (see Handlers), its
    /// request and result being the API library's types, enums by name, and GET /pictures/{hash}
    /// with that picture, GET /remoteCmd as a player does. Any other request (the internet
    /// check's HEAD to a public site, through the proxy setting) gets 200.
    /// </summary>
    public sealed class StandInServer : IDisposable
    {
        public static readonly string DefaultCertificateFile = Path.Combine(Path.GetTempPath(), "rvolution-stand-in.pem");

        private static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
        {
            Converters = { new StringEnumConverter() },
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        };

        private static readonly Dictionary<string, MethodInfo> Routes = typeof(Handlers)
            .GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
            .ToDictionary(m => m.Name, StringComparer.Ordinal);

        private readonly WebApplication _app;
        private readonly Handlers _handlers;

        /// <summary>The state the handlers read and change; a test may look at it or set it.</summary>
        public State State { get; }

        /// <summary>The self-signed certificate for 127.0.0.1 and localhost.</summary>
        public X509Certificate2 Certificate { get; }

        private StandInServer(State state, X509Certificate2 certificate, WebApplication app)
        {
            State = state;
            Certificate = certificate;
            _handlers = new Handlers(state);
            _app = app;
        }

        /// <summary>
        /// Starts serving on address, 127.0.0.1 unless given (HTTPS on httpsPort, HTTP on httpPort
        /// unless 0), with the given certificate or a new one for the address, and writes the
        /// certificate as PEM to certificateFile.
        /// </summary>
        public static StandInServer Start(State state, int httpsPort = 443, int httpPort = 0, string certificateFile = null, IPAddress address = null, X509Certificate2 certificate = null)
        {
            address = address ?? IPAddress.Loopback;
            state.Address = address.ToString();
            certificate = certificate ?? CreateCertificate(address);
            File.WriteAllText(certificateFile ?? DefaultCertificateFile, certificate.ExportCertificatePem());
            state.BaseUrl = httpPort != 0 ? $"http://{address}:{httpPort}" : $"https://{address}:{httpsPort}";

            var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.ClearProviders();
            builder.WebHost.ConfigureKestrel(kestrel =>
            {
                kestrel.Listen(address, httpsPort, listen => listen.UseHttps(certificate));
                if (httpPort != 0)
                    kestrel.Listen(address, httpPort);
            });
            var app = builder.Build();
            var server = new StandInServer(state, certificate, app);
            app.Run(server.Serve);
            app.StartAsync().GetAwaiter().GetResult();
            return server;
        }

        public void Dispose()
        {
            _app.StopAsync().GetAwaiter().GetResult();
            ((IDisposable)_app).Dispose();
        }

        private async Task Serve(HttpContext context)
        {
            const string prefix = "/api/1.2/";
            const string pictures = "/pictures/";
            var path = context.Request.Path.Value ?? string.Empty;
            if (path.StartsWith(pictures, StringComparison.Ordinal))
            {
                // A picture the answers name by URL: the uploaded one, or the blank placeholder.
                byte[] picture;
                lock (State)
                    picture = _handlers.Picture(new PictureRequest { Hash = path.Substring(pictures.Length), Width = 400, Height = 600 });
                if (picture == null)
                    context.Response.StatusCode = StatusCodes.Status404NotFound;
                else
                    await context.Response.Body.WriteAsync(picture);
                return;
            }
            if (path == "/remoteCmd")
            {
                // A player the virtual remote drives (on the HTTP port 8080 it names): the
                // command it gets is kept, in order.
                lock (State)
                    State.RemoteCommands.Add(context.Request.Query["command"]);
                return;
            }
            if (!path.StartsWith(prefix, StringComparison.Ordinal))
            {
                // The internet check (HEAD to a public site through the proxy) or a plain file.
                string text;
                lock (State)
                    State.Files.TryGetValue(path.TrimStart('/'), out text);
                if (text != null && context.Request.Method != "HEAD")
                    await context.Response.WriteAsync(text);
                return;
            }

            string body;
            using (var reader = new StreamReader(context.Request.Body, Encoding.UTF8))
                body = await reader.ReadToEndAsync();
            var reply = Dispatch(path.Substring(prefix.Length), body);
            var bytes = reply as byte[] ?? Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(reply, JsonSettings));
            context.Response.ContentType = reply is byte[] ? "application/octet-stream" : "application/json";
            await context.Response.Body.WriteAsync(bytes);
        }

        /// <summary>
        /// Runs the handler named name on the request in body. An unknown name or an unreadable
        /// request gets a failure code, never a success.
        /// </summary>
        private object Dispatch(string name, string body)
        {
            if (!Routes.TryGetValue(name, out var method))
                return new ErrorCodeResult { ErrorCode = ErrorCode.UnknownError };
            object request;
            try
            {
                request = JsonConvert.DeserializeObject(body, method.GetParameters()[0].ParameterType, JsonSettings);
            }
            catch (JsonException)
            {
                return new ErrorCodeResult { ErrorCode = ErrorCode.MissingParameter };
            }
            if (request == null)
                return new ErrorCodeResult { ErrorCode = ErrorCode.MissingParameter };
            lock (State)
            {
                try
                {
                    return method.Invoke(_handlers, new[] { request });
                }
                catch (TargetInvocationException ex)
                {
                    Console.Error.WriteLine($"[server] {name}: {ex.InnerException}");
                    return new ErrorCodeResult { ErrorCode = ErrorCode.UnexpectedError };
                }
            }
        }

        /// <summary>A self-signed server certificate for the address and localhost.</summary>
        public static X509Certificate2 CreateCertificate(IPAddress address)
        {
            using var key = RSA.Create(2048);
            // A subject of its own: a trust store looked up by subject can hold another
            // "localhost" (e.g. the system's snakeoil certificate), which hides this one.
            var request = new CertificateRequest("CN=server stand-in", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            var names = new SubjectAlternativeNameBuilder();
            names.AddIpAddress(address);
            names.AddDnsName("localhost");
            request.CertificateExtensions.Add(names.Build());
            request.CertificateExtensions.Add(new X509BasicConstraintsExtension(false, false, 0, false));
            request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));
            var now = DateTimeOffset.UtcNow;
            return request.CreateSelfSigned(now.AddDays(-1), now.AddYears(1));
        }
    }
}
