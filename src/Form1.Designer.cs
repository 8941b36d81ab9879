using System.Drawing;
using System.Windows.Forms;

namespace VFD_Setup
{
    public partial class Form1
    {
        private MenuStrip advancedControlA;
        private ToolStripMenuItem mainMenuItem, subMenuItem, optionsMenuItem;
        private Panel mainPanel, pageA, pageB, imagePage;
        private GroupBox comboPanel;
        private Label deviceCaption, advancedLabelA, advancedLabelB, advancedControlB, advancedControlC;
        private ComboBox deviceComboBox, portComboBox, commandComboBox, optionComboBoxA, optionComboBoxB, optionComboBoxC;
        private CheckBox autoPortCheckBox, enableCheckBox, hideCheckBox;
        private TextBox passwordTextBox, imagePathTextBox;
        private PictureBox toolControl;
        private Button actionButtonA, actionButtonB, actionButtonC, actionButtonD, loadButton, imageButton, extractButton, advancedButtonB, ActionButton;
        private Button toolButtonA, toolButtonB, toolButtonC, toolButtonD;
        private TextBox textBoxA0, textBoxA1, textBoxA2, textBoxA3, textBoxA4, textBoxA5, textBoxA6, textBoxA7, textBoxA8, textBoxA9, textBoxA10, textBoxA11, textBoxA12, textBoxA13, textBoxA14, textBoxA15, textBoxA16, textBoxA17, textBoxA18, textBoxA19;
        private TextBox textBoxB0, textBoxB1, textBoxB2, textBoxB3, textBoxB4, textBoxB5, textBoxB6, textBoxB7, textBoxB8, textBoxB9, textBoxB10, textBoxB11, textBoxB12, textBoxB13, textBoxB14, textBoxB15, textBoxB16, textBoxB17, textBoxB18, textBoxB19, textBoxB20, textBoxB21, textBoxB22, textBoxB23, textBoxB24, textBoxB25, textBoxB26, textBoxB27, textBoxB28, textBoxB29, textBoxB30, textBoxB31, textBoxB32, textBoxB33, textBoxB34, textBoxB35, textBoxB36, textBoxB37, textBoxB38, textBoxB39;

        private void InitializeComponent()
        {
            subMenuItem = new ToolStripMenuItem("Exit", null, Form1Close);
            mainMenuItem = new ToolStripMenuItem("File", null, subMenuItem);
            optionsMenuItem = new ToolStripMenuItem("Options");
            advancedControlA = new MenuStrip();
            advancedControlA.Items.AddRange(new ToolStripItem[] { mainMenuItem, optionsMenuItem });
            mainPanel = new Panel { Location = new Point(5, 10), Size = new Size(590, 390) };

            deviceCaption = new Label { Location = new Point(10, 8), Size = new Size(180, 20) };
            advancedLabelA = new Label { Text = "Device", Location = new Point(200, 8), Size = new Size(60, 20) };
            deviceComboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(260, 5), Size = new Size(120, 23) };
            deviceComboBox.SelectedIndexChanged += OnDeviceChanged;
            portComboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(10, 35), Size = new Size(150, 23) };
            autoPortCheckBox = new CheckBox { Text = "Auto", Location = new Point(170, 35), Size = new Size(60, 23) };
            autoPortCheckBox.CheckedChanged += OnAutoPortChanged;
            commandComboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(240, 35), Size = new Size(120, 23) };
            actionButtonC = new Button { Text = "Send", Location = new Point(370, 34), Size = new Size(75, 25) };
            actionButtonC.Click += OnCommandCClick;
            optionComboBoxA = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(10, 65), Size = new Size(80, 23) };
            optionComboBoxB = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(100, 65), Size = new Size(80, 23) };
            optionComboBoxC = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(190, 65), Size = new Size(80, 23) };
            foreach (ComboBox option in new ComboBox[] { optionComboBoxA, optionComboBoxB, optionComboBoxC })
                option.Items.AddRange(new object[] { "Off", "On" });
            advancedControlB = new Label { Location = new Point(280, 68), Size = new Size(80, 20) };
            advancedControlC = new Label { Location = new Point(370, 68), Size = new Size(80, 20) };

            enableCheckBox = new CheckBox { Text = "Enable", Location = new Point(10, 95), Size = new Size(70, 23) };
            hideCheckBox = new CheckBox { Text = "Hide", Location = new Point(85, 95), Size = new Size(60, 23) };
            passwordTextBox = new TextBox { PasswordChar = '*', Location = new Point(150, 95), Size = new Size(110, 23) };
            extractButton = new Button { Text = "Extract", Location = new Point(270, 94), Size = new Size(75, 25) };
            advancedButtonB = new Button { Text = "Save", Location = new Point(350, 94), Size = new Size(75, 25) };
            advancedButtonB.Click += OnSaveClick;
            advancedLabelB = new Label { Location = new Point(430, 98), Size = new Size(80, 20) };

            toolButtonA = new Button { Text = "A", Tag = 0, Location = new Point(10, 125), Size = new Size(75, 25) };
            toolButtonB = new Button { Text = "B", Tag = 1, Location = new Point(90, 125), Size = new Size(75, 25) };
            toolButtonC = new Button { Text = "IO", Tag = 2, Location = new Point(170, 125), Size = new Size(75, 25) };
            toolButtonA.Click += OnPageButtonClick;
            toolButtonB.Click += OnPageButtonClick;
            toolButtonC.Click += OnPageButtonClick;
            imageButton = new Button { Text = "Image", Location = new Point(250, 125), Size = new Size(75, 25) };
            imageButton.Click += OnImageButtonClick;
            actionButtonA = new Button { Text = "Read", Location = new Point(10, 155), Size = new Size(75, 25) };
            actionButtonA.Click += OnCommandGClick;
            actionButtonB = new Button { Text = "Write", Location = new Point(90, 155), Size = new Size(75, 25) };
            actionButtonB.Click += OnCommandSClick;
            actionButtonD = new Button { Text = "Defaults", Location = new Point(170, 155), Size = new Size(75, 25) };
            actionButtonD.Click += OnCommandFClick;
            loadButton = new Button { Text = "Load", Location = new Point(250, 155), Size = new Size(75, 25) };
            loadButton.Click += OnLoadClick;

            pageA = new Panel { Location = new Point(10, 190), Size = new Size(570, 190) };
            pageB = new Panel { Location = new Point(10, 190), Size = new Size(570, 190) };
            comboPanel = new GroupBox { Text = "IO", Location = new Point(10, 190), Size = new Size(570, 190) };
            ActionButton = new Button { Text = "Write IO", Location = new Point(20, 20), Size = new Size(100, 25) };
            imagePage = new Panel { Location = new Point(10, 190), Size = new Size(570, 190) };
            imagePathTextBox = new TextBox { Location = new Point(5, 5), Size = new Size(430, 23) };
            toolButtonD = new Button { Text = "Send image", Location = new Point(445, 4), Size = new Size(100, 25) };
            toolButtonD.Click += OnCommandIClick;
            toolControl = new PictureBox { Image = previewBitmap, SizeMode = PictureBoxSizeMode.StretchImage, Location = new Point(5, 40), Size = new Size(480, 48) };
            imagePage.Controls.AddRange(new Control[] { imagePathTextBox, toolButtonD, toolControl });
            textBoxA0 = ValueBox(pageA, 0, 5); textBoxA1 = ValueBox(pageA, 1, 5); textBoxA2 = ValueBox(pageA, 2, 5); textBoxA3 = ValueBox(pageA, 3, 5);
            textBoxA4 = ValueBox(pageA, 4, 5); textBoxA5 = ValueBox(pageA, 5, 5); textBoxA6 = ValueBox(pageA, 6, 5); textBoxA7 = ValueBox(pageA, 7, 5);
            textBoxA8 = ValueBox(pageA, 8, 5); textBoxA9 = ValueBox(pageA, 9, 5); textBoxA10 = ValueBox(pageA, 10, 5); textBoxA11 = ValueBox(pageA, 11, 5);
            textBoxA12 = ValueBox(pageA, 12, 5); textBoxA13 = ValueBox(pageA, 13, 5); textBoxA14 = ValueBox(pageA, 14, 5); textBoxA15 = ValueBox(pageA, 15, 5);
            textBoxA16 = ValueBox(pageA, 16, 5); textBoxA17 = ValueBox(pageA, 17, 5); textBoxA18 = ValueBox(pageA, 18, 5); textBoxA19 = ValueBox(pageA, 19, 5);
            textBoxB0 = ValueBox(pageB, 0, 8); textBoxB1 = ValueBox(pageB, 1, 8); textBoxB2 = ValueBox(pageB, 2, 8); textBoxB3 = ValueBox(pageB, 3, 8);
            textBoxB4 = ValueBox(pageB, 4, 8); textBoxB5 = ValueBox(pageB, 5, 8); textBoxB6 = ValueBox(pageB, 6, 8); textBoxB7 = ValueBox(pageB, 7, 8);
            textBoxB8 = ValueBox(pageB, 8, 8); textBoxB9 = ValueBox(pageB, 9, 8); textBoxB10 = ValueBox(pageB, 10, 8); textBoxB11 = ValueBox(pageB, 11, 8);
            textBoxB12 = ValueBox(pageB, 12, 8); textBoxB13 = ValueBox(pageB, 13, 8); textBoxB14 = ValueBox(pageB, 14, 8); textBoxB15 = ValueBox(pageB, 15, 8);
            textBoxB16 = ValueBox(pageB, 16, 8); textBoxB17 = ValueBox(pageB, 17, 8); textBoxB18 = ValueBox(pageB, 18, 8); textBoxB19 = ValueBox(pageB, 19, 8);
            textBoxB20 = ValueBox(pageB, 20, 8); textBoxB21 = ValueBox(pageB, 21, 8); textBoxB22 = ValueBox(pageB, 22, 8); textBoxB23 = ValueBox(pageB, 23, 8);
            textBoxB24 = ValueBox(pageB, 24, 8); textBoxB25 = ValueBox(pageB, 25, 8); textBoxB26 = ValueBox(pageB, 26, 8); textBoxB27 = ValueBox(pageB, 27, 8);
            textBoxB28 = ValueBox(pageB, 28, 8); textBoxB29 = ValueBox(pageB, 29, 8); textBoxB30 = ValueBox(pageB, 30, 8); textBoxB31 = ValueBox(pageB, 31, 8);
            textBoxB32 = ValueBox(pageB, 32, 8); textBoxB33 = ValueBox(pageB, 33, 8); textBoxB34 = ValueBox(pageB, 34, 8); textBoxB35 = ValueBox(pageB, 35, 8);
            textBoxB36 = ValueBox(pageB, 36, 8); textBoxB37 = ValueBox(pageB, 37, 8); textBoxB38 = ValueBox(pageB, 38, 8); textBoxB39 = ValueBox(pageB, 39, 8);

            mainPanel.Controls.AddRange(new Control[] { deviceCaption, advancedLabelA, deviceComboBox, portComboBox, autoPortCheckBox, commandComboBox, actionButtonC,
                optionComboBoxA, optionComboBoxB, optionComboBoxC, advancedControlB, advancedControlC, enableCheckBox, hideCheckBox, passwordTextBox,
                extractButton, advancedButtonB, advancedLabelB, toolButtonA, toolButtonB, toolButtonC, imageButton, actionButtonA, actionButtonB, actionButtonD,
                loadButton, pageA, pageB, comboPanel, imagePage });
            Controls.Add(mainPanel);
            Controls.Add(advancedControlA);
            MainMenuStrip = advancedControlA;
            ClientSize = new Size(600, 420);
            Text = "VFD Setup";
            Load += OnFormLoad;
            DragEnter += HandleDragEnter;
            DragDrop += HandleFileDrop;
        }

        // Places value box number index of a page in rows of the given number of columns.
        private TextBox ValueBox(Panel page, int index, int columns)
        {
            int width = 560 / columns - 8;
            TextBox box = new TextBox { Location = new Point(5 + index % columns * (width + 8), 5 + index / columns * 30), Size = new Size(width, 23) };
            page.Controls.Add(box);
            return box;
        }
    }
}
