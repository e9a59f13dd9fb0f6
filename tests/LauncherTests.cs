/*
 * Starts the Shortcut launcher with a mask and a program, or calls its Main in this process so its
 * picker can be answered. Files created by touch show whether the program started. Also checks the
 * mask that Picker reports.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using ProcessorAffinityManager;
using Xunit;

[Collection("Installation")]
public class LauncherTests
{
    [Fact]
    public void AMaskAndAProgramStartTheProgramWithItsArguments()
    {
        string file = Path.Combine(Installation.Root, "launched file");
        // Mask 3 selects processors 1 and 2. The quoted file name after the program reaches touch
        // as its argument.
        Assert.Equal(0, Installation.Run("Shortcut.exe", "3 /usr/bin/touch \"" + file + "\"").ExitCode);
        Installation.WaitUntil(() => File.Exists(file));
    }

    [Fact]
    public void AProgramWithoutAMaskStartsWithItsArgumentsOnceProcessorsArePicked()
    {
        string file = Path.Combine(Installation.Root, "picked file");
        MethodInfo main = typeof(Shortcut).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
        // Main is private and is called by reflection. Without a mask it opens the picker, which
        // Pick(1) answers by checking processor 1.
        Assert.Equal(1, Installation.Answer(() => main.Invoke(null, new object[] { new string[] { "/usr/bin/touch", file } }), Installation.Pick(1)));
        Installation.WaitUntil(() => File.Exists(file));
    }

    [Fact]
    public void NoProcessorOrOneTheMachineLacksEndsInAMessageAndStartsNothing()
    {
        // Mask 0 names no processor, and 1 << ProcessorCount is the bit just past the last
        // processor, for example 16 on four processors.
        foreach (int mask in new int[] { 0, 1 << Environment.ProcessorCount })
        {
            string file = Path.Combine(Installation.Root, "refused" + mask);
            using (Process launcher = Installation.Run("Shortcut.exe", mask + " /usr/bin/touch " + file, 3000))
            {
                // It waits on its message box.
                Assert.False(launcher.HasExited);
                launcher.Kill();
                launcher.WaitForExit();
            }
            Assert.False(File.Exists(file));
        }
    }

    [Fact]
    public void ThePickersMaskIsThatOfItsCheckedProcessors()
    {
        // all covers the existing processors, so 3 & all is 1 on a one-processor machine.
        int all = (1 << Environment.ProcessorCount) - 1;
        Assert.Equal(0, new Picker().ProcessorAffinity);
        Assert.Equal(3 & all, new Picker(3).ProcessorAffinity);
    }
}
