using Encore.DataContainers.Prescription;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace RxAccordionControlLib
{
    /// <summary>
    /// User control allows the operator to view multiple sleep mode settings and send to media
    /// </summary>
    public partial class SleepDisplaySettings : UserControl
    {
        private IDictionary<string, string> translations;
        private DeviceRxData deviceRx;
        private IList<DeviceUIPrescriptionDefinition> deviceDefinitions;

        private const string SETTINGS_ATTRIBUTE_MODE = "Mode";
        private const string SETTINGS_ATTRIBUTE_MODE_ATTRIBUTE = "ModeAttribute";
        private const string SETTING_MODEL_NUMBER = "ModelNumber";

        /// <summary>
        /// Event fired when the send button is clicked. This event is received by the media manager.
        /// </summary>
        public event EventHandler SendSleepRxToMedia;

        /// <summary>
        /// Bare bones constructor
        /// </summary>
        public SleepDisplaySettings()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This method displays the prescription sent in. It requires that translations, a device rx, and the device rx definition exist.
        /// </summary>
        /// <param name="translations">The translations for the device rx that is passed in </param>
        /// <param name="deviceRx">The device rx to display</param>
        /// <param name="deviceDefinitions">The upper and lower boundaries</param>
        public void DisplayRx(IDictionary<string, string> translations, DeviceRxData deviceRx, IList<DeviceUIPrescriptionDefinition> deviceDefinitions)
        {
            // An empty dictionary replaces null so every later TryGetValue needs no null check.
            if (translations == null)
            {
                this.translations = new Dictionary<string, string>();
            }
            else
            {
                this.translations = translations;
            }

            this.deviceRx = deviceRx;
            this.deviceDefinitions = deviceDefinitions;

            // Clearing first means a null or empty prescription never leaves the previous one's
            // rows or headers showing, or Send enabled.
            this.ClearRx();

            // make sure the device rx is not null 
            if (deviceRx == null || deviceDefinitions == null)
            {
                ShowNoRx();
                return;
            }

            if (this.deviceRx.DeviceRxSettings == null)
            {
                ShowNoRx();
                return;
            }

            // One settings entry is single mode (tab 0), two are dual mode (tab 1). A count above
            // two matches no branch, so the control stays as ClearRx left it.
            if (this.deviceRx.DeviceRxSettings.Count == 1)
            {
                ShowSingleModeRx();
            }
            else if (this.deviceRx.DeviceRxSettings.Count == 2)
            {
                ShowDualModeRx();
            }
            else if (this.deviceRx.DeviceRxSettings.Count == 0)
            {
                ShowNoRx();
            }
        }

        /// <summary>
        /// ClearRx disables Send on every DisplayRx; only this method enables it again.
        /// </summary>
        public void SetSendEnabled(bool enabled)
        {
            this.btnSend.IsEnabled = enabled;
        }

        /// <summary>
        /// Clear the Rx from the display
        /// </summary>
        public void ClearRx()
        {
            RxHolder.SelectedIndex = 0;

            SingleMode_ModeValue.Text = string.Empty;
            SingleMode_DeviceValue.Text = string.Empty;
            SingleMode_ModeAttributeValue.Text = string.Empty;
            SingleMode_SerialNumberValue.Text = string.Empty;
            SingleMode_IssuedOnValue.Text = string.Empty;

            DualMode_ModeValue.Text = string.Empty;
            DualMode_DeviceValue.Text = string.Empty;
            DualMode_ModeAttributeValue.Text = string.Empty;
            DualMode_SerialNumberValue.Text = string.Empty;
            DualMode_IssuedOnValue.Text = string.Empty;

            this.btnSend.IsEnabled = false;

            // ShowRx rebuilds rows on each display, so both children and row definitions must go,
            // or new rows would be appended after the old ones.
            gridSingleModeSettings.Children.Clear();
            gridDualModeSettings.Children.Clear();

            gridSingleModeSettings.RowDefinitions.Clear();
            gridDualModeSettings.RowDefinitions.Clear();

            singleScollViewer.Visibility = Visibility.Hidden;
            dualScrollViewer.Visibility = Visibility.Hidden;
        }

        private void btnSend_Click(object sender, RoutedEventArgs e)
        {
            if (SendSleepRxToMedia != null)
            {
                // The sender passed on is the clicked button, not this control.
                SendSleepRxToMedia(sender, new EventArgs());
            }
        }

        #region Single Mode

        /// <summary>
        /// Show a single mode prescription
        /// </summary>
        private void ShowSingleModeRx()
        {
            RxHolder.SelectedIndex = 0;
            ShowRx(SingleMode_DeviceValue, SingleMode_ModeValue, SingleMode_ModeAttributeValue, SingleMode_SerialNumberValue, SingleMode_IssuedOnValue, gridSingleModeSettings);
            RxHolder.Visibility = Visibility.Visible;
            singleScollViewer.Visibility = Visibility.Visible;
        }
        #endregion

        #region Dual Mode

        /// <summary>
        /// Show a dual mode prescription
        /// </summary>
        private void ShowDualModeRx()
        {
            RxHolder.SelectedIndex = 1;
            ShowRx(DualMode_DeviceValue, DualMode_ModeValue, DualMode_ModeAttributeValue, DualMode_SerialNumberValue, DualMode_IssuedOnValue, gridDualModeSettings);
            RxHolder.Visibility = Visibility.Visible;
            dualScrollViewer.Visibility = Visibility.Visible;
        }

        #endregion

        /// <summary>
        /// This method requires the values to place in the text blocks sent in. It references the deviceRx to fill in the details and will
        /// dynamically create and position the settings in the specified grid.
        /// </summary>
        /// <param name="deviceValueBlock">the device value block to fill in</param>
        /// <param name="modeValueBlock">the mode value block to fill in</param>
        /// <param name="modeAttributeValueBlock">the mode attribute value block to fill in</param>
        /// <param name="serialNumberValueBlock">the serial number value block to fill in</param>
        /// <param name="issuedOnValueBlock">the issued on date value block to fill in</param>
        /// <param name="gridToUse">the grid to fill with the setting</param>
        private void ShowRx(TextBlock deviceValueBlock, TextBlock modeValueBlock, TextBlock modeAttributeValueBlock, TextBlock serialNumberValueBlock, TextBlock issuedOnValueBlock, Grid gridToUse)
        {
            // get the device translation
            string device;
            // Untranslated ids and values fall back to their raw text throughout.
            if (!translations.TryGetValue(deviceRx.Device, out device))
            {
                device = deviceRx.Device;
            }

            // get the mode translation
            string mode;
            // DeviceRxSettings[0] must hold Mode and ModeAttribute entries with non-null current
            // values; the dictionary indexer throws KeyNotFoundException on a missing key.
            if (!translations.TryGetValue(deviceRx.DeviceRxSettings[0][SETTINGS_ATTRIBUTE_MODE].CurrentValue.ToString(), out mode))
            {
                mode = deviceRx.DeviceRxSettings[0][SETTINGS_ATTRIBUTE_MODE].CurrentValue.ToString();
            }

            // get the mode attribute translation
            string modeAttribute;
            if (!translations.TryGetValue(deviceRx.DeviceRxSettings[0][SETTINGS_ATTRIBUTE_MODE_ATTRIBUTE].CurrentValue.ToString(), out modeAttribute))
            {
                modeAttribute = deviceRx.DeviceRxSettings[0][SETTINGS_ATTRIBUTE_MODE_ATTRIBUTE].CurrentValue.ToString();
            }

            // set up the combined sections
            // populate the labels to the left
            deviceValueBlock.Text = device;
            modeValueBlock.Text = mode;
            modeAttributeValueBlock.Text = modeAttribute;
            serialNumberValueBlock.Text = deviceRx.Equipment.SerialNumber;
            // The date uses the current culture's short date pattern.
            issuedOnValueBlock.Text = deviceRx.InteractionTime.ToShortDateString();

            // incremented for the row to fill out
            int row = 0;
            
            int rxIndex = 0;
            // Each definition is paired with the settings entry at the same index, so there must
            // be no more definitions than entries in DeviceRxSettings. The first is the primary
            // mode and any later one is drawn as a secondary block.
            foreach (DeviceUIPrescriptionDefinition deviceDefinition in deviceDefinitions)
            {
                if (rxIndex > 0)
                {
                    string secondaryMode = string.Empty;
                    string modeAttrib = string.Empty;
                    // The secondary settings entry must likewise hold Mode and ModeAttribute with
                    // non-null values.
                    if (!translations.TryGetValue(deviceRx.DeviceRxSettings[rxIndex][SETTINGS_ATTRIBUTE_MODE].CurrentValue.ToString(), out secondaryMode))
                    {
                        secondaryMode = deviceRx.DeviceRxSettings[rxIndex][SETTINGS_ATTRIBUTE_MODE].CurrentValue.ToString();
                    }

                    if (!translations.TryGetValue(deviceRx.DeviceRxSettings[rxIndex][SETTINGS_ATTRIBUTE_MODE_ATTRIBUTE].CurrentValue.ToString(), out modeAttrib))
                    {
                        modeAttrib = deviceRx.DeviceRxSettings[rxIndex][SETTINGS_ATTRIBUTE_MODE_ATTRIBUTE].CurrentValue.ToString();
                    }

                    RowDefinition seporatorRow = CreateRowDefinition();
                    gridToUse.RowDefinitions.Add(seporatorRow);

                    // add the title label to the grid
                    string rxTitle = "Secondary Rx";
                    // The separator row just added stays empty. From a grid of four rows this
                    // gives separator row 4, title 5, mode 6 and attribute 7, and the next group
                    // starts at 8.
                    row = gridToUse.RowDefinitions.Count;
                    CreateTitleLabel(rxTitle, row, gridToUse);

                    RowDefinition modeRow = CreateRowDefinition();
                    gridToUse.RowDefinitions.Add(modeRow);

                    CreateDisplayLabel("Secondary Mode", row + 1, gridToUse);
                    CreateValueDisplayLabel(secondaryMode, row + 1, gridToUse, "secondaryMode");

                    RowDefinition modeAttribRow = CreateRowDefinition();
                    gridToUse.RowDefinitions.Add(modeAttribRow);

                    CreateDisplayLabel("Secondary Mode Attribute", row + 2, gridToUse);
                    CreateValueDisplayLabel(modeAttrib, row + 2, gridToUse, "secondaryModeAttribute");

                    // This row gives row + 2 its own definition; without it the attribute label
                    // would point past the last row.
                    gridToUse.RowDefinitions.Add(CreateRowDefinition());
                }

                foreach (DeviceDisplaySettingGroup settingGroup in deviceDefinition.DisplaySettingsGroups.Values)
                {
                    // verify that some settings are visible since if they are not visible then we have no reason to show the group
                    IEnumerable<DeviceDisplaySetting> hiddenSettings = settingGroup.DisplaySettings.Where(s => !s.Visible);
                    // A group is drawn when at least one setting is visible. If all its visible
                    // settings are disabled, it still gets a title and spacer row but no setting
                    // rows.
                    if (hiddenSettings == null || hiddenSettings.Count() != settingGroup.DisplaySettings.Count())
                    {
                        row = gridToUse.RowDefinitions.Count;
                        RowDefinition groupIdRow = CreateRowDefinition();
                        gridToUse.RowDefinitions.Add(groupIdRow);

                        // group id
                        string groupId;
                        if (!translations.TryGetValue(settingGroup.Id, out groupId))
                        {
                            groupId = settingGroup.Id;
                        }

                        CreateTitleLabel(groupId, row, gridToUse);
                        int groupRow = row + 1;

                        // This loop makes one extra pass that adds a blank spacer row. From an
                        // empty grid, a group of three with two shown gives title 0, settings 1
                        // and 2, and spacer 3.
                        for (int i = 0; i < settingGroup.DisplaySettings.Count + 1; i++)
                        {
                            RowDefinition dispSettingRow = CreateRowDefinition();

                            if (i < settingGroup.DisplaySettings.Count)
                            {
                                DeviceDisplaySetting displaySetting = settingGroup.DisplaySettings[i];

                                // only create it if its visable
                                if (displaySetting.Enabled && displaySetting.Visible)
                                {
                                    // Rows are added only for shown settings, and groupRow
                                    // advances only with them, so skipped settings leave no gap.
                                    gridToUse.RowDefinitions.Add(dispSettingRow);

                                    // attribute
                                    string displayLabelText;
                                    if (!translations.TryGetValue(displaySetting.Id, out displayLabelText))
                                    {
                                        displayLabelText = displaySetting.Id;
                                    }

                                    CreateDisplayLabel(displayLabelText, groupRow, gridToUse);

                                    string value = string.Empty;

                                    // The prescription's own value wins. The model number, then
                                    // the definition's current value, are used only when the
                                    // prescription has no entry for this setting id.
                                    if (deviceRx.DeviceRxSettings[rxIndex].ContainsKey(displaySetting.Id))
                                    {
                                        if (displaySetting.Values != null && displaySetting.Values.Count > 0)
                                        {
                                            // Values pairs a display key with a stored value and
                                            // is matched on string form. For Values [("Off", 0),
                                            // ("On", 1)] and a current value of 1, the key is
                                            // "On". With no match, FirstOrDefault gives a default
                                            // pair whose key is null, and the raw value is shown.
                                            KeyValuePair<string, object> kvp = displaySetting.Values.FirstOrDefault(x => x.Value.ToString() == deviceRx.DeviceRxSettings[rxIndex][displaySetting.Id].CurrentValue.ToString());
                                            if (string.IsNullOrEmpty(kvp.Key))
                                            {
                                                value = deviceRx.DeviceRxSettings[rxIndex][displaySetting.Id].CurrentValue.ToString();
                                            }
                                            else if (!translations.TryGetValue(kvp.Key, out value))
                                            {
                                                // A matched key with no translation shows the raw
                                                // stored value, such as "1", not the key.
                                                value = deviceRx.DeviceRxSettings[rxIndex][displaySetting.Id].CurrentValue.ToString();
                                            }
                                        }
                                        else
                                        {
                                            value = deviceRx.DeviceRxSettings[rxIndex][displaySetting.Id].CurrentValue.ToString();
                                        }
                                    }
                                     else if (String.Compare(displaySetting.Id, SETTING_MODEL_NUMBER, true) == 0)
                                    {
                                        // The id is compared without regard to case, so
                                        // "modelnumber" also takes the device's model number.
                                        value = this.deviceRx.ModelNumber;
                                    }
                                    else if (displaySetting.CurrentValue == null)
                                    {
                                        value = displaySetting.Id + ": Not found in prescription.";
                                    }
                                     else if (displaySetting.Values != null && displaySetting.Values.Count > 0)
                                    {
                                        KeyValuePair<string, object> kvp = displaySetting.Values.FirstOrDefault(x => x.Value.ToString() == displaySetting.CurrentValue.ToString());
                                        if (string.IsNullOrEmpty(kvp.Key))
                                        {
                                            value = displaySetting.CurrentValue.ToString();
                                        }
                                         else if (!translations.TryGetValue(kvp.Key, out value))
                                        {
                                            value = displaySetting.CurrentValue.ToString();
                                        }
                                    }
                                    else
                                    {
                                        value = displaySetting.CurrentValue.ToString();
                                    }
                                    
                                    // This becomes the label's Name, so group id and setting id
                                    // together must form a valid WPF element name or the Name
                                    // setter throws.
                                    string nameText = settingGroup.Id + "_" + displaySetting.Id;

                                    CreateValueDisplayLabel(value, groupRow, gridToUse, nameText);
                                    groupRow++;
                                }
                            }
                            else
                            {
                                gridToUse.RowDefinitions.Add(dispSettingRow);
                            }
                        }
                    }
                }

                rxIndex++;
            }
        }

        #region Helper Methods

        /// <summary>
        /// Show that there is no rx for the device if the rx is null
        /// we need to reset all screens
        /// </summary>
        private void ShowNoRx()
        {
            // Only the single-mode tab is reset here; DisplayRx runs ClearRx first, which also
            // empties and hides the dual-mode tab.
            RxHolder.SelectedIndex = 0;

            SingleMode_ModeValue.Text = string.Empty;
            SingleMode_DeviceValue.Text = string.Empty;
            SingleMode_ModeAttributeValue.Text = string.Empty;
            SingleMode_SerialNumberValue.Text = string.Empty;
            SingleMode_IssuedOnValue.Text = string.Empty;

            this.btnSend.IsEnabled = false;
            singleScollViewer.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Create a UI row definition
        /// </summary>
        /// <returns>The row definition created</returns>
        private RowDefinition CreateRowDefinition()
        {
            RowDefinition row = new RowDefinition();
            // With Auto the row is sized to its content; the 5 does not set a height.
            row.Height = new GridLength(5, GridUnitType.Auto);
            return row;
        }

        /// <summary>
        /// Create a title label for use
        /// </summary>
        /// <param name="title">The label text</param>
        /// <param name="row">The row to add to</param>
        /// <param name="gridToCreateIn">The grid to add to</param>
        private void CreateTitleLabel(string title, int row, Grid gridToCreateIn)
        {
            Label groupIdLabel = new Label();
            groupIdLabel.Content = title;
            groupIdLabel.Foreground = new SolidColorBrush(Color.FromRgb(0, 81, 151));
            groupIdLabel.Background = new SolidColorBrush(Color.FromRgb(202, 219, 235));
            groupIdLabel.FontFamily = new FontFamily("Verdana");
            groupIdLabel.VerticalAlignment = System.Windows.VerticalAlignment.Center;

            Grid.SetRow(groupIdLabel, row);
            Grid.SetColumn(groupIdLabel, 0);
            // Titles span both the label column and the value column.
            Grid.SetColumnSpan(groupIdLabel, 2);

            gridToCreateIn.Children.Add(groupIdLabel);
        }

        /// <summary>
        /// Create a display label for the UI
        /// </summary>
        /// <param name="text">Text to display</param>
        /// <param name="row">Row to display for</param>
        /// <param name="gridToCreateIn">Grid to add to</param>
        private void CreateDisplayLabel(string text, int row, Grid gridToCreateIn)
        {
            Label label = new Label();
            // A TextBlock lets long text wrap and stops Label from treating an underscore as an
            // access-key marker, as it does with plain string content.
            TextBlock block = new TextBlock();
            block.Text = text;
            block.TextWrapping = TextWrapping.Wrap;
            label.Content = block;
            label.ToolTip = text;
            label.FontFamily = new FontFamily("Verdana");
            label.Foreground = new SolidColorBrush(Color.FromRgb(99, 99, 99));
            label.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            Grid.SetRow(label, row);
            Grid.SetColumn(label, 0);
            gridToCreateIn.Children.Add(label);
        }

        /// <summary>
        /// Create a display label for the UI
        /// </summary>
        /// <param name="value">Text to display</param>
        /// <param name="row">Row to display for</param>
        /// <param name="gridToCreateIn">Grid to add to</param>
        /// <param name="name">the name to give the label so we can locate it later for updating</param>
        private void CreateValueDisplayLabel(string value, int row, Grid gridToCreateIn, string name)
        {
            Label label = new Label();
            label.Name = name;
            TextBlock block = new TextBlock();
            block.Text = value;
            block.TextWrapping = TextWrapping.Wrap;
            label.Content = block;
            label.ToolTip = value;
            label.FontFamily = new FontFamily("Verdana");
            label.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            Grid.SetRow(label, row);
            Grid.SetColumn(label, 1);
            gridToCreateIn.Children.Add(label);
        }

        #endregion
    }
}
