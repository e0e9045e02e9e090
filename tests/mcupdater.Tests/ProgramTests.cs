/*
 * Each test gets its own temporary folder holding two jars, 1.0.jar and 1.1-pre.jar, which a
 * LauncherMetaServer serves on a free loopback port. The test then runs the built mcupdater.dll as
 * a child process, with MCUPDATER_MANIFEST set to that server's manifest URL. run returns the exit
 * code and the full output, which the tests check together with the files left in work/. xUnit
 * creates a new instance for each test and disposes it afterwards, so Dispose stops the server and
 * deletes the folder every time.
 */
using launchermeta;
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace mcupdater.Tests
{
    /// <summary>
    /// Runs the built mcupdater as a user does, dotnet mcupdater.dll ARGS, against the launchermeta stand-in.
    /// </summary>
    public class ProgramTests : IDisposable
    {
        /// <summary>Temporary folder: jars/ served by the stand-in, work/ for mcupdater.</summary>
        private string _dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private string _jar;
        private string _manifest;
        private LauncherMetaServer _server;

        public ProgramTests()
        {
            Directory.CreateDirectory(Path.Combine(_dir, "jars"));
            Directory.CreateDirectory(Path.Combine(_dir, "work"));
            File.WriteAllText(Path.Combine(_dir, "jars", "1.0.jar"), "release jar");
            File.WriteAllText(Path.Combine(_dir, "jars", "1.1-pre.jar"), "snapshot jar");
            _jar = Path.Combine(_dir, "work", "server.jar");
            // Binding to port 0 lets the system pick a free port; the listener is stopped at once
            // so LauncherMetaServer can bind that port itself.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            _manifest = "http://127.0.0.1:" + port + "/mc/game/version_manifest.json";
            // The latest ids "1.0" and "1.1-pre" match the jar names, so a release update yields
            // "release jar" and a snapshot update yields "snapshot jar".
            _server = new LauncherMetaServer(Path.Combine(_dir, "jars"), "1.0", "1.1-pre", port);
            _server.Start();
        }

        public void Dispose()
        {
            _server.Stop();
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// Run mcupdater.dll in work/ with a line on standard input, returns exit code and everything it printed.
        /// </summary>
        private (int code, string output) run(params string[] args)
        {
            ProcessStartInfo psi = new ProcessStartInfo("dotnet") { WorkingDirectory = Path.Combine(_dir, "work"), RedirectStandardOutput = true, RedirectStandardInput = true };
            psi.Environment["MCUPDATER_MANIFEST"] = _manifest;
            // mcupdater.dll is loaded from the test's own output folder, so it must be built
            // alongside the tests.
            psi.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "mcupdater.dll"));
            foreach (string arg in args) { psi.ArgumentList.Add(arg); }
            using (Process p = Process.Start(psi))
            {
                // The empty line is written before reading, so a run that waits for enter (-x) can
                // finish instead of leaving ReadToEnd blocked.
                p.StandardInput.WriteLine();
                // All output is read before WaitForExit, so a full output pipe cannot stall the
                // child.
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return (p.ExitCode, output);
            }
        }

        [Fact]
        public void NoArgumentsPrintsUsageAndExits10()
        {
            var (code, output) = run();
            Assert.Equal(10, code);
            Assert.Contains("mcupdater usage", output);
        }

        [Fact]
        public void OptionsWithoutFileExit10()
        {
            // Options with no file name count as bad usage, like no arguments at all.
            Assert.Equal(10, run("-s", "-x").code);
        }

        [Fact]
        public void MissingJarDownloadsLatestRelease()
        {
            var (code, output) = run(_jar);
            Assert.Equal(0, code);
            Assert.Contains("Downloaded updated server jar", output);
            Assert.Equal("release jar", File.ReadAllText(_jar));
        }

        [Fact]
        public void UpToDateJarIsLeftAlone()
        {
            File.WriteAllText(_jar, "release jar");
            var (code, output) = run(_jar);
            Assert.Equal(0, code);
            Assert.Contains("Server jar is up to date.", output);
            // A current jar leaves exactly one file in work/: nothing is downloaded and nothing is
            // moved aside.
            Assert.Single(Directory.GetFiles(Path.Combine(_dir, "work")));
        }

        [Fact]
        public void OutOfDateJarIsMovedAsideAndReplaced()
        {
            File.WriteAllText(_jar, "old jar");
            var (code, _) = run(_jar);
            Assert.Equal(0, code);
            Assert.Equal("release jar", File.ReadAllText(_jar));
            // Apart from server.jar, exactly one other file must exist, and it is the renamed old
            // jar.
            string old = Assert.Single(Directory.GetFiles(Path.Combine(_dir, "work")), f => f != _jar);
            Assert.StartsWith(_jar + ".", old);
            Assert.Equal("old jar", File.ReadAllText(old));
        }

        [Fact]
        public void SnapshotOptionDownloadsLatestSnapshot()
        {
            var (code, _) = run("-s", _jar);
            Assert.Equal(0, code);
            Assert.Equal("snapshot jar", File.ReadAllText(_jar));
        }

        [Fact]
        public void ExitOptionWaitsForEnter()
        {
            var (code, output) = run("-x", _jar);
            Assert.Equal(0, code);
            Assert.Contains("Press enter to exit", output);
        }

        [Fact]
        public void UpstreamDownFailsWith1AndStillWaitsForEnter()
        {
            // With the server stopped, every request to it fails, so the run must exit with 1 but
            // still show the -x prompt.
            _server.Stop();
            var (code, output) = run("-x", _jar);
            Assert.Equal(1, code);
            Assert.Contains("Press enter to exit", output);
        }
    }
}
