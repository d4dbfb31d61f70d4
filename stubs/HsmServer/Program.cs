// Stand-in for the HSM device-management + RSB back end (not the real server): starts it on the
// address given as first argument, or in HSM_URL, or on http://127.0.0.1:53150.
using System;
using System.Linq;
using Microsoft.Extensions.Hosting;

var url = args.FirstOrDefault() ?? Environment.GetEnvironmentVariable("HSM_URL") ?? HsmServer.ServerHost.DefaultUrl;
using var host = HsmServer.ServerHost.Start(url, Environment.GetEnvironmentVariable("HSM_DATA"), Environment.GetEnvironmentVariable("HSM_PRINT_LOG"));
Console.WriteLine($"Print jobs are logged to {host.PrintLogFile}. Ctrl+C stops.");
host.App.WaitForShutdown();
