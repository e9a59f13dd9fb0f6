/*
 * Runs Setup.exe as a separate process, first with install and then with uninstall, and checks
 * what each one leaves behind. MONO_REGISTRY_PATH and SCM_FOLDER point the registry and the
 * services at a folder under Installation.Root, so the results can be read as files. Install must
 * store the directory and register the service as Automatic. Uninstall must then delete the key
 * file, the service folder and PAMConfig.xml.
 */
using System.Diagnostics;
using System.IO;
using Xunit;

[Collection("Installation")]
public class SetupTests
{
    [Fact]
    public void InstallRegistersTheServiceAndUninstallRemovesItTheKeyAndTheConfiguration()
    {
        string root = Path.Combine(Installation.Root, "setup");
        // The trailing separator lets file names be appended directly and matches the directory
        // text stored in the registry.
        string directory = Path.Combine(root, "install") + Path.DirectorySeparatorChar;
        Installation.CopyPrograms(directory);
        string registryKey = Path.Combine(root, "registry", "LocalMachine", "software", "processoraffinitymanager", "values.xml");
        string service = Path.Combine(root, "services", "Processor Affinity Service");
        // EnvironmentVariables only take effect when UseShellExecute is false.
        ProcessStartInfo setup = new ProcessStartInfo(directory + "Setup.exe", "install") { UseShellExecute = false };
        setup.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(root, "registry");
        setup.EnvironmentVariables["SCM_FOLDER"] = Path.Combine(root, "services");

        using (Process install = Process.Start(setup))
        {
            install.WaitForExit();
            Assert.Equal(0, install.ExitCode);
        }
        Assert.Contains(">" + directory + "<", File.ReadAllText(registryKey));
        Assert.Equal(new string[] {
            "Path=" + directory + "ProcessorAffinityService.exe",
            "Account=LocalSystem",
            "DisplayName=Processor Affinity Service",
            "Description=Manages Default Processor Affinities" }, File.ReadAllLines(Path.Combine(service, "Registration")));
        Assert.Equal("Automatic", File.ReadAllText(Path.Combine(service, "StartMode")));

        // An empty PAMConfig.xml is created so there is a configuration for uninstall to remove.
        File.WriteAllText(directory + "PAMConfig.xml", "");
        // Reusing the same start info keeps uninstall on the same redirected registry and
        // services.
        setup.Arguments = "uninstall";
        using (Process uninstall = Process.Start(setup))
        {
            uninstall.WaitForExit();
            Assert.Equal(0, uninstall.ExitCode);
        }
        Assert.False(File.Exists(registryKey));
        Assert.False(Directory.Exists(service));
        Assert.False(File.Exists(directory + "PAMConfig.xml"));
    }
}
