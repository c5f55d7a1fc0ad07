/*
 * Holds six text details of a project as properties that report changes through OnPropertyChanged,
 * and copies them in from another instance with CopyProperties.
 */
using LACUtilities;

namespace LACModel
{
    /// <summary>
    /// The project's details, printed in the report and the rigging QR code.
    /// </summary>
    public class ProjectModel : BaseVM
    {
        /// <summary>
        /// Every field starts as an empty string rather than null, so readers get "" until a value
        /// is set.
        /// </summary>
        private string _name = "", _location = "", _description = "", _date = "", _author = "", _version = "";

        /// <summary>
        /// Each setter returns early on an equal value, so only real changes raise a notification
        /// under the property's name.
        /// </summary>
        public string Name { get { return _name; } set { if (_name == value) return; _name = value; OnPropertyChanged("Name"); } }
        public string Location { get { return _location; } set { if (_location == value) return; _location = value; OnPropertyChanged("Location"); } }
        public string Description { get { return _description; } set { if (_description == value) return; _description = value; OnPropertyChanged("Description"); } }
        public string Date { get { return _date; } set { if (_date == value) return; _date = value; OnPropertyChanged("Date"); } }
        public string Author { get { return _author; } set { if (_author == value) return; _author = value; OnPropertyChanged("Author"); } }
        public string Version { get { return _version; } set { if (_version == value) return; _version = value; OnPropertyChanged("Version"); } }

        /// <summary>
        /// The copy goes through the setters, so only the fields that actually differ from src
        /// raise notifications.
        /// </summary>
        public void CopyProperties(ProjectModel src)
        {
            Name = src.Name;
            Location = src.Location;
            Description = src.Description;
            Date = src.Date;
            Author = src.Author;
            Version = src.Version;
        }
    }
}
