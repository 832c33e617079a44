using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using HomeBanking.Api.Gateway.Shared;
using HomeBanking.Api.Models.Client;
using HomeBanking.Api.Models.Client.Login;
using HomeBanking.Api.Models.Shared;
using Xunit;
using static Apps.Tests.Gateway.LocalServer;

namespace Apps.Tests.Gateway
{
    public class GatewayClientTests
    {
        private static readonly byte[] Ok = Bytes("{\"IsSuccessful\":true}");

        private static GatewayClient Client(LocalServer server) => new GatewayClient(7, "app", "key", "sc", server.Uri + "/api", server.Uri);

        private static Task<ApiResponse<LogoutResponse>> Call(GatewayClient client) => client.GetResponseAsync<LogoutResponse>("/x", new ClientRequest(7, ApplicationType.MobileBanking));

        [Fact]
        public async Task TokenUsesClientCredentialsAndA401WhileLoggedOutRefetchesItOnce()
        {
            using var server = new LocalServer((hit, r) => { r.StatusCode = hit.Headers["Authorization"] == "Bearer t2" ? 200 : 401; return Ok; });
            using var client = Client(server);

            var response = await Call(client);

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.True(response.Response.IsSuccessful);
            Assert.Equal(new[] { "/connect/token", "/api/x", "/connect/token", "/api/x" }, server.Hits.Select(h => h.Path));
            Assert.Equal("Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes("app:key")), server.Hits[0].Headers["Authorization"]);
            Assert.Equal("grant_type=client_credentials&scope=sc", server.Hits[0].Body);
            Assert.Equal("Bearer t1", server.Hits[1].Headers["Authorization"]);
            Assert.Contains("\"ClientId\":7", server.Hits[3].Body);
        }

        [Fact]
        public async Task A401WhileLoggedOutIsRetriedOnlyOnce()
        {
            using var server = new LocalServer((hit, r) => { r.StatusCode = 401; return Ok; });
            using var client = Client(server);

            Assert.Equal(HttpStatusCode.Unauthorized, (await Call(client)).StatusCode);
            Assert.Equal(2, server.Hits.Count(h => h.Path == "/api/x"));
        }

        [Fact]
        public async Task A401WhileLoggedInRaisesSessionExpired()
        {
            const int status = 401;
            using var server = new LocalServer((hit, r) => { r.StatusCode = status; return Ok; });
            using var client = Client(server);
            HttpEventArgs expired = null;
            client.SessionExpired += (s, e) => expired = e;
            client.AddSession("s1", "d1");

            var response = await Call(client);

            Assert.Equal((HttpStatusCode)status, response.StatusCode);
            Assert.Equal((HttpStatusCode)status, expired?.StatusCode);
            Assert.Equal("s1", server.Hits.Single(h => h.Path == "/api/x").Headers["X-HomeBanking-SessionId"]);
        }

        [Theory]
        [InlineData(false, HttpStatusCode.OK)]
        [InlineData(true, HttpStatusCode.InternalServerError)]
        public async Task AnEchoOfAnotherRequestIdBecomesA500(bool other, HttpStatusCode expected)
        {
            using var server = new LocalServer((hit, r) =>
            {
                r.Headers["X-HomeBanking-RequestId"] = other ? Guid.NewGuid().ToString() : hit.Headers["X-HomeBanking-RequestId"];
                return Ok;
            });
            using var client = Client(server);

            Assert.Equal(expected, (await Call(client)).StatusCode);
        }

        [Fact]
        public async Task ABodyThatIsNotJsonBecomesJsonParseError()
        {
            using var server = new LocalServer((hit, r) => Bytes("<html>oops</html>"));
            using var client = Client(server);

            var response = await Call(client);

            Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
            Assert.Equal("JsonParseError", response.ReasonPhrase);
            Assert.Null(response.Response);
        }

        [Theory]
        [InlineData("a.pdf", HttpStatusCode.OK, null)]
        [InlineData("a.PDF", HttpStatusCode.InternalServerError, ReasonPhrases.ZipEntryContentUnexpected)]
        public async Task AFilesResponseUnzipsPdfEntriesIntoFiles(string second, HttpStatusCode expected, string reason)
        {
            var zip = new MemoryStream();
            using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
            {
                foreach (var name in new[] { "s.pdf", second })
                {
                    using var writer = new StreamWriter(archive.CreateEntry(name).Open());
                    writer.Write("%PDF " + name);
                }
            }

            using var server = new LocalServer((hit, r) => { r.ContentType = "application/zip"; return zip.ToArray(); });
            using var client = Client(server);

            var response = await client.GetFilesResponseAsync<FilesResponse>("/files", new ClientRequest(7, ApplicationType.MobileBanking));

            Assert.Equal(expected, response.StatusCode);
            Assert.Equal(reason ?? "OK", response.ReasonPhrase);
            Assert.Equal("%PDF s.pdf", new StreamReader(response.Response.Files["s.pdf"]).ReadToEnd());
            Assert.Equal(reason == null ? 2 : 1, response.Response.Files.Count);
            Assert.DoesNotContain("application/json", server.Hits.Last().Headers["Accept"] ?? "");
        }
    }
}
