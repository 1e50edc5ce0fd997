/*
 * Runs a local HTTP listener that answers two requests, first with 200 and then with 500. It
 * checks that ExecuteAwait sends the app name and version headers. It also checks that both the
 * plain and the typed call finish with the returned status code instead of throwing.
 */
using System.Collections.Specialized;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using BRAVIRA.Doklad;
using RestSharp;
using Xunit;

namespace Doklad2Pohoda.Tests
{
    public class RestSharpExtensionsTests
    {
        [Fact]
        public async Task ExecuteAwait_SendsTheAppHeaders_AndCompletesOnAnErrorStatus()
        {
            // Binding to port 0 lets the system pick a free port. It is then released for the
            // HttpListener to take.
            var port = new TcpListener(IPAddress.Loopback, 0);
            port.Start();
            string address = $"http://127.0.0.1:{((IPEndPoint)port.LocalEndpoint).Port}/";
            port.Stop();

            using var listener = new HttpListener();
            listener.Prefixes.Add(address);
            listener.Start();
            NameValueCollection headers = null;
            // Answers exactly two requests in order and keeps the headers of the latest one.
            var server = Task.Run(async () =>
            {
                foreach (var status in new[] { HttpStatusCode.OK, HttpStatusCode.InternalServerError })
                {
                    var context = await listener.GetContextAsync();
                    headers = context.Request.Headers;
                    context.Response.StatusCode = (int)status;
                    context.Response.Close();
                }
            });
            var client = new RestClient(address);

            var ok = await client.ExecuteAwait(new RestRequest("agendas"));
            Assert.Equal(HttpStatusCode.OK, ok.StatusCode);
            // Read right after the first response, so these are the first request's headers.
            Assert.Equal("SampleApp", headers["X-App"]);
            Assert.Equal("4001", headers["X-App-Version"]);

            var failed = await client.ExecuteAwait<object>(new RestRequest("agendas"));
            // An error status comes back in the response; the typed call does not throw.
            Assert.Equal(HttpStatusCode.InternalServerError, failed.StatusCode);
            // Awaited so that a failure in the listener task fails the test.
            await server;
        }
    }
}
