// Stand-in for WMI, as System.Management shows it to the service: these machines have no WMI, and
// Mono's System.Management throws NotImplementedException throughout. Only what the service uses is
// here: a watcher for new processes (__InstanceCreationEvent on Win32_Process) that looks at the
// process table every WITHIN seconds of its query, and Win32_Service's ChangeStartMode, which sets
// the start mode in the Service Control Manager's stand-in (System.ServiceProcess).
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.ServiceProcess;
using System.Text.RegularExpressions;
using System.Threading;
using Mono.Unix;

namespace System.Management
{
    /// <summary>
    /// Imitates the WMI parts the service uses: a process-creation watcher that polls the process
    /// table, and Win32_Service.ChangeStartMode; this scope is empty and the watcher ignores it,
    /// unlike WMI, where a scope picks namespace and computer.
    /// </summary>
    public class ManagementScope
    {
    }

    public class ManagementPath
    {
        public ManagementPath(string path)
        {
            Path = path;
        }

        public string Path { get; set; }
    }

    public class WqlEventQuery
    {
        public WqlEventQuery(string queryOrEventClassName)
        {
            QueryString = queryOrEventClassName;
        }

        public string QueryString { get; set; }
    }

    public class ManagementBaseObject
    {
        readonly Dictionary<string, object> m_Properties;

        internal ManagementBaseObject(Dictionary<string, object> properties)
        {
            m_Properties = properties;
        }

        public object this[string propertyName]
        {
            get { return m_Properties[propertyName]; }
        }
    }

    public class ManagementObject
    {
        readonly ManagementPath m_Path;

        public ManagementObject(ManagementPath path)
        {
            m_Path = path;
        }

        /// <summary>
        /// Returns 0 whatever happens, where WMI returns ChangeStartMode's own result code; Manual,
        /// valid in WMI, throws here from Enum.Parse.
        /// </summary>
        public object InvokeMethod(string methodName, object[] args)
        {
            Match service = Regex.Match(m_Path.Path, "^Win32_Service\\.Name='(.*)'$");
            if (!service.Success || methodName != "ChangeStartMode")
                throw new NotSupportedException(m_Path.Path + " " + methodName);

            ServiceControlManager.SetStartMode(service.Groups[1].Value, (string)args[0]);
            return 0u;
        }
    }

    public class EventArrivedEventArgs : EventArgs
    {
        internal EventArrivedEventArgs(ManagementBaseObject newEvent)
        {
            NewEvent = newEvent;
        }

        public ManagementBaseObject NewEvent { get; private set; }
    }

    public delegate void EventArrivedEventHandler(object sender, EventArrivedEventArgs e);

    public class ManagementEventWatcher
    {
        readonly TimeSpan m_Within;
        Timer m_Timer;
        HashSet<int> m_Seen;

        public event EventArrivedEventHandler EventArrived;

        /// <summary>
        /// Only the WITHIN interval is read; the rest of the query, WHERE clause included, is
        /// ignored.
        /// </summary>
        public ManagementEventWatcher(ManagementScope scope, WqlEventQuery query)
        {
            m_Within = TimeSpan.FromSeconds(double.Parse(
                Regex.Match(query.QueryString, "WITHIN\\s+([0-9.]+)", RegexOptions.IgnoreCase).Groups[1].Value,
                CultureInfo.InvariantCulture));
        }

        public void Start()
        {
            m_Seen = ProcessIds();
            m_Timer = new Timer(Look, null, m_Within, Timeout.InfiniteTimeSpan);
        }

        public void Stop()
        {
            lock (this)
            {
                m_Timer.Dispose();
                m_Timer = null;
            }
        }

        static HashSet<int> ProcessIds()
        {
            HashSet<int> ids = new HashSet<int>();
            foreach (Process process in Process.GetProcesses())
                ids.Add(process.Id);
            return ids;
        }

        /// <summary>
        /// Raises EventArrived for each process that is new since the last look, in the order of
        /// their ids, then looks again WITHIN seconds later.
        /// </summary>
        void Look(object state)
        {
            HashSet<int> now = ProcessIds();
            List<int> created = new List<int>(now);
            created.RemoveAll(m_Seen.Contains);
            created.Sort();
            m_Seen = now;

            foreach (int id in created)
            {
                string path = null;
                try
                {
                    path = new UnixSymbolicLinkInfo("/proc/" + id + "/exe").ContentsPath;
                }
                catch
                {
                }

                Dictionary<string, object> process = new Dictionary<string, object>();
                process["ExecutablePath"] = path;
                process["ProcessId"] = (uint)id;
                Dictionary<string, object> creation = new Dictionary<string, object>();
                creation["TargetInstance"] = new ManagementBaseObject(process);
                if (EventArrived != null)
                    EventArrived(this, new EventArrivedEventArgs(new ManagementBaseObject(creation)));
            }

            lock (this)
            {
                if (m_Timer != null)
                    m_Timer.Change(m_Within, Timeout.InfiniteTimeSpan);
            }
        }
    }
}
