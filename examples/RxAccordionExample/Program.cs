/*
 * Builds sample prescription data in memory, shows it in three library controls on separate tabs
 * of one window, and reacts to their events. CreateDefinition supplies one screen layout, and
 * CreateModeSettings and CreateRx build prescriptions whose settings dictionaries are keyed by
 * setting id. The translations dictionary and the definition are shared by every control. The
 * controls are built and wired before Application.Run, which blocks until the window is closed.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Encore.DataContainers.Prescription;
using RxAccordionControlLib;
using RxAccordionControlLib.Properties;

namespace RxAccordionExample
{
    /// <summary>
    /// Example program that hosts the library's three controls, one to a tab.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Builds the sample data, shows it in each control and handles the controls' events.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            var application = new Application();
            // Keys are ids used by the sample data: the "Therapy" group id, the "Pressure" setting
            // id, the "APAP" mode value, and the "PressureTip" and "TubingTip" tooltip ids.
            var translations = new Dictionary<string, string>
            {
                { "Therapy", "Therapy settings" },
                { "Pressure", "Pressure (cmH2O)" },
                { "APAP", "Auto CPAP" },
                { "PressureTip", "Pressure delivered during therapy" },
                { "TubingTip", "Check the tubing before use" }
            };
            var definition = CreateDefinition();
            var window = new Window { Title = "RxAccordionControlLib example", Width = 1000, Height = 600 };

            // The control gets the translations at construction, and then the definition to
            // display.
            var rxSettings = new RxSettings(translations);
            rxSettings.DisplayDeviceDefinition(definition);
            rxSettings.ProcessSelectionChanged = true;
            rxSettings.DeviceDisplaySettingChanged += (sender, e) =>
            {
                // Takes the text before the first dot of the property name as the setting id. For
                // example, "Pressure.CurrentValue" gives "Pressure", which is looked up in the
                // event's group.
                var setting = rxSettings.GetDeviceSetting(e.FullSettingPropertyName.Split('.')[0], e.SettingGroupID);
                window.Title = e.FullSettingPropertyName + " in " + e.SettingGroupID + ": " + setting.CurrentValue;
            };

            // The ventilator prescription has a single mode.
            var ventSettings = CreateModeSettings("AC", "Volume", "APAP");
            // Add throws on a key that is already present. CreateModeSettings never adds
            // "Pressure", so this mode ends with four settings, Pressure holding 12.
            ventSettings.Add("Pressure", new DeviceDisplaySetting { Id = "Pressure", CurrentValue = 12 });
            var ventDisplay = new VentDisplaySettings();
            ventDisplay.DisplayRx(translations, CreateRx("Vent 100", ventSettings), new List<DeviceUIPrescriptionDefinition> { definition });
            ventDisplay.SetSendEnabled(true);
            ventDisplay.SendVentRxToMedia += (sender, e) => MessageBox.Show("Ventilator prescription sent to media.");

            var sleepDisplay = new SleepDisplaySettings();
            // Passes two mode dictionaries and a list holding the same definition twice, so both
            // collections have two entries.
            sleepDisplay.DisplayRx(translations, CreateRx("Sleep 200", CreateModeSettings("Standard", "Fixed", "CPAP"), CreateModeSettings("Auto", "Adaptive", "APAP")), new List<DeviceUIPrescriptionDefinition> { definition, definition });
            sleepDisplay.SetSendEnabled(true);
            sleepDisplay.SendSleepRxToMedia += (sender, e) => MessageBox.Show("Sleep-therapy prescription sent to media.");

            var tabs = new TabControl();
            tabs.Items.Add(new TabItem { Header = "Rx Settings", Content = rxSettings });
            tabs.Items.Add(new TabItem { Header = Resources.Ventilator, Content = ventDisplay });
            tabs.Items.Add(new TabItem { Header = Resources.SleepTherapy, Content = sleepDisplay });
            window.Content = tabs;
            // Blocks here, running the message loop until the window closes.
            application.Run(window);
        }

        /// <summary>
        /// Creates a definition with two groups side by side covering each setting type.
        /// </summary>
        /// <returns>The sample definition.</returns>
        private static DeviceUIPrescriptionDefinition CreateDefinition()
        {
            // Each pair uses the same string as both key and value.
            var modes = new List<KeyValuePair<string, object>>
            {
                new KeyValuePair<string, object>("CPAP", "CPAP"),
                new KeyValuePair<string, object>("APAP", "APAP")
            };
            // Both groups share VOrder 1 and differ in HOrder, 1 against 2, which places them side
            // by side. Equal ColumnSpan values give them equal relative widths.
            var therapy = new DeviceDisplaySettingGroup { Id = "Therapy", HOrder = 1, VOrder = 1, ColumnSpan = 5 };
            // CurrentValue is the whole first pair, not the string "CPAP". CreateModeSettings, by
            // contrast, stores TherapyMode as a plain string.
            therapy.DisplaySettings.Add(new DeviceDisplaySetting { Id = "TherapyMode", Type = "List", Visible = true, Enabled = true, ValueType = typeof(string), Values = modes, CurrentValue = modes[0] });
            // The limits and step are strings while the value is an int. This gives 4 to 20 in
            // steps of 1, with the starting value 10 inside that range.
            therapy.DisplaySettings.Add(new DeviceDisplaySetting { Id = "Pressure", ToolTipID = "PressureTip", Type = "Range", Visible = true, Enabled = true, Min = "4", Max = "20", Increment = "1", ValueType = typeof(int), CurrentValue = 10 });

            var circuit = new DeviceDisplaySettingGroup { Id = "Circuit", HOrder = 2, VOrder = 1, ColumnSpan = 5 };
            circuit.DisplaySettings.Add(new DeviceDisplaySetting { Id = "TubingType", ToolTipID = "TubingTip", Type = "Text", Visible = true, Enabled = true, Max = "30", CurrentValue = "Standard 22 mm" });
            circuit.DisplaySettings.Add(new DeviceDisplaySetting { Id = "Humidifier", Type = "Bool", Visible = true, Enabled = true, CurrentValue = true });

            var definition = new DeviceUIPrescriptionDefinition();
            // Groups are keyed by their own Id. Add throws on a duplicate, so group ids must
            // differ.
            definition.DisplaySettingsGroups.Add(therapy.Id, therapy);
            definition.DisplaySettingsGroups.Add(circuit.Id, circuit);
            return definition;
        }

        /// <summary>
        /// Creates the settings of one mode holding its Mode, ModeAttribute and TherapyMode.
        /// </summary>
        /// <param name="mode">The mode.</param>
        /// <param name="modeAttribute">The mode attribute.</param>
        /// <param name="therapyMode">The stored value of the TherapyMode setting.</param>
        /// <returns>The mode's settings keyed by setting id.</returns>
        private static Dictionary<string, DeviceDisplaySetting> CreateModeSettings(string mode, string modeAttribute, string therapyMode)
        {
            return new Dictionary<string, DeviceDisplaySetting>
            {
                { "Mode", new DeviceDisplaySetting { Id = "Mode", CurrentValue = mode } },
                { "ModeAttribute", new DeviceDisplaySetting { Id = "ModeAttribute", CurrentValue = modeAttribute } },
                { "TherapyMode", new DeviceDisplaySetting { Id = "TherapyMode", CurrentValue = therapyMode } }
            };
        }

        /// <summary>
        /// Creates a prescription with one settings dictionary for each mode.
        /// </summary>
        /// <param name="device">The device name.</param>
        /// <param name="modes">The settings of each mode.</param>
        /// <returns>The sample prescription.</returns>
        private static DeviceRxData CreateRx(string device, params Dictionary<string, DeviceDisplaySetting>[] modes)
        {
            // The params array is copied into a list, one entry per mode in argument order.
            // InteractionTime records the moment the data is built.
            return new DeviceRxData
            {
                Device = device,
                CircuitType = "Passive",
                ModelNumber = "M-100",
                Equipment = new Equipment { SerialNumber = "SN-0001" },
                InteractionTime = DateTime.Now,
                DeviceRxSettings = new List<Dictionary<string, DeviceDisplaySetting>>(modes)
            };
        }
    }
}
