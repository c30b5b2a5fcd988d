/*
 * Snapshots a SettingsPropertyValueCollection so later edits can be rolled back. MakeClone
 * deep-copies every value not excluded and clears the live dirty flags. RestoreClone copies
 * snapshot values back only into entries marked dirty since then, and does nothing before
 * MakeClone. DestroyClone drops the snapshot and clears the dirty flags.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace ELLARIO.Utility.Settings;

public class SettingsCloner
{
    private SettingsPropertyValueCollection _settings;
    private SettingsPropertyValueCollection _clone;
    public SettingsCloner(ref SettingsPropertyValueCollection settings)
    {
        _settings = settings;
    }

    public void MakeClone(string[] exclude)
    {
        // Exclusions are matched by exact, case-sensitive name.
        List<string> ignore = new List<string>(exclude);
        SettingsPropertyValueCollection clone = new SettingsPropertyValueCollection();

        foreach (SettingsPropertyValue val in _settings)
        {
            if (ignore.Contains(val.Name))
            {
                continue;
            }
            object newValue = null;

            // The serialize/deserialize round trip gives an independent copy of reference
            // values. Every value must be serializable, or BinaryFormatter throws. A null value
            // stays null, so RestoreClone resets it too.
            if (!(val.PropertyValue is null))
            using (var sm = new MemoryStream())
            {
                var bf = new BinaryFormatter();
                bf.Serialize(sm, val.PropertyValue);
                sm.Position = 0;
                newValue = bf.Deserialize(sm);
            }
            var prop = val.Property;
            // A separate SettingsProperty with the same metadata backs the copy, so the snapshot
            // shares no property object with the live collection.
            var newProp = new SettingsProperty(prop.Name, prop.PropertyType, prop.Provider, prop.IsReadOnly, prop.DefaultValue, prop.SerializeAs, prop.Attributes, prop.ThrowOnErrorDeserializing, prop.ThrowOnErrorSerializing);
            var spv = new SettingsPropertyValue(newProp);
            spv.PropertyValue = newValue;
            spv.IsDirty = false;
            clone.Add(spv);
            // Clearing the live flag is what lets RestoreClone detect later edits; only entries
            // written after this point are rolled back.
            _settings[spv.Name].IsDirty = false;
        }
        _clone = clone;
    }

    public void RestoreClone()
    {
        if (_clone == null)
            return;
        foreach (SettingsPropertyValue val in _clone)
        {
            if (_settings[val.Name].IsDirty)
            {
                // The snapshot object itself is assigned, not a fresh copy, so a second restore
                // hands out the same instance that may have been edited since.
                _settings[val.Name].PropertyValue = val.PropertyValue;
            }
        }
    }


    public void DestroyClone()
    {
        _clone = null;
        UnDirty();
    }

    public void UnDirty()
    {
        foreach (SettingsPropertyValue val in _settings)
        {
            val.IsDirty = false;
        }
    }
}
