/*
 * Runs the update check and reports the outcome on the event aggregator instead of returning it.
 * Execute shows a status line, awaits the latest version info, pairs it with the running version
 * and publishes UpdateCheckCompleteMessage. An exception publishes an error UpdateMessage instead,
 * and the shell changes pages either way.
 */
using System;
using ApplicationUpdater.ApplicationLogic;
using ApplicationUpdater.Models;
using Caliburn.Micro;
using ApplicationUpdater.Models.Events;
using ApplicationUpdater.Utilities;

namespace ApplicationUpdater.ViewModels
{
    internal class UpdateCheckViewModel : PropertyChangedBase, IBaseViewModel
    {
        private IEventAggregator _eventAggregator;

        private string _updateCheckStatusString;

        public string UpdateCheckStatusString
        {
            get => this._updateCheckStatusString;
            set
            {
                this._updateCheckStatusString = value;
                this.NotifyOfPropertyChange(() => this.UpdateCheckStatusString);
            }
        }


        public UpdateCheckViewModel(IEventAggregator eventAggregator)
        {
            this._eventAggregator = eventAggregator;
        }

        /// <summary>
        /// As an async void method it can't be awaited, so the try/catch is what keeps exceptions
        /// from escaping to the caller's context.
        /// </summary>
        public async void Execute()
        {
            try
            {
                this.UpdateCheckStatusString = "Checking for Updates . . .";

                VersionInfo versionInfo = await VersionUtilities.GetVersionInfoAsync();
                var updateInfo = new UpdateInfo(Utility.GetCurrentApplicationVersion(), versionInfo);
                this._eventAggregator.PublishOnUIThreadAsync(new UpdateCheckCompleteMessage(updateInfo));
            }
            catch (Exception updateCheckError)
            {
                this._eventAggregator.PublishOnUIThreadAsync(new UpdateMessage(MessageType.Error,
                    "Failed to retreive the update. Please try again later.", updateCheckError));
            }
        }
    }
}
