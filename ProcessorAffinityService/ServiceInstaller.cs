/*
 * Registers the service with Windows when run through the installer tooling, which finds this
 * class by its RunInstaller attribute. The service is installed under the shared Name, runs under
 * the LocalSystem account and is set to start automatically.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace ProcessorAffinityManager
{
    [RunInstaller(true)]
    public class ServiceInstaller :
        System.Configuration.Install.Installer
    {
        IContainer components;

        ServiceProcessInstaller ServiceProcessInstallerControl;
        System.ServiceProcess.ServiceInstaller ServiceInstallerControl;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.ServiceProcessInstallerControl = new System.ServiceProcess.ServiceProcessInstaller();
            this.ServiceInstallerControl = new System.ServiceProcess.ServiceInstaller();
            // 
            // ServiceProcessInstallerControl
            // 
            this.ServiceProcessInstallerControl.Account = System.ServiceProcess.ServiceAccount.LocalSystem;
            this.ServiceProcessInstallerControl.Password = null;
            this.ServiceProcessInstallerControl.Username = null;
            // 
            // ServiceInstallerControl
            // 
            this.ServiceInstallerControl.Description = "Manages Default Processor Affinities";
            this.ServiceInstallerControl.DisplayName = "Processor Affinity Service";
            this.ServiceInstallerControl.ServiceName = Service.Name;
            this.ServiceInstallerControl.StartType = System.ServiceProcess.ServiceStartMode.Automatic;
            // 
            // ServiceInstaller
            // 
            this.Installers.AddRange(new System.Configuration.Install.Installer[] {
            ServiceProcessInstallerControl,
            ServiceInstallerControl});

        }

        public ServiceInstaller()
        {
            InitializeComponent();
        }
    }
}
