using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ProcessorAffinityManager;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Installs bin/ into a folder of its own, with its own registry, services and event log, as the
/// README's install command does; every test runs against it.
/// </summary>
public class Installation : IDisposable
{
    public static readonly string Root = Path.Combine(Path.GetTempPath(), "pam-tests-" + Guid.NewGuid().ToString("N"));
    public static readonly string Directory = Path.Combine(Root, "install") + Path.DirectorySeparatorChar;

    public Installation()
    {
        Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Root, "registry"));
        Environment.SetEnvironmentVariable("SCM_FOLDER", Path.Combine(Root, "services"));
        Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + Path.Combine(Root, "eventlog"));
        CopyPrograms(Directory);
        Assert.Equal(0, Run("Setup.exe", "install").ExitCode);
    }

    public static void CopyPrograms(string directory)
    {
        System.IO.Directory.CreateDirectory(directory);
        string bin = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "bin");
        foreach (string file in System.IO.Directory.GetFiles(bin))
            if (Path.GetFileName(file) != "PAMConfig.xml")
                File.Copy(file, Path.Combine(directory, Path.GetFileName(file)));
    }

    public void Dispose()
    {
        if (Service.Running)
            Service.Disable();
        try
        {
            System.IO.Directory.Delete(Root, true);
        }
        catch (IOException)
        {
            // The last event log entries and registry saves may still be under way.
        }
    }

    /// <summary>
    /// Runs a program of the install directory and waits at most the given time for its end.
    /// </summary>
    public static Process Run(string program, string arguments, int milliseconds = 60000)
    {
        Process process = Process.Start(new ProcessStartInfo(Directory + program, arguments) { UseShellExecute = false });
        process.WaitForExit(milliseconds);
        return process;
    }

    public static void WaitUntil(Func<bool> condition, int seconds = 10)
    {
        Stopwatch waited = Stopwatch.StartNew();
        while (!condition() && waited.Elapsed < TimeSpan.FromSeconds(seconds))
            System.Threading.Thread.Sleep(100);
        Assert.True(condition());
    }

    public static T Find<T>(Control parent, string text) where T : Control
    {
        foreach (Control control in parent.Controls)
        {
            if (control is T && (text == null || control.Text == text))
                return (T)control;
            T found = Find<T>(control, text);
            if (found != null)
                return found;
        }
        return null;
    }

    public static void ShowTab(Form window, string tab)
    {
        window.Show();
        TabPage page = Find<TabPage>(window, tab);
        ((TabControl)page.Parent).SelectedTab = page;
    }

    /// <summary>
    /// Clicks the button and answers, in turn, each dialog that the click opens.
    /// </summary>
    public static void Click(Form window, string button, params Action<Form>[] answers)
    {
        Assert.Equal(answers.Length, Answer(() => Find<Button>(window, button).PerformClick(), answers));
    }

    /// <summary>
    /// Runs the action and answers, in turn, each dialog that it opens; returns how many it answered.
    /// </summary>
    public static int Answer(Action action, params Action<Form>[] answers)
    {
        Queue<Action<Form>> left = new Queue<Action<Form>>(answers);
        List<Form> answered = new List<Form>(Application.OpenForms.Cast<Form>());
        Timer timer = new Timer { Interval = 100 };
        timer.Tick += delegate
        {
            foreach (Form dialog in Application.OpenForms)
            {
                if (!answered.Contains(dialog) && left.Count > 0)
                {
                    answered.Add(dialog);
                    left.Dequeue()(dialog);
                    break;
                }
            }
        };
        timer.Start();
        action();
        timer.Stop();
        return answers.Length - left.Count;
    }

    public static void OK(Form dialog)
    {
        Find<Button>(dialog, "OK").PerformClick();
    }

    public static Action<Form> Pick(params int[] processors)
    {
        return dialog =>
        {
            foreach (int processor in processors)
                Find<CheckBox>(dialog, "Processor " + processor).Checked = true;
            OK(dialog);
        };
    }

    /// <summary>
    /// Types the name into a file dialog and accepts it.
    /// </summary>
    public static Action<Form> Type(string fileName)
    {
        return dialog =>
        {
            foreach (Control control in dialog.Controls)
                if (control is ComboBox && ((ComboBox)control).DropDownStyle == ComboBoxStyle.DropDown)
                    control.Text = fileName;
            (Find<Button>(dialog, "Open") ?? Find<Button>(dialog, "Save")).PerformClick();
        };
    }
}

[CollectionDefinition("Installation")]
public class InstallationCollection : ICollectionFixture<Installation>
{
}
