/*
 * Exercises ManagedRegistryKey on subkeys of HKEY_LOCAL_MACHINE in the installation's own
 * registry. It checks which value names a key accepts and that a value is read only as the kind it
 * was written with. It also checks that deleted or never-set values do not exist. Each test uses
 * its own subkey, so no values are shared.
 */
using System;
using Microsoft.Win32;
using ProcessorAffinityManager;
using Xunit;

[Collection("Installation")]
public class ManagedRegistryKeyTests
{
    [Fact]
    public void OnlyTheListedNamesAreAllowed()
    {
        ManagedRegistryKey key = new ManagedRegistryKey(Registry.LocalMachine, @"SOFTWARE\ManagedRegistryKeyTests\Names", new string[] { "Listed" });
        Assert.Throws<ArgumentException>(() => key.SetValue("Unlisted", "value"));
        // Once a names list is given, the unnamed default value counts as unlisted too.
        Assert.Throws<ArgumentException>(() => key.SetValue("value"));
        // A listed name that was never set also throws.
        Assert.Throws<ArgumentException>(() => key.GetValue("Listed"));
    }

    [Fact]
    public void AValueIsReadOnlyAsTheKindItWasSavedAs()
    {
        ManagedRegistryKey key = new ManagedRegistryKey(Registry.LocalMachine, @"SOFTWARE\ManagedRegistryKeyTests\Kinds", new string[] { "Number" });
        key.SetValue("Number", 5, RegistryValueKind.DWord);
        Assert.Equal(5, key.GetValue("Number", RegistryValueKind.DWord));
        // A DWord read as String is refused rather than converted.
        Assert.Throws<ArgumentException>(() => key.GetValue("Number", RegistryValueKind.String));

        // Without a names list, the default value may be set and read.
        ManagedRegistryKey defaultValue = new ManagedRegistryKey(Registry.LocalMachine, @"SOFTWARE\ManagedRegistryKeyTests\Default");
        defaultValue.SetValue("text");
        Assert.Equal("text", defaultValue.GetValue(RegistryValueKind.String));
    }

    [Fact]
    public void ADeletedValueAndADefaultValueNeverSetAreNotThere()
    {
        ManagedRegistryKey key = new ManagedRegistryKey(Registry.LocalMachine, @"SOFTWARE\ManagedRegistryKeyTests\Deleted", new string[] { "Number" });
        key.SetValue("Number", 5, RegistryValueKind.DWord);
        key.DeleteValue("Number");
        Assert.False(key.EntryExists("Number"));

        // A new key over the same path, with no names list, throws when its never-set default
        // value is read.
        Assert.Throws<ArgumentException>(() => new ManagedRegistryKey(Registry.LocalMachine, @"SOFTWARE\ManagedRegistryKeyTests\Deleted").GetValue());
    }
}
