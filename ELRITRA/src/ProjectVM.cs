/*
 * Keeps one shared, lazily built view-model whose boolean setting notifies bound listeners on
 * change and is reset to false by Clear.
 */
using System.ComponentModel;
using System.IO.Pipes;
using System.Runtime.Serialization.Json;
using System.Windows;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ELRITRA.Properties;

namespace ELRITRA
{
    public class ProjectVM : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private bool mixingAirspace;
        public bool MixingAirspace
        {
            get => mixingAirspace;
            set
            {
                // Equal values return early, so listeners hear only real changes.
                if (mixingAirspace == value)
                {
                    return;
                }
                mixingAirspace = value;
                OnPropertyChanged(nameof(MixingAirspace));
            }
        }

        static private ProjectVM instance;
        private ProjectVM()
        {
            Clear();
        }
        /// <summary>
        /// The first access builds the object; later accesses return that same one.
        /// </summary>
        static public ProjectVM Instance => instance ?? (instance = new ProjectVM());
        public void Clear()
        {
            // Going through the setter raises PropertyChanged when resetting from true.
            MixingAirspace = false;
        }
    }
}
