/*
 * Runs the updater against a local UpdateServer that serves a temp folder. The tests cover the
 * version check with a setup download, the comparison with LAC3's version, and the error messages
 * when nothing listens. Settings.Default.UpdateServerUri is static state; each test points it at
 * its own port before any updater call. Received<T> queues what a Caliburn EventAggregator
 * publishes, so a test can wait for view models that publish later.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using ApplicationUpdater.ApplicationLogic;
using ApplicationUpdater.Models;
using ApplicationUpdater.Models.Events;
using ApplicationUpdater.Properties;
using ApplicationUpdater.Utilities;
using ApplicationUpdater.ViewModels;
using Caliburn.Micro;
using NUnit.Framework;
using UpdateServerStandIn;

namespace UnitTests
{
    /// <summary>
    /// The updater (ApplicationUpdater) against the update server stand-in on 127.0.0.1 (a free port).
    /// </summary>
    [TestFixture]
    public class UpdaterTests
    {
        [Test]
        public async Task UpdateCheck_ThenDownloadSetup()
        {
            // A random name keeps runs apart. The finally block stops the server and deletes the
            // folder.
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "version.json"),
                "{\"LatestAvailableVersionString\":\"9.1.0.0\",\"ProductInfoUriString\":\"http://127.0.0.1/changelog.html\"}");
            // 3000 zero bytes, a length both the size query and the downloaded file must show.
            File.WriteAllBytes(Path.Combine(folder, "LAC3Setup_9.1.0.0.exe"), new byte[3000]);
            var server = new UpdateServer(folder);
            server.Start();
            // The server picks its own port, so the URI can only be built after Start.
            Settings.Default.UpdateServerUri = "http://127.0.0.1:" + server.Port + "/";
            try
            {
                var info = await VersionUtilities.GetVersionInfoAsync();
                Assert.AreEqual("9.1.0.0", info.LatestAvailableVersionString);

                // As DownloadViewModel does; the setup is already in the folder, so the download takes a free name.
                var uri = VersionUtilities.GetSetupUri(new UpdateInfo(Utility.GetCurrentApplicationVersion(), info));
                Assert.AreEqual(3000, Utility.GetFileSizeFromUri(uri, 10000));
                // The setup already sits in the folder under that name, so a numbered name is
                // chosen, as the assertion below expects.
                var path = Utility.ChangeFileNameIfAlreadyExists(Path.Combine(folder, Utility.GetFileNameFromUri(uri)));
                using (var downloader = new FileDownloader { Timeout = 10000 })
                {
                    await downloader.DownloadFileTaskAsync(uri, path);
                }

                Assert.AreEqual("LAC3Setup_9.1.0.0 (1).exe", Path.GetFileName(path));
                Assert.AreEqual(3000, new FileInfo(path).Length);
            }
            finally
            {
                server.Stop();
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// The updater updates LAC3, so its check (UpdateCheckViewModel, run when its view loads) hands on LAC3.exe's
        /// version, not its own, for the comparison the shell makes (and LAC3's ApplicationUpdateChecker): an update
        /// is offered only when the served version is newer.
        /// </summary>
        [Test]
        public void UpdateCheck_ComparesLAC3sVersion()
        {
            // LAC3's version is read from the assembly of one of its types.
            var lac3 = typeof(LAC3.FilePairVM).Assembly.GetName().Version;
            Assert.Less(typeof(Utility).Assembly.GetName().Version, lac3); // the updater's own is older
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            var server = new UpdateServer(folder);
            server.Start();
            Settings.Default.UpdateServerUri = "http://127.0.0.1:" + server.Port + "/";
            try
            {
                // Two passes: a served version equal to LAC3's must not be offered, and one with
                // the revision raised by 1 must be.
                foreach (var (served, offered) in new[] { (lac3, false), (new Version(lac3.Major, lac3.Minor, lac3.Build, lac3.Revision + 1), true) })
                {
                    File.WriteAllText(Path.Combine(folder, "version.json"), "{\"LatestAvailableVersionString\":\"" + served + "\"}");
                    // A new aggregator and receiver each pass keep the first pass's message out of
                    // the second.
                    var aggregator = new EventAggregator();
                    var received = new Received<UpdateCheckCompleteMessage>();
                    aggregator.Subscribe(received);
                    new UpdateCheckViewModel(aggregator).Execute();

                    // Next returns null after 20 s without a message, and the property access then
                    // throws.
                    var info = received.Next().UpdateInfo;
                    Assert.AreEqual(lac3, info.CurrentVersion);
                    // Version's own ordering decides, so equal versions are not offered.
                    Assert.AreEqual(offered, info.CurrentVersion < new Version(info.LatestVersionInfo.LatestAvailableVersionString));
                }
            }
            finally
            {
                server.Stop();
                Directory.Delete(folder, true);
            }
        }

        [Test]
        public void ServerDown_ViewModelsPublishError()
        {
            // Port 0 lets the system pick a free port. It is read before the listener stops.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Settings.Default.UpdateServerUri = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
            listener.Stop(); // nothing listens there now

            var aggregator = new EventAggregator();
            var received = new Received<UpdateMessage>();
            aggregator.Subscribe(received);
            new UpdateCheckViewModel(aggregator).Execute();
            // The UpdateInfo is built by hand, so the download is tried without a prior check.
            new DownloadViewModel(aggregator,
                new UpdateInfo(new Version(1, 0), new VersionInfo { LatestAvailableVersionString = "9.1.0.0" })).Execute();

            // Each Next waits up to 20 s. A null from a timeout is dropped, so a missing message
            // fails on the count. AreEquivalent ignores the order in which the two view models
            // publish.
            var messages = new[] { received.Next(), received.Next() }.Where(m => m != null).ToList();
            CollectionAssert.AreEquivalent(
                new[] { "Failed to retreive the update. Please try again later.", "Error Downloading File." },
                messages.Select(m => m.Message));
            // Both messages must be errors that carry the exception as details.
            Assert.IsTrue(messages.All(m => m.MessageType == MessageType.Error && m.Details is Exception));
        }

        private class Received<T> : IHandle<T>
        {
            /// <summary>
            /// The blocking collection lets the test thread wait for a message from whichever
            /// thread publishes it.
            /// </summary>
            private readonly BlockingCollection<T> _messages = new BlockingCollection<T>();

            /// <summary>
            /// Waits up to 20000 ms and returns the default, null for these message types, when
            /// none came.
            /// </summary>
            public T Next() => _messages.TryTake(out var message, 20000) ? message : default;

            /// <summary>
            /// The aggregator calls this on each publish. The message is queued and the call
            /// completes at once.
            /// </summary>
            public Task HandleAsync(T message, CancellationToken cancellationToken)
            {
                _messages.Add(message);
                return Task.CompletedTask;
            }
        }
    }
}
