// Stand-in for the apps' API server that MobileApps.Common's services call (not the real server):
// starts it on the address given as first argument, or in APP_API_URL, or on http://127.0.0.1:53160.
using System;
using System.Linq;
using Microsoft.Extensions.Hosting;

var url = args.FirstOrDefault() ?? Environment.GetEnvironmentVariable("APP_API_URL") ?? AppApiServer.ServerHost.DefaultUrl;
using var host = AppApiServer.ServerHost.Start(url, Environment.GetEnvironmentVariable("APP_API_DATA"));
Console.WriteLine($"Point SharedMobileHelper.DOMAIN_ROOT_API_URL at {host.RootUrl} and BASE_API_URL at {host.BaseApiUrl}. Ctrl+C stops.");
host.App.WaitForShutdown();
