// Stand-in for the Windows Installer setup and installutil, which these machines lack (Mono's
// installutil gives an installer no context, and its Installer.Install does nothing).
//   Setup.exe install    sets ConfigurationFile.InstallDirectory to the folder of Setup.exe, then
//                        runs Install on each [RunInstaller(true)] installer of the programs there,
//                        and on the installers it holds, with the program's path in their context
//   Setup.exe uninstall  runs their Uninstall, then ConfigurationFile.Uninstall()
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;
using System.Reflection;
using ProcessorAffinityManager;

static class Setup
{
    static int Main(string[] args)
    {
        bool install = args.Length == 1 && args[0] == "install";
        if (!install && !(args.Length == 1 && args[0] == "uninstall"))
        {
            Console.Error.WriteLine("Usage: Setup.exe install|uninstall");
            return 1;
        }

        string directory = AppDomain.CurrentDomain.BaseDirectory;
        if (install)
            ConfigurationFile.InstallDirectory = directory;

        foreach (string program in Directory.GetFiles(directory, "*.exe"))
        {
            foreach (Type type in Assembly.LoadFrom(program).GetTypes())
            {
                RunInstallerAttribute runInstaller = (RunInstallerAttribute)Attribute.GetCustomAttribute(type, typeof(RunInstallerAttribute));
                if (runInstaller != null && runInstaller.RunInstaller)
                {
                    Installer installer = (Installer)Activator.CreateInstance(type);
                    installer.Context = new InstallContext();
                    installer.Context.Parameters["assemblypath"] = program;
                    Run(installer, install);
                }
            }
        }

        if (!install)
            ConfigurationFile.Uninstall();
        return 0;
    }

    static void Run(Installer installer, bool install)
    {
        if (install)
            installer.Install(new Hashtable());
        else
            installer.Uninstall(new Hashtable());

        foreach (Installer child in installer.Installers)
        {
            child.Context = installer.Context;
            Run(child, install);
        }
    }
}
