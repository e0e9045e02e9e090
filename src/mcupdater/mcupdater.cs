using Newtonsoft.Json;
using System;
using System.Linq;
using System.Net;
using System.IO;
using System.Security.Cryptography;

namespace mcupdater
{
    /// <summary>
    /// Compares a local server jar with the SHA1 of the latest release or snapshot from the version
    /// manifest, and replaces the jar when they differ.
    /// </summary>
    class mcupdater
    {
        /// <summary>Get the latest snapshot build?</summary>
        private bool _snapshot = false;
        /// <summary>Name of file to check.</summary>
        private string _fname = "";

        /// <summary>
        /// Constuctor, sets stuff internally
        /// </summary>
        /// <param name="snapshot">Get the latest snapshot build?</param>
        /// <param name="file">Name of file to check.</param>
        public mcupdater(bool snapshot, string file)
        {
            _snapshot = snapshot;
            _fname = file;
        }

        /// <summary>Go check it out.....</summary>
        /// <returns>If it worked.</returns>
        public bool go()
        {
            // Set stuff internally
            string url = Environment.GetEnvironmentVariable("MCUPDATER_MANIFEST") ?? "https://launchermeta.mojang.com/mc/game/version_manifest.json";
            // The manifest address comes from the MCUPDATER_MANIFEST environment variable when
            // set, otherwise from the public launcher manifest.
            bool snapshot = _snapshot;
            bool upToDate = false;
            string fname = _fname;
            // Create webclient to download website
            WebClient wb = new WebClient();
            // Convert downloaded manifest to ver_manifest with Newtonsoft.Json
            ver_manifest man = JsonConvert.DeserializeObject<ver_manifest>(wb.DownloadString(url));
            packages upstreamReleaseData = null;
            packages upstreamSnapshotData = null;
            // The loop stops once both packages are loaded. When latest release and snapshot share
            // an id, a single download fills both.
            foreach (Version v in man.versions)
            {
                // check release first
                if (v.id == man.latest.release)
                {
                    upstreamReleaseData = JsonConvert.DeserializeObject<packages>(wb.DownloadString(v.url));
                    // if release = snapshot, just exit right after assigning both
                    if(man.latest.release == man.latest.snapshot)
                    {
                        upstreamSnapshotData = upstreamReleaseData;
                        break;
                    }
                }
                // check snapshot
                if (v.id == man.latest.snapshot)
                {
                    upstreamSnapshotData = JsonConvert.DeserializeObject<packages>(wb.DownloadString(v.url));
                }
                // make sure we have both before we exit
                if(upstreamSnapshotData != null & upstreamReleaseData != null)
                {
                    break;
                }
            }
            // first print what version we are after
            if (!snapshot) { Console.WriteLine("Latest release:  " + man.latest.release); }
            else { Console.WriteLine("Latest snapshot:  " + man.latest.snapshot); }
            // see if our jar exists and is the latest version
            if (jarExists(fname))
            {
                Console.WriteLine("Found " + fname);
                // get hash of our jar
                string hash = getHash(fname);
                // getHash yields lowercase hex without separators, the form compared against the
                // manifest sha1. A missing jar skips this block, so it counts as out of date.
                if(!snapshot && hash == upstreamReleaseData.downloads.server.sha1)
                {
                    upToDate = true;
                }
                if(snapshot && hash == upstreamSnapshotData.downloads.server.sha1)
                {
                    upToDate = true;
                }
            }
            // if we want the latest, tell us and exit
            if (upToDate)
            {
                Console.WriteLine("Server jar is up to date.");
                return true;
            }
            // it is either out of date on non existant, tell us and lets get a new one
            Console.WriteLine("Server jar is missing or not up to date, downloading latest version.");
            // download two times before giving up.
            byte[] data = null;
            // There are two attempts. After a hash mismatch on the first, the jar is fetched
            // again. After a second mismatch (i is 1) it returns false, and the existing file is
            // left untouched.
            for (int i = 0; i < 2; i++)
            {
                // download the jar
                if (snapshot)
                {
                    data = downloadJar(upstreamSnapshotData);
                    // if got it right, get out
                    if (getHash(data) == upstreamSnapshotData.downloads.server.sha1)
                    {
                        // if got here, exit loop and save.
                        if (jarExists(fname))
                        {
                            // move if it already exists
                            File.Move(fname, fname + "." + Path.GetRandomFileName());
                        }
                        // get out of loop and go save the file
                        break;
                    }
                }
                else
                {
                    data = downloadJar(upstreamReleaseData);
                    // if got it right, get out
                    if (getHash(data) == upstreamReleaseData.downloads.server.sha1)
                    {
                        // if got here, exit loop and save.
                        if (jarExists(fname))
                        {
                            // move if it already exists
                            File.Move(fname, fname + "." + Path.GetRandomFileName());
                        }
                        // get out of loop and go save the file
                        break;
                    }
                }
                // if got to end of loop, and still failed, bail
                if (i > 0)
                {
                    Console.WriteLine("Failed downloading update, hashes mismatch.");
                    // failed, already printed
                    return false;
                }
            }
            // save the update to file
            using (FileStream fs = File.Create(fname))
            {
                fs.Write(data, 0, data.Length);
            }
            Console.WriteLine("Downloaded updated server jar");
            // If we got to here.... nice.
            return true;
        }

        /// <summary>
        /// Download the jar file from upstream.
        /// </summary>
        /// <param name="data">The data object from upstream.</param>
        /// <returns>Byte array of the contents.</returns>
        private byte[] downloadJar(packages data)
        {
            // A separate WebClient is created per call, apart from the one used for the manifest.
            WebClient wb = new WebClient();
            return wb.DownloadData(data.downloads.server.url);
        }

        /// <summary>
        /// If so chosen file exists.
        /// </summary>
        /// <param name="fname">File name and path if needed.</param>
        /// <returns>Is the file there?</returns>
        private bool jarExists(string fname)
        {
            if (File.Exists(fname))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the sha1 hash of the file, if the file exists, else "".
        /// </summary>
        /// <param name="fname">File to check.</param>
        /// <returns>SHA1 hash of the file, or "" if the file is missing.</returns>
        private string getHash(string fname)
        {
            // A missing file gives "". In go this overload is only reached after jarExists has
            // returned true.
            if (jarExists(fname))
            {
                return getHash(File.ReadAllBytes(fname));
            }
            else
            {
                // not there, can't make a hash out of nothing
                return "";
            }
        }

        /// <summary>
        /// Gets the SHA1 hash of the file, byte array version.
        /// </summary>
        /// <param name="filedata">File data to hash</param>
        /// <returns>SHA1 hash of file.</returns>
        private string getHash(byte[] filedata)
        {
            // BitConverter gives dash-separated uppercase pairs, e.g. "0A-1B", which become "0a1b"
            // here. This matches the manifest's lowercase hex form.
            using (SHA1 sha1 = SHA1.Create())
                return BitConverter.ToString(sha1.ComputeHash(filedata)).Replace("-", "").ToLower() ;
        }
    }
}
