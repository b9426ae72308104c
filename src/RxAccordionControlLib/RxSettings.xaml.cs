using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using Encore.DataContainers.Prescription;
using Encore.Logger;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Encore.Utilities;
using RxAccordionControlLib.Properties;
using System.Linq;
using System.Globalization;
using System.Windows.Threading;

namespace RxAccordionControlLib
{
    /// <summary>
    /// This user control dynamically builds the UI based on the file configuration.
    /// </summary>
    public partial class RxSettings : UserControl
    {
        /// <summary>
        /// Maps group, setting, tooltip and value keys to the text shown. Lookups that miss fall
        /// back to the key itself.
        /// </summary>
        Dictionary<string, string> translations;

        /// <summary>
        /// Change event for a clinical setting
        /// </summary>
        public event EventHandler<DeviceDisplaySettingEventArg> DeviceDisplaySettingChanged;

        DeviceUIPrescriptionDefinition deviceDefinition;
        /// <summary>
        /// Defaults to false. BuildComboBoxValues sets selections in code, which raises
        /// SelectionChanged. While this is false, those changes are not written back into the
        /// definition and DeviceDisplaySettingChanged is not raised.
        /// </summary>
        bool processSelectionChanged;

        /// <summary>
        /// Private constructor to ensure that a dictionary of languages is passed in with the constructor.
        /// </summary>
        private RxSettings()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Constructor that initializes internal dependencies.
        /// </summary>
        /// <param name="translations">Dictionary of langauages and their key.</param>
        public RxSettings(Dictionary<string, string> translations) : this()
        {
            this.translations = translations;
        }


        /// <summary>
        /// Set to turn off or on processing of selection changed event.  Defaults to false.
        /// </summary>
        public bool ProcessSelectionChanged
        {
            // There is no getter, so callers set this flag but cannot read it back.
            set { this.processSelectionChanged = value; }
        }

        /// <summary>
        /// Property that is a dictionary of languages where the string representation of the language is the key.
        /// </summary>
        public Dictionary<string, string> Translations
        {
            get { return this.translations; }
            set { this.translations = value; }
        }

        /// <summary>
        /// This method builds a user interface based on the definition of the device.
        /// </summary>
        /// <param name="deviceDefinition">Contains the information necessary to build the UI.</param>
        public void DisplayDeviceDefinition(DeviceUIPrescriptionDefinition deviceDefinition)
        {
            // Translations must be set before this is called, because every title, label and
            // tooltip is looked up in it. DisplayDeviceDefinition adds to the existing row and
            // column collections, so Clear must run before a second definition is shown.
            this.deviceDefinition = deviceDefinition;
            int maxHorizontalOrder = 1;
            int maxVerticalOrder = 1;

            // The first pass only finds the largest HOrder and VOrder so the host grid can be
            // sized before any group is placed.
            foreach (KeyValuePair<string, DeviceDisplaySettingGroup> group in deviceDefinition.DisplaySettingsGroups)
            {
                if (maxHorizontalOrder < group.Value.HOrder)
                    maxHorizontalOrder = group.Value.HOrder;

                if (maxVerticalOrder < group.Value.VOrder)
                    maxVerticalOrder = group.Value.VOrder;

            }

            // Groups sit only on even grid indices, with a filler column between each pair, so the
            // grid needs 2 * maxHorizontalOrder - 1 columns. For example, a maximum HOrder of 3
            // gives 5 columns: groups in 0, 2 and 4, fillers in 1 and 3.
            var colNeeded = maxHorizontalOrder - 1;
            int colTotal = colNeeded + maxHorizontalOrder;

            var rowNeeded = maxVerticalOrder - 1;
            // Rows follow the same even/odd layout plus one extra row, giving 2 * maxVerticalOrder
            // rows. For example, a maximum VOrder of 3 gives 6 rows: groups in 0, 2 and 4, filler
            // labels in 1, 3 and 5.
            int rowTotal = rowNeeded + maxVerticalOrder + 1;



            var max = 25;
            var pixelSpaceneeded = colNeeded * max;
            // This is integer division. With fewer than 28 filler columns (28 * 25 = 700) the
            // result is 0, so spaceLeftOverForStartColumns is 1.
            var spaceNeededForPixels = pixelSpaceneeded / 700;
            var spaceLeftOverForStartColumns = 1 - spaceNeededForPixels;

            //Add columns
            for (int index = 0; index < colTotal; index++)
            {
                var colDef = new ColumnDefinition();
                colDef.Width = new GridLength(80, GridUnitType.Auto);
                // Odd columns are fixed 20-pixel gaps between groups. Even columns start as Auto
                // and may be changed to a star width once a group is placed in them.
                if (index % 2 == 1) //Add a column for filler
                {
                    colDef.Width = new GridLength(20, GridUnitType.Pixel);
                }
                this.gridSettingsHost.ColumnDefinitions.Add(colDef);
            }

            //Add rows
            for (int index = 0; index < rowTotal; index++)
            {
                var rowDef = new RowDefinition();
                rowDef.Height = new GridLength(80, GridUnitType.Auto);
                this.gridSettingsHost.RowDefinitions.Add(rowDef);

                // Odd rows are spacers. The empty label keeps them present in column 0.
                if (index % 2 == 1) //Add a row for filler
                {
                    var fillerLabel = new Label();
                    fillerLabel.Content = string.Empty;
                    Grid.SetRow(fillerLabel, index);
                    Grid.SetColumn(fillerLabel, 0);
                    gridSettingsHost.Children.Add(fillerLabel);
                }
            }

            foreach (KeyValuePair<string, DeviceDisplaySettingGroup> group in deviceDefinition.DisplaySettingsGroups)
            {
                var hiddenSettings = group.Value.DisplaySettings.Where(s => s.Visible == false);
                // A group is rendered only when at least one of its settings is visible. A group
                // with no settings also fails this test (0 hidden == 0 total) and is skipped,
                // leaving its column without a star width.
                if (hiddenSettings == null || hiddenSettings.Count() != group.Value.DisplaySettings.Count())
                {
                    var internalGrid = new Grid();
                    var displayColumn = new ColumnDefinition();
                    // The label and entry columns share the group's width in a 27:73 proportion.
                    displayColumn.Width = new GridLength(.27, GridUnitType.Star);

                    var entryColumn = new ColumnDefinition();
                    entryColumn.Width = new GridLength(.73, GridUnitType.Star);

                    internalGrid.ColumnDefinitions.Add(displayColumn);
                    internalGrid.ColumnDefinitions.Add(entryColumn);

                    // One row more than the number of settings, because row 0 holds the group
                    // title and settings start at row 1.
                    for (int index = 0; index < group.Value.DisplaySettings.Count + 1; index++)
                    {
                        var rowDefinition = new RowDefinition();
                        internalGrid.RowDefinitions.Add(rowDefinition);
                    }

                    var groupTitle = string.Empty;
                    // Missing translations fall back to the raw id, so an untranslated group or
                    // setting still shows text.
                    if (!this.translations.TryGetValue(group.Value.Id, out groupTitle))
                    {
                        groupTitle = group.Value.Id;
                    }

                    var groupLabel = CreateTitleLabel(groupTitle);
                    Grid.SetRow(groupLabel, 0);
                    Grid.SetColumn(groupLabel, 0);
                    Grid.SetColumnSpan(groupLabel, 2);
                    internalGrid.Children.Add(groupLabel);

                    var row = 1;
                    //Translate the text
                    foreach (var setting in group.Value.DisplaySettings)
                    {
                        var displayText = string.Empty;
                        if (!this.translations.TryGetValue(setting.Id, out displayText))
                        {
                            displayText = setting.Id;
                        }

                        var toolTipText = string.Empty;
                        // No tooltip icon is created when ToolTipID is empty, because CreatDisplay
                        // only adds the image for non-empty text.
                        if (!string.IsNullOrEmpty(setting.ToolTipID))
                        {
                            if (!this.translations.TryGetValue(setting.ToolTipID, out toolTipText))
                            {
                                toolTipText = setting.ToolTipID;
                            }
                        }

                        //create display control
                        UIElement displayControl = this.CreatDisplay(displayText, toolTipText, setting.Id, group.Key);
                        Grid.SetRow(displayControl, row);
                        Grid.SetColumn(displayControl, 0);
                        internalGrid.Children.Add(displayControl);

                        //create entry control
                        var entryControl = this.CreateEntryControl(setting, group.Key);
                        // Bool settings produce no entry control, leaving only the label in that
                        // row.
                        if (entryControl != null)
                        {
                            Grid.SetRow(entryControl, row);
                            Grid.SetColumn(entryControl, 1);
                            internalGrid.Children.Add(entryControl);
                        }

                        row++;
                    }

                    // HOrder/VOrder n maps to grid index (n - 1) * 2, the even index reserved for
                    // groups. For example, VOrder 3 maps to row 4. Values of 1 or less all land on
                    // index 0.
                    int vorder = 0;
                    if (group.Value.VOrder > 1)
                        vorder = (group.Value.VOrder - 1) * 2;

                    int horder = 0;
                    if (group.Value.HOrder > 1)
                        horder = (group.Value.HOrder - 1) * 2;
                    Grid.SetRow(internalGrid, vorder);
                    Grid.SetColumn(internalGrid, horder);
                    internalGrid.VerticalAlignment = VerticalAlignment.Stretch;
                    internalGrid.HorizontalAlignment = HorizontalAlignment.Stretch;
                    gridSettingsHost.Children.Add(internalGrid);

                    // ColumnSpan is read in tenths and scaled to a star weight. For example,
                    // ColumnSpan 5 with a leftover of 1 gives 0.5 * 1 * 100 = 50*. This replaces
                    // the Auto width set above, and when several groups share a column the last
                    // one rendered sets its width. Columns with no rendered group keep their Auto
                    // width.
                    var spanValue = group.Value.ColumnSpan / 10f;
                    var span = spanValue * spaceLeftOverForStartColumns * 100;

                    this.gridSettingsHost.ColumnDefinitions[horder].Width = new GridLength(span, GridUnitType.Star);
                }
            }
        }

        /// <summary>
        /// This method returns a DeviceDisplaySetting based on the search criteria given.
        /// </summary>
        /// <param name="settingID">The id of the setting to return.</param>
        /// <param name="settingGroup">The group where the setting is to be found.</param>
        /// <returns>DeviceDisplaySetting matching search criteria or an empty DeviceDisplaySetting if not found.</returns>
        public DeviceDisplaySetting GetDeviceSetting(string settingID, string settingGroup)
        {
            // FirstOrDefault replaces this instance, so once any group has been searched without a
            // match the result is null. The new instance is returned only when nothing is
            // searched: no groups exist, or a named group is not a key.
            DeviceDisplaySetting ret = new DeviceDisplaySetting();

            if (settingID == null)
                settingID = string.Empty;

            if (string.IsNullOrEmpty(settingGroup))
            {
                foreach (DeviceDisplaySettingGroup group in this.deviceDefinition.DisplaySettingsGroups.Values)
                {
                    try
                    {
                        // Where throws ArgumentNullException when a group's DisplaySettings is
                        // null. That group is logged and skipped, and the search continues with
                        // the next one.
                        ret = group.DisplaySettings.Where(x => string.Compare(x.Id, settingID, ignoreCase: true) == 0).FirstOrDefault();
                        if (ret != null)
                            break;
                    }
                    catch (ArgumentNullException ex) { Log.LogDebug("Exception getting the device settings.", ex, MethodBase.GetCurrentMethod().DeclaringType); }
                }
            }
            else
            {
                //Try looking in the specified group first
                if (this.deviceDefinition.DisplaySettingsGroups.ContainsKey(settingGroup))
                {
                    var dispalySettings = this.deviceDefinition.DisplaySettingsGroups[settingGroup].DisplaySettings;
                    ret = dispalySettings.Where(x => string.Compare(x.Id, settingID, ignoreCase: true) == 0).FirstOrDefault();
                }

                //if not in the specified group, then look everywhere.
                if (ret == null)
                {
                    foreach (DeviceDisplaySettingGroup group in this.deviceDefinition.DisplaySettingsGroups.Values)
                    {
                        try
                        {
                            var dispalySettings = group.DisplaySettings;
                            ret = dispalySettings.Where(x => string.Compare(x.Id, settingID, ignoreCase: true) == 0).FirstOrDefault();
                            if (ret != null)
                                break;
                        }
                        catch (ArgumentNullException ex) { Log.LogDebug("Exception getting the device settings.", ex, MethodBase.GetCurrentMethod().DeclaringType); }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// This method updates a device setting based on the search criteria given.  
        /// If the setting is not found in the given group, the other groups are searched.  No updating is done if the setting can not be found.
        /// </summary>
        /// <param name="setting">The setting that will be used to update the display.</param>
        /// <param name="settingGroup">The group where the setting is to be found.</param>
        public void UpdateDeviceSetting(DeviceDisplaySetting setting, string settingGroup)
        {
            if (string.IsNullOrEmpty(settingGroup))
            {
                DeviceDisplaySetting ret = new DeviceDisplaySetting();
                foreach (DeviceDisplaySettingGroup group in this.deviceDefinition.DisplaySettingsGroups.Values)
                {
                    try
                    {
                        var dispalySettings = group.DisplaySettings;
                        ret = dispalySettings.Where(x => string.Compare(x.Id, setting.Id, ignoreCase: true) == 0).FirstOrDefault();
                        if (ret != null)
                        {
                            // The group's Id, not its dictionary key, is used below to index
                            // DisplaySettingsGroups. The two must be equal or the lookup throws
                            // KeyNotFoundException.
                            settingGroup = group.Id;
                            break;
                        }
                    }
                    catch (ArgumentNullException ex) { Log.LogDebug("Exception updating the device settings.", ex, MethodBase.GetCurrentMethod().DeclaringType); }
                }

                //If it is still empty, return out
                if (string.IsNullOrEmpty(settingGroup))
                {
                    return;
                }
            }
            else if (!this.deviceDefinition.DisplaySettingsGroups.ContainsKey(settingGroup))
            {
                return;
            }
            
            //If the specified group can not find the setting, look in other groups
            if(!this.deviceDefinition.DisplaySettingsGroups[settingGroup].DisplaySettings.Exists(x => String.Compare(x.Id, setting.Id, true) == 0))
            {
                var foundInGroup = false;
                foreach (var x in this.deviceDefinition.DisplaySettingsGroups.Values)
                {
                    var dispalySettingsToCheck = x.DisplaySettings;
                    if (dispalySettingsToCheck.Exists(n => String.Compare(n.Id, setting.Id, true) == 0))
                    {
                        // As above, the group's Id is used later as the dictionary key.
                        settingGroup = x.Id;
                        foundInGroup = true;
                        break;
                    }
                }

                if (!foundInGroup)
                {
                    return;
                }
            }

            // The setting was confirmed to exist in this group above, so the index is never -1
            // here.
            int settingIndex = this.deviceDefinition.DisplaySettingsGroups[settingGroup].DisplaySettings.FindIndex(x => String.Compare(x.Id, setting.Id, true) == 0);

            //the keys are case sensitive so need to get the id from the setting.
            this.deviceDefinition.DisplaySettingsGroups[settingGroup].DisplaySettings[settingIndex] = setting;

            //Now need to update the display
            string displayControlSeqeunceName = string.Empty;
            bool displayConrolIsFound = false;
            string displayControlSequenceId = string.Empty;

            //We now know the setting to update in the device Definition.  We need to update the display control if it exists
            foreach (var child in this.gridSettingsHost.Children)
            {
                if (displayConrolIsFound)
                    break;

                Type controlType = child.GetType();
                if (controlType == typeof(Grid))
                {
                    Grid grid = (Grid)child;
                    foreach (var innerChild in grid.Children)
                    {
                        Type innerControlType = innerChild.GetType();
                        if (innerControlType == typeof(TextBox))
                        {
                            TextBox txtBox = (TextBox)innerChild;
                            displayControlSeqeunceName = txtBox.Name;
                            // This must match the name given in CreateEntryControl ("txt_" + group
                            // + "_" + Id) for the box to be found.
                            displayControlSequenceId = "txt_" + settingGroup + "_" + setting.Id;
                            if (String.Compare(displayControlSeqeunceName, displayControlSequenceId, true) == 0)
                            {
                                txtBox.Text = Convert.ToString(setting.CurrentValue);

                                if (setting.Max != null)
                                {
                                    try
                                    {
                                        // Max doubles as the text length limit. A value that does
                                        // not convert to an int is logged and the previous limit
                                        // stays.
                                        txtBox.MaxLength = Convert.ToInt32(setting.Max);
                                    }
                                    catch (Exception e) { Log.LogDebug("Exception setting the max length of a textbox.", e, MethodBase.GetCurrentMethod().DeclaringType); }
                                }

                                txtBox.IsEnabled = setting.Enabled;
                                if (setting.Visible)
                                {
                                    txtBox.Visibility = Visibility.Visible;
                                }
                                else
                                {
                                    txtBox.Visibility = Visibility.Hidden;
                                }
                                displayConrolIsFound = true;
                                break;
                            }
                        }
                        else if (innerControlType == typeof(ComboBox))
                        {
                            ComboBox comboBox = (ComboBox)innerChild;
                            displayControlSeqeunceName = comboBox.Name;
                            displayControlSequenceId = "cmb_" + settingGroup + "_" + setting.Id;
                            if (String.Compare(displayControlSeqeunceName, displayControlSequenceId, true) == 0)
                            {
                                // Rebuilding the items resets the selection, which raises
                                // SelectionChanged on this box. That handler writes back only when
                                // ProcessSelectionChanged is true.
                                BuildComboBoxValues(comboBox, setting);

                                comboBox.IsEnabled = setting.Enabled;
                                if (setting.Visible)
                                {
                                    comboBox.Visibility = Visibility.Visible;
                                }
                                else
                                {
                                    comboBox.Visibility = Visibility.Hidden;
                                }
                                displayConrolIsFound = true;
                                break;
                            }
                        }
                        else if (innerControlType == typeof(RadioButton))
                        {
                            RadioButton radioButton = (RadioButton)innerChild;
                            displayControlSeqeunceName = radioButton.Name;
                            displayControlSequenceId = "rb" + settingGroup + "_" + setting.Id;
                            if (String.Compare(displayControlSeqeunceName, displayControlSequenceId, true) == 0)
                            {
                                radioButton.IsEnabled = setting.Enabled;
                                if (setting.Visible)
                                {
                                    radioButton.Visibility = Visibility.Visible;
                                }
                                else
                                {
                                    radioButton.Visibility = Visibility.Hidden;
                                }
                                displayConrolIsFound = true;
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This method clears the data on this control.
        /// </summary>
        public void Clear()
        {
            // Replaced with an empty definition so later lookups find no groups instead of
            // reaching the old ones.
            this.deviceDefinition = new DeviceUIPrescriptionDefinition();

            foreach (UIElement element in this.gridSettingsHost.Children)
            {
                try
                {
                    if (element.GetType() == typeof(System.Windows.Controls.ComboBox))
                    {
                        (element as System.Windows.Controls.ComboBox).SelectionChanged -= new System.Windows.Controls.SelectionChangedEventHandler(rangeControl_SelectionChanged);
                    }
                    else if (element.GetType() == typeof(System.Windows.Controls.TextBox))
                    {
                        (element as TextBox).LostFocus -= new RoutedEventHandler(txtBox_LostFocus);
                    }
                }
                catch (Exception e) { Log.LogDebug("Exception clearing the controls.", e, MethodBase.GetCurrentMethod().DeclaringType); }
            }

            // Definitions must be removed as well as children, because DisplayDeviceDefinition
            // appends to these collections.
            this.gridSettingsHost.Children.Clear();
            this.gridSettingsHost.RowDefinitions.Clear();
            this.gridSettingsHost.ColumnDefinitions.Clear();
        }

        /// <summary>
        /// This method returns the current device settings
        /// </summary>
        /// <returns>Current device settings.</returns>
        public DeviceUIPrescriptionDefinition GetCurrentSettings()
        {
            return this.deviceDefinition;
        }

        #region helpers
        private Label CreateTitleLabel(string title)
        {
            return new Label()
            {
                Content = title,
                Foreground = new SolidColorBrush(Color.FromRgb(0, 81, 151)),
                Background = new SolidColorBrush(Color.FromRgb(202, 219, 235)),
                FontFamily = new FontFamily("Verdana"),
                VerticalAlignment = VerticalAlignment.Center
            };
        }

        /// <summary>
        /// Helper method to create a display element.  Displays are always labels.
        /// </summary>
        /// <param name="text">The display text.</param>
        /// <param name="toolTipText">The tool tip text.</param>
        /// <returns>Created display element.</returns>
        private UIElement CreatDisplay(string text, string toolTipText, string settingId, string settingGroup)
        {
            var panel = new WrapPanel();

            panel.Orientation = Orientation.Horizontal;
            // The group key and setting id become part of a WPF element Name, so they must contain
            // only characters valid in a Name, or the assignment throws.
            panel.Name = "wp_" + settingGroup + "_" + settingId;
            // Settings with these ids get the caution icon instead of the plain tooltip icon. The
            // match ignores case.
            List<string> callOuts = new List<string> { "TubingType", "EZStart" };

            Label label = this.CreateDisplayLabel(text, settingId, settingGroup);

            panel.Children.Add(label);

            if (!string.IsNullOrEmpty(toolTipText))
            {
                try
                {
                    Image image;
                    if (callOuts.Any(id => id.Equals(settingId, StringComparison.OrdinalIgnoreCase)))
                    {
                        image = this.CreateToolTipCaution(toolTipText);
                    }
                    else
                    {
                        image = this.CreateToolTip(toolTipText);
                    }

                    panel.Children.Add(image);
                }
                catch (Exception e) { Log.LogError("Error creating tooltip.", e, MethodBase.GetCurrentMethod().DeclaringType); }
            }

            return panel;
        }

        /// <summary>
        /// This method creates a Label to be used for display purposes.
        /// </summary>
        /// <param name="text">The display text for the Label.</param>
        /// <param name="settingId">The id of the setting that created this display.</param>
        /// <param name="settingGroup">The setting group of the setting that created this display.</param>
        /// <returns>Created Label to be used for display purposes.</returns>
        private Label CreateDisplayLabel(string text, string settingId, string settingGroup)
        {
            var label = new Label();

            var textBlock = new TextBlock();
            textBlock.Text = text;
            textBlock.TextWrapping = TextWrapping.Wrap;
            textBlock.Name = "txtblk_" + settingGroup + "_" + settingId;

            label.Content = textBlock;
            label.ToolTip = text;
            label.FontFamily = new FontFamily("Verdana");
            label.Foreground = new SolidColorBrush(Color.FromRgb(99, 99, 99));
            label.VerticalAlignment = VerticalAlignment.Center;
            label.Name = "lbl_" + settingGroup + "_" + settingId;
            return label;
        }

        /// <summary>
        /// This method create the tool tip display.
        /// </summary>
        /// <param name="tooltipText">The tooltip text to be displayed.</param>
        /// <returns>Created tooltip.</returns>
        private Image CreateToolTip(string tooltipText)
        {
            return new Image()
            {
                Width = 15,
                Height = 13,
                ToolTip = tooltipText,
                Source = BitmapHelpers.ToBitmapSource(Properties.Resources.toolTip)
            };

        }

        /// <summary>
        /// This method create the tool tip display.
        /// </summary>
        /// <param name="tooltipText">The tooltip text to be displayed.</param>
        /// <returns>Created tooltip.</returns>
        private Image CreateToolTipCaution(string tooltipText)
        {
            return new Image()
            {
                Width = 15,
                Height = 13,
                ToolTip = tooltipText,
                Source = BitmapHelpers.ToBitmapSource(Properties.Resources.toolTipCaution)
            };

        }

        /// <summary>
        /// This method is used to create element used for user entry.  The type of element is based on the type start from the device definition file.
        /// The valid values of type are List, Range, Bool and Text.  Bool creates no entry control.  Each of these
        /// is associated with the XML element DisplaySetting.
        /// </summary>
        /// <param name="setting">The setting of the entry.</param>
        /// <param name="settingGroup">The group of the setting.</param>
        /// <returns>The user entry control to be created based on a type of definition in a device definition.</returns>
        private Control CreateEntryControl(DeviceDisplaySetting setting, string settingGroup)
        {
            Control control = null;

            switch (setting.Type)
            {
                case "Bool":
                    break;
                case "Range":
                case "List":
                    control = this.BuildComboBox(setting, settingGroup);
                    // Tag holds the group key. The change handlers use it to index
                    // DisplaySettingsGroups.
                    control.Tag = settingGroup;
                    // The handlers recover the setting id as the text after the last '_'. A
                    // setting id that contains '_' therefore does not map back to its setting.
                    control.Name = "cmb_" + settingGroup + "_" + setting.Id;
                    // MinWidth is set to the same value below, which fixes entry controls at 387
                    // pixels wide.
                    control.MaxWidth = 387;
                    break;
                case "Text":
                    var textBox = new TextBox();
                    textBox.Tag = settingGroup;
                    textBox.Name = "txt_" + settingGroup + "_" + setting.Id;
                    textBox.MaxWidth = 387;
                    textBox.Text = Convert.ToString(setting.CurrentValue);
                    textBox.LostFocus += new RoutedEventHandler(txtBox_LostFocus);

                    if (setting.Max != null)
                    {
                        try
                        {
                            textBox.MaxLength = Convert.ToInt32(setting.Max);
                        }
                        catch (Exception e) { Log.LogError("Error setting the max lenght of an Rx textbox entry control.", e, MethodBase.GetCurrentMethod().DeclaringType); }
                    }

                    control = textBox;
                    break;
                // Unknown types still produce a visible label so the row shows something instead
                // of staying blank.
                default:
                    control = new Label();
                    (control as Label).Content = "Unhandled setting type.";
                    break;
            }

            if (control != null)
            {
                if (setting.Visible)
                {
                    control.Visibility = Visibility.Visible;
                }
                else
                {
                    control.Visibility = Visibility.Hidden;
                }


                control.IsEnabled = setting.Enabled;
                control.HorizontalAlignment = HorizontalAlignment.Left;
                control.MinWidth = 387;
                control.FontFamily = new FontFamily("Verdana");
            }

            return control;
        }

        /// <summary>
        /// An event that is called when the user has finished entering text or changing focus of the textbox.
        /// </summary>
        /// <param name="sender">The control that the event is called from.</param>
        /// <param name="e">Associated arguments.</param>
        private void txtBox_LostFocus(object sender, RoutedEventArgs e)
        {
            var box = sender as System.Windows.Controls.TextBox;

            if (box == null)
                return;

            // Tag must hold a key present in DisplaySettingsGroups, or the indexer below throws
            // KeyNotFoundException.
            var settingsGroup = box.Tag.ToString();
            // The last '_'-separated segment of "txt_<group>_<id>" is the setting id.
            var split = box.Name.Split('_');
            var name = split[split.GetUpperBound(0)];

            var valueWasUpdated = false;
            //Update the device definition
            foreach (DeviceDisplaySetting displaySetting in this.deviceDefinition.DisplaySettingsGroups[settingsGroup].DisplaySettings)
            {
                if (string.Compare(displaySetting.Id, name, ignoreCase: true) == 0)
                {
                    // Leaving the box without changing the text neither updates the setting nor
                    // raises the event. The comparison is case-sensitive. A null current value
                    // always counts as a change.
                    if (displaySetting.CurrentValue != null && string.Compare(displaySetting.CurrentValue.ToString(), box.Text, ignoreCase: false) == 0)
                        break;

                    displaySetting.CurrentValue = box.Text;
                    valueWasUpdated = true;
                    break;
                }
            }

            // The event names the changed member as "<id>.CurrentValue", for example
            // "Rate.CurrentValue" for id Rate.
            var changedValue = name + ".CurrentValue";

            if (this.DeviceDisplaySettingChanged != null)
            {
                if (valueWasUpdated)
                {
                    //fire event
                    this.DeviceDisplaySettingChanged(sender, new DeviceDisplaySettingEventArg(changedValue, settingsGroup));
                }
            }
        }


        /// <summary>
        /// An event that is called for every text change in the text box.
        /// </summary>
        /// <param name="sender">The control that the event is called from.</param>
        /// <param name="e">Associated arguments.</param>
        private void txtBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var box = sender as System.Windows.Controls.TextBox;

            if (box == null)
                return;

            var settingsGroup = box.Tag.ToString();
            var split = box.Name.Split('_');
            var name = split[split.GetUpperBound(0)];

            //Update the device definition
            foreach (DeviceDisplaySetting displaySetting in this.deviceDefinition.DisplaySettingsGroups[settingsGroup].DisplaySettings)
            {
                if (string.Compare(displaySetting.Id, name, ignoreCase: true) == 0)
                {
                    displaySetting.CurrentValue = box.Text;
                    break;
                }
            }

            var changedValue = name + ".CurrentValue";

            if (this.DeviceDisplaySettingChanged != null)
            {
                //fire event
                this.DeviceDisplaySettingChanged(sender, new DeviceDisplaySettingEventArg(changedValue, settingsGroup));
            }
        }

        /// <summary>
        /// This method is used to create a ComboBox element and is used for both List and Range user entry elements.
        /// </summary>
        /// <param name="setting">The setting of the entry.</param>
        /// <param name="settingGroup">The group of the setting.</param>
        /// <returns>Created ComboBox element</returns>
        private ComboBox BuildComboBox(DeviceDisplaySetting setting, string settingGroup)
        {
            ComboBox comboBox = new System.Windows.Controls.ComboBox();
            comboBox.FontFamily = new FontFamily("Verdana");
            comboBox.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));

            //Retrieve styles from a resource dictionary
            Style style = (Style)this.FindResource("EP_ComboBoxStyle1");
            if (style != null)
            {
                comboBox.Style = style;
            }
            comboBox.VerticalAlignment = VerticalAlignment.Center;

            this.BuildComboBoxValues(comboBox, setting);

            // Subscribed only after the values and initial selection are in place, so building a
            // new box never reaches the handler.
            comboBox.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(rangeControl_SelectionChanged);

            return comboBox;
        }

        private List<KeyValuePair<string, object>> GetUpdatedAndTranslatedList(DeviceDisplaySetting setting)
        {
            List<KeyValuePair<string, object>> transLatedList = new List<KeyValuePair<string, object>>();
            foreach (KeyValuePair<string, object> item in setting.Values)
            {
                // Only int and decimal values are filtered by Min and Max. Other value types keep
                // every entry.
                if (setting.ValueType == typeof(int))
                {
                    int value = Convert.ToInt32(item.Value);

                    if (setting.Min != null && value < Convert.ToInt32(setting.Min))
                        continue;

                    if (setting.Max != null && value > Convert.ToInt32(setting.Max))
                        continue;

                }
                else if (setting.ValueType == typeof(decimal))
                {
                    decimal value = Convert.ToDecimal(item.Value);

                    if (setting.Min != null && value < Convert.ToDecimal(setting.Min))
                        continue;

                    if (setting.Max != null && value > Convert.ToDecimal(setting.Max))
                        continue;
                }

                string itemString;
                if (!this.translations.TryGetValue(item.Key, out itemString))
                {
                    CultureInfo culture = new CultureInfo("en-US");
                    // An untranslated numeric key with a '.' is parsed as en-US and reshown in the
                    // current culture. For example, "1.5" appears as "1,5" under a culture that
                    // uses a comma decimal separator. Keys without a '.' are shown unchanged.
                    if (Utility.IsNumeric(item.Key, culture) && item.Key.Contains("."))
                    {
                        itemString = Convert.ToDecimal(item.Key, culture).ToString();
                    }
                    else
                    {
                        itemString = item.Key;
                    }
                }

                transLatedList.Add(new KeyValuePair<string, object>(itemString, item.Value));
            }
            return transLatedList;
        }

        /// <summary>
        /// An event that is called when the selection in the combobox is changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rangeControl_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (!this.processSelectionChanged)
                return;

            var combobox = sender as System.Windows.Controls.ComboBox;
            if (combobox == null)
                return;

            // A null selection (for example after the items are cleared) is ignored, so
            // AddedItems[0] below is only read when something is selected.
            if (combobox.SelectedItem == null)
                return;

            var settingsGroup = combobox.Tag.ToString();
            var selectedItem = e.AddedItems[0];
            object value;
            // Items are KeyValuePairs when the box is filled from Values, and raw numbers when it
            // is filled from Min/Max/Increment. Only the value part is stored.
            if (selectedItem.GetType() == typeof(KeyValuePair<string, object>))
            {
                var kp = (KeyValuePair<string, object>)selectedItem;
                value = kp.Value;
            }
            else
            {
                value = selectedItem;
            }

            var split = combobox.Name.Split('_');
            var name = split[split.GetUpperBound(0)];

            //Update the device definition
            foreach (DeviceDisplaySetting displaySetting in this.deviceDefinition.DisplaySettingsGroups[settingsGroup].DisplaySettings)
            {
                if (string.Compare(displaySetting.Id, name, ignoreCase: true) == 0 && displaySetting.CurrentValue != value)
                {

                    displaySetting.CurrentValue = value;
                    break;
                }
            }

            var changedValue = name + ".CurrentValue";

            if (this.DeviceDisplaySettingChanged != null)
            {
                //fire event
                this.DeviceDisplaySettingChanged(sender, new DeviceDisplaySettingEventArg(changedValue, settingsGroup));
            }
        }

        private void BuildComboBoxValues(ComboBox comboBox, DeviceDisplaySetting setting)
        {

            if (comboBox.Items.Count > 0)
            {
                // ItemsSource is detached first because Items.Clear throws
                // InvalidOperationException while an ItemsSource is bound.
                comboBox.ItemsSource = null;
                comboBox.Items.Clear();
            }

            if (setting.ValueType == typeof(int))
            {
                // A missing bound or increment falls back to the explicit Values list.
                if (setting.Min == null || setting.Max == null || setting.Increment == null)
                {
                    this.CreateNumericValueList(comboBox, setting);
                    return;
                }

                // The range includes both Min and Max. For example, Min 0, Max 10, Increment 5
                // gives 0, 5, 10. Increment must be greater than zero for the loop to advance.
                for (int comboBoxValue = Convert.ToInt32(setting.Min); comboBoxValue <= Convert.ToInt32(setting.Max); comboBoxValue += Convert.ToInt32(setting.Increment))
                {
                    comboBox.Items.Add(comboBoxValue);
                }

                // The items are plain ints, so the selection is made only when CurrentValue equals
                // one of them as an int.
                comboBox.SelectedValue = setting.CurrentValue;
            }
            else if (setting.ValueType == typeof(decimal) || setting.ValueType == typeof(float))
            {
                if (setting.Min == null || setting.Max == null || setting.Increment == null)
                {
                    this.CreateNumericValueList(comboBox, setting);
                    return;
                }

                CultureInfo culture = new CultureInfo("en-US");

                // Bounds are parsed with en-US number formatting, so configured values use '.' as
                // the decimal mark. Stepping in decimal keeps exact values, for example 0.5 to 2.0
                // by 0.5 gives 0.5, 1.0, 1.5, 2.0.
                for (decimal comboBoxValue = Convert.ToDecimal(setting.Min, culture.NumberFormat); comboBoxValue <= Convert.ToDecimal(setting.Max, culture.NumberFormat); comboBoxValue += Convert.ToDecimal(setting.Increment, culture.NumberFormat))
                {
                    comboBox.Items.Add(comboBoxValue);
                }

                comboBox.SelectedValue = setting.CurrentValue;
            }
            else if (setting.Values != null)
            {
                var newList = this.GetUpdatedAndTranslatedList(setting);

                comboBox.ItemsSource = newList;
                comboBox.DisplayMemberPath = "Key";
                comboBox.SelectedValuePath = "Value";
                // CurrentValue may hold either a KeyValuePair or the bare value, so both forms are
                // reduced to the value part. Items are matched by their string form, and with no
                // break the last match is selected.
                object currentValue = setting.CurrentValue is KeyValuePair<string, object> ? ((KeyValuePair<string, object>)setting.CurrentValue).Value : setting.CurrentValue;

                foreach (var item in comboBox.Items)
                {
                    if (currentValue != null && ((KeyValuePair<string, object>)item).Value.ToString() == currentValue.ToString())
                    {
                        comboBox.SelectedItem = item;
                    }
                }
            }
        }

        /// <summary>
        /// This method fills in a combobox with numeric data.
        /// </summary>
        /// <param name="comboBox">Combobox to be filled.</param>
        /// <param name="setting">Setting that makes up the combo box.</param>
        private void CreateNumericValueList(ComboBox comboBox, DeviceDisplaySetting setting)
        {
            // CurrentValue is captured before the items source changes and written back
            // afterwards, so a selection handler that runs in between does not leave its value in
            // the setting.
            object setCurrentValue = setting.CurrentValue;

            var newList = this.GetUpdatedAndTranslatedList(setting);

            comboBox.ItemsSource = newList;
            comboBox.DisplayMemberPath = "Key";
            comboBox.SelectedValuePath = "Value";
            setting.CurrentValue = setCurrentValue;

            object comp;
            if (setting.CurrentValue is KeyValuePair<string, object>)
            {
                var kp = (KeyValuePair<string, object>)setting.CurrentValue;
                comp = kp.Value;
            }
            else
            {
                comp = setting.CurrentValue;
            }

            foreach (var item in comboBox.Items)
            {
                // Items are matched by string form, so an int 5 and the string "5" select the same
                // entry. The first match wins.
                if (comp != null && ((KeyValuePair<string, object>)item).Value.ToString() == comp.ToString())
                {
                    comboBox.SelectedValue = ((KeyValuePair<string, object>)item).Value;
                    break;
                }
            }
        }

        #endregion
    }
}
