using System.IO;
using System.Linq;
using System.Windows.Forms;
using StringTable;
using Xunit;

public class WindowTests : FormTest
{
    [Fact]
    public void NormalModeShowsShortCommandsAndPageA()
    {
        // Normal mode lists 3 commands and hides the menu, the device list and Save.
        Assert.Equal(3, Get<ComboBox>("commandComboBox").Items.Count);
        Assert.False(Get<MenuStrip>("advancedControlA").Visible);
        Assert.False(Get<ComboBox>("deviceComboBox").Visible);
        Assert.False(Get<Button>("advancedButtonB").Visible);
        Assert.True(Get<Panel>("pageA").Visible);
        Assert.Equal(Strings.Get(0), Get<Label>("deviceCaption").Text);
    }

    [Fact]
    public void PageButtonsSwitchPages()
    {
        Control[] pages = { Get<Panel>("pageA"), Get<Panel>("pageB"), Get<GroupBox>("comboPanel"), Get<Panel>("imagePage") };
        string[] buttons = { "toolButtonB", "toolButtonC", "imageButton", "toolButtonA" };
        // Each click shows exactly one page; ending on A checks the return from the image page.
        int[] shown = { 1, 2, 3, 0 };
        for (int i = 0; i < buttons.Length; i++)
        {
            Get<Button>(buttons[i]).PerformClick();
            Assert.Equal(shown[i], System.Array.FindIndex(pages, page => page.Visible));
            Assert.Single(pages, page => page.Visible);
        }
    }

    [Fact]
    public void AdvancedModeShowsFullCommandsAndSavesOnCtrlS()
    {
        Call("ApplyMode", true);
        // Advanced mode lists 7 commands.
        Assert.Equal(7, Get<ComboBox>("commandComboBox").Items.Count);
        Assert.True(Get<MenuStrip>("advancedControlA").Visible);
        Assert.True(Get<ComboBox>("deviceComboBox").Visible);
        Assert.EndsWith(Strings.Get(962), form.Text);
        Get<ComboBox>("deviceComboBox").SelectedIndex = 2;
        // Device index 2 sets the caption to entry 0x1c.
        Assert.Equal(Strings.Get(0x1c), Get<Label>("deviceCaption").Text);

        string path = Path.Combine(dir, "saved" + Strings.Get(1014));
        Set("currentFilePath", path);
        // Index 59 is the last of the 20 plus 40 boxes.
        Boxes()[59].Text = "last";
        // OnKeyDown is protected, so it is called through reflection.
        typeof(Control).GetMethod("OnKeyDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .Invoke(form, new object[] { new KeyEventArgs(Keys.Control | Keys.S) });
        // The saved file holds exactly the 60 texts joined by commas, with no trailing newline.
        Assert.Equal(string.Join(",", BoxTexts()), File.ReadAllText(path));
    }

    [Fact]
    public void SettingsFileDropLoadsSaveWritesAndWrongCountChangesNothing()
    {
        // A trailing newline in a dropped settings file is accepted.
        Assert.Empty(Drop("a" + Strings.Get(1014), Numbered("v") + "\n"));
        Assert.Equal(Numbered("v").Split(','), BoxTexts());

        Boxes()[20].Text = "changed";
        Call("OnSaveClick", null, null);
        Boxes()[20].Text = "";
        Drop("a" + Strings.Get(1014), File.ReadAllText(Path.Combine(dir, "a" + Strings.Get(1014))));
        Assert.Equal("changed", Boxes()[20].Text);

        string[] before = BoxTexts();
        // A file whose value count is wrong gives one message (entry 1026) and changes no box.
        Assert.Equal(new[] { Strings.Get(1026) }, Drop("b" + Strings.Get(1014), "1,2,3"));
        Assert.Equal(before, BoxTexts());
    }

    [Fact]
    public void ImageFileDropShowsImagePageWithItsPath()
    {
        // An empty file is enough here, because only the page and the path change on the drop.
        Drop("logo" + Strings.Get(986), "");
        Assert.True(Get<Panel>("imagePage").Visible);
        Assert.False(Get<Panel>("pageA").Visible);
        Assert.EndsWith("logo" + Strings.Get(986), Get<TextBox>("imagePathTextBox").Text);
    }

    [Fact]
    public void ScriptDropAddsOverlayButtonsAndRunsPausesToTheEnd()
    {
        string sep = Strings.Get(1108);
        Drop("run" + Strings.Get(1052), "P:10" + sep + "P:20");
        // Two script lines give two overlay controls.
        Assert.Equal(2, form.Controls.Find(Strings.Get(1064), true).Length);
        Assert.Equal(new[] { Strings.Get(1116) }, Messages(() => Call("OnNextClick", null, null)));

        Drop("bad" + Strings.Get(1052), "P:10" + sep + "P:x");
        // A pause value that is not a number stops the run with a different message.
        Assert.NotEqual(Strings.Get(1116), Assert.Single(Messages(() => Call("OnNextClick", null, null))));

        Call("OnExitClick", null, null);
        Assert.Empty(form.Controls.Find(Strings.Get(1064), true));
    }

    [Fact]
    public void LoadFillsIoPanel()
    {
        Control.ControlCollection io = Get<GroupBox>("comboPanel").Controls;
        Assert.Contains(Get<Button>("ActionButton"), io.Cast<Control>());
        // Five combo boxes appear, named in index order.
        Assert.Equal(Enumerable.Range(0, 5).Select(i => "VFD_P0_IO_" + i), io.OfType<ComboBox>().Select(box => box.Name));

        // Filled again, the panel holds the same controls and Write IO still sends once a click.
        Call("PopulateGroupBox", Get<GroupBox>("comboPanel"));
        // The 5 combo boxes plus the Write IO button.
        Assert.Equal(6, io.Count);
        Get<Button>("toolButtonC").PerformClick();
        // With no port selected each click gives a message, so one message means one click
        // handler.
        Get<ComboBox>("portComboBox").SelectedIndex = -1;
        Assert.Single(Messages(() => Get<Button>("ActionButton").PerformClick()));
    }
}
