using System.Collections.Generic;

namespace Encore.DataContainers.Prescription
{
    /// <summary>
    /// A group of display settings and its place on the prescription screen.
    /// </summary>
    public class DeviceDisplaySettingGroup
    {
        /// <summary>
        /// Default constructor, starting with no settings.
        /// </summary>
        public DeviceDisplaySettingGroup()
        {
            this.DisplaySettings = new List<DeviceDisplaySetting>();
        }

        /// <summary>
        /// Id of the group.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Horizontal order of the group, starting at 1.
        /// </summary>
        public int HOrder { get; set; }

        /// <summary>
        /// Vertical order of the group, starting at 1.
        /// </summary>
        public int VOrder { get; set; }

        /// <summary>
        /// Relative width of the group's column.
        /// </summary>
        public int ColumnSpan { get; set; }

        /// <summary>
        /// The settings of the group, in display order.
        /// </summary>
        public List<DeviceDisplaySetting> DisplaySettings { get; set; }
    }
}
