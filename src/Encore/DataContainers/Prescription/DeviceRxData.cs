using System;
using System.Collections.Generic;

namespace Encore.DataContainers.Prescription
{
    /// <summary>
    /// A device prescription as read from the device or media.
    /// </summary>
    public class DeviceRxData
    {
        /// <summary>
        /// Name of the device.
        /// </summary>
        public string Device { get; set; }

        /// <summary>
        /// Circuit type of the device.
        /// </summary>
        public string CircuitType { get; set; }

        /// <summary>
        /// Model number of the device.
        /// </summary>
        public string ModelNumber { get; set; }

        /// <summary>
        /// The equipment the prescription is for.
        /// </summary>
        public Equipment Equipment { get; set; }

        /// <summary>
        /// When the prescription was issued.
        /// </summary>
        public DateTime InteractionTime { get; set; }

        /// <summary>
        /// The settings of each mode, keyed by setting id: one entry is single mode, two are dual mode.
        /// </summary>
        public List<Dictionary<string, DeviceDisplaySetting>> DeviceRxSettings { get; set; }
    }
}
