/*
 * Page model for one message shown with an icon, built either from a type and text or straight
 * from an UpdateMessage. The constructor maps the message type to a pack URI of an image resource
 * and loads it as a BitmapImage. A type with no matching case gets the same image as
 * MessageType.Default.
 */
using System;
using Caliburn.Micro;
using System.Windows.Media.Imaging;
using ApplicationUpdater.Models;
using ApplicationUpdater.Models.Events;

namespace ApplicationUpdater.ViewModels
{
    internal class MessageViewModel : PropertyChangedBase, IBaseViewModel
    {
        private string _message;
        private BitmapImage _imageSource;
        
        public string Message
        {
            get => _message;
            set => _message = value;
        }

        public BitmapImage ImageSource
        {
            get => _imageSource;
            set
            {
                _imageSource = value;
                NotifyOfPropertyChange(() => ImageSource);
            }
        }

        public MessageViewModel(MessageType messageType, string message, object details = null)
        {
            var iconUriString = "";
            // Each pack URI names a resource compiled into the ApplicationUpdater assembly, so the
            // image files must be built into it under Styles/Images with these names.
            switch (messageType)
            {
                case MessageType.Alert:
                    iconUriString = "pack://application:,,,/ApplicationUpdater;component/Styles/Images/FlatUI_Alert.png";
                    break;
                case MessageType.Default:
                    iconUriString ="pack://application:,,,/ApplicationUpdater;component/Styles/Images/Default.png";
                    break;
                case MessageType.Error:
                    iconUriString = "pack://application:,,,/ApplicationUpdater;component/Styles/Images/Error.png";
                    break;
                case MessageType.Information:
                    iconUriString = "pack://application:,,,/ApplicationUpdater;component/Styles/Images/FlatUI_Info.png";
                    break;
                case MessageType.OK:
                    iconUriString = "pack://application:,,,/ApplicationUpdater;component/Styles/Images/OK.png";
                    break;
                default:
                    iconUriString = "pack://application:,,,/ApplicationUpdater;component/Styles/Images/Default.png";
                    break;
            }

            var uri = new Uri(iconUriString, UriKind.RelativeOrAbsolute);
            // Assigning through the property raises change notification for the bound image.
            ImageSource = new BitmapImage(uri);
            Message = message;
        }

        /// <summary>
        /// Unpacks an UpdateMessage, which lets the shell pass event messages straight to a page.
        /// </summary>
        public MessageViewModel(UpdateMessage messageInfo) : this(messageInfo.MessageType, messageInfo.Message,
            messageInfo.Details)
        {
        }
    }
}
