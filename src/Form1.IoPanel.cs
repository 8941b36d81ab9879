/*
 * Fills a group box with five drop-down lists, each offering the same forty entries and starting
 * on a different one, placed beside a shared action button. Repeat calls rebuild the lists from
 * scratch and re-add the button with a single click handler.
 */
using System.Drawing;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace VFD_Setup
{
	public partial class Form1 : Form
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void PopulateGroupBox(GroupBox groupBox)
		{
			// Layout stays suspended until every control is added, so the box lays out once at the
			// end.
			groupBox.SuspendLayout();
			// Boxes from an earlier fill are disposed with their fonts; the Write IO button is kept.
			foreach (ComboBox old in groupBox.Controls.OfType<ComboBox>().ToArray())
			{
				old.Dispose();
				old.Font.Dispose();
			}
			// Clear removes controls without disposing them, so the button survives and is added
			// back below.
			groupBox.Controls.Clear();
			// Detached first, so a second fill leaves one handler on the button.
			this.ActionButton.Click -= this.ActionButton_Click;
			this.ActionButton.Click += this.ActionButton_Click;
			groupBox.Controls.Add(this.ActionButton);
			int columnOffset = 0;
			int rowOffset = 0;
			for (int i = 0; i < 5; i++)
			{
				ComboBox comboBox = new ComboBox();
				comboBox.BackColor = Color.White;
				comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
				comboBox.FlatStyle = FlatStyle.Flat;
				comboBox.Font = new Font("Consolas", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
				comboBox.ForeColor = Color.FromArgb(51, 102, 153);
				comboBox.FormattingEnabled = true;
				comboBox.Items.AddRange(new object[]
				{
					"[0] P0.00",
					"[1] P0.01",
					"[2] P0.02",
					"[3] P0.03",
					"[4] P0.04",
					"[5] P0.05",
					"[6] P0.06",
					"[7] P0.07",
					"[8] P0.08",
					"[9] P0.09",
					"[10] P0.10",
					"[11] P0.11",
					"[12] P0.12",
					"[13] P0.13",
					"[14] P0.14",
					"[15] P0.15",
					"[16] P0.16",
					"[17] P0.17",
					"[18] P0.18",
					"[19] P0.19",
					"[20] P0.20",
					"[21] P0.21",
					"[22] P0.22",
					"[23] P0.23",
					"[24] P0.24",
					"[25] P0.25",
					"[26] P0.26",
					"[27] P0.27",
					"[28] P0.28",
					"[29] P0.29",
					"[30] P0.30",
					"[31] P0.31",
					"[32] P0.32",
					"[33] P0.33",
					"[34] P0.34",
					"[35] P0.35",
					"[36] P0.36",
					"[37] P0.37",
					"[38] P0.38",
					"[39] P0.39"
				});
				rowOffset = i * 30;
				// Rows step 30 pixels down from y=20. Boxes 0 to 3 stack at x=230, while box 4
				// would sit at y=140, past 130, so it wraps to y=20 in a second column at x=350.
				if (20 + rowOffset > 130)
				{
					rowOffset = 0;
					columnOffset += 120;
				}
				comboBox.Location = new Point(230 + columnOffset, 20 + rowOffset);
				comboBox.Margin = new Padding(6);
				comboBox.Name = "VFD_P0_IO_" + i.ToString();
				comboBox.Size = new Size(100, 23);
				// Tag and the name suffix hold the box's slot number, and box i starts on entry i,
				// so box 3 shows "[3] P0.03".
				comboBox.Tag = i;
				comboBox.SelectedIndex = i;
				groupBox.Controls.Add(comboBox);
			}
			groupBox.ResumeLayout();
		}
	}
}
