/*
 * Keeps an IsDirty flag for an ApplicationSettingsBase: a property change sets it, and a load or
 * the start of a save clears it. Each of these raises DirtyChanged, with a null property name for
 * load and save. The constructor hooks the settings through the TrackedSettings setter, which
 * unhooks any previous object first.
 */
using System.Configuration;

namespace ELLARIO.Utility.Settings;

public class DirtyTracker
{
    public delegate void DirtyChangedEventHandler(object sender, System.ComponentModel.PropertyChangedEventArgs e);

    public bool IsDirty = false;
    public event DirtyChangedEventHandler DirtyChanged;

    /// <summary>
    /// Detaching before attaching keeps a replaced settings object from still raising into this
    /// tracker.
    /// </summary>
    private ApplicationSettingsBase TrackedSettings
    {
        get => _settings;
        set
        {
            if (_settings != null)
            {
                _settings.PropertyChanged -= Settings_PropertyChanged;
                _settings.SettingsLoaded -= Settings_Loaded;
                _settings.SettingsSaving -= Dirty_Saving;
                _settings.SettingChanging -= Settings_SettingChanging;
            }
            _settings = value;
            if (_settings != null)
            {
                _settings.PropertyChanged += Settings_PropertyChanged;
                _settings.SettingsLoaded += Settings_Loaded;
                _settings.SettingsSaving += Dirty_Saving;
                _settings.SettingChanging += Settings_SettingChanging;
            }
        }
    }

    private ApplicationSettingsBase _settings;
    /// <summary>
    /// The ref parameter is only read; the caller's variable is never written.
    /// </summary>
    public DirtyTracker(ref ApplicationSettingsBase settings)
    {
        TrackedSettings = settings;
    }

    private void Settings_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        IsDirty = true;
        if (DirtyChanged != null)
        {
            DirtyChanged(sender, e);
        }
    }

    private void Settings_Loaded(object sender, SettingsLoadedEventArgs e)
    {
        IsDirty = false;
        if (DirtyChanged != null)
        {
            // A null property name is the PropertyChanged convention for all properties changing
            // at once.
            DirtyChanged(sender, new System.ComponentModel.PropertyChangedEventArgs(null));
        }
    }

    /// <summary>
    /// Runs when saving begins, so the flag is cleared before the save has completed.
    /// </summary>
    private void Dirty_Saving(object sender, System.ComponentModel.CancelEventArgs e)
    {
        IsDirty = false;
        if (DirtyChanged != null)
        {
            DirtyChanged(sender, new System.ComponentModel.PropertyChangedEventArgs(null));
        }
    }
    private void Settings_SettingChanging(object sender, SettingChangingEventArgs e)
    {
    }
}
