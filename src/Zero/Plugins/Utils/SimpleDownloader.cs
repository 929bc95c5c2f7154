/*
 * Fetches a url into memory on a thread-pool task while a coroutine polls it once a frame, so the
 * progress and completion callbacks run on the coroutine's thread. The task and the coroutine
 * share the byte counters, and a per-call cancellation token bounds the whole request.
 */
using System;
using System.Collections;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Zero.Plugins.Utils
{
    /// <summary>
    /// Downloads a url over HTTP on a task; the coroutine polls it each frame and reports progress
    /// and the result on the main thread.
    /// </summary>
    public static class SimpleDownloader
    {
        public class DownloadData
        {
            public string url;
            public byte[] bytes;
            public string error;
        }

        public static int timeoutSeconds = 30;

        /// <summary>
        /// One client serves all downloads; its own timeout is turned off because each call limits
        /// itself with a token.
        /// </summary>
        private static readonly HttpClient _client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        /// <summary>
        /// version (may be null) goes in the query so that caches on the way never serve an old copy.
        /// </summary>
        public static IEnumerator DownloadURFile(string url, string version, Action<bool, DownloadData> onDone, Action<float> onProgress)
        {
            var data = new DownloadData { url = url };
            long total = -1, received = 0;
            // The token expires timeoutSeconds after the start, covering headers and body alike.
            var cts = new CancellationTokenSource(TimeSpan.FromSeconds(timeoutSeconds));
            // For example, url "a/b.txt" with version "12" requests "a/b.txt?v=12".
            string requestUrl = string.IsNullOrEmpty(version) ? url : url + "?v=" + version;
            var task = Task.Run(async () =>
            {
                // ResponseHeadersRead returns once the headers arrive, so the body can be read
                // piece by piece and counted.
                using (var resp = await _client.GetAsync(requestUrl, HttpCompletionOption.ResponseHeadersRead, cts.Token))
                {
                    resp.EnsureSuccessStatusCode();
                    total = resp.Content.Headers.ContentLength ?? -1;
                    var ms = new MemoryStream();
                    using (var stream = await resp.Content.ReadAsStreamAsync(cts.Token))
                    {
                        var buffer = new byte[16384];
                        int n;
                        while ((n = await stream.ReadAsync(buffer, 0, buffer.Length, cts.Token)) > 0)
                        {
                            ms.Write(buffer, 0, n);
                            // Interlocked keeps the count readable from the coroutine while the
                            // task writes it.
                            Interlocked.Add(ref received, n);
                        }
                    }
                    return ms.ToArray();
                }
            });
            while (!task.IsCompleted)
            {
                // Progress is reported only when Content-Length was sent; 250 of 1000 bytes gives
                // 0.25.
                if (onProgress != null && total > 0) onProgress((float)Interlocked.Read(ref received) / total);
                yield return null;
            }
            cts.Dispose();
            if (task.IsCompletedSuccessfully)
            {
                data.bytes = task.Result;
                if (onProgress != null) onProgress(1f);
                if (onDone != null) onDone(true, data);
            }
            else
            {
                var e = task.Exception?.GetBaseException();
                data.error = e is OperationCanceledException ? "timeout" : e?.Message;
                if (onDone != null) onDone(false, data);
            }
        }
    }
}
