using System.Configuration;

namespace ELLARIO.Fonty.Properties
{
    internal sealed partial class Settings
    {
        /// <summary>
        /// Mono mend: Mono's settings provider writes a setting still at its default as an empty
        /// value, which a Color reads back as Color.Empty. Each setting is given its own value
        /// before saving, so that value is written.
        /// </summary>
        public Settings()
        {
            SettingsSaving += (sender, e) =>
            {
                foreach (SettingsProperty property in Properties)
                    this[property.Name] = this[property.Name];
            };
        }
    }
}
