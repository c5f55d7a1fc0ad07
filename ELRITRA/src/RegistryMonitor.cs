/*
 * Watches a key under HKEY_CURRENT_USER on a background thread. Whenever the key or its subtree
 * changes, it reads AppsUseLightTheme from the current user's Themes\Personalize key and raises
 * RegChanged with that value. The constructors only resolve the hive and subkey. Start opens the
 * key on a new thread and arms a change notification, re-arming it after each signal; Stop signals
 * a terminate event and waits for the thread to end. Errors on that thread go out through Error,
 * the filter can change only while no thread runs, and after Dispose both Start and Stop throw.
 */
using System;
using System.Threading;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using Microsoft.Win32;

namespace ELRITRA
{
    /// <summary>
    /// Class to monitor a registry hive or key for changes
    /// </summary>
    public class RegistryMonitor : IDisposable
    {
        #region Event declarations
        public delegate void RegEventHandler(int value);
        /// <summary>
        /// Notifies a subscriber that an event has happenend
        /// </summary>
        public event RegEventHandler RegChanged;

        /// <summary>
        /// Helper function to fire RegChanged event
        /// </summary>
        protected virtual void OnRegChanged(int value)
        {
            var handler = this.RegChanged;
            handler?.Invoke(value);
        }

        /// <summary>
        /// Notifies a subscriber that an error has happenend
        /// </summary>
        public event System.IO.ErrorEventHandler Error;

        /// <summary>
        /// Helper event to fire Error event
        /// </summary>
        protected virtual void OnError(Exception e)
        {
            // Runs on the monitoring thread, as does OnRegChanged, so handlers run there and not
            // on the thread that called Start.
            var handler = this.Error;
            if (handler != null) handler(this, new System.IO.ErrorEventArgs(e));
        }
        #endregion
        /// <summary>
        /// Predefined handle for HKEY_CURRENT_USER, the only hive that either InitRegistryKey
        /// overload accepts.
        /// </summary>
        static readonly IntPtr HKEY_CURRENT_USER = new IntPtr(unchecked((int)0x80000001));

        const int KEY_QUERY_VALUE = 0x0001;
        const int KEY_NOTIFY = 0x0010;
        /// <summary>
        /// These three rights are combined when the key is opened. KEY_NOTIFY is needed for
        /// RegNotifyChangeKeyValue on that handle.
        /// </summary>
        const int STANDARD_RIGHTS_READ = 0x00020000;

        [DllImport("advapi32.dll", SetLastError = true)]
        static extern int RegOpenKeyEx(IntPtr hKey, string subKey, uint options, int samDesired, out IntPtr phkResult);

        [DllImport("advapi32.dll", SetLastError = true)]
        static extern int RegNotifyChangeKeyValue(IntPtr hKey, bool bWatchSubtree, RegChangeNotifyFilter dwNotifyFilter, IntPtr hEvent, bool fAsynchronous);

        [DllImport("advapi32.dll", SetLastError = true)]
        static extern int RegCloseKey(IntPtr hKey);


        /// <summary>
        /// Guards Start, Stop and the filter setter so that two threads cannot be started at once.
        /// </summary>
        object _threadLock = new object();
        /// <summary>
        /// Manual-reset, so once Stop sets it, it stays signalled for both the loop check and
        /// WaitAny. Start resets it before each new thread.
        /// </summary>
        ManualResetEvent _eventTerminate = new ManualResetEvent(false);

        IntPtr _registryHive;
        string _registrySubName;
        RegChangeNotifyFilter _regFilter = RegChangeNotifyFilter.Value;
        Thread _thread;
        bool _disposed;



        /// <summary>
        /// Construct object
        /// </summary>
        /// <param name="registryKey">registry key to monitor</param>
        public RegistryMonitor(RegistryKey registryKey)
        {
            InitRegistryKey(registryKey.Name);
        }

        /// <summary>
        /// Construct object
        /// </summary>
        /// <param name="name">name of registry key to monitor (e.g. "HKEY_CURRENT_USER\Software")</param>
        public RegistryMonitor(string name)
        {
            // An empty string is also rejected with ArgumentNullException.
            if (name == null || name.Length == 0) throw new ArgumentNullException("name");
            InitRegistryKey(name);
        }


        /// <summary>
        /// Construct object
        /// </summary>
        /// <param name="registryHive">registry hive to monitor (e.g. RegistryHive.CurrentUser)</param>
        /// <param name="subKey">registry subkey to monitor</param>
        public RegistryMonitor(RegistryHive registryHive, string subKey)
        {
            InitRegistryKey(registryHive, subKey);
        }

        /// <summary>
        /// Destructor.  Cleans up thread and registry handles
        /// </summary>
        public void Dispose()
        {
            this.Stop();
            _disposed = true;
            // Stops monitoring before marking the instance disposed. Calling Dispose a second time
            // reaches Stop, which then throws ObjectDisposedException.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Specifies changes to watch for
        /// </summary>
        public RegChangeNotifyFilter RegChangeNotifyFilter
        {
            get { return _regFilter; }
            set
            {
                lock (_threadLock)
                {
                    // The running thread passes _regFilter each time it re-arms, so the filter can
                    // only change while nothing is monitoring.
                    if (IsMonitoring) throw new InvalidOperationException("Monitoring thread is already running");

                    _regFilter = value;
                }
            }
        }

        private void InitRegistryKey(RegistryHive hive, string name)
        {
            // Only CurrentUser is accepted; any other hive throws InvalidEnumArgumentException.
            if (hive == RegistryHive.CurrentUser)
            {
                this._registryHive = HKEY_CURRENT_USER;
            }
            else throw new InvalidEnumArgumentException("hive", (int)hive, typeof(RegistryHive));

            this._registrySubName = name;
        }
        private void InitRegistryKey(string name)
        {
            // The first segment names the hive and the rest is rejoined as the subkey.
            // "HKCU\Software\Foo" gives HKEY_CURRENT_USER and "Software\Foo"; a bare "HKCU" gives
            // an empty subkey.
            string[] nameParts = name.Split('\\');

            switch (nameParts[0])
            {
                case "HKEY_CURRENT_USER":
                case "HKCU":
                    _registryHive = HKEY_CURRENT_USER;
                    break;

                default:
                    _registryHive = IntPtr.Zero; // Added as hint to code analysis that _registryHive is never unassigned
                    throw new ArgumentException("The registry hive '" + nameParts[0] + "' is not supported", "value");
            }

            this._registrySubName = String.Join(@"\", nameParts, 1, nameParts.Length - 1);
        }



        /// <summary>
        /// Indicates whether or not we're monitoring
        /// </summary>
        public bool IsMonitoring
        {
            // True from Start until MonitorThread finishes and clears _thread. Stop does not clear
            // it itself.
            get { return _thread != null; }
        }

        /// <summary>
        /// Start monitoring
        /// </summary>
        public void Start()
        {
            if (this._disposed) throw new ObjectDisposedException(null, "This instance is already disposed");

            lock (_threadLock)
            {
                if (!IsMonitoring)
                {
                    _eventTerminate.Reset();
                    // A background thread does not keep the process alive on exit.
                    _thread = new Thread(MonitorThread);
                    _thread.IsBackground = true;
                    _thread.Start();
                }
            }
        }

        /// <summary>
        /// If monitoring, stop
        /// </summary>
        public void Stop()
        {
            if (this._disposed) throw new ObjectDisposedException(null, "This instance is already disposed");

            lock (_threadLock)
            {
                Thread thread = this._thread;
                if (thread != null)
                {
                    // Setting the terminate event wakes WaitAny and ends the loop. Join then
                    // blocks until the thread has closed the key and cleared _thread.
                    _eventTerminate.Set();
                    thread.Join();
                }
            }
        }

        /// <summary>
        /// This thread performs actual monitoring
        /// </summary>
        private void MonitorThread()
        {
            try
            {
                // Any exception, including a Win32Exception from a failed open or notify call,
                // ends monitoring and is reported through Error.
                ThreadLoop();
            }
            catch (Exception e)
            {
                OnError(e);
            }
            _thread = null;
        }

        private void ThreadLoop()
        {
            IntPtr registryKey;
            int result;

            // A non-zero result is the Win32 error code, turned into an exception before anything
            // else runs.
            result = RegOpenKeyEx(_registryHive, _registrySubName, 0, STANDARD_RIGHTS_READ | KEY_NOTIFY | KEY_QUERY_VALUE, out registryKey);
            if (result != 0) throw new Win32Exception(result);

            try
            {
                AutoResetEvent eventNotify = new AutoResetEvent(false);
                // Slot 0 is the change notification and slot 1 is termination, so WaitAny
                // returning 0 means the key changed.
                WaitHandle[] handles = new WaitHandle[] { eventNotify, _eventTerminate };

                // WaitOne(0, true) only polls. The loop ends once the terminate event is set.
                while (!_eventTerminate.WaitOne(0, true))
                {
                    // Each call reports a single change, so it is re-armed on every pass. With
                    // fAsynchronous true it returns at once and later signals eventNotify;
                    // watching the subtree includes changes in subkeys.
                    result = RegNotifyChangeKeyValue(registryKey, true, _regFilter, eventNotify.SafeWaitHandle.DangerousGetHandle(), true);
                    if (result != 0) throw new Win32Exception(result);

                    if (WaitHandle.WaitAny(handles) == 0)
                    {
                        // The value read is always AppsUseLightTheme under HKEY_CURRENT_USER,
                        // whichever key is being watched.
                        object b = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE")
                                            .OpenSubKey("Microsoft")
                                            .OpenSubKey("Windows")
                                            .OpenSubKey("CurrentVersion")
                                            .OpenSubKey("Themes")
                                            .OpenSubKey("Personalize").GetValue("AppsUseLightTheme");
                        // RegChanged is raised only when the value exists and is an int.
                        if (b is int)
                        {
                            int theme = (int)b;
                            OnRegChanged(theme);
                        }

                    }
                }
            }
            finally
            {
                // The key handle is closed even when the loop ends through an exception.
                if (registryKey != IntPtr.Zero) RegCloseKey(registryKey);
            }
        }
    }
}
