/*
 * Deserializes a version JSON in which javaVersion is an object and libraries carry rules arrays
 * into packages with Newtonsoft.Json, then checks the downloads.server fields.
 */
using Newtonsoft.Json;
using Xunit;

namespace mcupdater.Tests
{
    /// <summary>
    /// Upstream JSON in the shape Mojang publishes.
    /// </summary>
    public class DataClassesTests
    {
        [Fact]
        public void VersionJsonWithJavaVersionObjectAndRulesArrayDeserializes()
        {
            // The javaVersion and rules fields are never asserted; they are only there so parsing
            // must get past them.
            string json = @"{""id"": ""1.20"", ""javaVersion"": {""component"": ""java-runtime-gamma"", ""majorVersion"": 17},
                ""libraries"": [{""rules"": [{""action"": ""allow"", ""os"": {""name"": ""osx""}}]}],
                ""downloads"": {""server"": {""sha1"": ""84194a2f286ef7c14ed7ce0090dba59902951553"", ""size"": 3, ""url"": ""http://127.0.0.1/server.jar""}}}";
            packages p = JsonConvert.DeserializeObject<packages>(json);
            Assert.Equal("84194a2f286ef7c14ed7ce0090dba59902951553", p.downloads.server.sha1);
            Assert.Equal("http://127.0.0.1/server.jar", p.downloads.server.url);
        }
    }
}
