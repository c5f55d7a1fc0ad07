/*
 * Hosts the updater's window content and swaps the page shown as messages arrive on the shared
 * event aggregator. Construction subscribes and puts up the update-check page. An
 * UpdateCheckCompleteMessage then replaces that page with either a "no update" message or the
 * download page. Any UpdateMessage, such as an error or an abort, replaces whatever page is
 * current with a message page. All page changes go through SetView into CurrentPage, which raises
 * change notification so the bound view follows.
 */
using System;
using System.ComponentModel.Composition;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using System.Windows;
using ApplicationUpdater.ApplicationLogic;
using ApplicationUpdater.Models;
using ApplicationUpdater.Models.Events;
using ApplicationUpdater.Utilities;

namespace ApplicationUpdater.ViewModels
{
    [Export(typeof(ApplicationUpdaterShellViewModel))]
    internal class ApplicationUpdaterShellViewModel : PropertyChangedBase,
        IHandle<UpdateCheckCompleteMessage>, IHandle<UpdateMessage>
    {
        // Declare instance fields.
        #region Private Fields
        private readonly IEventAggregator _eventAggregator;
        private IBaseViewModel _currentPage;
        #endregion

        // Create and initialize new instances.
        #region Constructors
        /// <summary>
        /// Initializes a new instance of this type.
        /// </summary>
        [ImportingConstructor]
        public ApplicationUpdaterShellViewModel(IEventAggregator aggregator)
        {
            // Subscribe to message events.
            this._eventAggregator = aggregator;
            // Subscribing before any page exists means a result published by a page reaches this
            // shell.
            this._eventAggregator.Subscribe(this);

            // Start update check.
            StartUpdateCheck();
        }
        #endregion

        #region Public properties
        public IBaseViewModel CurrentPage
        {
            get { return _currentPage; }
            set
            {
                // Setting the same page again raises no notification.
                if (_currentPage != value)
                {
                    _currentPage = value;
                    NotifyOfPropertyChange(() => CurrentPage);
                }
            }
        }
        #endregion

        #region Private methods

        private void StartUpdateCheck()
        {
            SetView(new UpdateCheckViewModel(_eventAggregator));
        }

        public async Task HandleAsync(UpdateCheckCompleteMessage e, CancellationToken cancellationToken)
        {
            // Parses the latest version string and compares it component-wise. For example,
            // current 2.1.0 against latest 2.0.5 shows the message page, while current 2.0.5
            // against 2.1.0 goes on to download. An unparsable string makes the Version
            // constructor throw.
            if (e.UpdateInfo.CurrentVersion >= new Version(e.UpdateInfo.LatestVersionInfo.LatestAvailableVersionString))
            {
                SetView(
                    new MessageViewModel(MessageType.Information,
                        "No update is necessary."));
                return;
            }

            SetView(new DownloadViewModel(this._eventAggregator,e.UpdateInfo)); // Start downloading mew version.
        }

        public async Task HandleAsync(UpdateMessage messageInfo, CancellationToken cancellationToken)
        {
            SetView(new MessageViewModel(messageInfo));
        }
        #endregion

        #region Public methods
        public void SetView(IBaseViewModel view)
        {
            CurrentPage = view;
        }

        #endregion
    }
}
