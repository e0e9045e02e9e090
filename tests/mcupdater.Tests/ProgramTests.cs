using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace mcupdater.Tests
{
    /// <summary>
    /// Runs the built mcupdater as a user does: dotnet mcupdater.dll ARGS.
    /// </summary>
    public class ProgramTests
    {
        /// <summary>
        /// Run mcupdater.dll in a folder, returns exit code and everything it printed.
        /// </summary>
        private static (int code, string output) run(string dir, params string[] args)
        {
            ProcessStartInfo psi = new ProcessStartInfo("dotnet") { WorkingDirectory = dir, RedirectStandardOutput = true, RedirectStandardInput = true };
            psi.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "mcupdater.dll"));
            foreach (string arg in args) { psi.ArgumentList.Add(arg); }
            using (Process p = Process.Start(psi))
            {
                p.StandardInput.WriteLine();
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return (p.ExitCode, output);
            }
        }

        [Fact]
        public void NoArgumentsPrintsUsageAndExits10()
        {
            var (code, output) = run(Path.GetTempPath());
            Assert.Equal(10, code);
            Assert.Contains("mcupdater usage", output);
        }
    }
}
