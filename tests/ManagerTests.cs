/*
 * Drives Manager windows through the Installation helpers to check three features: the process
 * list on the Current Processes tab, the shortcut commands on Tools, and the Explorer shell
 * extension box on Settings. Each test opens a Manager in a using block, selects a tab, then
 * clicks or toggles controls and checks the list, the written .lnk files or the registry. The
 * shared "Installation" collection makes xUnit run these tests one at a time with the other
 * classes in it.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using ProcessorAffinityManager;
using Xunit;

[Collection("Installation")]
public class ManagerTests
{
    [Fact]
    public void CurrentProcessesListsTheRunningProcessesAgainOnRefresh()
    {
        using (Manager manager = new Manager())
        {
            Installation.ShowTab(manager, "Current Processes");
            ListView list = Installation.Find<ListView>(manager, null);
            // Each row's Tag holds its Process, so rows are matched by process Id.
            Assert.Contains(list.Items.Cast<ListViewItem>(), i => ((Process)i.Tag).Id == Process.GetCurrentProcess().Id);

            using (Process sleep = Process.Start("/usr/bin/sleep", "10"))
            {
                // The sleep process started after the list was filled, so without Refresh the next
                // assert would fail.
                Installation.Click(manager, "Refresh");
                Assert.Contains(list.Items.Cast<ListViewItem>(), i => ((Process)i.Tag).Id == sleep.Id);
                // Killing and waiting keeps the 10-second process from outliving the test.
                sleep.Kill();
                sleep.WaitForExit();
            }
        }
    }

    [Fact]
    public void SaveShortcutAndSaveDragNDropWriteShortcutsThatRunTheLauncher()
    {
        string shortcut = Path.Combine(Installation.Root, "Touch");
        string dragNDrop = Path.Combine(Installation.Root, "First");
        using (Manager manager = new Manager())
        {
            Installation.ShowTab(manager, "Tools");
            // The trailing arguments answer the dialogs in order: pick items 1 and 2, type the
            // program, then type the save path.
            Installation.Click(manager, "Save Shortcut...", Installation.Pick(1, 2), Installation.Type("/usr/bin/touch"), Installation.Type(shortcut));
            Installation.Click(manager, "Save Drag 'N' Drop...", Installation.Pick(1), Installation.Type(dragNDrop));
        }

        // The .lnk files are read as plain key=value text; picking 1 and 2 gives the argument 3,
        // and picking 1 alone gives 1.
        Assert.Equal("TargetPath=" + Installation.Directory + "Shortcut.exe\nArguments=3 \"/usr/bin/touch\"\n", File.ReadAllText(shortcut + ".lnk"));
        Assert.Equal("TargetPath=" + Installation.Directory + "Shortcut.exe\nArguments=1\n", File.ReadAllText(dragNDrop + ".lnk"));
    }

    [Fact]
    public void UseExplorerShellExtensionWritesAndRemovesTheCommand()
    {
        const string command = @"*\shell\Run with Processor Affinity...\command";
        using (Manager manager = new Manager())
        {
            Installation.ShowTab(manager, "Settings");
            Installation.Find<CheckBox>(manager, "Use Explorer Shell Extension").Checked = true;
            Assert.Equal(Installation.Directory + "Shortcut.exe \"%1\"", Registry.ClassesRoot.OpenSubKey(command).GetValue(null));
        }

        // A fresh Manager shows that the setting persists, and unchecking removes the whole shell
        // key, not just its command subkey.
        using (Manager manager = new Manager())
        {
            CheckBox box = Installation.Find<CheckBox>(manager, "Use Explorer Shell Extension");
            Assert.True(box.Checked);
            box.Checked = false;
            Assert.Null(Registry.ClassesRoot.OpenSubKey(@"*\shell\Run with Processor Affinity..."));
        }
    }
}
