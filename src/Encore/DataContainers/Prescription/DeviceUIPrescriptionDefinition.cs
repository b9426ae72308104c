using System.Collections.Generic;

namespace Encore.DataContainers.Prescription
{
    /// <summary>
    /// Definition of a device's prescription screen: its groups of display settings.
    /// </summary>
    public class DeviceUIPrescriptionDefinition
    {
        /// <summary>
        /// Default constructor, starting with no groups.
        /// </summary>
        public DeviceUIPrescriptionDefinition()
        {
            this.DisplaySettingsGroups = new Dictionary<string, DeviceDisplaySettingGroup>();
        }

        /// <summary>
        /// The groups of display settings, keyed by group id (case sensitive).
        /// </summary>
        public Dictionary<string, DeviceDisplaySettingGroup> DisplaySettingsGroups { get; set; }
    }
}
