// Stand-in for the Windows Service Control Manager, as System.ServiceProcess shows it to the
// programs: these machines have no SCM, and Mono's ServiceController throws NotImplementedException
// on Linux. Only the members that the programs use are here.
//
// What the SCM keeps, it keeps in one folder: the setting SCM_FOLDER (an environment variable),
// by default "Services" in the temp folder, so that the service, the main window and the launcher,
// each its own process, see the same. Each service has a folder of its name there, holding:
//   Registration  its program, account, display name and description, written by ServiceInstaller
//   StartMode     Automatic or Disabled
//   Running       the process id of the running service
//   *.request     a control code on its way to the running service (1 is stop)
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;

[assembly: InternalsVisibleTo("System.Management")]

namespace System.ServiceProcess
{
    public enum ServiceControllerStatus
    {
        Stopped = 1,
        Running = 4,
    }

    public enum ServiceStartMode
    {
        Automatic = 2,
        Disabled = 4,
    }

    public enum ServiceAccount
    {
        LocalSystem = 2,
    }

    internal static class ServiceControlManager
    {
        internal const int StopCommand = 1;
        internal static readonly TimeSpan Timeout = TimeSpan.FromSeconds(30);

        internal static string Root
        {
            get { return Environment.GetEnvironmentVariable("SCM_FOLDER") ?? Path.Combine(Path.GetTempPath(), "Services"); }
        }

        internal static string Folder(string service)
        {
            return Path.Combine(Root, service);
        }

        internal static string File(string service, string name)
        {
            return Path.Combine(Folder(service), name);
        }

        internal static bool Exists(string service)
        {
            return IO.File.Exists(File(service, "Registration"));
        }

        internal static void CheckExists(string service)
        {
            if (!Exists(service))
                throw new InvalidOperationException("Service " + service + " was not found on computer '.'.");
        }

        internal static string Registration(string service, string key)
        {
            CheckExists(service);
            foreach (string line in IO.File.ReadAllLines(File(service, "Registration")))
                if (line.StartsWith(key + "="))
                    return line.Substring(key.Length + 1);
            return null;
        }

        internal static void SetStartMode(string service, string mode)
        {
            CheckExists(service);
            IO.File.WriteAllText(File(service, "StartMode"), Enum.Parse(typeof(ServiceStartMode), mode).ToString());
        }

        internal static bool Running(string service)
        {
            return RunningProcess(service) != null;
        }

        static Process RunningProcess(string service)
        {
            try
            {
                Process process = Process.GetProcessById(int.Parse(IO.File.ReadAllText(File(service, "Running"))));
                return process.HasExited ? null : process;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Stops the running service and waits until its program has ended.
        /// </summary>
        internal static void Stop(string service)
        {
            Process process = RunningProcess(service);
            Send(service, StopCommand);
            process.WaitForExit((int)Timeout.TotalMilliseconds);
        }

        /// <summary>
        /// Hands a control code to the running service and returns once it has taken it.
        /// </summary>
        internal static void Send(string service, int command)
        {
            CheckExists(service);
            if (!Running(service))
                throw new InvalidOperationException("Cannot control " + service + " service: the service has not been started.");

            string request = File(service, DateTime.UtcNow.Ticks.ToString("D20") + ".request");
            // Written under another name first, so the service never reads a request half written.
            IO.File.WriteAllText(request + ".new", command.ToString());
            IO.File.Move(request + ".new", request);
            Stopwatch waited = Stopwatch.StartNew();
            while (IO.File.Exists(request))
            {
                if (waited.Elapsed > Timeout || !Running(service))
                {
                    IO.File.Delete(request);
                    throw new InvalidOperationException("Cannot control " + service + " service: the service did not respond.");
                }
                Thread.Sleep(20);
            }
        }
    }

    public class ServiceController
    {
        public ServiceController(string name)
        {
            ServiceName = name;
        }

        public string ServiceName { get; set; }

        public ServiceControllerStatus Status
        {
            get
            {
                ServiceControlManager.CheckExists(ServiceName);
                return ServiceControlManager.Running(ServiceName) ? ServiceControllerStatus.Running : ServiceControllerStatus.Stopped;
            }
        }

        public static ServiceController[] GetServices()
        {
            ArrayList services = new ArrayList();
            if (Directory.Exists(ServiceControlManager.Root))
                foreach (string folder in Directory.GetDirectories(ServiceControlManager.Root))
                    if (ServiceControlManager.Exists(Path.GetFileName(folder)))
                        services.Add(new ServiceController(Path.GetFileName(folder)));
            return (ServiceController[])services.ToArray(typeof(ServiceController));
        }

        /// <summary>
        /// Starts the registered program as its own process and waits until it runs.
        /// </summary>
        public void Start()
        {
            if (Status == ServiceControllerStatus.Running)
                throw new InvalidOperationException("Cannot start service " + ServiceName + ": an instance of the service is already running.");
            if (IO.File.ReadAllText(ServiceControlManager.File(ServiceName, "StartMode")) == ServiceStartMode.Disabled.ToString())
                throw new InvalidOperationException("Cannot start service " + ServiceName + ": the service is disabled.");

            Process process = Process.Start(new ProcessStartInfo(ServiceControlManager.Registration(ServiceName, "Path")) { UseShellExecute = false });
            Stopwatch waited = Stopwatch.StartNew();
            while (!ServiceControlManager.Running(ServiceName))
            {
                if (process.HasExited || waited.Elapsed > ServiceControlManager.Timeout)
                    throw new InvalidOperationException("Cannot start service " + ServiceName + ": the service did not respond.");
                Thread.Sleep(50);
            }
        }

        public void Stop()
        {
            ServiceControlManager.Stop(ServiceName);
        }

        public void ExecuteCommand(int command)
        {
            ServiceControlManager.Send(ServiceName, command);
        }
    }

    public class ServiceBase : Component
    {
        EventLog m_EventLog;

        public string ServiceName { get; set; }

        public EventLog EventLog
        {
            get
            {
                if (m_EventLog == null)
                    m_EventLog = new EventLog("Application", ".", ServiceName);
                return m_EventLog;
            }
        }

        protected virtual void OnStart(string[] args)
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void OnCustomCommand(int command)
        {
        }

        /// <summary>
        /// Starts the services, then serves their requests until every one has been stopped.
        /// </summary>
        public static void Run(ServiceBase[] services)
        {
            ArrayList running = new ArrayList();
            foreach (ServiceBase service in services)
            {
                service.OnStart(new string[0]);
                Directory.CreateDirectory(ServiceControlManager.Folder(service.ServiceName));
                IO.File.WriteAllText(ServiceControlManager.File(service.ServiceName, "Running"), Process.GetCurrentProcess().Id.ToString());
                running.Add(service);
            }

            while (running.Count > 0)
            {
                Thread.Sleep(50);
                foreach (ServiceBase service in running.ToArray())
                {
                    string[] requests = Directory.GetFiles(ServiceControlManager.Folder(service.ServiceName), "*.request");
                    Array.Sort(requests);
                    foreach (string request in requests)
                    {
                        int command = int.Parse(IO.File.ReadAllText(request));
                        if (command == ServiceControlManager.StopCommand)
                        {
                            service.OnStop();
                            running.Remove(service);
                        }
                        else
                        {
                            service.OnCustomCommand(command);
                        }
                        IO.File.Delete(request);
                        if (!running.Contains(service))
                        {
                            // Only once the stop request is taken, so the sender doesn't see a
                            // service that stopped without answering.
                            IO.File.Delete(ServiceControlManager.File(service.ServiceName, "Running"));
                            break;
                        }
                    }
                }
            }
        }
    }

    public class ServiceProcessInstaller : Installer
    {
        public ServiceAccount Account { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
    }

    public class ServiceInstaller : Installer
    {
        public string Description { get; set; }
        public string DisplayName { get; set; }
        public string ServiceName { get; set; }
        public ServiceStartMode StartType { get; set; }

        /// <summary>
        /// Registers the program in the context's "assemblypath", under the account of the
        /// ServiceProcessInstaller beside this one.
        /// </summary>
        public override void Install(IDictionary stateSaver)
        {
            base.Install(stateSaver);
            ServiceAccount account = ServiceAccount.LocalSystem;
            foreach (Installer installer in Parent.Installers)
                if (installer is ServiceProcessInstaller)
                    account = ((ServiceProcessInstaller)installer).Account;

            Directory.CreateDirectory(ServiceControlManager.Folder(ServiceName));
            IO.File.WriteAllLines(ServiceControlManager.File(ServiceName, "Registration"), new string[] {
                "Path=" + Context.Parameters["assemblypath"],
                "Account=" + account,
                "DisplayName=" + DisplayName,
                "Description=" + Description });
            IO.File.WriteAllText(ServiceControlManager.File(ServiceName, "StartMode"), StartType.ToString());
        }

        /// <summary>
        /// Stops the service if it runs, then removes it.
        /// </summary>
        public override void Uninstall(IDictionary savedState)
        {
            base.Uninstall(savedState);
            if (ServiceControlManager.Running(ServiceName))
                ServiceControlManager.Stop(ServiceName);
            Directory.Delete(ServiceControlManager.Folder(ServiceName), true);
        }
    }
}
