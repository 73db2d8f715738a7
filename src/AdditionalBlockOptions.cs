/*
 * A Windows Forms dialog that edits a seven-entry string array (translation X/Y/Z, scale X/Y/Z,
 * rotation) plus a transform flag and a layer flag. The constructor copies the array and fills the
 * text boxes. The caller sets the public enable and state fields before showing the form, and the
 * Load handler applies them to the controls. OK checks every box, writes the text back into values
 * and the flags, and closes with DialogResult.OK. Cancel only closes, leaving values and the flags
 * as they were.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Resources;
using System.Windows.Forms;

namespace RevitToDWG
{
	public class AdditionalBlockOptions : Form
	{
		/// <summary>
		/// Indices 0–2 hold translation, 3–5 scale and 6 rotation. After OK each entry holds the
		/// box text unchanged.
		/// </summary>
		public string[] values;

		private CultureInfo cul;

		private ResourceManager rm = ReviToDWG_App.rm;

		private CultureInfo curCulture = ReviToDWG_App.GetCulture();

		public bool ebableTransform = false;

		public bool enableOptherOptions = false;

		public bool transformActive = false;

		public bool bLayer0;

		private IContainer components = null;

		private GroupBox groupMove;

		private Label label23;

		private Label label34;

		private Label label31;

		private Label label27;

		private Label label32;

		private Label label30;

		private Label label26;

		private Label label28;

		private TextBox textRotate;

		private Label label25;

		private Label label29;

		private Label label3;

		private TextBox textScale_Z;

		private TextBox textTrans_Z;

		private TextBox textTrans_Y;

		private TextBox textTrans_X;

		private TextBox textScale_Y;

		private TextBox textScale_X;

		private Button butOK;

		private Button butCancel;

		private CheckBox checkTransform;

		private GroupBox groupOtherOptions;

		private CheckBox checkLayer0;

		public AdditionalBlockOptions(string[] values)
		{
			InitializeComponent();
			// The clone keeps the caller's array untouched, so the caller reads results from this
			// field. The array needs at least seven non-null entries or the lines below throw.
			this.values = (string[])values.Clone();
			cul = new CultureInfo(curCulture.ToString());
			// Commas become dots so a value such as "1,5" shows as "1.5" and passes the
			// invariant-culture check on OK.
			textTrans_X.Text = values[0].Replace(",", ".");
			textTrans_Y.Text = values[1].Replace(",", ".");
			textTrans_Z.Text = values[2].Replace(",", ".");
			textScale_X.Text = values[3].Replace(",", ".");
			textScale_Y.Text = values[4].Replace(",", ".");
			textScale_Z.Text = values[5].Replace(",", ".");
			textRotate.Text = values[6].Replace(",", ".");
		}

		private void butOK_Click(object sender, EventArgs e)
		{
			try
			{
				// The parsed numbers are discarded: these calls only validate. Empty or
				// non-numeric text throws and lands in the catch.
				double.Parse(textTrans_X.Text, CultureInfo.InvariantCulture);
				double.Parse(textTrans_Y.Text, CultureInfo.InvariantCulture);
				double.Parse(textTrans_Z.Text, CultureInfo.InvariantCulture);
				double.Parse(textScale_X.Text, CultureInfo.InvariantCulture);
				double.Parse(textScale_Y.Text, CultureInfo.InvariantCulture);
				double.Parse(textScale_Z.Text, CultureInfo.InvariantCulture);
				double.Parse(textRotate.Text, CultureInfo.InvariantCulture);
			}
			catch
			{
				MessageBox.Show(rm.GetString("TRANSFORM_DATA_INVALID", curCulture));
				return;
			}
			// An invariant parse accepts "1,5" as 15 because commas count as group separators, so
			// any comma is rejected here instead.
			if (!textTrans_X.Text.Contains(",") && !textTrans_Y.Text.Contains(",") && !textTrans_Z.Text.Contains(",") && !textScale_X.Text.Contains(",") && !textScale_Y.Text.Contains(",") && !textScale_Z.Text.Contains(",") && !textRotate.Text.Contains(","))
			{
				values[0] = textTrans_X.Text;
				values[1] = textTrans_Y.Text;
				values[2] = textTrans_Z.Text;
				values[3] = textScale_X.Text;
				values[4] = textScale_Y.Text;
				values[5] = textScale_Z.Text;
				values[6] = textRotate.Text;
				// The flags are captured only on OK, so cancelling leaves the caller's settings in
				// place.
				transformActive = checkTransform.Checked;
				bLayer0 = checkLayer0.Checked;
				base.DialogResult = DialogResult.OK;
				Close();
			}
			else
			{
				MessageBox.Show(rm.GetString("TRANSFORM_DATA_INVALID", curCulture));
			}
		}

		/// <summary>
		/// Parses with the form's culture and any number style, then returns invariant text. In a
		/// comma-decimal culture "1,5" gives "1.5". On failure a message is shown and "0" is
		/// returned.
		/// </summary>
		private string save(string s)
		{
			if (!double.TryParse(s, NumberStyles.Any, cul, out var result))
			{
				MessageBox.Show(rm.GetString("TRANSFORM_DATA_INVALID", curCulture));
			}
			return result.ToString(CultureInfo.InvariantCulture);
		}

		private void butCancel_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void checkTransform_CheckedChanged(object sender, EventArgs e)
		{
			bool flag = checkTransform.Checked;
			// transformActive changes only on OK, so during the dialog it holds the state the
			// caller passed in. Unchecking a transform that started active resets the boxes to
			// identity (zero move, unit scale, no rotation). Otherwise the boxes just follow the
			// checkbox.
			if (!flag && transformActive)
			{
				textTrans_X.Text = "0.00";
				textTrans_Y.Text = "0.00";
				textTrans_Z.Text = "0.00";
				textScale_X.Text = "1.00";
				textScale_Y.Text = "1.00";
				textScale_Z.Text = "1.00";
				textRotate.Text = "0.00";
				textTrans_X.Enabled = false;
				textTrans_Y.Enabled = false;
				textTrans_Z.Enabled = false;
				textScale_X.Enabled = false;
				textScale_Y.Enabled = false;
				textScale_Z.Enabled = false;
				textRotate.Enabled = false;
			}
			else
			{
				textTrans_X.Enabled = flag;
				textTrans_Y.Enabled = flag;
				textTrans_Z.Enabled = flag;
				textScale_X.Enabled = flag;
				textScale_Y.Enabled = flag;
				textScale_Z.Enabled = flag;
				textRotate.Enabled = flag;
			}
		}

		private void checkLayer0_CheckedChanged(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Runs after the caller has set the public fields. Setting Checked can raise
		/// CheckedChanged, and the Enabled lines then set the same state directly.
		/// </summary>
		private void AdditionalBlockOptions_Load(object sender, EventArgs e)
		{
			groupMove.Enabled = ebableTransform;
			groupOtherOptions.Enabled = enableOptherOptions;
			checkTransform.Checked = transformActive;
			checkLayer0.Checked = bLayer0;
			textTrans_X.Enabled = transformActive;
			textTrans_Y.Enabled = transformActive;
			textTrans_Z.Enabled = transformActive;
			textScale_X.Enabled = transformActive;
			textScale_Y.Enabled = transformActive;
			textScale_Z.Enabled = transformActive;
			textRotate.Enabled = transformActive;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Layout and text come from the form's resources, and the click, check and load handlers
		/// are attached here.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(AdditionalBlockOptions));
			groupMove = new GroupBox();
			checkTransform = new CheckBox();
			label23 = new Label();
			label34 = new Label();
			label31 = new Label();
			label27 = new Label();
			label32 = new Label();
			label30 = new Label();
			label26 = new Label();
			label28 = new Label();
			textRotate = new TextBox();
			label25 = new Label();
			label29 = new Label();
			label3 = new Label();
			textScale_Z = new TextBox();
			textTrans_Z = new TextBox();
			textTrans_Y = new TextBox();
			textTrans_X = new TextBox();
			textScale_Y = new TextBox();
			textScale_X = new TextBox();
			butOK = new Button();
			butCancel = new Button();
			groupOtherOptions = new GroupBox();
			checkLayer0 = new CheckBox();
			groupMove.SuspendLayout();
			groupOtherOptions.SuspendLayout();
			SuspendLayout();
			componentResourceManager.ApplyResources(groupMove, "groupMove");
			groupMove.Controls.Add(checkTransform);
			groupMove.Controls.Add(label34);
			groupMove.Controls.Add(label23);
			groupMove.Controls.Add(label31);
			groupMove.Controls.Add(label27);
			groupMove.Controls.Add(label32);
			groupMove.Controls.Add(label30);
			groupMove.Controls.Add(label26);
			groupMove.Controls.Add(label28);
			groupMove.Controls.Add(textRotate);
			groupMove.Controls.Add(label25);
			groupMove.Controls.Add(label29);
			groupMove.Controls.Add(label3);
			groupMove.Controls.Add(textScale_Z);
			groupMove.Controls.Add(textTrans_Z);
			groupMove.Controls.Add(textTrans_Y);
			groupMove.Controls.Add(textTrans_X);
			groupMove.Controls.Add(textScale_Y);
			groupMove.Controls.Add(textScale_X);
			groupMove.Name = "groupMove";
			groupMove.TabStop = false;
			componentResourceManager.ApplyResources(checkTransform, "checkTransform");
			checkTransform.Name = "checkTransform";
			checkTransform.UseVisualStyleBackColor = true;
			checkTransform.CheckedChanged += new EventHandler(checkTransform_CheckedChanged);
			componentResourceManager.ApplyResources(label23, "label23");
			label23.Name = "label23";
			componentResourceManager.ApplyResources(label34, "label34");
			label34.Name = "label34";
			componentResourceManager.ApplyResources(label31, "label31");
			label31.Name = "label31";
			componentResourceManager.ApplyResources(label27, "label27");
			label27.Name = "label27";
			componentResourceManager.ApplyResources(label32, "label32");
			label32.Name = "label32";
			componentResourceManager.ApplyResources(label30, "label30");
			label30.Name = "label30";
			componentResourceManager.ApplyResources(label26, "label26");
			label26.Name = "label26";
			componentResourceManager.ApplyResources(label28, "label28");
			label28.Name = "label28";
			componentResourceManager.ApplyResources(textRotate, "textRotate");
			textRotate.Name = "textRotate";
			componentResourceManager.ApplyResources(label25, "label25");
			label25.Name = "label25";
			componentResourceManager.ApplyResources(label29, "label29");
			label29.Name = "label29";
			componentResourceManager.ApplyResources(label3, "label3");
			label3.Name = "label3";
			componentResourceManager.ApplyResources(textScale_Z, "textScale_Z");
			textScale_Z.Name = "textScale_Z";
			componentResourceManager.ApplyResources(textTrans_Z, "textTrans_Z");
			textTrans_Z.Name = "textTrans_Z";
			componentResourceManager.ApplyResources(textTrans_Y, "textTrans_Y");
			textTrans_Y.Name = "textTrans_Y";
			componentResourceManager.ApplyResources(textTrans_X, "textTrans_X");
			textTrans_X.Name = "textTrans_X";
			componentResourceManager.ApplyResources(textScale_Y, "textScale_Y");
			textScale_Y.Name = "textScale_Y";
			componentResourceManager.ApplyResources(textScale_X, "textScale_X");
			textScale_X.Name = "textScale_X";
			componentResourceManager.ApplyResources(butOK, "butOK");
			butOK.Name = "butOK";
			butOK.UseVisualStyleBackColor = true;
			butOK.Click += new EventHandler(butOK_Click);
			componentResourceManager.ApplyResources(butCancel, "butCancel");
			butCancel.Name = "butCancel";
			butCancel.UseVisualStyleBackColor = true;
			butCancel.Click += new EventHandler(butCancel_Click);
			componentResourceManager.ApplyResources(groupOtherOptions, "groupOtherOptions");
			groupOtherOptions.Controls.Add(checkLayer0);
			groupOtherOptions.Name = "groupOtherOptions";
			groupOtherOptions.TabStop = false;
			componentResourceManager.ApplyResources(checkLayer0, "checkLayer0");
			checkLayer0.Name = "checkLayer0";
			checkLayer0.UseVisualStyleBackColor = true;
			checkLayer0.CheckedChanged += new EventHandler(checkLayer0_CheckedChanged);
			componentResourceManager.ApplyResources(this, "$this");
			base.AutoScaleMode = AutoScaleMode.Font;
			base.Controls.Add(groupOtherOptions);
			base.Controls.Add(butOK);
			base.Controls.Add(butCancel);
			base.Controls.Add(groupMove);
			base.Name = "AdditionalBlockOptions";
			base.Load += new EventHandler(AdditionalBlockOptions_Load);
			groupMove.ResumeLayout(false);
			groupMove.PerformLayout();
			groupOtherOptions.ResumeLayout(false);
			groupOtherOptions.PerformLayout();
			base.Icon = (System.Drawing.Icon)componentResourceManager.GetObject("$this.Icon");
			ResumeLayout(false);
		}
	}
}
