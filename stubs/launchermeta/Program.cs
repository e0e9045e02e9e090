// Stand-in for Mojang's version manifest and download server (launchermeta.mojang.com), for runs and tests
// on this machine only. Serves the jars of one folder, named ID.jar, on 127.0.0.1:
//   GET /mc/game/version_manifest.json, GET /v1/packages/ID.json and GET /v1/objects/ID/server.jar.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace launchermeta
{
    class Program
    {
        /// <summary>
        /// Serve FOLDER until killed.
        /// </summary>
        /// <param name="args">FOLDER RELEASE SNAPSHOT [PORT]</param>
        /// <returns>10 for bad options, else runs until killed.</returns>
        static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.WriteLine("launchermeta usage");
                Console.WriteLine("     launchermeta FOLDER RELEASE SNAPSHOT [PORT]");
                return 10;
            }
            int port = args.Length > 3 ? int.Parse(args[3]) : 8484;
            new LauncherMetaServer(args[0], args[1], args[2], port).Start();
            Console.WriteLine("Serving " + args[0] + " on http://127.0.0.1:" + port + "/mc/game/version_manifest.json");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }

    /// <summary>
    /// Version manifest, version JSON and jar downloads for the jars of one folder.
    /// </summary>
    public class LauncherMetaServer
    {
        /// <summary>Folder of ID.jar files.</summary>
        private string _folder;
        private string _release;
        private string _snapshot;
        /// <summary>http://127.0.0.1:PORT/</summary>
        private string _root;
        private HttpListener _listener = new HttpListener();

        /// <summary>
        /// Constuctor, sets stuff internally
        /// </summary>
        /// <param name="folder">Folder of ID.jar files.</param>
        /// <param name="release">Id of the latest release.</param>
        /// <param name="snapshot">Id of the latest snapshot.</param>
        /// <param name="port">Port on 127.0.0.1 to listen on.</param>
        public LauncherMetaServer(string folder, string release, string snapshot, int port)
        {
            _folder = folder;
            _release = release;
            _snapshot = snapshot;
            _root = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(_root);
        }

        /// <summary>Start answering requests in the background.</summary>
        public void Start()
        {
            _listener.Start();
            Task.Run(() =>
            {
                while (_listener.IsListening)
                {
                    try { serve(_listener.GetContext()); }
                    catch (Exception) when (!_listener.IsListening) { return; }
                }
            });
        }

        /// <summary>Stop listening.</summary>
        public void Stop()
        {
            _listener.Close();
        }

        /// <summary>
        /// Answer one request, 404 for anything not served.
        /// </summary>
        /// <param name="ctx">The request.</param>
        private void serve(HttpListenerContext ctx)
        {
            string path = ctx.Request.Url.AbsolutePath;
            byte[] body = null;
            Match m = Regex.Match(path, @"^/v1/(packages/(?<id>[^/]+)\.json|objects/(?<id>[^/]+)/server\.jar)$");
            string id = m.Groups["id"].Value;
            if (path == "/mc/game/version_manifest.json")
            {
                // Each version here carries only id and url; Mojang's published manifest also
                // gives type, time and releaseTime for each.
                var versions = Directory.GetFiles(_folder, "*.jar").Select(Path.GetFileNameWithoutExtension)
                    .Select(id => new { id, url = _root + "v1/packages/" + id + ".json" });
                body = JsonSerializer.SerializeToUtf8Bytes(new { latest = new { release = _release, snapshot = _snapshot }, versions });
            }
            else if (m.Success && File.Exists(Path.Combine(_folder, id + ".jar")))
            {
                body = File.ReadAllBytes(Path.Combine(_folder, id + ".jar"));
                if (path.StartsWith("/v1/packages/"))
                {
                    var server = new { sha1 = Convert.ToHexStringLower(SHA1.HashData(body)), size = body.Length, url = _root + "v1/objects/" + id + "/server.jar" };
                    // Only id and downloads.server are written; the published version JSON also
                    // has client downloads, libraries, assetIndex and more.
                    body = JsonSerializer.SerializeToUtf8Bytes(new { id, downloads = new { server } });
                }
            }
            if (body == null)
            {
                ctx.Response.StatusCode = 404;
            }
            else
            {
                ctx.Response.OutputStream.Write(body, 0, body.Length);
            }
            ctx.Response.Close();
        }
    }
}
