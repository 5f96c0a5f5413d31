/*
 * Tests for SimpleHttpClient against a local HttpListener served by one background thread, one
 * request at a time. Each test instance picks a free port, and disposing the instance closes the
 * listener, which also ends the serving thread. The tests check ordered multi-URL downloads,
 * single error reports and retries through DownloadFailureAllowRetryException. They also check
 * timeouts, cancellation and use after Dispose.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Calbedex.Shared.Util;
using Xunit;

namespace Calbedex.Shared.Tests {
    /// <summary>
    /// Each test serves its own HttpListener on 127.0.0.1: /ok/NAME answers NAME, /fail answers
    /// 404 and /hang never answers.
    /// </summary>
    public class SimpleHttpClientTests : IDisposable {
        readonly HttpListener listener = new HttpListener();
        /// <summary>
        /// Set once the server has received a /hang request, so a test knows that request is in
        /// flight before it cancels.
        /// </summary>
        readonly ManualResetEventSlim hung = new ManualResetEventSlim();
        readonly string baseUrl;

        public SimpleHttpClientTests() {
            // Binding port 0 lets the OS pick a free port; the probe is stopped again so the
            // HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            baseUrl = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(baseUrl);
            listener.Start();
            // A background thread, so a GetContext blocked on this thread does not keep the test
            // process alive.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        void Serve() {
            try {
                while (true) {
                    // GetContext blocks until a request arrives; each request is finished before
                    // the next one is taken.
                    var context = listener.GetContext();
                    var path = context.Request.Url.AbsolutePath;
                    if (path == "/hang") {
                        // The response is left open, so the client keeps waiting until it times
                        // out or is canceled.
                        hung.Set();
                        continue;
                    }
                    if (path.StartsWith("/ok/")) {
                        var body = Encoding.UTF8.GetBytes(path.Substring(4));
                        context.Response.OutputStream.Write(body, 0, body.Length);
                    } else {
                        context.Response.StatusCode = 404;
                    }
                    // Closing the response sends it; without this the client would wait as it does
                    // for /hang.
                    context.Response.Close();
                }
            } catch (HttpListenerException) {
            } catch (ObjectDisposedException) {
            }
        }

        public void Dispose() {
            // Closing the listener makes the blocked GetContext throw, and Serve catches that to
            // leave its loop.
            listener.Close();
        }

        /// <summary>
        /// Reads the whole body as text with StreamReader's default UTF-8 decoding.
        /// </summary>
        static string Read(Stream s) {
            return new StreamReader(s).ReadToEnd();
        }

        [Fact]
        public void DownloadsSeveralUrlsInOrder() {
            using var client = new SimpleHttpClient();
            string[] texts = null;
            // Both bodies arrive in one callback, in the order the URLs were given.
            var handle = client.DownloadMemoryAsync(new[] { baseUrl + "ok/first", baseUrl + "ok/second" }, true,
                streams => texts = Array.ConvertAll(streams, Read), e => Assert.Fail(e.Message));
            Assert.True(handle.WaitOne(10000));
            Assert.Equal(new[] { "first", "second" }, texts);

            string single = null;
            Assert.True(client.DownloadMemoryAsync(baseUrl + "ok/one", false, s => single = Read(s), null).WaitOne(10000));
            Assert.Equal("one", single);
        }

        [Fact]
        public void FailedDownloadsAreReportedOnce() {
            using var client = new SimpleHttpClient();
            var errors = new List<Exception>();
            bool succeeded = false;
            // Two URLs fail and one succeeds, so the success callback must not run and the error
            // callback must run exactly once.
            var handle = client.DownloadMemoryAsync(new[] { baseUrl + "fail", baseUrl + "ok/x", baseUrl + "fail" }, true,
                streams => succeeded = true, e => { lock (errors) errors.Add(e); });
            Assert.True(handle.WaitOne(10000));
            Assert.False(succeeded);
            Assert.IsType<System.Net.Http.HttpRequestException>(Assert.Single(errors));
        }

        [Fact]
        public void StreamDownloadIsRetriedWhenHandlerAllows() {
            using var client = new SimpleHttpClient();
            int attempts = 0;
            var done = new ManualResetEventSlim();
            string text = null;
            // The handler throws the retry exception on its first call only. With one retry
            // allowed, the download runs again and the second call reads the body.
            client.DownloadStreamAsync(baseUrl + "ok/again", s => {
                if (++attempts == 1) {
                    throw new SimpleHttpClient.DownloadFailureAllowRetryException("once more");
                }
                text = Read(s);
                done.Set();
            }, e => Assert.Fail(e.Message), 1);
            // DownloadStreamAsync is not awaited here, so the event marks when the second attempt
            // has finished.
            Assert.True(done.Wait(10000));
            Assert.Equal("again", text);
            Assert.Equal(2, attempts);
        }

        [Fact]
        public async Task StreamDownloadReportsErrorWhenRetriesRunOut() {
            using var client = new SimpleHttpClient();
            var errors = new List<Exception>();
            var watch = Stopwatch.StartNew();
            await client.DownloadStreamAsync(baseUrl + "fail", s => { }, errors.Add, 1);
            // The retry starts after one second and is not awaited.
            while (errors.Count == 0 && watch.ElapsedMilliseconds < 10000) {
                Thread.Sleep(50);
            }
            // At least about one second must have passed, showing that the retry waited before it
            // ran.
            Assert.InRange(watch.ElapsedMilliseconds, 900, 10000);
            Assert.Single(errors);

            int calls = 0;
            Exception final = null;
            Stream stream = null;
            // An ordinary exception from the handler is not retried, even with three retries
            // allowed. The handler runs once, the error callback gets that exception, and the
            // stream is closed afterwards.
            await client.DownloadStreamAsync(baseUrl + "ok/x", s => { calls++; stream = s; throw new InvalidOperationException(); }, e => final = e, 3);
            Assert.Equal(1, calls);
            Assert.IsType<InvalidOperationException>(final);
            Assert.False(stream.CanRead);
        }

        [Fact]
        public void TimeoutEndsRequestThatNeverAnswers() {
            // A 300 ms timeout ends the /hang request; the error may be OperationCanceledException
            // or a subtype.
            using var client = new SimpleHttpClient { TimeoutMS = 300 };
            Exception error = null;
            var handle = client.DownloadMemoryAsync(baseUrl + "hang", false, s => { }, e => error = e);
            Assert.True(handle.WaitOne(5000));
            Assert.IsAssignableFrom<OperationCanceledException>(error);
        }

        [Fact]
        public void CancelAndDisposeEndDownloads() {
            var client = new SimpleHttpClient();
            Exception error = null;
            var handle = client.DownloadMemoryAsync(baseUrl + "hang", false, s => { }, e => error = e);
            // Waiting until the server sees the request makes sure the cancel hits a request in
            // flight.
            Assert.True(hung.Wait(5000));
            client.CancelPendingRequests();
            Assert.True(handle.WaitOne(5000));
            Assert.IsAssignableFrom<OperationCanceledException>(error);

            client.Dispose();
            // After Dispose each entry point must throw exactly Exception, and the second Dispose
            // below must not throw.
            Assert.Throws<Exception>(() => client.DownloadMemoryAsync(baseUrl + "ok/x", false, s => { }, null));
            Assert.Throws<Exception>(() => { Task _ = client.DownloadStreamAsync(baseUrl + "ok/x", s => { }, null); });
            Assert.Throws<Exception>(() => client.CancelPendingRequests());
            client.Dispose();
        }
    }
}
