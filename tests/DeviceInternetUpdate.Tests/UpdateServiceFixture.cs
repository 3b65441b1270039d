/*
 * Runs the update service from stubs/UpdateService as a child dotnet process for a whole test
 * collection. It builds the service if no build is found, starts it on the port of the client's
 * default Url with a new records folder, and waits until the port accepts connections. Tests get
 * ready-made clients from Proxy and read what the service wrote through Record and RecordsFolder;
 * Dispose stops the process and deletes the folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using DeviceInternetUpdate_Net2.TunerUpdate1;
using Xunit;

namespace DeviceInternetUpdate.Tests
{
    /// <summary>
    /// Starts the update service stand-in (stubs/UpdateService, built by the solution or here) at
    /// the address of the program's setting, with its sample data and a fresh records folder.
    /// </summary>
    public class UpdateServiceFixture : IDisposable
    {
        public readonly string DataFolder;
        public readonly string RecordsFolder;
        private readonly Process mService;

        public UpdateServiceFixture()
        {
            // The port comes from the generated client's default Url, so the service starts where
            // the program itself would call.
            Uri url = new Uri(new TunerUpdate1Service().Url);
            string project = Path.Combine(SimulatedDevice.RepoRoot, "stubs", "UpdateService");
            string dll = ServiceDll(project);
            // No build under Debug or Release: build once, then search again.
            if (dll == null)
            {
                Run("dotnet", "build \"" + project + "\" -v q");
                dll = ServiceDll(project);
            }
            DataFolder = Path.Combine(Path.GetDirectoryName(dll), "data");
            RecordsFolder = Path.Combine(Path.GetTempPath(), "update-service-records-" + Guid.NewGuid().ToString("N"));
            ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + dll + "\" --records \"" + RecordsFolder + "\"")
            {
                UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true,
            };
            mService = Process.Start(start);
            // Both streams are redirected and read all the time into empty handlers, so the
            // service never blocks on a full pipe and its output is thrown away.
            mService.OutputDataReceived += (s, e) => { };
            mService.ErrorDataReceived += (s, e) => { };
            mService.BeginOutputReadLine();
            mService.BeginErrorReadLine();
            // Polls every 100 ms for up to 300 tries, about 30 seconds; a process that exits in
            // the meantime fails at once.
            for (int i = 0; i < 300 && !Listening(url.Port); i++)
            {
                if (mService.HasExited)
                    throw new InvalidOperationException("The update service stand-in stopped (is port " + url.Port + " taken?)");
                Thread.Sleep(100);
            }
            if (mService.HasExited || !Listening(url.Port))
                throw new InvalidOperationException("The update service stand-in did not start on port " + url.Port);
        }

        /// <summary>The program's proxy as the main form sets it up: session cookies and a header.</summary>
        public TunerUpdate1Service Proxy()
        {
            TunerUpdate1Service proxy = new TunerUpdate1Service();
            // Twenty seconds. The cookie container keeps the service's session across calls on
            // this one client object, which the upload and update-result tests depend on.
            proxy.Timeout = 20000;
            proxy.CookieContainer = new CookieContainer();
            proxy.S_HeaderValue = new S_Header { Username = "user", Password = "password" };
            return proxy;
        }

        public string Record(string Name)
        {
            string path = Path.Combine(RecordsFolder, Name);
            // A missing file reads as empty, so a Contains check fails as an assertion and not
            // with an exception.
            return File.Exists(path) ? File.ReadAllText(path) : "";
        }

        public void Dispose()
        {
            try
            {
                if (!mService.HasExited)
                    mService.Kill();
                // Waits at most five seconds; any exception while stopping or deleting is caught
                // so it does not fail the run.
                mService.WaitForExit(5000);
                Directory.Delete(RecordsFolder, true);
            }
            catch (Exception)
            {
            }
        }

        private static bool Listening(int Port)
        {
            try
            {
                using (TcpClient client = new TcpClient())
                {
                    // Any accepted connection on loopback counts as ready; only a SocketException
                    // means not yet.
                    client.Connect(IPAddress.Loopback, Port);
                    return true;
                }
            }
            catch (SocketException)
            {
                return false;
            }
        }

        private static string ServiceDll(string Project)
        {
            // Of the Debug and Release outputs that exist, the one written most recently wins;
            // null when neither exists.
            return new[] { "Debug", "Release" }.Select(c => Path.Combine(Project, "bin", c, "net10.0", "UpdateService.dll"))
                .Where(File.Exists).OrderByDescending(File.GetLastWriteTimeUtc).FirstOrDefault();
        }

        private static void Run(string File, string Arguments)
        {
            using (Process p = Process.Start(new ProcessStartInfo(File, Arguments) { UseShellExecute = false }))
            {
                p.WaitForExit();
            }
        }
    }

    [CollectionDefinition("UpdateService")]
    public class UpdateServiceCollection : ICollectionFixture<UpdateServiceFixture>
    {
    }
}
