/*
 * Runs as a Windows service that watches for newly created processes through WMI and applies a
 * configured processor affinity to each one whose executable path matches an entry in the
 * configuration's defaults. The constructor builds the event watcher, OnStart and OnStop switch it
 * on and off, and each arrival goes to ProcessCreatedEvent. A custom control command can set a
 * flag that makes the next arrival be skipped. Static helpers let another program check whether
 * the service is installed or running, and switch its start mode through WMI, starting or stopping
 * it to match.
 */
using System;
using System.ServiceProcess;
using System.Management;
using System.Diagnostics;

namespace ProcessorAffinityManager
{
    public class Service :
        ServiceBase
    {
        /// <summary>
        /// The lookups, the WMI path, InitializeComponent and the installer all use this name, so
        /// they must agree.
        /// </summary>
        public const string Name = "Processor Affinity Service";

        /// <summary>
        /// Windows accepts custom control codes from 128 to 255, so 128 is the lowest value a
        /// controller can send.
        /// </summary>
        public const int IgnoreNextProcessCommand = 128;

        ManagementEventWatcher m_ProcessEventWatcher;
        ConfigurationFile m_Config;
        /// <summary>
        /// Set by OnCustomCommand and cleared by the next creation event, which is then skipped.
        /// </summary>
        bool m_IgnoreNextProcess;
        System.ComponentModel.IContainer components;

        public static bool Exists
        {
            get
            {
                // Any exception while enumerating services is swallowed, and the property reports
                // the service as not installed.
                try
                {
                    foreach (ServiceController ctrl in ServiceController.GetServices())
                    {
                        if (ctrl.ServiceName == Name)
                        {
                            return true;
                        }
                    }
                }
                catch
                {
                }

                return false;
            }
        }

        public static bool Running
        {
            get
            {
                // Any exception, such as one raised for a name with no installed service, yields
                // false.
                try
                {
                    ServiceController ctrl = new ServiceController(Name);
                    if (ctrl.Status == ServiceControllerStatus.Running)
                    {
                        return true;
                    }
                }
                catch
                {
                }

                return false;
            }
        }

        public static void Enable()
        {
            // Switches the start mode through WMI before starting, so the service also comes back
            // after a reboot.
            ManagementObject mgmtObject = new ManagementObject(new ManagementPath("Win32_Service.Name='" + Name + "'"));
            mgmtObject.InvokeMethod("ChangeStartMode", new object[] { "Automatic" });

            ServiceController ctrl = new ServiceController(Name);
            if (ctrl.Status != ServiceControllerStatus.Running)
            {
                ctrl.Start();
            }
        }

        public static void Disable()
        {
            // The Disabled mode keeps the service from being started again until the mode is
            // changed.
            ManagementObject mgmtObject = new ManagementObject(new ManagementPath("Win32_Service.Name='" + Name + "'"));
            mgmtObject.InvokeMethod("ChangeStartMode", new object[] { "Disabled" });

            ServiceController ctrl = new ServiceController(Name);
            if (ctrl.Status == ServiceControllerStatus.Running)
            {
                ctrl.Stop();
            }
        }

        public Service()
        {
            InitializeComponent();
            m_Config = new ConfigurationFile();

            // WITHIN 2 makes WMI poll for new Win32_Process instances every two seconds, so a
            // process can run briefly before its affinity is set.
            WqlEventQuery query = new WqlEventQuery("SELECT * FROM __InstanceCreationEvent WITHIN 2 WHERE TargetInstance ISA 'Win32_Process'");
            m_ProcessEventWatcher = new ManagementEventWatcher(new ManagementScope(), query);
            m_ProcessEventWatcher.EventArrived += ProcessCreatedEvent;
        }

        protected override void OnStart(string[] args)
        {
            m_ProcessEventWatcher.Start();
        }

        protected override void OnStop()
        {
            m_ProcessEventWatcher.Stop();
        }

        #region Process Affinity Logic

        void ProcessCreatedEvent(object sender, EventArrivedEventArgs e)
        {
            EventLog.WriteEntry("NEW PROCESS");

            if (m_IgnoreNextProcess)
            {
                m_IgnoreNextProcess = false;
                return;
            }

            //extract the process name and id
            try
            {
                ManagementBaseObject process = (ManagementBaseObject)e.NewEvent["TargetInstance"];
                string path = (string)process["ExecutablePath"];
                // WMI reports ProcessId as a uint, so the boxed value must be unboxed as uint
                // before the conversion to int.
                int processId = (int)(uint)process["ProcessId"];

                EventLog.WriteEntry("NEW PROCESS \"" + path + "\", " + processId.ToString());

                foreach (Default def in m_Config.Defaults)
                {
                    EventLog.WriteEntry("DEFAULT " + def.ExecutablePath + " " + def.ProcessorAffinity.ToString());

                    // Paths are compared with case-sensitive equality, and the first matching
                    // default wins.
                    if (path == def.ExecutablePath)
                    {
                        // Throws if the process has already exited, and the catch below logs and
                        // drops that event.
                        Process p = Process.GetProcessById(processId);
                        // The affinity is a bit mask of processors, so a value of 5 (binary 101)
                        // allows processors 0 and 2.
                        p.ProcessorAffinity = (IntPtr)def.ProcessorAffinity;
                        break;
                    }
                }
            }
            catch (Exception)
            {
                EventLog.WriteEntry("EXCEPTION!");
            }
        }

        protected override void OnCustomCommand(int command)
        {
            // Other custom command codes are ignored.
            if (command == IgnoreNextProcessCommand)
            {
                m_IgnoreNextProcess = true;
            }
        }
        
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets the name the service control manager uses to address this instance.
        /// </summary>
        private void InitializeComponent()
        {
            this.ServiceName = Name;
        }
    }

    #region Service Boilerplate
    
    static class ServiceEntry
    {
        /// <summary>
        /// The main entry point for the process
        /// </summary>
        static void Main()
        {
            ServiceBase[] ServicesToRun;

            ServicesToRun = new ServiceBase[] { new Service() };
            // Blocks while it hands the service to the service control manager, until the service
            // stops.
            ServiceBase.Run(ServicesToRun);
        }
    }
    #endregion
}
