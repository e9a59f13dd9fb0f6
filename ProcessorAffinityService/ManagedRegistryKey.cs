/*
 * Wraps one registry subkey under a root key and limits access to a fixed set of value names.
 * Reads and deletes first check the name against that set and then check that the value exists,
 * throwing ArgumentException if either check fails. Writes check only the name and create the
 * subkey when needed. Each call reopens the subkey, so the only state kept is the root, the path
 * and the allowed names.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace ProcessorAffinityManager
{
    public class ManagedRegistryKey
    {
        public class KeyValue
        {
            public readonly Object Value;
            public readonly RegistryValueKind ValueKind;

            public KeyValue(Object value, RegistryValueKind valueKind)
            {
                Value = value;
                ValueKind = valueKind;
            }
        };

        readonly RegistryKey Root;
        readonly string Path;
        readonly List<string> ValidNames;

        public ManagedRegistryKey(RegistryKey root, string path)
        {
            Root = root;
            Path = path;
            ValidNames = new List<string>();
            // Null stands for the key's unnamed default value, so this constructor permits only
            // that value.
            ValidNames.Add(null);
        }

        public ManagedRegistryKey(RegistryKey root, string path, string[] validNames)
        {
            Root = root;
            Path = path;
            ValidNames = new List<string>();
            // The names are copied into a new list, so later changes to the caller's array do not
            // affect validation.
            foreach (string name in validNames)
                ValidNames.Add(name);
        }

        public KeyValue GetValue()
        {
            return GetValue(null);
        }

        public KeyValue GetValue(string name)
        {
            ValidateEntryName(name);
            ValidateEntryExists(name);

            RegistryKey key = Root.OpenSubKey(Path);

            // Returns the raw value together with its stored kind, without checking the kind.
            return new KeyValue(key.GetValue(name), key.GetValueKind(name));
        }

        public object GetValue(RegistryValueKind valueKind)
        {
            return GetValue(null, valueKind);
        }

        public object GetValue(string name, RegistryValueKind valueKind)
        {
            ValidateEntryName(name);
            ValidateEntryExists(name);

            RegistryKey key = Root.OpenSubKey(Path);

            // A null name is passed as "" because both refer to the default value.
            RegistryValueKind savedValueKind = key.GetValueKind(name ?? "");

            // Throws when the stored kind differs from the one expected, for example a DWord value
            // read with String expected.
            if (savedValueKind != valueKind) {
                throw new System.ArgumentException(
                    "Registry Key " + Path + ", name " + name + 
                    " was expected to be type " + valueKind.ToString() +
                    " but was " + savedValueKind.ToString() + " instead!");
            }

            return key.GetValue(name);
        }

        public void SetValue(string name, object value, RegistryValueKind valueKind)
        {
            ValidateEntryName(name);

            // CreateSubKey opens the subkey for writing and creates it first if it is absent, so a
            // value can be set before the key exists.
            using (RegistryKey key = Root.CreateSubKey(Path))
                key.SetValue(name, value, valueKind);
        }

        public void SetValue(string name, object value)
        {
            ValidateEntryName(name);

            using (RegistryKey key = Root.CreateSubKey(Path))
                key.SetValue(name, value);
        }

        public void SetValue(object value)
        {
            ValidateEntryName(null);

            using (RegistryKey key = Root.CreateSubKey(Path))
                key.SetValue(null, value);
        }

        public void Delete()
        {
            Root.DeleteSubKey(Path);
        }

        public void DeleteValue(string name)
        {
            ValidateEntryName(name);
            ValidateEntryExists(name);

            // The subkey is opened writable because deleting a value needs write access.
            using (RegistryKey key = Root.OpenSubKey(Path, true))
                key.DeleteValue(name);
        }

        public bool Exists()
        {
            // The subkey counts as existing whenever OpenSubKey returns a key for it.
            return Root.OpenSubKey(Path) != null;
        }

        public bool EntryExists(string name)
        {
            ValidateEntryName(name);

            if (!Exists())
                return false;

            // The default value is reported present only once it has been set.
            if (name == null)
                return Root.OpenSubKey(Path).GetValue(null) != null;

            // Matches the stored value names exactly, with case-sensitive comparison.
            foreach (string valueName in Root.OpenSubKey(Path).GetValueNames()) {
                if(valueName == name)
                    return true;
            }

            return false;
        }

        void ValidateEntryName(string name)
        {
            if (!ValidNames.Contains(name))
                throw new System.ArgumentException(
                    "Registry Key " + Path + ", name " + name + " is not valid!");
        }

        void ValidateEntryExists(string name)
        {
            if (!EntryExists(name))
                throw new System.ArgumentException(
                    "Registry Key " + Path + ", name " + name + " does not exist!");
        }
    }
}
