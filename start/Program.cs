using System;
using System.Globalization;
using System.IO;
using Assets.Scripts.Business;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Framework.Language;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// Runs the program from RootController in the engine stand-in's frame loop, as a Unity player
    /// would, until it quits or the given number of seconds has passed.
    /// Usage: dotnet run --project start -- [seconds] [--server host:port] [--cloud host] [--culture name]
    /// [--account email,authKey,collection] (or the environment variables RVOLUTION_SERVER and
    /// RVOLUTION_CLOUD). --culture saves that language choice first, as a user who has chosen it
    /// before; --account saves that account and collection, as a user who has signed in before.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            var seconds = 20.0;
            var server = Environment.GetEnvironmentVariable("RVOLUTION_SERVER");
            // The cloud address always comes from here, never from the one the code names.
            var cloud = Environment.GetEnvironmentVariable("RVOLUTION_CLOUD") ?? "127.0.0.1";
            string culture = null;
            string account = null;
            for (var i = 0; i < args.Length; i++)
            {
                if (args[i] == "--server" && i + 1 < args.Length)
                    server = args[++i];
                else if (args[i] == "--cloud" && i + 1 < args.Length)
                    cloud = args[++i];
                else if (args[i] == "--culture" && i + 1 < args.Length)
                    culture = args[++i];
                else if (args[i] == "--account" && i + 1 < args.Length && args[i + 1].Split(',').Length == 3)
                    account = args[++i];
                else if (!double.TryParse(args[i], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                {
                    Console.Error.WriteLine("usage: [seconds] [--server host:port] [--cloud host] [--culture name] [--account email,authKey,collection]");
                    return 2;
                }
            }
            // The program's own Debug writes only in a debug build: the start shows its log.
            if (Environment.GetEnvironmentVariable("UNITY_DEBUG_BUILD") == null)
                Environment.SetEnvironmentVariable("UNITY_DEBUG_BUILD", "1");
            // macOS has open and osascript on the PATH; here their stand-ins, in Player/ beside the build, come first.
            Environment.SetEnvironmentVariable("PATH", Path.Combine(AppContext.BaseDirectory, "Player") + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));

            Console.WriteLine($"[start] data folder: {Application.persistentDataPath}");
            RvolutionBusiness.Instance.SetServerUrl(cloud);
            Console.WriteLine($"[start] cloud server: {RvolutionBusiness.CloudServerUrl}");
            if (!string.IsNullOrEmpty(server))
            {
                var parts = server.Split(':');
                RvolutionBusiness.Instance.Configuration.Ip = parts[0];
                if (parts.Length > 1)
                    RvolutionBusiness.Instance.Configuration.Port = int.Parse(parts[1], CultureInfo.InvariantCulture);
            }
            var configuration = RvolutionBusiness.Instance.Configuration;
            if (culture != null)
            {
                configuration.LastCultureUsed = culture;
                RvolutionBusiness.Instance.SaveConfiguration();
            }
            if (account != null)
            {
                var fields = account.Split(',');
                configuration.Email = fields[0];
                configuration.AuthKey = fields[1];
                configuration.LastCollectionUsed = fields[2];
                RvolutionBusiness.Instance.SaveConfiguration();
            }
            Console.WriteLine($"[start] library server: {configuration.Ip}:{configuration.Port}");
            Console.WriteLine(string.IsNullOrEmpty(configuration.LastCultureUsed)
                ? "[start] first launch: no saved language"
                : $"[start] saved language: {configuration.LastCultureUsed}");

            var root = Scene.Load();
            Console.WriteLine($"[start] scene loaded, interface culture {LanguageManager.Instance.CurrentCultureInfo.Name}; running up to {seconds} s");

            var quit = EngineLoop.Run(seconds);

            var controller = root.GetComponentInChildren<RvolutionController>();
            Console.WriteLine($"[start] interface culture: {LanguageManager.Instance.CurrentCultureInfo.Name}");
            Console.WriteLine($"[start] controller instantiated: {controller != null}, enabled: {controller != null && controller.enabled}");
            if (controller != null && controller.enabled)
                Console.WriteLine($"[start] sign-in sequence: {(controller.AuthSequence != null ? "shown" : "asked for, no view asset")}");
            Console.WriteLine($"[start] configuration saved: {File.Exists(BusinessPath.Instance.ConfigurationPath)}");
            Console.WriteLine(quit ? "[start] the program quit" : $"[start] {seconds} s passed, stopping");
            return 0;
        }
    }
}
