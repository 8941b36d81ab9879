using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using StringTable;
using VFD_Setup;
using Xunit;

// Against the stand-in module on /dev/ttyUSB9 (stubs/device.sh), with stubs/ptyfix.so preloaded.
public class DeviceTests : FormTest
{
    const string Device = "/dev/ttyUSB9";

    public DeviceTests()
    {
        // Every test starts on the module's port; if portIds lacks it, IndexOf gives -1 and no
        // port is selected.
        Get<ComboBox>("portComboBox").SelectedIndex = Array.IndexOf(Get<string[]>("portIds"), Device);
    }

    [Fact]
    public void AutoFindsTheModuleAndLocksThePortBox()
    {
        ComboBox ports = Get<ComboBox>("portComboBox");
        // Start from the first entry so the assertion shows the auto search moved the selection.
        ports.SelectedIndex = 0;
        Get<CheckBox>("autoPortCheckBox").Checked = true;
        Assert.Equal(Device, ports.SelectedItem);
        Assert.False(ports.Enabled);
    }

    [Fact]
    public void WriteDefaultsAndReadShowTheModuleValues()
    {
        Call("LoadSettings", Numbered("w"), "");
        Assert.Empty(Messages(() => Get<Button>("actionButtonB").PerformClick()));
        Assert.Empty(Messages(() => Get<Button>("actionButtonD").PerformClick()));
        // After Defaults, every box reads back as "0".
        Assert.All(BoxTexts(), value => Assert.Equal("0", value));
        Call("LoadSettings", Numbered("x"), "");
        Assert.Empty(Messages(() => Get<Button>("actionButtonB").PerformClick()));
        // Filling the boxes with other values before Read proves that Read's values come from the
        // module, not from the boxes.
        Call("LoadSettings", Numbered("y"), "");
        Assert.Empty(Messages(() => Get<Button>("actionButtonA").PerformClick()));
        Assert.Equal(Numbered("x").Split(','), BoxTexts());

        // A value holding a comma is answered with ERR, and the next Read still shows the earlier
        // values.
        Boxes()[3].Text = "1,5";
        Assert.StartsWith("ERR", Messages(() => Get<Button>("actionButtonB").PerformClick()).Single());
        Assert.Empty(Messages(() => Get<Button>("actionButtonA").PerformClick()));
        Assert.Equal(Numbered("x").Split(','), BoxTexts());
    }

    [Fact]
    public void SendAndWriteIoAreAnsweredOk()
    {
        Get<ComboBox>("commandComboBox").SelectedIndex = 2;
        Assert.Empty(Messages(() => Get<Button>("actionButtonC").PerformClick()));
        Get<Button>("toolButtonC").PerformClick();
        Assert.Empty(Messages(() => Get<Button>("ActionButton").PerformClick()));
    }

    [Fact]
    public void SendImageSetsOneBitPerBrightPixel()
    {
        string path = Path.Combine(dir, "half" + Strings.Get(986));
        // At 320 by 32 pixels, each row packs into 40 bytes, so the buffer holds 1280.
        using (Bitmap image = new Bitmap(320, 32))
        {
            using (Graphics graphics = Graphics.FromImage(image))
            {
                graphics.Clear(Color.Black);
                // A width of 164 ends mid-byte: 20 full bytes cover 160 pixels, and 0xf0 sets the
                // top 4 bits, so the first pixel sits in the most significant bit.
                graphics.FillRectangle(Brushes.White, 0, 0, 164, 32);
            }
            image.Save(path);
        }
        Get<Button>("imageButton").PerformClick();
        Get<TextBox>("imagePathTextBox").Text = path;
        Assert.Empty(Messages(() => Get<Button>("toolButtonD").PerformClick()));
        byte[] row = Enumerable.Repeat((byte)0xff, 20).Concat(new byte[] { 0xf0 }).Concat(new byte[19]).ToArray();
        Assert.Equal(Enumerable.Repeat(row, 32).SelectMany(bytes => bytes), Get<byte[]>("bufferSmall"));

        Get<TextBox>("imagePathTextBox").Text = "";
        // An empty path gives exactly one message.
        Assert.Single(Messages(() => Get<Button>("toolButtonD").PerformClick()));
    }

    [Fact]
    public void ScriptDrivesTheModuleToItsEnd()
    {
        string sep = Strings.Get(1108);
        Drop("write" + Strings.Get(1052), "B:S" + sep + "P:50" + sep + "B:G");
        // Running this script to its end yields only the entry 1116 message.
        Assert.Equal(new[] { Strings.Get(1116) }, Messages(() => Call("OnNextClick", null, null)));
    }

    [Fact]
    public void MissingModuleShowsAnErrorAndChangesNoBox()
    {
        // A path that does not exist makes Read fail with one message and leaves every box
        // unchanged.
        Set("portIds", new[] { Path.Combine(dir, "none") });
        Get<ComboBox>("portComboBox").SelectedIndex = 0;
        string[] before = BoxTexts();
        Assert.Single(Messages(() => Get<Button>("actionButtonA").PerformClick()));
        Assert.Equal(before, BoxTexts());
    }

    [Fact]
    public void ProbeRefusesAPortThatAnswersSomethingElse()
    {
        string echo = Path.Combine(dir, "echo");
        // cat echoes every byte back, so the probe must not take its own request for an answer.
        using (Process socat = Process.Start("socat", "pty,raw,echo=0,link=" + echo + " EXEC:cat,pty,raw,echo=0"))
        {
            // Wait up to 50 times 100 ms for socat to create the link.
            for (int i = 0; i < 50 && !File.Exists(echo); i++)
                System.Threading.Thread.Sleep(100);
            PortProber prober = new PortProber();
            prober.Open(echo, 9600);
            try
            {
                Assert.False(prober.Probe());
            }
            finally
            {
                // Close and Kill run even when the assertion fails, so no socat process is left
                // behind.
                prober.Close();
                socat.Kill();
            }
        }
    }
}
