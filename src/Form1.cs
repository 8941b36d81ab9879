using System;
using System.Runtime.CompilerServices;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.IO.Ports;
using System.Diagnostics;
using System.Threading;
using StringTable;

namespace VFD_Setup
{
    public partial class Form1 : Form
    {
        private int baudRateCode, currentStep, lastStep, sequenceState, retryCount, readOffset, writeOffset, errorCount, progressValue;
        private int[] channelMapA, channelMapB, channelMapC, selectedGroupA, selectedGroupB, valueBufferA, valueBufferB;
        private string textCacheA, textCacheB, textCacheC, textCacheD, textCacheE, currentFilePath, lastResponse, lastCommand, lastError;
        private string[] comboItemsDefault, commandListShort, commandListFull, activeComboItems, commandLines, portNames, portIds, portDescriptors;
        private bool isSequenceRunning, isConnected, isLoadingFile, isReady, isAborted, isEnabledMode, stopRequested, isDirty, isAdvancedMode;
        private bool[] flagTable;
        private byte[] bufferSmall, bufferLarge;
        private Bitmap previewBitmap;
        private Graphics previewGraphics;
        private PortProber activePort;
        private TextBox[] textBoxesGroupA, textBoxesGroupB;
        private object pendingTask, pendingGroup, pendingChannel, pendingValue;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public  Form1(string value = "")
        {
            baudRateCode = 0x1b5;
            currentStep = 0;
            lastStep = 0;
            sequenceState = 2;
            channelMapA = null;
            channelMapC = null;
            channelMapB = null;
            selectedGroupA = null;
            selectedGroupB = null;
            valueBufferA = new int[8];
            valueBufferB = new int[8];
            // activeComboItems is non-null before InitializeComponent and ApplyMode run.
            InitActiveComboItems();
            textCacheA = string.Empty;
            textCacheB = string.Empty;
            textCacheC = string.Empty;
            comboItemsDefault = new string[] { Strings.Get(0x0), Strings.Get(0xe), Strings.Get(0x1c), Strings.Get(0x2c), Strings.Get(0x3c), Strings.Get(0x4a), Strings.Get(0x58), Strings.Get(0x66), Strings.Get(0x74), Strings.Get(0x82), Strings.Get(0x90) };
            commandListShort = new string[] { Strings.Get(0x9e), Strings.Get(0xaa), Strings.Get(0xb8) };
            commandListFull = new string[] { Strings.Get(0x9e), Strings.Get(0xaa), Strings.Get(0xb8), Strings.Get(200), Strings.Get(0xd4), Strings.Get(0xe0), Strings.Get(0xec) };
            isSequenceRunning = false;
            isConnected = false;
            isLoadingFile = false;
            isReady = true;
            isAborted = false;
            isEnabledMode = true;
            currentFilePath = string.Empty;
            stopRequested = false;
            isDirty = false;
            retryCount = 0;
            isAdvancedMode = false;
            lastResponse = null;
            lastCommand = null;
            commandLines = null;
            portNames = null;
            portIds = null;
            portDescriptors = null;
            lastError = null;
            textCacheD = string.Empty;
            textCacheE = string.Empty;
            pendingTask = null;
            pendingGroup = null;
            pendingChannel = null;
            pendingValue = null;
            previewBitmap = new Bitmap(320, 0x20);
            previewGraphics = null;
            bufferSmall = new byte[0x500];
            bufferLarge = new byte[0x2800];
            readOffset = 0;
            writeOffset = 0;
            flagTable = new bool[128];
            errorCount = 0;
            progressValue = 0;
            activePort = null;
            InitializeComponent();
            int columnOffset = 0;
            for (int comboIndex = 0; comboIndex < 5; comboIndex++)
            {
                ComboBox cfgDropdown = new ComboBox();
                cfgDropdown.BackColor = Color.White;
                cfgDropdown.DropDownStyle = ComboBoxStyle.DropDownList;
                cfgDropdown.FlatStyle = FlatStyle.Flat;
                cfgDropdown.Font = new Font(Strings.Get(250), 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
                cfgDropdown.ForeColor = Color.FromArgb(51, 102, 153);
                cfgDropdown.FormattingEnabled = true;
                cfgDropdown.Items.AddRange(new object[] { Strings.Get(264), Strings.Get(280), Strings.Get(300), Strings.Get(316), Strings.Get(332), Strings.Get(348), Strings.Get(364), Strings.Get(380), Strings.Get(396), Strings.Get(412), Strings.Get(428), Strings.Get(448), Strings.Get(466), Strings.Get(482), Strings.Get(498), Strings.Get(514), Strings.Get(530), Strings.Get(550), Strings.Get(570), Strings.Get(586), Strings.Get(602), Strings.Get(618), Strings.Get(634), Strings.Get(650), Strings.Get(666), Strings.Get(682), Strings.Get(702), Strings.Get(722), Strings.Get(738), Strings.Get(754), Strings.Get(770), Strings.Get(788), Strings.Get(806), Strings.Get(824), Strings.Get(842), Strings.Get(860), Strings.Get(878), Strings.Get(896), Strings.Get(914), Strings.Get(932) });
                // Rows are 30 px apart starting at y = 20. Index 4 would land at y = 140 > 130, so
                // it wraps to x = 350, y = 20 as the first row of a second column.
                int rowOffset = comboIndex * 30;
                if ((20 + rowOffset) > 130)
                {
                    rowOffset = 0;
                    columnOffset += 120;
                }
                cfgDropdown.Location = new Point(230 + columnOffset, 20 + rowOffset);
                cfgDropdown.Margin = new Padding(6);
                // The appended index keeps each dropdown name unique, and Tag holds the same
                // index.
                cfgDropdown.Name = Strings.Get(948) + comboIndex;
                cfgDropdown.Size = new Size(100, 0x17);
                cfgDropdown.Tag = comboIndex;
                // Each dropdown starts on a different item, which needs at least five items (there
                // are 40).
                cfgDropdown.SelectedIndex = comboIndex;
                comboPanel.Controls.Add(cfgDropdown);
            }
            selectedGroupA = new int[] { 0, 1, 2 };
            selectedGroupB = new int[] { 0 };
            channelMapA = new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 0xa, 0xb, 0xc, 0xd, 0xe, 0xf, 0x10, 0x11 };
            channelMapB = new int[] { 0, 1, 2, 3, 4, 5, 16, 17, 18, 19, 0x2f, 0x31, 0x33, 0x34 };
            channelMapC = new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 };
            string ApplicationName = Process.GetCurrentProcess().MainModule.ModuleName;
            // The mode depends on whether the executable's file name contains the Strings.Get(962)
            // text.
            ApplyMode(ApplicationName.Contains(Strings.Get(962)));
            textBoxesGroupA = new TextBox[] { textBoxA0, textBoxA1, textBoxA2, textBoxA3, textBoxA4, textBoxA5, textBoxA6, textBoxA7, textBoxA8, textBoxA9, textBoxA10, textBoxA11, textBoxA12, textBoxA13, textBoxA14, textBoxA15, textBoxA16, textBoxA17, textBoxA18, textBoxA19 };
            textBoxesGroupB = new TextBox[] { textBoxB0, textBoxB1, textBoxB2, textBoxB3, textBoxB4, textBoxB5, textBoxB6, textBoxB7, textBoxB8, textBoxB9, textBoxB10, textBoxB11, textBoxB12, textBoxB13, textBoxB14, textBoxB15, textBoxB16, textBoxB17, textBoxB18, textBoxB19, textBoxB20, textBoxB21, textBoxB22, textBoxB23, textBoxB24, textBoxB25, textBoxB26, textBoxB27, textBoxB28, textBoxB29, textBoxB30, textBoxB31, textBoxB32, textBoxB33, textBoxB34, textBoxB35, textBoxB36, textBoxB37, textBoxB38, textBoxB39 };
            deviceComboBox.Items.AddRange(comboItemsDefault);
            // The chained assignment selects index 0 in all five boxes; each must already hold
            // items or the assignment throws.
            deviceComboBox.SelectedIndex = commandComboBox.SelectedIndex = optionComboBoxC.SelectedIndex = optionComboBoxB.SelectedIndex = optionComboBoxA.SelectedIndex = 0;
            // SelectedItem is non-null only because index 0 was just selected from a filled list.
            deviceCaption.Text = deviceComboBox.SelectedItem.ToString();
            // This is called directly with nulls so the dependent controls match the initial
            // device selection.
            OnDeviceChanged(null, null);
            ShowPage(0);
            this.AllowDrop = true;
        }

        private void InitActiveComboItems()
        {
            activeComboItems = new string[0];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public  void Form1Close(object sender, EventArgs e)
        {
            this.Close();
            // Exit ends the process even if other forms or threads are still running after Close.
            Environment.Exit(Environment.ExitCode);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleDragEnter(object sender, DragEventArgs e)
        {
            // Without a file drop the effect stays None, so the window refuses the drop.
            if (e.Data.GetDataPresent(DataFormats.FileDrop, false) == true)
            {
                e.Effect = DragDropEffects.All;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleFileDrop(object sender, DragEventArgs e)
        {
            string[] file = (string[])e.Data.GetData(DataFormats.FileDrop);
            for (int i = 0; i < file.Length; i++)
            {
                string path = file[i];
                // EndsWith is case-sensitive here, so an extension with different casing matches
                // no branch and the file is ignored.
                if ((path.EndsWith(Strings.Get(986)) || path.EndsWith(Strings.Get(998))))
                {
                    // The image button handler runs first, then the dropped path is written into
                    // the path box.
                    OnImageButtonClick(imageButton, null);
                    imagePathTextBox.Text = path;
                }
                else if (path.EndsWith(Strings.Get(1014)))
                {
                    // Controls are disabled while the settings file is read and parsed, and
                    // re-enabled afterwards.
                    AllEnabled(false);
                    isSequenceRunning = false;
                    string fileContents = System.IO.File.ReadAllText(path);
                    if (!LoadSettings(fileContents, ""))
                        System.Windows.Forms.MessageBox.Show(Strings.Get(1026));
                    currentFilePath = path;
                    AllEnabled(true);
                }
                else
                    if (path.EndsWith(Strings.Get(1052)))
                {
                    // Both overlay buttons get the Strings.Get(1064) name, which is how
                    // RemoveGeneratedButtons and RunCommandSequence locate them later.
                    Button buttonTemp = new Button();
                    buttonTemp.BackColor = Color.White;
                    buttonTemp.Name = Strings.Get(1064);
                    buttonTemp.Text = Strings.Get(1074);
                    buttonTemp.Size = new Size(300, 300);
                    buttonTemp.Location = new Point(100, 100);
                    buttonTemp.Click += new EventHandler(this.OnNextClick);
                    Controls.Add(buttonTemp);
                    buttonTemp.BringToFront();
                    Button exitButton = new Button();
                    exitButton.BackColor = Color.White;
                    exitButton.Name = Strings.Get(1064);
                    exitButton.Text = Strings.Get(1102);
                    exitButton.Size = new Size(100, 100);
                    exitButton.Location = new Point(400, 200);
                    exitButton.Click += new EventHandler(this.OnExitClick);
                    Controls.Add(exitButton);
                    exitButton.BringToFront();
                    string fileContents = System.IO.File.ReadAllText(path);
                    string[] separator = new string[] { Strings.Get(1108) };
                    // Only the split commands are stored here; the sequence runs later from the
                    // overlay button's click handler.
                    commandLines = fileContents.Split(separator, StringSplitOptions.RemoveEmptyEntries);
                }
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RemoveGeneratedButtons()
        {
            // Find searches nested controls too, and both generated buttons carry this same name.
            Control[] dControl = this.Controls.Find(Strings.Get(1064), true);
            for (int i = 0; i < dControl.Length; i++)
            {
                mainPanel.Controls.Remove(dControl[i]);
                dControl[i].Dispose();
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RunCommandSequence()
        {
            // Both generated buttons share one name, so a recursive Find collects them. The button
            // with the Strings.Get(1074) text is disabled so the sequence cannot be started twice
            // at once.
            Control[] pControls = this.Controls.Find(Strings.Get(1064), true);
            int pButtonIndex = 0;
            for (int i = 0; i < pControls.Length; i++)
            {
                if (pControls[i].Text == Strings.Get(1074))
                {
                    pControls[i].Enabled = false;
                    pButtonIndex = i;
                }
            }
            try
            {
                for (int i = 0; i < commandLines.Length; i++)
                {
                    // The stop flag is checked only between lines, so a running pause is never cut
                    // short.
                    if (stopRequested)
                    {
                        break;
                    }
                    stopRequested = false;
                    // Lines are never empty because the split drops empty entries, so [0] exists.
                    // A 'B' line shorter than three characters throws at [2], and the outer catch
                    // then ends the whole sequence and shows the error instead of the completion message.
                    char command = commandLines[i][0];
                    switch (command)
                    {
                        case 'B':
                            command = commandLines[i][2];
                            switch (command)
                            {
                                case 'G': OnCommandGClick(null, null); break;
                                case 'I': OnImageButtonClick(imageButton, null); OnCommandIClick(null, null); break;
                                case 'C': OnCommandCClick(null, null); break;
                                case 'F': OnCommandFClick(null, null); break;
                                case 'S': OnCommandSClick(null, null); break;
                                case 'L': OnLoadClick(null, null); break;
                                case 'D': break;
                                case 'E': break;
                                case 'H': break;
                                default: break;
                            }
                            break;
                        case 'P':
                            // 'P' lines block this thread for the parsed delay.
                            int sleepTime = DelayParser.ParseDelay(commandLines[i]);
                            Thread.Sleep(sleepTime);
                            break;
                        default:
                            break;
                    }
                }
                GC.Collect();
                MessageBox.Show(Strings.Get(1116));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            finally
            {
                try
                {
                    // pButtonIndex stays 0 when no button matched, and an empty array throws here;
                    // the inner catch swallows that.
                    pControls[pButtonIndex].Enabled = true;
                }
                catch
                {
                }
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleKeyShortcut(object sender, KeyEventArgs e)
        {
            if (e.Control)
            {
                if (e.KeyCode == Keys.S)
                    OnSaveClick(null, null);
                else
                    if (e.KeyCode == Keys.L)
                    OnLoadClick(loadButton, null);
                else
                    if (e.KeyCode == Keys.Q)
                    Form1Close(null,null);
                else
                    if (e.KeyCode == Keys.W)
                    Form1Close(null, null);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public  void RDmodeset() {
            enableCheckBox.Visible = hideCheckBox.Visible = passwordTextBox.Visible = extractButton.Visible = advancedButtonB.Visible = isAdvancedMode;
            advancedLabelA.Visible = deviceComboBox.Visible = advancedLabelB.Visible = advancedControlA.Visible = isAdvancedMode;
            optionComboBoxB.Visible = advancedControlB.Visible = isAdvancedMode;
            // KeyPreview lets the form see keys before the focused control, so shortcuts work only
            // in advanced mode.
            KeyPreview = isAdvancedMode;
            advancedControlC.Visible = isAdvancedMode;
            if (isAdvancedMode)
            {
                KeyDown += new KeyEventHandler(this.HandleKeyShortcut);
                mainPanel.Location = new Point(5, 30);
                activeComboItems = commandListFull;
                commandComboBox.Items.Clear();
                commandComboBox.Items.AddRange(activeComboItems);
            }
            else
            {
                // A fresh delegate with the same target and method compares equal, so this
                // detaches the handler; it does nothing if none is attached.
                KeyDown -= new KeyEventHandler(this.HandleKeyShortcut);
                mainPanel.Location = new Point(5, 0xa);
                activeComboItems = commandListShort;
                commandComboBox.Items.Clear();
                commandComboBox.Items.AddRange(activeComboItems);
            }

            // Clearing the items drops the selection, so one is set again.
            commandComboBox.SelectedIndex = 0;

            // This guard covers calls made before the constructor fills the array.
            if (textBoxesGroupA != null)
                textBoxesGroupA[0].Text = string.Empty;

            if (isAdvancedMode && !Text.Contains(Strings.Get(1138)))
            {
                Text += Strings.Get(962);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public  void AllEnabled(bool state)
        {
            // buttons and combo boxes
            actionButtonA.Enabled = loadButton.Enabled = actionButtonB.Enabled = actionButtonC.Enabled = actionButtonD.Enabled = deviceComboBox.Enabled = commandComboBox.Enabled = state;
            // DoEvents lets the enable changes repaint before the following work runs on this
            // thread.
            Application.DoEvents();

            toolButtonA.Enabled = toolButtonB.Enabled = toolButtonC.Enabled = imageButton.Enabled = toolButtonD.Enabled = advancedButtonB.Enabled = extractButton.Enabled = toolControl.Enabled = state;
            Application.DoEvents();

            optionsMenuItem.Enabled = state;

            autoPortCheckBox.Enabled = state;

            // While auto-detect is checked, the port box keeps its current enabled state.
            if (!autoPortCheckBox.Checked) {
                portComboBox.Enabled = state;
            }

            // The menu items are always enabled whatever state is passed, so the menu stays usable
            // during long operations.
            subMenuItem.Enabled = true;
            mainMenuItem.Enabled = true;
            Application.DoEvents();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DetectComPort(string portDescriptor = "") {
            int portIndex = 0;
            if (portDescriptor == "")
            {
                // With no descriptor given, the first entry that differs from the
                // Strings.Get(1146) text is taken.
                for (int i = 0; i < portDescriptors.Length; i++)
                    if (portDescriptors[i] != Strings.Get(1146))
                    {
                        portIndex = i;
                        break;
                    }
            }
            else
            {
                for (int i = 0; i < portDescriptors.Length; i++)
                    if (portDescriptors[i] == portDescriptor)
                    {
                        portIndex = i;
                        break;
                    }
            }

            // 0 doubles as "nothing found", so a descriptor that matches at index 0 still falls
            // through to probing.
            if (portIndex == 0)
            {
                PortProber prober = new PortProber();
                for (int i = 0; i < portIds.Length; i++)
                {
                    try
                    {
                        if (portNames[i][portNames[i].Length - 1] == '7')
                        {
                            continue;
                        }
                        // Each candidate port is tried at 9600 baud; the first one whose Probe
                        // succeeds is selected.
                        prober.Open(portIds[i], 9600);
                        if (prober.Probe())
                        {
                            portIndex = i;
                            break;
                        }
                    }
                    catch
                    {
                    }
                    finally
                    {
                        // The finally block runs on continue, break and exceptions alike, so every
                        // opened port is closed before the next is tried. A failing port is
                        // skipped without stopping the scan.
                        prober.Close();
                    }
                }
            }
            // If no port answers, index 0 stays selected.
            portComboBox.SelectedIndex = portIndex;
        }

        private void ApplyMode(bool advanced)
        {
            isAdvancedMode = advanced;
            RDmodeset();
        }
        private void OnDeviceChanged(object sender, EventArgs e)
        {
            deviceCaption.Text = deviceComboBox.SelectedItem.ToString();
        }
        private void ShowPage(int page)
        {
            Control[] pages = new Control[] { pageA, pageB, comboPanel, imagePage };
            for (int i = 0; i < pages.Length; i++)
                pages[i].Visible = i == page;
        }
        private void OnPageButtonClick(object sender, EventArgs e)
        {
            ShowPage((int)((Control)sender).Tag);
        }
        private void OnImageButtonClick(object sender, EventArgs e)
        {
            ShowPage(3);
        }
        // Value i of the 60: the 20 A boxes, then the 40 B boxes.
        private TextBox SettingBox(int i)
        {
            return i < textBoxesGroupA.Length ? textBoxesGroupA[i] : textBoxesGroupB[i - textBoxesGroupA.Length];
        }
        // settings is the header, then the 60 values separated by ','; no box changes unless all 60 are there.
        private bool LoadSettings(string settings, string header)
        {
            if (!settings.StartsWith(header))
                return false;
            string[] values = settings.Substring(header.Length).Trim().Split(',');
            if (values.Length != 60)
                return false;
            for (int i = 0; i < values.Length; i++)
                SettingBox(i).Text = values[i];
            return true;
        }
        private string SaveSettings()
        {
            string[] values = new string[60];
            for (int i = 0; i < values.Length; i++)
                values[i] = SettingBox(i).Text;
            return string.Join(",", values);
        }
        // Shows the dialog for a settings file and gives the chosen path, or null.
        private string AskSettingsPath(FileDialog dialog)
        {
            dialog.Filter = "*" + Strings.Get(1014) + "|*" + Strings.Get(1014);
            return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : null;
        }
        private void OnLoadClick(object sender, EventArgs e)
        {
            string path = AskSettingsPath(new OpenFileDialog());
            if (path != null)
                HandleFileDrop(sender, new DragEventArgs(new DataObject(DataFormats.FileDrop, new string[] { path }), 0, 0, 0, DragDropEffects.All, DragDropEffects.All));
        }
        private void OnSaveClick(object sender, EventArgs e)
        {
            if (currentFilePath == string.Empty)
                currentFilePath = AskSettingsPath(new SaveFileDialog()) ?? string.Empty;
            if (currentFilePath != string.Empty)
                File.WriteAllText(currentFilePath, SaveSettings());
        }
        private void OnNextClick(object sender, EventArgs e)
        {
            stopRequested = false;
            RunCommandSequence();
        }
        private void OnExitClick(object sender, EventArgs e)
        {
            stopRequested = true;
            RemoveGeneratedButtons();
        }
        private void OnFormLoad(object sender, EventArgs e)
        {
            portIds = SerialPort.GetPortNames();
            portNames = portDescriptors = portIds;
            portComboBox.Items.AddRange(portNames);
            if (portNames.Length > 0)
                portComboBox.SelectedIndex = 0;
            PopulateGroupBox(comboPanel);
        }
        private void OnAutoPortChanged(object sender, EventArgs e)
        {
            portComboBox.Enabled = !autoPortCheckBox.Checked;
            if (autoPortCheckBox.Checked)
                DetectComPort();
        }
        // Sends one request to the module on the selected port. The reply must be "OK", or, when a header is
        // given, the header and the 60 values, which the boxes then take; any other reply or error is shown.
        private void DeviceCommand(string request, string header = null)
        {
            AllEnabled(false);
            string reply;
            activePort = new PortProber();
            try
            {
                activePort.Open(portIds[portComboBox.SelectedIndex], 9600);
                reply = activePort.Request(request);
            }
            catch (Exception ex)
            {
                reply = ex.Message;
            }
            finally
            {
                activePort.Close();
            }
            if (header == null ? reply != "OK" : !LoadSettings(reply, header))
                MessageBox.Show(reply);
            AllEnabled(true);
        }
        private void OnCommandGClick(object sender, EventArgs e)
        {
            DeviceCommand("G", "G");
        }
        private void OnCommandFClick(object sender, EventArgs e)
        {
            DeviceCommand("F", "F");
        }
        private void OnCommandSClick(object sender, EventArgs e)
        {
            DeviceCommand("S" + SaveSettings());
        }
        private void OnCommandCClick(object sender, EventArgs e)
        {
            DeviceCommand("C" + commandComboBox.SelectedIndex);
        }
        private void ActionButton_Click(object sender, EventArgs e)
        {
            string[] indices = new string[5];
            foreach (Control control in comboPanel.Controls)
                if (control is ComboBox)
                    indices[(int)control.Tag] = ((ComboBox)control).SelectedIndex.ToString();
            DeviceCommand("O" + string.Join(",", indices));
        }
        // Scales the image file to 320x32 in the preview and sends it as 1280 bytes, one bit a pixel, lit where bright.
        private void OnCommandIClick(object sender, EventArgs e)
        {
            Image image;
            try
            {
                image = Image.FromFile(imagePathTextBox.Text);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.GetType().Name + ": " + ex.Message);
                return;
            }
            previewGraphics = previewGraphics ?? Graphics.FromImage(previewBitmap);
            previewGraphics.Clear(Color.Black);
            previewGraphics.DrawImage(image, 0, 0, previewBitmap.Width, previewBitmap.Height);
            image.Dispose();
            Array.Clear(bufferSmall, 0, bufferSmall.Length);
            for (int y = 0; y < previewBitmap.Height; y++)
                for (int x = 0; x < previewBitmap.Width; x++)
                    if (previewBitmap.GetPixel(x, y).GetBrightness() >= 0.5f)
                        bufferSmall[(y * previewBitmap.Width + x) / 8] |= (byte)(0x80 >> (x % 8));
            toolControl.Refresh();
            DeviceCommand("I" + BitConverter.ToString(bufferSmall).Replace("-", ""));
        }
    }
}
