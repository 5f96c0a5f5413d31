/*
 * Wraps one HttpClient to download URLs either into memory streams, reporting through callbacks
 * and a wait handle, or as a stream passed to a handler with optional retries. The client's own
 * timeout is disabled; instead each request gets a CancellationTokenSource that cancels after
 * TimeoutMS, read when the request starts. Every public operation throws once Dispose has released
 * the client, and the finalizer calls Dispose as well.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Net.Http;
using System.IO;
using System.Threading;

namespace Calbedex.Shared.Util {
    public class SimpleHttpClient : IDisposable {
        /// <summary>
        /// Thrown by a DownloadStreamAsync success handler to have the download retried; any other
        /// exception from the handler is reported without a retry.
        /// </summary>
        public class DownloadFailureAllowRetryException : Exception {
            public DownloadFailureAllowRetryException(string msg) : base(msg) {

            }

        }
        public int TimeoutMS = 10000;
        HttpClient client;

        public SimpleHttpClient() {
            client = new HttpClient(new HttpClientHandler()) { Timeout = Timeout.InfiniteTimeSpan };
        }
        ~SimpleHttpClient() {
            Dispose();
        }
        public void Dispose() {
            client?.Dispose();
            client = null;
        }
        public void CancelPendingRequests() {
            if (client == null) {
                throw new Exception("HttpClient has been disposed");
            }
            client.CancelPendingRequests();

        }
        Exception Flatten(Exception e) {
            if (e is AggregateException ag) {
                // AggregateException.Flatten merges nested aggregates into one; other exceptions
                // are unwrapped by one level.
                return ag.Flatten();
            }
            return e.InnerException ?? e;
        }

        public WaitHandle DownloadMemoryAsync(IEnumerable<string> urls, bool disposeStreams, Action<MemoryStream[]> successHandler, Action<Exception> errorHandler) {
            if (client == null) {
                throw new Exception("HttpClient has been disposed");
            }
            // urls is enumerated twice, here and in the loop below, so it must yield the same
            // items both times.
            var nurls = urls.Count();
            var streams = new MemoryStream[nurls];
            object errorlock = new object();
            bool error = false;
            int remaining = nurls;
            int i = 0;
            var handle = new EventWaitHandle(false, EventResetMode.ManualReset);
            foreach (var url in urls) {
                // Captures the slot per iteration, so each continuation writes its own array index
                // even though they finish in any order.
                int localidx = i++;
                client.GetByteArrayAsync(url, new CancellationTokenSource(TimeoutMS).Token).ContinueWith((bytetask) => {
                    try {
                        if (bytetask.Exception != null) {
                            throw Flatten(bytetask.Exception);
                        }

                        if (!error) {
                            var bytes = bytetask.Result;
                            streams[localidx] = new MemoryStream(bytes);
                        }
                    } catch (Exception e) {
                        lock (errorlock) {
                            // Only the first failure reaches errorHandler; later failures are
                            // dropped, and later successes no longer store their streams.
                            if (!error) {
                                error = true;
                                try {
                                    errorHandler?.Invoke(e.InnerException ?? e);
                                } catch (Exception) {
                                }
                            }
                        }
                    } finally {
                        // The continuation that brings remaining to zero finishes the batch:
                        // success handler if nothing failed, then the handle, then optional
                        // disposal. With no URLs no continuation runs and the handle stays unset.
                        if (Interlocked.Decrement(ref remaining) == 0) {
                            if (!error) {
                                try {
                                    successHandler(streams);
                                } catch (Exception) {
                                }
                            }
                            handle.Set();
                            // Disposal follows successHandler, so a handler that keeps a stream
                            // beyond its call needs disposeStreams false.
                            if (disposeStreams) {
                                foreach (var s in streams) {
                                    s?.Dispose();
                                }
                            }
                        }
                    }
                });
            }

            return handle;
        }
        public WaitHandle DownloadMemoryAsync(string url, bool disposeStreams, Action<MemoryStream> successHandler, Action<Exception> errorHandler) {
            return DownloadMemoryAsync(new string[] { url }, disposeStreams, (streams) => successHandler(streams[0]), errorHandler);
        }
        public Task DownloadStreamAsync(string url, Action<Stream> successHandler, Action<Exception> errorHandler, int retries = 0) {

            if (client == null) {
                throw new Exception("HttpClient has been disposed");
            }

            return client.GetStreamAsync(url, new CancellationTokenSource(TimeoutMS).Token).ContinueWith((streamtask) => {
                // A failed fetch stays retryable; once the stream is handed to successHandler it
                // is not, unless the handler throws DownloadFailureAllowRetryException.
                bool isRetryable = true;
                try {
                    if (streamtask.Exception != null) {
                        throw Flatten(streamtask.Exception);
                    }
                    var stream = streamtask.Result;

                    try {
                        isRetryable = false;
                        successHandler(stream);
                    } catch (DownloadFailureAllowRetryException) {
                        isRetryable = true;
                        throw; // but dont catch this next time around
                    } finally {
                        stream.Dispose();
                    }
                } catch (Exception e) {
                    try {
                        if (retries > 0 && isRetryable) {
                            // Blocks the continuation's thread for one second and then starts a
                            // new attempt whose task is not returned, so the Task from the first
                            // call completes before later attempts finish.
                            Task.Delay(1000).Wait();
                            try {
                                DownloadStreamAsync(url, successHandler, errorHandler, retries - 1);
                            } catch (Exception) {
                                // The client was disposed during the delay, so report the failure.
                                errorHandler?.Invoke(e);
                            }
                        } else {
                            if (errorHandler != null) {
                                errorHandler(e);
                            }
                        }
                    } catch (Exception) {

                    }
                }
            });
        }

    }
}
