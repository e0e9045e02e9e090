using System;
using System.Collections.Generic;
using System.Linq;

namespace mcupdater
{
    /// <summary>
    /// Files excluded when extracting.
    /// </summary>
    public class Extract
    {
        public IList<string> exclude { get; set; }
    }

    /// <summary>
    /// Named resources from MC.  Serve info, client info, mappings for client and server.
    /// </summary>
    public class packages
    {
        /// <summary>
        /// Details of upstream files used for some things
        /// </summary>
        public AssetIndex assetIndex { get; set; }
        public string assets { get; set; }
        public int complianceLevel { get; set; }
        /// <summary>
        /// Server and Client definitions from upstream. Url, SHA1 hash, file size.
        /// </summary>
        public Downloads downloads { get; set; }
        public string id { get; set; }
        /// <summary>
        /// Declared as object so the nested JSON object upstream sends (component, majorVersion)
        /// deserializes without a typed class; Json.NET then holds it as a JObject.
        /// </summary>
        public object javaVersion { get; set; }
        public IList<Library> libraries { get; set; }
        /// <summary>
        /// Details of data needed for logging
        /// </summary>
        public Logging logging { get; set; }
        public string mainClass { get; set; }
        public int minimumLauncherVersion { get; set; }
        public DateTime releaseTime { get; set; }
        public DateTime time { get; set; }
        public string type { get; set; }

        /// <summary>
        /// Also object, so whatever JSON shape arrives is kept without a matching class.
        /// </summary>
        public object unpackNatives { get; set; }
    }
}
