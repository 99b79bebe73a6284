/*
 * Tests the HTTP helpers against an in-process HttpListener on a free loopback port. Each test
 * instance starts the listener and its serve loop, and Dispose releases any held /slow request and
 * closes the listener. GET and POST results arrive through callbacks polled with World.FrameUntil.
 * Further cases cover error status, cancel, a duplicate pending URL, an unreachable network and
 * the post-data pack round trip.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

namespace Tests
{
    // A server on 127.0.0.1: /echo answers "<method>:<body>", /slow answers when the test ends,
    // anything else is 404.
    public sealed class NetworkTests : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        /// <summary>
        /// Blocks /slow answers until it is set, either by a test itself or by Dispose.
        /// </summary>
        readonly ManualResetEventSlim release = new ManualResetEventSlim();
        readonly string root;

        public NetworkTests()
        {
            // Binding to port 0 makes the OS choose a free port, which is read back and then
            // released so HttpListener can take it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            root = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(root);
            listener.Start();
            Task.Run(Serve);
        }

        async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    // GetContextAsync throws once Dispose closes the listener, and returning here
                    // ends the loop without an error.
                    return;
                }
                // Each request is answered on its own task, so a blocked /slow does not hold up
                // other requests, such as /missing in the cancel test.
                _ = Task.Run(() => Answer(context));
            }
        }

        void Answer(HttpListenerContext context)
        {
            try
            {
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                string path = context.Request.Url.AbsolutePath;
                if (path == "/slow")
                {
                    release.Wait(TimeSpan.FromSeconds(20));
                }
                context.Response.StatusCode = path == "/echo" || path == "/slow" ? 200 : 404;
                // Every path echoes the method and the body, so a 404 reply also carries text; a
                // GET has an empty body, which gives "GET:".
                byte[] reply = Encoding.UTF8.GetBytes(context.Request.HttpMethod + ":" + body);
                context.Response.OutputStream.Write(reply, 0, reply.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
            }
        }

        public void Dispose()
        {
            release.Set();
            listener.Close();
        }

        [Fact]
        public void Get_reports_success_with_the_reply()
        {
            World.Fresh();
            bool? ok = null;
            string text = null;
            NetworkController.GET(root + "echo", (success, www) => { ok = success; text = www.text; });
            Assert.True(World.FrameUntil(() => ok.HasValue));
            Assert.True(ok);
            Assert.Equal("GET:", text);
        }

        [Fact]
        public void Post_sends_its_content_and_reports_the_reply()
        {
            World.Fresh();
            bool? ok = null;
            string text = null;
            NetworkController.POST(root + "echo", Encoding.UTF8.GetBytes("score=12"), (success, www) => { ok = success; text = www.text; });
            Assert.True(World.FrameUntil(() => ok.HasValue));
            Assert.True(ok);
            Assert.Equal("POST:score=12", text);
        }

        [Fact]
        public void Error_status_and_cancel_report_failure()
        {
            World.Fresh();
            bool? missing = null, cancelled = null;
            NetworkController.GET(root + "missing", (success, www) => missing = success);
            NetworkController.GET(root + "slow", (success, www) => cancelled = success);
            // Cancelling the held /slow request must report failure even though the server would
            // still answer 200 later.
            NetworkController.CANCEL(root + "slow");
            Assert.True(World.FrameUntil(() => missing.HasValue && cancelled.HasValue));
            Assert.False(missing);
            Assert.False(cancelled);
        }

        [Fact]
        public void Failed_download_hands_its_error_to_the_caller()
        {
            var client = new RalroRoWebClient();
            client.Download(root + "missing");
            Assert.True(SpinWait.SpinUntil(() => client.IsDone, TimeSpan.FromSeconds(10)));
            Assert.IsType<WebException>(client.error);
            Assert.Null(client.data);
        }

        [Fact]
        public void Second_call_for_a_pending_url_is_dropped()
        {
            World.Fresh();
            int first = 0, second = 0;
            NetworkController.GET(root + "slow", (success, www) => first++);
            NetworkController.GET(root + "slow", (success, www) => second++);
            // Released so that the first request completes; the second callback must still be at
            // zero half a second after that.
            release.Set();
            Assert.True(World.FrameUntil(() => first == 1));
            Player.Advance(0.5f);
            Assert.Equal(0, second);
        }

        [Fact]
        public void Offline_call_fails_at_once()
        {
            World.Fresh();
            // Marked unreachable, so the call must fail synchronously: ok is checked with no frame
            // advanced, and the response is null.
            Application.internetReachability = NetworkReachability.NotReachable;
            bool? ok = null;
            bool noResponse = false;
            NetworkController.GET(root + "echo", (success, www) => { ok = success; noResponse = www == null; });
            Assert.False(ok);
            Assert.True(noResponse);
        }

        [Fact]
        public void Packed_post_data_unpacks_to_the_same_text()
        {
            byte[] packed = "héllo".PackPostData();
            // The packed form starts with the ASCII character '0', and the non-ASCII é checks that
            // the text encoding survives the round trip.
            Assert.Equal((byte)'0', packed[0]);
            Assert.Equal("héllo", packed.UnPackPostData());
        }
    }
}
