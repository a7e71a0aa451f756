using System.Configuration;

namespace Pen_Utilities.Properties
{
    internal sealed partial class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("localhost")]
        public string Hostname
        {
            get
            {
                return (string)this["Hostname"];
            }
        }
    }
}
