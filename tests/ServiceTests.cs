using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ProcessorAffinityManager;
using Xunit;

[Collection("Installation")]
public class ServiceTests
{
    static string StartMode
    {
        get { return File.ReadAllText(Path.Combine(Installation.Root, "services", Service.Name, "StartMode")); }
    }

    static List<string> Log()
    {
        while (true)
        {
            try
            {
                if (!EventLog.Exists("Application"))
                    return new List<string>();
                return new EventLog("Application").Entries.Cast<EventLogEntry>()
                    .Where(e => e.Source == Service.Name).Select(e => e.Message).ToList();
            }
            catch (Exception e) when (e is NullReferenceException || e is FormatException)
            {
                // Mono read an entry that the service was still writing.
            }
        }
    }

    /// <summary>
    /// Every new process is logged as "NEW PROCESS", then, unless it is skipped, with its path.
    /// </summary>
    static int Skipped()
    {
        List<string> log = Log();
        return log.Count(m => m == "NEW PROCESS") - log.Count(m => m.StartsWith("NEW PROCESS \""));
    }

    [Fact]
    public void UseWindowsServiceEnablesAndStartsOrDisablesAndStopsTheService()
    {
        using (Manager manager = new Manager())
        {
            Installation.ShowTab(manager, "Settings");
            Installation.Find<CheckBox>(manager, "Use Windows Service").Checked = true;
            Assert.True(Service.Running);
            Assert.Equal("Automatic", StartMode);
        }

        using (Manager manager = new Manager())
        {
            CheckBox box = Installation.Find<CheckBox>(manager, "Use Windows Service");
            Assert.True(box.Checked);
            box.Checked = false;
            Assert.False(Service.Running);
            Assert.Equal("Disabled", StartMode);
        }
    }

    [Fact]
    public void AServiceThatCannotBeSwitchedIsReportedOnceAndTheBoxGoesBack()
    {
        string services = Environment.GetEnvironmentVariable("SCM_FOLDER");
        using (Manager manager = new Manager())
        {
            Installation.ShowTab(manager, "Settings");
            CheckBox box = Installation.Find<CheckBox>(manager, "Use Windows Service");
            Environment.SetEnvironmentVariable("SCM_FOLDER", Path.Combine(Installation.Root, "no services"));
            try
            {
                // A second message means the failure went round again: the services come back
                // then, so that it ends.
                Assert.Equal(1, Installation.Answer(() => box.Checked = true, Installation.OK, dialog =>
                {
                    Environment.SetEnvironmentVariable("SCM_FOLDER", services);
                    Installation.OK(dialog);
                }));
                Assert.False(box.Checked);
            }
            finally
            {
                Environment.SetEnvironmentVariable("SCM_FOLDER", services);
            }
        }
    }

    [Fact]
    public void TheServiceAppliesDefaultsToNewProgramsAndSkipsOneAfterCommand128()
    {
        Service.Enable();
        new ConfigurationFile().AddDefault(new Default("/usr/bin/sleep", 1));
        try
        {
            // The running service reloads the defaults when it sees the file change.
            System.Threading.Thread.Sleep(1000);
            using (Process sleep = Process.Start("/usr/bin/sleep", "3"))
            {
                Installation.WaitUntil(() => Log().Contains("NEW PROCESS \"/usr/bin/sleep\", " + sleep.Id));
                // The defaults it looked at are logged just after the process.
                Installation.WaitUntil(() => Log().Contains("DEFAULT /usr/bin/sleep 1"));
                sleep.WaitForExit();
            }

            // The program outlives a look at the process table, so it is seen even when the
            // launcher was seen before its command.
            int skipped = Skipped();
            Assert.Equal(0, Installation.Run("Shortcut.exe", "1 /usr/bin/sleep 3").ExitCode);
            Installation.WaitUntil(() => Skipped() == skipped + 1);
            System.Threading.Thread.Sleep(3000);
            Assert.Equal(skipped + 1, Skipped());
        }
        finally
        {
            new ConfigurationFile().RemoveDefault(new Default("/usr/bin/sleep", 1));
            Service.Disable();
        }
    }
}
