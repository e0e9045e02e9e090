using System;
using System.Linq;
using System.Net;

namespace mcupdater
{
    /// <summary>
    /// Entry point. It returns 10 for usage errors, 1 when the update fails or a download throws,
    /// and 0 only when mcupdater.go reports success.
    /// </summary>
    class Program
    {
        /// <summary>
        /// Get it booting with good options!
        /// </summary>
        /// <param name="args">Command line feed from OS.</param>
        /// <returns>OS Status code, 0 for pass, 1 for failure, 10 for bad options.</returns>
        static int Main(string[] args)
        {
            Console.Title = "Sample Tech's MC Auto-updater";
            Console.WriteLine("Minecraft auto updater by Sample Technologies Ltd.");
            Console.WriteLine("See what else we have to offer at www.sampletech.example");
            Console.WriteLine("Version 1.00\n\n");
            // With no arguments the usage text is shown and 10 is returned, the same code as when
            // only options are given.
            if (args.Length == 0)
            {
                Console.WriteLine("mcupdater checks a server.jar to see if it's up to date and download latest if not\n");
                Console.WriteLine("mcupdater usage");
                Console.WriteLine("     mcupdater [-s] FILE");
                Console.WriteLine("     -s      Gets latest snapshot instead of release build");
                Console.WriteLine("     -x      Don't exit when done");
                Console.WriteLine("     FILE    Full path of server.jar to check\n\n");
                Console.WriteLine("Returns a 0 for no errors, 1 if something else bad happened, and 10 for invalid command line.");
                return 10;
            }
            // Set stuff with defaults
            bool snapshot = false;
            bool exit = false;
            string fname = "";
            // Check if any command line arguments are for not, using all command line options in check.
            foreach (string arg in args)
            {
                // Options match case-insensitively and ignore surrounding whitespace, so "-S" or "
                // -x " count. Any other argument becomes part of the file name.
                if (arg.ToLower().Trim() == "-s")
                {
                    snapshot = true;
                    // don't add to fname cus its option
                    continue;
                }
                else if (arg.ToLower().Trim() == "-x")
                {
                    exit = true;
                    // don't add to fname cus its option
                    continue;
                }
                else
                {
                    // add to fname cus its not an option, space at end to make sure its not missing.
                    fname += arg + " ";
                }
            }
            // Non-option arguments are joined with single spaces, so an unquoted path split by the
            // shell, e.g. "C:\My" and "Server\server.jar", becomes "C:\My Server\server.jar"
            // again. Trim drops the space added after the last part.
            fname = fname.Trim();
            if (fname == "")
            {
                Console.WriteLine("No FILE given, run without options for usage.");
                return 10;
            }
            mcupdater mcup = new mcupdater(snapshot, fname);
            bool worked = false;
            // Only WebException is turned into a failure code here; worked stays false in that
            // case.
            try
            {
                worked = mcup.go();
            }
            catch (WebException e)
            {
                Console.WriteLine("Failed downloading from upstream: " + e.Message);
            }
            // When -x was given, exit is true and the program waits for Enter, on success and on
            // failure alike.
            if (exit)
            {
                Console.WriteLine("\n\nDone.....  Press enter to exit");
                Console.ReadLine();
            }
            if (worked) { return 0; }
            else { return 1; }
        }
    }
}
