/*
 * Carries an update check's result, the current and latest versions, to the shell.
 */
namespace ApplicationUpdater.Models.Events
{
    internal class UpdateCheckCompleteMessage
    {
        public UpdateInfo UpdateInfo { get; }

        public UpdateCheckCompleteMessage(UpdateInfo updateVersionInfo)
        {
            this.UpdateInfo = updateVersionInfo;
        }
    }
}
