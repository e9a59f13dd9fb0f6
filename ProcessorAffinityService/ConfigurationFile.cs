/*
 * Keeps a list of executable-path and processor-affinity pairs in an XML file, and reloads the
 * list when the file changes on disk. The file sits in an install directory read from the
 * local-machine registry. The constructor loads the list, creating the file if it is missing, and
 * then starts a watcher whose change notifications reload the list and raise Changed. Every change
 * to the list rewrites the whole file through Save. Save and Load both open the file through
 * LockFile, which retries while the file cannot be opened.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Threading;



namespace ProcessorAffinityManager
{
    /// <summary>
    /// Is the ProcessorAffinityManager item for its XML configuration file
    /// </summary>
    [Serializable()]
    public class Default
    {
        /// <summary>
        /// XmlSerializer needs this parameterless constructor to create entries while
        /// deserializing.
        /// </summary>
        public Default()
        {
        }

        public Default(string executablePath, int processorAffinity)
        {
            ExecutablePath = executablePath;
            ProcessorAffinity = processorAffinity;
        }

        /// <summary>
        /// XmlSerializer writes these public fields as elements, and ExecutablePath is the key that
        /// AddDefault and RemoveDefault match on.
        /// </summary>
        public string ExecutablePath;
        public int ProcessorAffinity;
    }

    /// <summary>
    /// A class for reading and writing to an XML configuration file.
    /// A FileSystemWatcher is implemented to raise an event when the config file is changed
    /// 
    /// This class looks up an installation path from the global registry
    /// </summary>
    public class ConfigurationFile
    {
        /// <summary>
        /// The install directory is the unnamed default value of this key, and the two-argument
        /// constructor allows only that value name.
        /// </summary>
        static readonly ManagedRegistryKey InstallLocation = new ManagedRegistryKey(Registry.LocalMachine,
                                          @"SOFTWARE\ProcessorAffinityManager");

        public static string InstallDirectory
        {
            get {
                // Throws ArgumentException when the value is absent or is not a string; Load turns
                // that into the reinstall message.
                return (string)InstallLocation.GetValue(null, RegistryValueKind.String);
            }
            set {
                InstallLocation.SetValue(value);
            }
        }

        private static string ConfigFileFullPath
        {
            get {
                // This is plain concatenation, so InstallDirectory must end with a separator:
                // "C:\PAM\" gives "C:\PAM\PAMConfig.xml".
                return InstallDirectory + m_ConfigFileName;
            }
        }

        private FileSystemWatcher m_Watcher;

        static string m_ConfigFileName = "PAMConfig.xml";

        private TimeSpan m_MaxRetryTime = new TimeSpan(0, 0, 20);
        private TimeSpan m_RetryDelay = new TimeSpan(0, 0, 0, 0, 100);

        public ConfigurationFile()
        {
            m_Defaults = new List<Default>();
            // Load runs before the watcher exists, so if Save creates a missing file here, no
            // change notification is raised.
            this.Load();

            m_Watcher = new FileSystemWatcher(InstallDirectory, m_ConfigFileName);
            m_Watcher.Changed += new System.IO.FileSystemEventHandler(FileChangedEvent);
            // Only last-write changes trigger a reload, and this instance's own Save changes the
            // file, so it also causes a reload and a Changed event.
            m_Watcher.NotifyFilter = NotifyFilters.LastWrite;
            m_Watcher.EnableRaisingEvents = true;

        }

        public static void Uninstall()
        {
            // The path is built from the registry value, so the file has to be deleted before the
            // key is removed.
            File.Delete(ConfigFileFullPath);
            InstallLocation.Delete();
        }

        public delegate void ConfigurationChangedEvent();
        public event ConfigurationChangedEvent Changed;

        /// <summary>
        /// The list is reloaded before Changed is raised, so handlers see the new Defaults.
        /// </summary>
        private void FileChangedEvent(Object sender, FileSystemEventArgs e)
        {
            EventLog.WriteEntry("BLAH", "FILE CHANGED");
            Load();
            if (Changed != null)
                Changed();
        }

        List<Default> m_Defaults;

        public ReadOnlyCollection<Default> Defaults
        {
            get {
                // Load replaces m_Defaults with a new list, so a wrapper taken before a reload
                // keeps showing the old entries.
                return m_Defaults.AsReadOnly();
            }
        }

        public void AddDefault(Default newDefault)
        {
            // Paths are compared with case-sensitive string equality, and a match updates the
            // affinity in place instead of adding a duplicate.
            foreach (Default def in m_Defaults) {
                if (def.ExecutablePath == newDefault.ExecutablePath) {
                    def.ProcessorAffinity = newDefault.ProcessorAffinity;
                    Save();
                    return;
                }
            }

            m_Defaults.Add(newDefault);
            Save();
        }

        public void RemoveDefault(Default removalDefault)
        {
            for (int i = 0; i < m_Defaults.Count; i++)
            {
                if (m_Defaults[i].ExecutablePath == removalDefault.ExecutablePath)
                {
                    m_Defaults.RemoveAt(i--);
                    Save();
                    return;
                }
            }

            // This is reached only when no entry matched, so removing an unknown path throws
            // instead of doing nothing.
            throw new System.ArgumentException("Couldn't remove default \"" + removalDefault.ExecutablePath + "\" because it does not exist!");
        }

        public void Clear()
        {
            m_Defaults.Clear();
            Save();
        }

        private void Save()
        {
            StreamWriter fileWriter = null;

            try {
                fileWriter = (StreamWriter)LockFile(true);

                XmlSerializer serializer = new XmlSerializer(m_Defaults.GetType());
                serializer.Serialize(fileWriter, m_Defaults);

                fileWriter.Flush();
                fileWriter.Close();
            }

            catch (Exception x) {
                // Failures here, including a lock timeout, are shown to the user and swallowed, so
                // the list in memory can differ from the file.
                MessageBox.Show("Could not save the process defaults! " + x.Message);
            }

            finally {
                if (fileWriter != null)
                    fileWriter.Close();
            }
        }

        private void Load()
        {
            StreamReader fileReader = null;

            try {

                fileReader = (StreamReader)LockFile(false);

                var serializer = new XmlSerializer(m_Defaults.GetType());
                var result = serializer.Deserialize(fileReader);
                fileReader.Close();
                
                // The list is replaced only after a successful deserialize; malformed XML
                // (InvalidOperationException) or a timeout leaves the previous list in place.
                m_Defaults = (List<Default>)result;
            }
            catch (FileNotFoundException) { Save(); }
            catch (InvalidOperationException) { }
            catch (TimeoutException) { }
            catch (ArgumentException) {
                // ArgumentException arises when the registry value is missing or has the wrong
                // kind, or when the built path is invalid.
                MessageBox.Show("Processor Affinity Manger has an installation issue, please reinstall the software.");
                throw new Exception("Fatal Error");
            }
            finally {
                if(fileReader != null)
                    fileReader.Close();
            }
        }

        private object LockFile(bool write)
        {
            DateTime startTime = DateTime.Now;
            TimeSpan elapsedTime = TimeSpan.Zero;
            TimeSpan maxTime = new TimeSpan(0, 0, 5);

            // A reader needs an existing file, and the FileNotFoundException thrown here is what
            // makes Load create the file through Save.
            if (!write)
            {
                if (!File.Exists(ConfigFileFullPath))
                    throw new FileNotFoundException("The config file does not exist to be read from!");
            }

            while (elapsedTime < maxTime)
            {

                try
                {
                    if (write)
                        return new StreamWriter(ConfigFileFullPath);
                    
                   return new StreamReader(ConfigFileFullPath);
                }
                catch (IOException)
                {
                    // After an IOException, such as another process holding the file open, this
                    // sleeps 10 to 199 ms and retries; once five seconds have passed, it throws
                    // TimeoutException.
                    Thread.Sleep(new TimeSpan(0, 0, 0, 0, new Random((int)startTime.Ticks).Next(10, 200)));
                    elapsedTime = DateTime.Now - startTime;
                }
            }

            throw new TimeoutException("Timed out trying to lock configuration file!");
        }
    }
}
