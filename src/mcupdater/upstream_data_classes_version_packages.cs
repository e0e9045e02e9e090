using System.Collections.Generic;

namespace mcupdater
{
    /// <summary>
    /// Variaous launcher details
    /// </summary>
    public class Arguments
    {
        // Can't find a class for it on json2csharp.com
        public IList<object> game { get; set; }
        /// <summary>
        /// Elements are typed as object, so Json.NET keeps each entry without a fixed shape.
        /// </summary>
        public IList<object> jvm { get; set; }

    }


    /// <summary>
    /// Client load info
    /// </summary>
    public class ClientLoggingFile
    {
        /// <summary>
        /// SHA1 hash of file
        /// </summary>
        public string sha1 { get; set; }
        /// <summary>
        /// size is long, so files larger than int range still deserialize.
        /// </summary>
        public long size { get; set; }
        /// <summary>
        /// direct download link
        /// </summary>
        public string url { get; set; }
    }

    public class AssetIndex
    {
        public string id { get; set; }
        public string sha1 { get; set; }
        public long size { get; set; }
        public long totalSize { get; set; }
        public string url { get; set; }
    }

    public class Client
    {
        public string sha1 { get; set; }
        public long size { get; set; }
        public string url { get; set; }
    }

    public class ClientMappings
    {
        public string sha1 { get; set; }
        public long size { get; set; }
        public string url { get; set; }
    }

    public class Server
    {
        /// <summary>
        /// Of all these classes, mcupdater reads only server.sha1 and server.url. The sha1 is
        /// compared with getHash's lowercase hex string.
        /// </summary>
        public string sha1 { get; set; }
        public long size { get; set; }
        public string url { get; set; }
    }

    public class ServerMappings
    {
        public string sha1 { get; set; }
        public long size { get; set; }
        public string url { get; set; }
    }

    /// <summary>
    /// Property names follow the JSON keys as they are, underscores included, because no
    /// JsonProperty attributes rename them.
    /// </summary>
    public class Downloads
    {
        /// <summary>
        /// Client download details
        /// </summary>
        public Client client { get; set; }
        /// <summary>
        /// Mappings for the client
        /// </summary>
        public ClientMappings client_mappings { get; set; }
        /// <summary>
        /// Server download details
        /// </summary>
        public Server server { get; set; }
        /// <summary>
        /// Mappings for the server
        /// </summary>
        public ServerMappings server_mappings { get; set; }
    }



    /// <summary>
    /// Only rules is mapped. Json.NET ignores the other keys of a library entry by default.
    /// </summary>
    public class Library
    {
        public IList<Rule> rules { get; set; }
    }

    /// <summary>
    /// Return of Client JSON object....
    /// </summary>
    public class Logging
    {
        /// <summary>
        /// Reuses Client, so only sha1, size and url of the logging client entry are kept.
        /// </summary>
        public Client client { get; set; }
    }

    /// <summary>
    /// Operating system details for rules
    /// </summary>
    public class Os
    {
        public string name { get; set; }
    }

    /// <summary>
    /// stuff to do with OS rules
    /// </summary>
    public class Rule
    {
        public string action { get; set; }
        /// <summary>
        /// Details for Operating System type rules
        /// </summary>
        public Os os { get; set; }
    }
}
