// Stand-in for the HSM device-management + RSB back end (not the real server): serves the calls the
// app makes (ping, systems, provisioning, getsettings, auth/login, branch/list, printing/print) from a data file.
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.IO;
using System.Linq;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.IdentityModel.Tokens;
using PRILALIN.HSM.Mobile.Shared.Models;
using PRILALIN.HSM.Mobile.Shared.Request;
using PRILALIN.HSM.Mobile.Shared.Response;
using PRILALIN.RSB.Mobile.Shared.Dto;
using PRILALIN.RSB.Mobile.Shared.Request;

namespace HsmServer
{
    public sealed class ServerHost : IDisposable
    {
        public const string DefaultUrl = "http://127.0.0.1:53150";
        public static readonly JsonSerializerOptions Json = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };

        public WebApplication App { get; }
        /// <summary>Base address the server listens on, ending with "/".</summary>
        public string BaseAddress { get; }
        /// <summary>Data from the data file; mutable, so tests can change settings, operators or branches.</summary>
        public ServerData Data { get; }
        public X509Certificate2 Certificate { get; }
        public List<PrintJob> PrintJobs { get; } = new List<PrintJob>();
        public List<ProvisionedDevice> Devices { get; } = new List<ProvisionedDevice>();
        public string PrintLogFile { get; }
        /// <summary>How long an issued token is valid (exp); a short one lets the app's token run out.</summary>
        public TimeSpan TokenLifetime { get; set; } = TimeSpan.FromHours(1);

        public static ServerHost Start(string url = DefaultUrl, string dataFile = null, string printLogFile = null)
            => new ServerHost(url, dataFile ?? Path.Combine(AppContext.BaseDirectory, "hsm-data.json"),
                printLogFile ?? Path.Combine(AppContext.BaseDirectory, "print-jobs.log"));

        private ServerHost(string url, string dataFile, string printLogFile)
        {
            Data = JsonSerializer.Deserialize<ServerData>(File.ReadAllText(dataFile), Json);
            PrintLogFile = printLogFile;
            // The signing certificate is kept beside the assembly, as a real server keeps its own: the app pins it.
            var certificateFile = Path.Combine(AppContext.BaseDirectory, "hsm-signing.pfx");
            if (File.Exists(certificateFile))
                Certificate = X509CertificateLoader.LoadPkcs12FromFile(certificateFile, null);
            else
                using (var rsa = RSA.Create(2048))
                {
                    var req = new CertificateRequest("CN=HSM stand-in", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                    Certificate = req.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(10));
                    File.WriteAllBytes(certificateFile, Certificate.Export(X509ContentType.Pfx));
                }
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.WebHost.UseUrls(url);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
            App = builder.Build();
            MapEndpoints(App);
            App.StartAsync().GetAwaiter().GetResult();
            BaseAddress = App.Urls.First().TrimEnd('/') + "/";
            Console.WriteLine($"HSM stand-in listening on {BaseAddress}");
        }

        private void MapEndpoints(WebApplication app)
        {
            app.MapGet("/api/mobile/ping/{n}", (string n) => Results.Ok());
            app.MapGet("/api/mobile/systems", () => Data.Systems.Select(s => new KeyValuePair<string, string>(s.Tid, s.Name)).ToList());

            app.MapPost("/api/mobile/provisioning", (HttpContext ctx, ProvisioningRequest req) =>
            {
                var system = Data.Systems.FirstOrDefault(s => s.Tid == req.SystemTID);
                if (system == null)
                    return Results.Json(new ProvisioningResponse($"Unknown system '{req.SystemTID}'", 1));
                lock (Devices)
                {
                    Devices.RemoveAll(d => d.DeviceID == req.DeviceID);
                    Devices.Add(new ProvisionedDevice { DeviceID = req.DeviceID, DeviceName = req.DeviceName, SystemTID = system.Tid, AppID = req.AppID });
                }
                Console.WriteLine($"Provisioned device {req.DeviceID} '{req.DeviceName}' ({req.DeviceModel}) for system {system.Tid}");
                var endpoint = $"{ctx.Request.Scheme}://{ctx.Request.Host}/";
                return Results.Json(new ProvisioningResponse(new ProvisioningSuccessData
                {
                    Token = CreateToken(req.DeviceID, system.Tid),
                    SigningKey = Convert.ToBase64String(Certificate.Export(X509ContentType.Cert)),
                    HsmGuid = Data.HsmId,
                    HsmEnvironment = Data.HsmEnvironment,
                    Configuration = new Dictionary<string, string> { ["RSB.MobileAddin.MobileAppServicesEndpoint"] = endpoint }
                }));
            });

            app.MapGet("/api/mobile/getsettings", (HttpContext ctx) => Check(ctx, out _) ?? Results.Json(Data.MobileSettings));
            app.MapGet("/api/auth/login", (HttpContext ctx) => Check(ctx, out var op) ?? Results.Json(op.Name));
            app.MapGet("/api/branch/list", (HttpContext ctx) => Check(ctx, out _) ?? Results.Json(Data.Branches));

            app.MapPost("/api/printing/print", (HttpContext ctx, PrintRequest req) =>
            {
                var denied = Check(ctx, out var op);
                if (denied != null)
                    return denied;
                if (req.GTINs == null || req.GTINs.Length == 0)
                    return Results.BadRequest("No GTINs to print.");
                if (!Data.Branches.Any(b => b.Number == req.ShopNumber))
                    return Results.BadRequest($"Unknown shop {req.ShopNumber}.");
                var job = new PrintJob
                {
                    Time = DateTime.UtcNow, Printer = req.MachineName, Shop = req.ShopNumber ?? -1, OperatorNumber = op.Number,
                    OperatorName = req.OperatorName, DocType = req.DocType, Labels = req.GTINs.ToList()
                };
                lock (PrintJobs)
                {
                    PrintJobs.Add(job);
                    File.AppendAllText(PrintLogFile, JsonSerializer.Serialize(job) + Environment.NewLine);
                }
                Console.WriteLine($"PRINT printer={job.Printer ?? "(none)"} shop={job.Shop} operator={job.OperatorNumber} ({job.OperatorName}): "
                    + string.Join(", ", job.Labels.Select(l => $"{l.Gtin} x{l.Copies}")));
                return Results.Ok();
            });
        }

        private string CreateToken(Guid deviceId, string systemTid)
        {
            var descriptor = new SecurityTokenDescriptor
            {
                Issuer = "HSM",
                Audience = "HSM",
                Expires = DateTime.UtcNow.Add(TokenLifetime),
                Subject = new ClaimsIdentity(new[] { new Claim("sub", deviceId.ToString()), new Claim("system", systemTid) }),
                SigningCredentials = new SigningCredentials(new X509SecurityKey(Certificate), SecurityAlgorithms.RsaSha256)
            };
            return new JwtSecurityTokenHandler().CreateEncodedJwt(descriptor);
        }

        /// <summary>Checks the Bearer token and X-App-User; answers the 401 to send, or null with the operator.</summary>
        private IResult Check(HttpContext ctx, out Operator op)
        {
            op = null;
            var auth = ctx.Request.Headers.Authorization.ToString();
            try
            {
                if (!auth.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
                    return Results.Unauthorized();
                new JwtSecurityTokenHandler().ValidateToken(auth.Substring(7).Trim(), new TokenValidationParameters
                {
                    ValidIssuer = "HSM", ValidAudience = "HSM", IssuerSigningKey = new X509SecurityKey(Certificate)
                }, out _);
            }
            catch (Exception)
            {
                return Results.Unauthorized();
            }
            string user = null, hash = null;
            try
            {
                var text = Encoding.UTF8.GetString(Convert.FromBase64String(ctx.Request.Headers["X-App-User"].ToString()));
                int colon = text.LastIndexOf(':');
                user = colon < 0 ? text : text.Substring(0, colon);
                hash = colon < 0 ? "" : text.Substring(colon + 1);
            }
            catch (FormatException) { }
            op = Data.Operators.FirstOrDefault(o => o.Number == user);
            string reason = op == null ? "[1] Operator unknown"
                : !string.Equals(hash, Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(op.Password ?? ""))), StringComparison.OrdinalIgnoreCase) ? "[2] Wrong password"
                : null;
            if (reason == null)
                return null;
            ctx.Response.Headers["X-Unauthorized-Reason"] = reason;
            return Results.Unauthorized();
        }

        public void Dispose()
        {
            App.StopAsync().GetAwaiter().GetResult();
            ((IDisposable)App).Dispose();
            Certificate.Dispose();
        }
    }

    public class ServerData
    {
        public Guid HsmId { get; set; }
        public string HsmEnvironment { get; set; }
        public List<SystemEntry> Systems { get; set; } = new List<SystemEntry>();
        public List<Operator> Operators { get; set; } = new List<Operator>();
        public List<DtoBranch> Branches { get; set; } = new List<DtoBranch>();
        public DtoMobileSettings MobileSettings { get; set; } = new DtoMobileSettings();
    }

    public class SystemEntry { public string Tid { get; set; } public string Name { get; set; } }
    public class Operator { public string Number { get; set; } public string Password { get; set; } public string Name { get; set; } }
    public class ProvisionedDevice { public Guid DeviceID { get; set; } public string DeviceName { get; set; } public string SystemTID { get; set; } public string AppID { get; set; } }

    public class PrintJob
    {
        public DateTime Time { get; set; }
        public string Printer { get; set; }
        public int Shop { get; set; }
        public string OperatorNumber { get; set; }
        public string OperatorName { get; set; }
        public string DocType { get; set; }
        public List<GtinCopy> Labels { get; set; }
    }
}
