/*
 * Checks ConfigurationFile against PAMConfig.xml in the shared test installation. Added, changed
 * and removed defaults must reach both the file and a newly loaded configuration. A save that
 * fails must show one dialog, and removing an unknown path must throw. A change made by another
 * instance must be reloaded and raise Changed.
 */
using System;
using System.IO;
using System.Linq;
using ProcessorAffinityManager;
using Xunit;

[Collection("Installation")]
public class ConfigurationFileTests
{
    /// <summary>
    /// Single throws unless exactly one default has the path. The second add in the first test
    /// therefore also proves that it replaces the entry rather than duplicating it.
    /// </summary>
    static int AffinityIn(ConfigurationFile config, string path)
    {
        return config.Defaults.Single(d => d.ExecutablePath == path).ProcessorAffinity;
    }

    [Fact]
    public void DefaultAddedEditedAndRemovedIsSoInTheFileAndInANewConfiguration()
    {
        // Each step has a configuration of its own, as the main window and the service do: one
        // that saves twice in a row may meanwhile reload its first save.
        new ConfigurationFile().AddDefault(new Default("/opt/app", 3));
        Assert.Contains("<ExecutablePath>/opt/app</ExecutablePath>", File.ReadAllText(Installation.Directory + "PAMConfig.xml"));
        Assert.Equal(3, AffinityIn(new ConfigurationFile(), "/opt/app"));

        new ConfigurationFile().AddDefault(new Default("/opt/app", 2));
        Assert.Equal(2, AffinityIn(new ConfigurationFile(), "/opt/app"));

        new ConfigurationFile().RemoveDefault(new Default("/opt/app", 2));
        Assert.DoesNotContain("/opt/app", File.ReadAllText(Installation.Directory + "PAMConfig.xml"));
        Assert.DoesNotContain(new ConfigurationFile().Defaults, d => d.ExecutablePath == "/opt/app");
    }

    [Fact]
    public void ADefaultThatCannotBeSavedIsReported()
    {
        ConfigurationFile config = new ConfigurationFile();
        string file = Installation.Directory + "PAMConfig.xml";
        File.Delete(file);
        // A folder where the file should be makes the save fail. AddDefault is then expected to
        // open exactly one dialog, which is answered with OK.
        Directory.CreateDirectory(file);
        try
        {
            Assert.Equal(1, Installation.Answer(() => config.AddDefault(new Default("/opt/unsaved", 1)), Installation.OK));
        }
        finally
        {
            // Removes the folder again so that later tests can write the file.
            Directory.Delete(file);
        }
    }

    [Fact]
    public void RemovingAPathThatIsNotThereThrows()
    {
        Assert.Throws<ArgumentException>(() => new ConfigurationFile().RemoveDefault(new Default("/opt/none", 1)));
    }

    [Fact]
    public void AChangeMadeToTheFileByAnotherIsLoadedAndAnnounced()
    {
        ConfigurationFile config = new ConfigurationFile();
        bool changed = false;
        config.Changed += () => changed = true;

        new ConfigurationFile().AddDefault(new Default("/opt/other", 1));

        // The reload arrives on its own schedule, so this polls for up to ten seconds. The removal
        // afterwards keeps /opt/other out of later tests.
        Installation.WaitUntil(() => changed && config.Defaults.Any(d => d.ExecutablePath == "/opt/other"));
        config.RemoveDefault(new Default("/opt/other", 1));
    }
}
