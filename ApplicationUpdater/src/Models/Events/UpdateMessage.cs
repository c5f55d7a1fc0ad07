/*
 * Event that makes the shell show a message page, with MessageType selecting the icon and Details
 * holding an exception or null.
 */
using Caliburn.Micro;

namespace ApplicationUpdater.Models.Events
{
    internal class UpdateMessage
    {
        public MessageType MessageType { get; }
        public object Details { get; }
        public string Message { get; }

        public UpdateMessage(MessageType messageType, string message, object details)
        {
            MessageType = messageType;
            Message = message;
            Details = details;
        }
    }
}
