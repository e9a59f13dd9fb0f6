using Microsoft.Win32;

namespace ProcessorAffinityManager
{
    public class ShellExtension
    {
        private static readonly ManagedRegistryKey m_RootKey = new ManagedRegistryKey(Registry.ClassesRoot,
            @"*\shell\Run with Processor Affinity...");
        private static readonly ManagedRegistryKey m_Key = new ManagedRegistryKey(Registry.ClassesRoot,
            @"*\shell\Run with Processor Affinity...\command");
        public static bool Exists
        {
            get
            {
                return m_Key.Exists();
            }
        }

        
        public static void Install()
        {
            if (!Exists)
            {
                // A null name sets the key's default value, which the shell runs with %1 replaced
                // by the clicked file's path, quoted so that a path with spaces stays one argument.
                m_Key.SetValue(null, ConfigurationFile.InstallDirectory + Shortcut.ExecutableName + " \"%1\"");
            }
        }

        public static void Remove()
        {
            if (Exists)
            {
                m_Key.Delete();
                // The command subkey is deleted first; a registry key with subkeys may not be
                // deletable, so the parent shell entry goes second.
                m_RootKey.Delete();
            }
        }
    }
}
