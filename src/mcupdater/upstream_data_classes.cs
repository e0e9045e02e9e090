using System;
using System.Collections.Generic;

namespace mcupdater
{
    /// <summary>
    /// version_manifest.json "latest" object
    /// </summary>
    public class Latest
    {
        /// <summary>
        /// These ids are compared against Version.id to pick which package JSON to download.
        /// </summary>
        public string release { get; set; }
        public string snapshot { get; set; }
    }


    /// <summary>
    /// version_manifest.json base object
    /// </summary>
    public class ver_manifest
    {
        public Latest latest { get; set; }
        public IList<Version> versions { get; set; }
    }


    /// <summary>
    /// version_manifest.json "versions" array entry
    /// </summary>
    public class Version
    {
        public string id { get; set; }
        /// <summary>
        /// Address of the per-version package JSON, deserialized into packages.
        /// </summary>
        public string url { get; set; }
    }
}
