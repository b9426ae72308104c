using System;

namespace RxAccordionControlLib
{
    /// <summary>
    /// Arguments passed to user when trying to edit a device Prescription
    /// </summary>
    public class DeviceDisplaySettingEventArg : EventArgs
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="fullSettingPropertyName">Full property name of device display setting</param>
        /// <param name="settingGroupID">Property name of device display setting group</param>
        public DeviceDisplaySettingEventArg(string fullSettingPropertyName, string settingGroupID)
        {
            // Values are stored as given with no null or empty check, and the public setters let
            // any handler replace them after construction.
            this.FullSettingPropertyName = fullSettingPropertyName;
            // The group ID is taken separately and never derived from or checked against the full
            // setting name.
            this.SettingGroupID = settingGroupID;
        }

        /// <summary>
        /// Full property name of device display setting
        /// </summary>
        public string FullSettingPropertyName { get; set; }

        /// <summary>
        /// Property name of device display setting group
        /// </summary>
        public string SettingGroupID { get; set; }
    }
}
