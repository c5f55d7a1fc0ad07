/*
 * Downloads the new setup file, reports progress, and after success can launch it and close the
 * main window. Execute looks up the file size, picks a target path under
 * Utility.GetDownloadsFolderPath, and starts an asynchronous FileDownloader whose events update
 * the bound strings. Cancellation and failures are sent to the shell as UpdateMessage events,
 * which replace this page with a message page. DownloadButtonText also serves as state: it reads
 * "Cancel" during the download and "Done" after success, and CancelDownload checks it to choose
 * between aborting and closing the window.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows;
using ApplicationUpdater.ApplicationLogic;
using ApplicationUpdater.Models;
using Caliburn.Micro;
using ApplicationUpdater.Models.Events;
using ApplicationUpdater.Utilities;

namespace ApplicationUpdater.ViewModels
{
    internal class DownloadViewModel : PropertyChangedBase, IBaseViewModel
    {
        private readonly UpdateInfo _updateInfo;
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// When true, a finished download is started as a process and the main window closes. It
        /// defaults to true.
        /// </summary>
        private bool _shouldExecuteSetup = true;

        private string _downloadInfoString;
        private string _downloadSize;
        private string _downloadedFileSize;
        private int _downloadProgressPercentage;
        
        private bool _canCancelDownload = true;

        private FileDownloader _fileDownloader;

        /// <summary>
        /// Path chosen in Execute and reused to delete a partial file, launch the setup and select
        /// it in Explorer.
        /// </summary>
        private string _fileDownloadpath;

        private string _openFolderText;
        private string _downloadButtonText;

        public bool ShouldExecuteSetup
        {
            get => this._shouldExecuteSetup;
            set
            {
                this._shouldExecuteSetup = value;
                this.NotifyOfPropertyChange(() => this.ShouldExecuteSetup);
            }
        }


        public string DownloadButtonText
        {
            get => _downloadButtonText;
            set
            {
                _downloadButtonText = value;
                NotifyOfPropertyChange(()=>DownloadButtonText);
            }
        }


        public string DownloadInfoString
        {
            get => this._downloadInfoString;
            set
            {
                this._downloadInfoString = value;
                this.NotifyOfPropertyChange(() => this.DownloadInfoString);
            }
        }

        public string OpenFolderText
        {
            get => this._openFolderText;
            set
            {
                this._openFolderText = value;
                this.NotifyOfPropertyChange(() => this.OpenFolderText);
            }
        }

        public string DownloadSize
        {
            get => this._downloadSize;
            set
            {
                if (this._downloadSize == value)
                {
                    return;
                }

                this._downloadSize = value;
                this.NotifyOfPropertyChange(() => this.DownloadSize);
            }
        }

        /// <summary>
        /// Backed by _downloadedFileSize, it holds the status line, e.g. "Downloading 3.50 MB
        /// (35%)".
        /// </summary>
        public string DownloadStatusString
        {
            get => this._downloadedFileSize;
            set
            {
                if (this._downloadedFileSize == value)
                {
                    return;
                }

                this._downloadedFileSize = value;
                this.NotifyOfPropertyChange(() => this.DownloadStatusString);
            }
        }

        public int DownloadProgress
        {
            get => this._downloadProgressPercentage;
            set
            {
                if (this._downloadProgressPercentage == value)
                {
                    return;
                }

                this._downloadProgressPercentage = value;
                NotifyOfPropertyChange(() => this.DownloadProgress);
            }
        }

        public DownloadViewModel(IEventAggregator eventAggregator, UpdateInfo updateVersionInfo)
        {
            this._eventAggregator = eventAggregator;
            this._updateInfo = updateVersionInfo;
        }

        public void CancelDownload()
        {
            // After a successful download the button reads "Done", so pressing it closes the
            // active window instead of offering to abort.
            if (DownloadButtonText == "Done")
            {
                Application.Current.Windows.OfType<Window>()
                    .SingleOrDefault(x => x.IsActive).Close();
                return;
            }

            if (MessageBox.Show("Are you sure you want to abort the download?",
            "Abort Download", MessageBoxButton.YesNo,
            MessageBoxImage.Asterisk) != MessageBoxResult.Yes)
            {
                return;
            }

            // Cancelling makes the completion handler run with Cancelled set, which deletes the
            // partial file. The null check covers a press made before Execute created the
            // downloader.
            this._fileDownloader?.CancelAsync();
        }

        public bool CanCancelDownload
        {
            get { return _canCancelDownload; }
            set
            {
                _canCancelDownload = value;
                NotifyOfPropertyChange(() => CanCancelDownload);
            }
        }

        public void OpenDownloadFolder()
        {
            // "/select," opens Explorer on the containing folder with the downloaded file
            // highlighted.
            Process.Start("explorer.exe", "/select," + this._fileDownloadpath);
        }

        public void OpenChangeLog()
        {
            // Only an absolute URI is opened, handed to the shell's default handler, and anything
            // else is ignored.
            if (_updateInfo.LatestVersionInfo != null && Uri.TryCreate(_updateInfo.LatestVersionInfo.ProductInfoUriString, UriKind.Absolute, out var uri))
            {
                Process.Start(uri.AbsoluteUri);
            }
        }

        public void Execute()
        {
            try
            {
                // Fetching info
                DownloadSize = "Fetching..";
                DownloadInfoString = "Downloading LAC3 " + this._updateInfo.LatestVersionInfo
                    .LatestAvailableVersionString;
                DownloadButtonText = "Cancel";
                var fileUri = VersionUtilities.GetSetupUri(this._updateInfo);
                // The size lookup runs synchronously before the download starts, so a failure here
                // lands in the catch and shows an error page.
                var downloadSize =
                    Utility.GetMegabytesFromBytes(Utility.GetFileSizeFromUri(fileUri, 10000));

                // Download start
                DownloadStatusString = "Initializing download...";
                _fileDownloadpath = Path.Combine(Utility.GetDownloadsFolderPath(), Utility.GetFileNameFromUri(fileUri));
                // The path passes through ChangeFileNameIfAlreadyExists before anything is
                // written, and every later step reads this same field.
                _fileDownloadpath = Utility.ChangeFileNameIfAlreadyExists(_fileDownloadpath);
                DownloadSize = downloadSize.ToString("0.00") + " MB";
                // Timeout is 10 s expressed in milliseconds (10 × 1000 = 10000), which
                // FileDownloader applies to the web request it creates.
                _fileDownloader = new FileDownloader
                {
                    Proxy = new WebProxy(),
                    Timeout = (int)TimeSpan.FromSeconds(10).TotalMilliseconds
                };
                //handle events from file downloader
                _fileDownloader.DownloadProgressChanged += OnDownloadProgressChanged;
                // Both handlers are attached before DownloadFileAsync, so no progress or
                // completion event is missed.
                _fileDownloader.DownloadFileCompleted += OnDownloadFileCompleted;
                _fileDownloader.DownloadFileAsync(fileUri, _fileDownloadpath);
            }
            catch (Exception updateError)
            {
                // Any failure while preparing or starting becomes an error page through the shell,
                // with the exception passed as Details.
                _eventAggregator.PublishOnUIThreadAsync(new UpdateMessage(MessageType.Error, "Error Downloading File.", updateError));
            }
        }

        private void OnDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs args)
        {
            float receivedMB = Utility.GetMegabytesFromBytes(args.BytesReceived);
            // ProgressPercentage runs 0–100 and feeds both the text and the progress bar value.
            DownloadStatusString = "Downloading " + receivedMB.ToString("0.00") + " MB" + " (" + args.ProgressPercentage + "%)";
            DownloadProgress = args.ProgressPercentage;
        }

        private void OnDownloadFileCompleted(object sender, AsyncCompletedEventArgs args)
        {
            // Both failure branches delete any partial file and then publish an error, which makes
            // the shell replace this page.
            if (args.Cancelled)
            {
                if (File.Exists(this._fileDownloadpath))
                {
                    File.Delete(this._fileDownloadpath);
                }

                this._eventAggregator.PublishOnUIThreadAsync(new UpdateMessage(MessageType.Error, "Download Aborted", null));
                this.DownloadStatusString = "Download Aborted!";
            }
            else if (args.Error != null)
            {
                if (File.Exists(this._fileDownloadpath))
                {
                    File.Delete(this._fileDownloadpath);
                }

                this._eventAggregator.PublishOnUIThreadAsync(new UpdateMessage(MessageType.Error, "Error Downloading File", args.Error));
            }
            else
            {
                // Download complete messaging.
                _eventAggregator.PublishOnUIThreadAsync(new DownloadCompletedMessage());
                // These labels switch the page to its finished state, and "Done" changes what the
                // button does in CancelDownload.
                DownloadStatusString = "Download Finished.";
                OpenFolderText = "Open folder";
                DownloadButtonText = "Done";
                try
                {
                    // If ShouldExecuteSetup is set, cancel is disabled, the downloaded file is
                    // started and the main window closes. An exception from these steps is caught,
                    // leaving the finished page shown.
                    if (ShouldExecuteSetup)
                    {
                        CanCancelDownload = false;
                        Process.Start(_fileDownloadpath);
                        Application.Current.MainWindow.Close();
                    }

                }
                catch (Exception)
                {
                    // ignored
                }
            }
        }
    }
}
