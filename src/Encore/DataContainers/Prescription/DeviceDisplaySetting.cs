using System;
using System.Collections.Generic;

namespace Encore.DataContainers.Prescription
{
    /// <summary>
    /// One setting of a device prescription, with how it is displayed and entered.
    /// </summary>
    public class DeviceDisplaySetting
    {
        /// <summary>
        /// Id of the setting.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Id of the setting's tooltip text.
        /// </summary>
        public string ToolTipID { get; set; }

        /// <summary>
        /// Entry type of the setting: List, Range, Bool or Text.
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Whether the setting is shown.
        /// </summary>
        public bool Visible { get; set; }

        /// <summary>
        /// Whether the setting can be edited.
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Lowest value, or null for none.
        /// </summary>
        public string Min { get; set; }

        /// <summary>
        /// Highest value (or longest text), or null for none.
        /// </summary>
        public string Max { get; set; }

        /// <summary>
        /// Step between values, or null for none.
        /// </summary>
        public string Increment { get; set; }

        /// <summary>
        /// Type of the setting's values.
        /// </summary>
        public Type ValueType { get; set; }

        /// <summary>
        /// Current value of the setting.
        /// </summary>
        public object CurrentValue { get; set; }

        /// <summary>
        /// Values the setting can take: display key to stored value.
        /// </summary>
        public List<KeyValuePair<string, object>> Values { get; set; }
    }
}
