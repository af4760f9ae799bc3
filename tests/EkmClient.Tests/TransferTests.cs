/*
 * Integration tests for uploads, downloads, folder syncing and cache status against the shared
 * server. RecordingListener captures every transfer callback in arrival order, so tests can wait
 * for transfers to end and then assert exact event sequences. Each test gets a fresh remote folder
 * and a temporary local tree holding case/a.txt, case/sub/b.bin and case/skip.tmp. Tests wait by
 * counting completed or failed events, because an end can be reported after the transfer call
 * returns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using com.melmedex.ingress.client.api;
using com.melmedex.ingress.connector;
using com.melmedex.ingress.connector.model;
using Xunit;

namespace EkmClient.Tests
{
    /// <summary>Records which listener method got which event.</summary>
    public class RecordingListener : TransferEventListener
    {
        /// <summary>
        /// Guarded by locking on the list itself. Record adds under that lock, and Calls copies
        /// under it, so callers get a snapshot that doesn't change while a listener thread keeps
        /// adding.
        /// </summary>
        private readonly List<KeyValuePair<string, TransferEvent>> calls = new List<KeyValuePair<string, TransferEvent>>();

        public List<KeyValuePair<string, TransferEvent>> Calls
        {
            get { lock (calls) return calls.ToList(); }
        }

        /// <summary>
        /// Each access builds a new snapshot. Its indexes follow recording order, which the tests
        /// use as event order.
        /// </summary>
        public List<string> Methods
        {
            get { return Calls.Select(c => c.Key).ToList(); }
        }

        /// <summary>Waits for the given number of transfers to end.</summary>
        public void WaitForEnds(int count)
        {
            // Completed and failed both count as an end. The test fails if Eventually gives up
            // before the count is reached.
            Assert.True(ServerFixture.Eventually(() => Methods.Count(m => m == "TransferCompleted" || m == "TransferFailed") >= count));
        }

        /// <summary>
        /// CallerMemberName fills in the calling handler's name, for example "TransferProgress", so
        /// every one-line handler below records its own name.
        /// </summary>
        private void Record(TransferEvent e, [CallerMemberName] string method = null)
        {
            lock (calls) calls.Add(new KeyValuePair<string, TransferEvent>(method, e));
        }

        public void TransferStarted(TransferEvent e) { Record(e); }
        public void TransferCompleted(TransferEvent e) { Record(e); }
        public void TransferCached(TransferEvent e) { Record(e); }
        public void TransferFailed(TransferEvent e) { Record(e); }
        public void TransferProgress(TransferEvent e) { Record(e); }
        public void TransferCanceled(TransferEvent e) { Record(e); }
        public void MetadataExtractionStarted(TransferEvent e) { Record(e); }
        public void MetadataExtractionEnded(TransferEvent e) { Record(e); }
        public void FileDownloaded(TransferEvent e) { Record(e); }
    }

    [Collection("server")]
    public class TransferTests
    {
        private readonly DataManager alice;
        private readonly string folder;
        private readonly string local;

        public TransferTests(ServerFixture fixture)
        {
            alice = ServerFixture.Open("alice").GetDataManager();
            folder = alice.CreateFolder("/My Data", "transfer-" + Guid.NewGuid().ToString("N")).Path;
            // Each test gets its own temp directory, so local files never clash between tests.
            local = Directory.CreateTempSubdirectory("ekm-local").FullName;
            Directory.CreateDirectory(Path.Combine(local, "case", "sub"));
            File.WriteAllText(Path.Combine(local, "case", "a.txt"), "alpha");
            File.WriteAllBytes(Path.Combine(local, "case", "sub", "b.bin"), new byte[] { 0, 1, 2, 255 });
            File.WriteAllText(Path.Combine(local, "case", "skip.tmp"), "skip");
        }

        [Fact]
        public void UploadAndDownloadCopyFilesAndReportEventsInOrder()
        {
            RecordingListener listener = new RecordingListener();
            // The "*.tmp" pattern keeps skip.tmp out. The expected sequence is start, two progress
            // events, then completed. Event 2 carries progress 100, and event 3 carries the cache
            // id that Upload returned.
            string cacheId = alice.Upload(new List<string> { Path.Combine(local, "case") }, folder, listener, false, new List<string> { "*.tmp" });
            listener.WaitForEnds(1);
            Assert.Equal(new[] { "TransferStarted", "TransferProgress", "TransferProgress", "TransferCompleted" }, listener.Methods);
            Assert.Equal(100, listener.Calls[2].Value.Progress);
            Assert.Equal(cacheId, listener.Calls[3].Value.CacheId);
            Assert.Equal(new[] { "a.txt", "sub" }, alice.GetListing(folder + "/case").Select(o => o.Name));
            Assert.True(alice.FindByPath(folder + "/case/a.txt").IsFile());
            Assert.True(alice.FindByPath(folder + "/case").GetChild("a.txt").IsFile());

            // Download rebuilds the case folder under "back". It fires FileDownloaded for a.txt
            // and b.bin, a.txt first. skip.tmp is absent because it was never uploaded.
            alice.Download(new List<string> { folder + "/case" }, Path.Combine(local, "back"), false, listener);
            listener.WaitForEnds(2);
            Assert.Equal(2, listener.Methods.Count(m => m == "FileDownloaded"));
            Assert.Equal(folder + "/case/a.txt", listener.Calls.First(c => c.Key == "FileDownloaded").Value.RemotePath);
            Assert.Equal("alpha", File.ReadAllText(Path.Combine(local, "back", "case", "a.txt")));
            Assert.Equal(new byte[] { 0, 1, 2, 255 }, File.ReadAllBytes(Path.Combine(local, "back", "case", "sub", "b.bin")));
            Assert.False(File.Exists(Path.Combine(local, "back", "case", "skip.tmp")));
        }

        [Fact]
        public void TransfersWithoutOverwriteFailAndTellTheListener()
        {
            RecordingListener listener = new RecordingListener();
            alice.Upload(new List<string> { Path.Combine(local, "case", "a.txt") }, folder, listener, false);
            listener.WaitForEnds(1);
            // Uploading the same file again without overwrite throws. The listener still gets
            // TransferStarted and then TransferFailed, carrying the exception's message.
            EkmException refused = Assert.Throws<EkmException>(() =>
                alice.Upload(new List<string> { Path.Combine(local, "case", "a.txt") }, folder, listener, false));
            listener.WaitForEnds(2);
            Assert.Equal(new[] { "TransferStarted", "TransferProgress", "TransferCompleted", "TransferStarted", "TransferFailed" }, listener.Methods);
            Assert.Equal(refused.Message, listener.Calls.Last().Value.ErrorMessage);
            // Downloading onto the existing local a.txt without overwrite is refused as well.
            Assert.Throws<EkmException>(() => alice.Download(new List<string> { folder + "/a.txt" }, Path.Combine(local, "case"), false, listener));

            File.WriteAllText(Path.Combine(local, "case", "a.txt"), "changed");
            // With this overload's arguments, the rewritten file ends up locked by alice, and
            // version "1" carries the comment "locked in".
            alice.Upload(new List<string> { Path.Combine(local, "case", "a.txt") }, folder, listener, true, true, 0, true, true, "locked in", false, null, "");
            ModelObject stored = alice.FindByPath(folder + "/a.txt");
            Assert.Equal(CheckinStatus.LOCKED_BY_CURRENT_USER, stored.GetCheckinStatus());
            Assert.Equal("locked in", alice.GetVersionHistory(stored)["1"].Comment);
            alice.RemoveTransferEventListener(listener);
        }

        [Fact]
        public void SendChangesAndGetChangesCopyWhatDiffers()
        {
            RecordingListener listener = new RecordingListener();
            string copy = Path.Combine(local, "case");
            // The first sync excludes skip.tmp and returns a non-null result. The second, with no
            // exclusions, sends the edited a.txt and the new skip.tmp. Skip(4) passes over the
            // first sync's events before the second sync's two progress events are counted. A
            // third sync with nothing changed returns null.
            Assert.NotNull(alice.SendChanges(copy, folder + "/case", listener, new List<string> { "skip.tmp" }));
            listener.WaitForEnds(1);
            File.WriteAllText(Path.Combine(copy, "a.txt"), "alpha two");
            alice.SendChanges(copy, folder + "/case", listener, null);
            listener.WaitForEnds(2);
            Assert.Equal(2, listener.Methods.Skip(4).Count(m => m == "TransferProgress"));
            Assert.Null(alice.SendChanges(copy, folder + "/case", listener, null));

            string other = Path.Combine(local, "other");
            // GetChanges fills a new local folder, including skip.tmp from the second sync. The
            // second GetChanges brings b.bin, uploaded straight under case. That gives three
            // downloads plus one, the 4 FileDownloaded events asserted below.
            alice.GetChanges(other, folder + "/case", listener);
            Assert.Equal("alpha two", File.ReadAllText(Path.Combine(other, "a.txt")));
            Assert.Equal("skip", File.ReadAllText(Path.Combine(other, "skip.tmp")));
            alice.Upload(new List<string> { Path.Combine(local, "case", "sub", "b.bin") }, folder + "/case", listener, false);
            alice.GetChanges(other, folder + "/case", listener);
            listener.WaitForEnds(6);
            Assert.Equal(new byte[] { 0, 1, 2, 255 }, File.ReadAllBytes(Path.Combine(other, "b.bin")));
            Assert.Equal(4, listener.Methods.Count(m => m == "FileDownloaded"));
        }

        [Fact]
        public void CacheStatusLivesFromTheUploadUntilRemoved()
        {
            RecordingListener listener = new RecordingListener();
            string cacheId = alice.Upload(new List<string> { Path.Combine(local, "case", "a.txt") }, folder, listener, false, false,
                0, false, false, "", false, null, "nightly results");
            // The status is read at once, without waiting on the listener, and is already
            // COMPLETED at 100 percent. The upload's description appears both in the cache status
            // and as the file's "description" property.
            CacheStatus status = alice.GetCacheStatus(cacheId);
            Assert.Equal(CacheStatus.COMPLETED, status.Status);
            Assert.Equal(100, status.PercentComplete);
            Assert.Equal("nightly results", status.Description);
            Assert.Equal("nightly results", alice.FindByPath(folder + "/a.txt").GetProperty("description").GetString());
            Assert.True(status.EndTime >= status.StartTime && status.StartTime > DateTime.MinValue);
            Assert.True(alice.IsUsingCache());
            // Data extraction counts as pending while the cache entry exists. After removal it is
            // not pending and the id reports NOT_FOUND, and removing the same id again throws.
            Assert.True(alice.IsDataExtractionPending(folder));
            alice.RemoveCacheStatus(cacheId);
            Assert.Equal(CacheStatus.NOT_FOUND, alice.GetCacheStatus(cacheId).Status);
            Assert.False(alice.IsDataExtractionPending(folder));
            Assert.Throws<EkmException>(() => alice.RemoveCacheStatus(cacheId));
        }
    }
}
