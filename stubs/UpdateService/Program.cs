// Stands in for the update web service (TunerUpdate1.asmx) of the program: an ASP.NET Core host
// with SoapCore at /TunerUpdate1.asmx on 127.0.0.1, at the port of the program's service URL
// setting. Arguments: --data DIR (default: data/ beside the program), --records DIR (default:
// records/ in the current folder), --url URL (default: the setting's value in the program's
// app.config). See README.md.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using SoapCore;

namespace UpdateService
{
    public static class Program
    {
        public const string UrlSetting = "DeviceInternetUpdate_Net2_TunerUpdate1_TunerUpdate1Service";

        public static void Main(string[] Args)
        {
            string data = Argument(Args, "--data") ?? Path.Combine(AppContext.BaseDirectory, "data");
            string records = Argument(Args, "--records") ?? Path.Combine(Directory.GetCurrentDirectory(), "records");
            Uri url = new Uri(Argument(Args, "--url") ?? SettingUrl(Path.Combine(AppContext.BaseDirectory, "DeviceInternetUpdate_Net2.app.config")));

            WebApplicationBuilder builder = WebApplication.CreateBuilder();
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.WebHost.UseUrls("http://127.0.0.1:" + url.Port);
            builder.Services.AddSoapCore();
            builder.Services.AddHttpContextAccessor();
            builder.Services.AddSingleton(new Store(data, records));
            builder.Services.AddScoped<ITunerUpdate1, TunerUpdate1Server>();

            WebApplication app = builder.Build();
            // The session cookie: the program keeps it in its proxy's CookieContainer, so results
            // and upload parts reach the device of the earlier calls.
            app.Use(async (context, next) =>
            {
                string id = context.Request.Cookies[TunerUpdate1Server.SessionCookie];
                if (string.IsNullOrEmpty(id))
                {
                    id = Guid.NewGuid().ToString("N");
                    context.Response.Cookies.Append(TunerUpdate1Server.SessionCookie, id);
                }
                context.Items[TunerUpdate1Server.SessionCookie] = id;
                await next();
            });
            // The files that replies point at (FullUrlAndFileName, HttpUrl).
            app.MapGet("/files/{name}", (string name) =>
            {
                string path = Path.Combine(data, "files", Path.GetFileName(name));
                return File.Exists(path) ? Results.File(path, "application/octet-stream") : Results.NotFound();
            });
            ((IApplicationBuilder)app).UseSoapEndpoint<ITunerUpdate1>(url.AbsolutePath, new SoapEncoderOptions(), SoapSerializer.XmlSerializer);
            Console.WriteLine("UpdateService: http://127.0.0.1:" + url.Port + url.AbsolutePath + " data " + Path.GetFullPath(data) + " records " + Path.GetFullPath(records));
            app.Run();
        }

        private static string Argument(string[] Args, string Name)
        {
            int i = Array.IndexOf(Args, Name);
            return (i >= 0 && i + 1 < Args.Length) ? Args[i + 1] : null;
        }

        /// <summary>The service URL that the program's app.config names.</summary>
        private static string SettingUrl(string AppConfig)
        {
            return XDocument.Load(AppConfig).Descendants("setting").First(s => (string)s.Attribute("name") == UrlSetting).Element("value").Value;
        }
    }
}
