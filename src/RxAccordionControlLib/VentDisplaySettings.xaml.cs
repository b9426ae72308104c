/*
 * Shows one device prescription on one of two layouts, chosen by how many setting sets the
 * prescription holds. DisplayRx stores the translations, prescription and definitions in fields,
 * calls ClearRx, then picks ShowNoRx, ShowSingleModeRx or ShowDualModeRx from the count of
 * DeviceRxSettings. Both mode views go through ShowRx, which fills the header text blocks and
 * builds grid rows of label and value pairs from the definitions, using the translations
 * dictionary for display text where it has a key and the raw id or value where it does not. ShowRx
 * reads the fields, so DisplayRx must set them first. ClearRx disables the send button, so a
 * caller must call SetSendEnabled after DisplayRx to let the button raise SendVentRxToMedia.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Encore.DataContainers.Prescription;
using RxAccordionControlLib.Properties;

namespace RxAccordionControlLib
{
    /// <summary>
    /// Interaction logic for VentDisplaySettings.xaml
    /// </summary>
    public partial class VentDisplaySettings : UserControl
    {
        #region Constants
        /// <summary>
        /// Mode and mode attribute are read from each setting set; the model number key is compared
        /// case-insensitively against display setting ids that the prescription itself lacks.
        /// </summary>
        private const string SETTINGS_ATTRIBUTE_MODE = "Mode";
        private const string SETTINGS_ATTRIBUTE_MODE_ATTRIBUTE = "ModeAttribute";
        private const string SETTING_MODEL_NUMBER = "ModelNumber";
        #endregion
        #region Property Variables
        /// <summary>
        /// Never null once DisplayRx has run, because a null argument is replaced by an empty
        /// dictionary; each lookup then falls back to the untranslated text.
        /// </summary>
        private IDictionary<string, string> translations;
        private DeviceRxData deviceRx;
        /// <summary>
        /// Walked in order by ShowRx, where definition n is paired with DeviceRxSettings[n].
        /// </summary>
        private IList<DeviceUIPrescriptionDefinition> deviceDefinitions;
        #endregion
        #region Constructors
        public VentDisplaySettings()
        {
            InitializeComponent();
        }
        #endregion
        #region Events
        /// <summary>
        /// Raised by the send button with the button as sender and empty EventArgs.
        /// </summary>
        public event EventHandler SendVentRxToMedia;
        #endregion
        #region Methods
        /// <summary>
        /// With three or more setting sets none of the branches below match, so the control stays
        /// in the cleared state left by ClearRx.
        /// </summary>
        public void DisplayRx(IDictionary<string, string> translations, DeviceRxData deviceRx, IList<DeviceUIPrescriptionDefinition> deviceDefinitions)
        {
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
            // Clearing before any branch matters because ShowRx numbers new rows from the grid's
            // current RowDefinitions.Count; rows left from an earlier prescription would push the
            // new ones down.
            this.ClearRx();

            if (deviceRx == null || deviceDefinitions == null)
            {
                this.ShowNoRx();
                return;
            }

            // A prescription with no settings list is shown the same way as no prescription.
            if (this.deviceRx.DeviceRxSettings == null)
            {
                this.ShowNoRx();
                return;
            }

            // One setting set uses the single-mode layout; two use the dual-mode layout.
            if (this.deviceRx.DeviceRxSettings.Count == 1)
            {
                this.ShowSingleModeRx();
            }
            else if (this.deviceRx.DeviceRxSettings.Count == 2)
            {
                this.ShowDualModeRx();
            }
            else if (this.deviceRx.DeviceRxSettings.Count == 0)
            {
                this.ShowNoRx();
            }
        }

        /// <summary>
        /// After DisplayRx the button is always disabled, so this is how the caller turns sending
        /// back on.
        /// </summary>
        public void SetSendEnabled(bool enabled)
        {
            this.btnSend.IsEnabled = enabled;
        }

        /// <summary>
        /// Row definitions are removed along with the child labels, since ShowRx places labels by
        /// counting existing row definitions.
        /// </summary>
        public void ClearRx()
        {
            this.RxHolder.SelectedIndex = 0;
            this.SingleMode_ModeValue.Text = string.Empty;
            this.SingleMode_DeviceValue.Text = string.Empty;
            this.SingleMode_ModeAttributeValue.Text = string.Empty;
            this.SingleMode_SerialNumberValue.Text = string.Empty;
            this.SingleMode_IssuedOnValue.Text = string.Empty;
            this.DualMode_ModeValue.Text = string.Empty;
            this.DualMode_DeviceValue.Text = string.Empty;
            this.DualMode_ModeAttributeValue.Text = string.Empty;
            this.DualMode_SerialNumberValue.Text = string.Empty;
            this.DualMode_IssuedOnValue.Text = string.Empty;
            this.btnSend.IsEnabled = false;
            this.gridSingleModeSettings.Children.Clear();
            this.gridDualModeSettings.Children.Clear();
            this.gridSingleModeSettings.RowDefinitions.Clear();
            this.gridDualModeSettings.RowDefinitions.Clear();
            this.singleScollViewer.Visibility = Visibility.Hidden;
            this.dualScrollViewer.Visibility = Visibility.Hidden;
        }

        private void btnSend_Click(object sender, RoutedEventArgs e)
        {
            // With no subscriber the click does nothing.
            if (SendVentRxToMedia != null)
            {
                this.SendVentRxToMedia(sender, new EventArgs());
            }
        }

        /// <summary>
        /// Displays new single mode settings prescription
        /// </summary>
        private void ShowSingleModeRx()
        {
            // Item 0 of RxHolder holds the single-mode layout; the grid is filled before the
            // scroll viewer is made visible.
            this.RxHolder.SelectedIndex = 0;
            this.ShowRx(this.SingleMode_DeviceValue, this.SingleMode_ModeValue, this.SingleMode_ModeAttributeValue, this.SingleMode_SerialNumberValue, this.SingleMode_IssuedOnValue, this.gridSingleModeSettings);
            this.RxHolder.Visibility = Visibility.Visible;
            this.singleScollViewer.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Displays new Dual Mode settings prescription
        /// </summary>
        private void ShowDualModeRx()
        {
            // Item 1 of RxHolder holds the dual-mode layout.
            this.RxHolder.SelectedIndex = 1;
            this.ShowRx(this.DualMode_DeviceValue, this.DualMode_ModeValue, this.DualMode_ModeAttributeValue, this.DualMode_SerialNumberValue, this.DualMode_IssuedOnValue, this.gridDualModeSettings);
            this.RxHolder.Visibility = Visibility.Visible;
            this.dualScrollViewer.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Creates labels and value labels and adds them to the setting groups grid
        /// </summary>
        private void ShowRx(TextBlock deviceValueBlock, TextBlock modeValueBlock, TextBlock modeAttributeValueBlock, TextBlock serialNumberValueBlock, TextBlock issuedOnValueBlock, Grid gridToUse)
        {
            // Header values always come from the first setting set, even in dual mode; the second
            // set's mode and attribute appear as grid rows instead.
            string mode;
            if (!translations.TryGetValue(deviceRx.Device, out string device))
            {
                device = deviceRx.Device;
            }

            if (!translations.TryGetValue(deviceRx.DeviceRxSettings[0][SETTINGS_ATTRIBUTE_MODE].CurrentValue.ToString(), out mode))
            {
                mode = deviceRx.DeviceRxSettings[0][SETTINGS_ATTRIBUTE_MODE].CurrentValue.ToString();
            }

            if (!translations.TryGetValue(deviceRx.DeviceRxSettings[0][SETTINGS_ATTRIBUTE_MODE_ATTRIBUTE].CurrentValue.ToString(), out string attribute))
            {
                attribute = deviceRx.DeviceRxSettings[0][SETTINGS_ATTRIBUTE_MODE_ATTRIBUTE].CurrentValue.ToString();
            }

            if (!translations.TryGetValue(deviceRx.CircuitType, out string circuitType))
            {
                circuitType = deviceRx.CircuitType;
            }

            deviceValueBlock.Text = device;
            modeValueBlock.Text = mode;
            modeAttributeValueBlock.Text = attribute;
            serialNumberValueBlock.Text = deviceRx.Equipment.SerialNumber;
            issuedOnValueBlock.Text = deviceRx.InteractionTime.ToShortDateString();

            // currentRow tracks where the next title goes; rxIndex pairs each definition with the
            // setting set of the same position.
            var currentRow = 0;
            var rxIndex = 0;

            foreach (var deviceUiPrescriptionDefinition in deviceDefinitions)
            {
                // Every definition after the first gets a secondary block first. Tracing a grid
                // with N rows: a row is added (N+1 rows), the title goes to row N+1, then mode to
                // N+2 and attribute to N+3, and a fourth row is added, so row N stays empty as a
                // gap.
                if (rxIndex > 0)
                {
                    string secondaryMode = string.Empty;
                    string secondaryModeAttribute = string.Empty;

                    if (!translations.TryGetValue(deviceRx.DeviceRxSettings[rxIndex][SETTINGS_ATTRIBUTE_MODE].CurrentValue.ToString(), out secondaryMode))
                    {
                        secondaryMode = deviceRx.DeviceRxSettings[rxIndex][SETTINGS_ATTRIBUTE_MODE].CurrentValue.ToString();
                    }

                    if (!translations.TryGetValue(deviceRx.DeviceRxSettings[rxIndex][SETTINGS_ATTRIBUTE_MODE_ATTRIBUTE].CurrentValue.ToString(), out secondaryModeAttribute))
                    {
                        secondaryModeAttribute = deviceRx.DeviceRxSettings[rxIndex][SETTINGS_ATTRIBUTE_MODE_ATTRIBUTE].CurrentValue.ToString();
                    }
                    RowDefinition secondaryTitleRow = this.CreateRowDefinition();
                    gridToUse.RowDefinitions.Add(secondaryTitleRow);

                    string secondaryRxTitle = "Secondary Rx";
                    // Read after the row is added, so this is one past the row just added, unlike
                    // the group titles below.
                    currentRow = gridToUse.RowDefinitions.Count;
                    this.CreateTitleLabel(secondaryRxTitle, currentRow, gridToUse);

                    RowDefinition secondaryModeRow = this.CreateRowDefinition();
                    gridToUse.RowDefinitions.Add(secondaryModeRow);

                    this.CreateDisplayLabel("Secondary Mode", currentRow + 1, gridToUse);
                    this.CreateValueDisplayLabel(secondaryMode, currentRow + 1, gridToUse, "secondaryMode");

                    RowDefinition secondaryAttributeRow = this.CreateRowDefinition();
                    gridToUse.RowDefinitions.Add(secondaryAttributeRow);

                    this.CreateDisplayLabel("Secondary Mode Attribute", currentRow + 2, gridToUse);
                    this.CreateValueDisplayLabel(secondaryModeAttribute, currentRow + 2, gridToUse, "secondaryModeAttribute");
                    gridToUse.RowDefinitions.Add(this.CreateRowDefinition());
                }

                foreach (var uiSettingGroup in deviceUiPrescriptionDefinition.DisplaySettingsGroups.Values)
                {
                    var hiddenSettings = uiSettingGroup.DisplaySettings.Where(s => !s.Visible);

                    if (hiddenSettings != null)
                    {
                        // A group is drawn only if at least one setting is visible; a group whose
                        // settings are all hidden, or that has no settings at all, adds no rows.
                        if (hiddenSettings.Count() != uiSettingGroup.DisplaySettings.Count())
                        {
                            // Taken before the row is added, so the title sits on the row added
                            // here.
                            currentRow = gridToUse.RowDefinitions.Count;
                            RowDefinition currentRowDefinition = this.CreateRowDefinition();
                            gridToUse.RowDefinitions.Add(currentRowDefinition);

                            if (!translations.TryGetValue(uiSettingGroup.Id, out string title))
                            {
                                title = uiSettingGroup.Id;
                            }

                            this.CreateTitleLabel(title, currentRow, gridToUse);

                            // Advances only for settings actually shown, so value rows stay packed
                            // under the title with no gaps for skipped settings.
                            int displaySettingRow = currentRow + 1;

                            // The loop runs one pass past the last setting to add a trailing
                            // spacer row. Example: three settings with one disabled give a title
                            // row, two setting rows and one spacer, four rows in all.
                            for (int i = 0; i < uiSettingGroup.DisplaySettings.Count + 1; ++i)
                            {
                                RowDefinition rowDefinition = this.CreateRowDefinition();

                                if (i < uiSettingGroup.DisplaySettings.Count)
                                {
                                    var displaySetting = uiSettingGroup.DisplaySettings[i];
                                    // A visible but disabled setting counted as not hidden in the
                                    // group test above, so a group whose visible settings are all
                                    // disabled still gets a title and a spacer row.
                                    if (displaySetting.Enabled && displaySetting.Visible)
                                    {
                                        gridToUse.RowDefinitions.Add(rowDefinition);

                                        if (!translations.TryGetValue(displaySetting.Id, out string displayLabelText))
                                        {
                                            displayLabelText = displaySetting.Id;
                                        }

                                        this.CreateDisplayLabel(displayLabelText, displaySettingRow, gridToUse);

                                        string settingText = string.Empty;
                                        // The value comes first from the prescription set; failing
                                        // that the prescription's model number for the model
                                        // number id, then the definition's own CurrentValue, and
                                        // finally a not-found message.
                                        if (deviceRx.DeviceRxSettings[rxIndex].ContainsKey(displaySetting.Id))
                                        {
                                            if (displaySetting.Values != null && displaySetting.Values.Count > 0)
                                            {
                                                // Values holds key and value pairs; the entry whose
                                                // value has the same string form as the prescription
                                                // value is chosen. With no match the default pair
                                                // has a null key, caught by IsNullOrEmpty. A matched
                                                // key is shown translated, or the raw value if the
                                                // key has no translation, never the key itself.
                                                // Example: pairs ("On", 1) and ("Off", 0) with
                                                // current value 1 give translations["On"] if
                                                // present, otherwise "1".
                                                var valueDisplay = displaySetting.Values.FirstOrDefault(x => x.Value.ToString() == deviceRx.DeviceRxSettings[rxIndex][displaySetting.Id].CurrentValue.ToString());
                                                if (string.IsNullOrEmpty(valueDisplay.Key))
                                                {
                                                    settingText = deviceRx.DeviceRxSettings[rxIndex][displaySetting.Id].CurrentValue.ToString();
                                                }
                                                else if (!translations.TryGetValue(valueDisplay.Key, out settingText))
                                                {
                                                    settingText = deviceRx.DeviceRxSettings[rxIndex][displaySetting.Id].CurrentValue.ToString();
                                                }
                                            }
                                            else
                                            {
                                                settingText = deviceRx.DeviceRxSettings[rxIndex][displaySetting.Id].CurrentValue.ToString();
                                            }
                                        }
                                        else if (string.Compare(displaySetting.Id, SETTING_MODEL_NUMBER, true) == 0)
                                        {
                                            settingText = deviceRx.ModelNumber;
                                        }
                                        else if (displaySetting.CurrentValue == null)
                                        {
                                            settingText = displaySetting.Id + ": Not found in prescription.";
                                        }
                                        else if (displaySetting.Values != null && displaySetting.Values.Count > 0)
                                        {
                                            // Same matching as the prescription branch, but
                                            // against the definition's own CurrentValue.
                                            var valueDisplay = displaySetting.Values.FirstOrDefault(x => x.Value.ToString() == displaySetting.CurrentValue.ToString());
                                            if (string.IsNullOrEmpty(valueDisplay.Key))
                                            {
                                                settingText = displaySetting.CurrentValue.ToString();
                                            }
                                            else if (!translations.TryGetValue(valueDisplay.Key, out settingText))
                                            {
                                                settingText = displaySetting.CurrentValue.ToString();
                                            }
                                        }
                                        else
                                        {
                                            settingText = displaySetting.CurrentValue.ToString();
                                        }

                                        // The name joins group id and setting id, so value labels
                                        // for the same setting id in different groups get
                                        // different names.
                                        string label = uiSettingGroup.Id + "_" + displaySetting.Id;
                                        this.CreateValueDisplayLabel(settingText, displaySettingRow, gridToUse, label);
                                        displaySettingRow += 1;
                                    }
                                }
                                else
                                {
                                    gridToUse.RowDefinitions.Add(rowDefinition);
                                }
                            }
                        }
                    }
                }
                // Moves to the next setting set for the next definition.
                rxIndex++;
            }
        }

        /// <summary>
        /// Shows Single Mode tab with no prescription
        /// </summary>
        private void ShowNoRx()
        {
            // Blanks only the single-mode header and hides its scroll viewer; the grids were
            // already emptied by ClearRx when called from DisplayRx.
            this.RxHolder.SelectedIndex = 0;
            this.SingleMode_ModeValue.Text = string.Empty;
            this.SingleMode_DeviceValue.Text = string.Empty;
            this.SingleMode_ModeAttributeValue.Text = string.Empty;
            this.SingleMode_SerialNumberValue.Text = string.Empty;
            this.SingleMode_IssuedOnValue.Text = string.Empty;
            this.btnSend.IsEnabled = false;
            this.singleScollViewer.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Creates and returns a grid RowDefinition
        /// </summary>
        /// <returns>row</returns>
        private RowDefinition CreateRowDefinition()
        {
            RowDefinition row = new RowDefinition();
            // Auto height sizes each row to its tallest label, so wrapped text grows the row.
            row.Height = new GridLength(5, GridUnitType.Auto);

            return row;
        }

        /// <summary>
        /// Creates a title label with title colors and adds it to the grid
        /// </summary>
        private void CreateTitleLabel(string title, int row, Grid gridToCreateIn)
        {
            // Title labels span both columns, covering the label column 0 and the value column 1.
            Label label = new Label();
            label.Content = title;
            label.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 81, 151));
            label.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(202, 219, 235));
            label.FontFamily = new System.Windows.Media.FontFamily("Verdana");
            label.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            Grid.SetRow(label, row);
            Grid.SetColumn(label, 0);
            Grid.SetColumnSpan(label, 2);

            gridToCreateIn.Children.Add(label);
        }

        /// <summary>
        /// Creates a label for displaying setting information and adds it to the grid
        /// </summary>
        private void CreateDisplayLabel(string text, int row, Grid gridToCreateIn)
        {
            // A wrapping TextBlock is used as content so long names wrap inside column 0 instead
            // of being clipped; the tooltip repeats the full text.
            Label label = new Label();
            System.Windows.Controls.TextBlock block = new System.Windows.Controls.TextBlock();
            block.Text = text;
            block.TextWrapping = TextWrapping.Wrap;
            label.Content = block;
            label.ToolTip = text;
            label.FontFamily = new System.Windows.Media.FontFamily("Verdana");
            label.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(99, 99, 99));
            label.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            Grid.SetRow(label, row);
            Grid.SetColumn(label, 0);

            gridToCreateIn.Children.Add(label);
        }

        /// <summary>
        /// Creates a label for displaying setting values and adds it to the grid
        /// </summary>
        private void CreateValueDisplayLabel(string value, int row, Grid gridToCreateIn, string name)
        {
            // Values go in column 1 beside their display label on the same row; the name is set so
            // the label can be found by group and setting id.
            Label label = new Label();
            label.Name = name;
            System.Windows.Controls.TextBlock block = new System.Windows.Controls.TextBlock();
            block.Text = value;
            block.TextWrapping = TextWrapping.Wrap;
            label.Content = block;
            label.ToolTip = value;
            label.FontFamily = new System.Windows.Media.FontFamily("Verdana");
            label.VerticalAlignment = System.Windows.VerticalAlignment.Center;

            Grid.SetRow(label, row);
            Grid.SetColumn(label, 1);

            gridToCreateIn.Children.Add(label);
        }
        #endregion
    }
}
