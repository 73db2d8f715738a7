/*
 * A Windows Forms dialog in a Revit add-in that loads the current ConfigSettings into its
 * controls, lets the user edit them and writes them back. The constructor reads the stored values
 * and collects the names of the ExportDWGSettings elements in the active document. It then fills
 * the export-setting combo with placeholder and erase entries, chosen by whether the stored name
 * is empty, missing or found. butOK_Click validates the input, maps the combo index back to a
 * name, pushes every value into curSetting and persists it through configManager. The combo layout
 * built in the constructor and the index tests in butOK_Click must stay in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Forms;
using System.Data;
using System.Drawing;

using System.Resources;
using System.Globalization;

using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Exceptions;


namespace RevitToDWG
{
	/// <summary>
	/// Settings dialog; callers can read the public changes flag after it closes to learn whether
	/// settings were saved.
	/// </summary>
	public class GeneralSettings : System.Windows.Forms.Form
	{
		// -- locale
		private ResourceManager rm = ReviToDWG_App.rm;
		private CultureInfo curCulture = ReviToDWG_App.GetCulture();

		// -- current general settings
		private ConfigSettings curSetting;

		// -- local settings
		private int iCurUnit;
		private bool bExportConfigNotFound;     // flag indicating if the export configuration given in settings is found or not
		private bool bExportConfigEmpty;     // flag indicating if the export configuration given in settings is empty or not
		/// <summary>
		/// Names of every ExportDWGSettings element in the active document, in iterator order; this
		/// order is also the order of the real entries in comboExportSettings.
		/// </summary>
		private List<string>    exportConfigNames;
		private Autodesk.Revit.DB.Document      dbDoc;
		private Autodesk.Revit.UI.UIDocument    doc;

		private string eraseExportSetting;       // understandable phrase for erasing export settings
		private string selectOtherExportSetting; // understandable phrase for using standard export settings

		/// <summary>
		/// Keys are the integer codes passed to and returned by
		/// getAutoCADVersion/setAutoCADVersion.
		/// </summary>
		private Dictionary<int, string> acadVersDict = new Dictionary<int, string>() 
			{
				{ 3,  "AutoCAD 2007"},
				{ 16, "AutoCAD 2010"},
				{ 22, "AutoCAD 2013"},
				{ 28, "AutoCAD 2018"}
			};
		/// <summary>
		/// Must contain every string in AutoCADVersions, because butOK_Click indexes this map with
		/// the combo text and an unknown key would throw.
		/// </summary>
		private Dictionary<string, int> acadVersDictReverse = new Dictionary<string, int>() 
			{
				{"AutoCAD 2007", 3},
				{"AutoCAD 2010", 16},
				{"AutoCAD 2013", 22},
				{"AutoCAD 2018", 28}
			};
		
		/// <summary>
		/// Items of comboAcadVers; it is a DropDownList, so its Text is always one of these four
		/// strings.
		/// </summary>
		private List<string> AutoCADVersions = new List<string>()
			{
				"AutoCAD 2007",
				"AutoCAD 2010",
				"AutoCAD 2013",
				"AutoCAD 2018"
			};

		/// <summary>
		/// Set to true only after a successful save in butOK_Click.
		/// </summary>
		public bool changes = false;

		// -- controls
		private System.Windows.Forms.Button butOK;
		private System.Windows.Forms.Button butCancel;
		private System.Windows.Forms.ComboBox comboUnit;
		private System.Windows.Forms.Label label17;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.Label labelColIndexSubPoly;
		private System.Windows.Forms.TextBox textColSubPoly;
		private System.Windows.Forms.TextBox textColSpacePoly;
		private System.Windows.Forms.Label labelSubPoly;
		private System.Windows.Forms.Label labelSpacePoly;
		private System.Windows.Forms.CheckBox checkExportSpaces;
		private System.Windows.Forms.TextBox textLayerSub;
		private System.Windows.Forms.TextBox textLayerSpacePoly;
		private System.Windows.Forms.GroupBox groupBox12;
		private System.Windows.Forms.Label label21;
		private System.Windows.Forms.ComboBox comboUnassignedAttsDefault;
		private System.Windows.Forms.CheckBox checkAttPosDefault;
		private System.Windows.Forms.CheckBox checkRevitGraphicsDafeult;
		private System.Windows.Forms.Label labelExportSettings;
		private System.Windows.Forms.RichTextBox richTextExportConfigName;
		private System.Windows.Forms.Label label20;
		private System.Windows.Forms.ComboBox comboExportSettings;
		private System.Windows.Forms.CheckBox checkXrefs;
		private System.Windows.Forms.CheckBox checkShared;
		private System.Windows.Forms.ComboBox comboAcadVers;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.CheckBox checkSpacePos;
		private System.Windows.Forms.Label labelColIndexPoly;
		private System.Windows.Forms.CheckBox checkRvtLinks;

		private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The order matters: controls are created first, then filled from curSetting, then the
        /// export-setting combo is built from the document's ExportDWGSettings.
        /// </summary>
        public GeneralSettings()
        {
            InitializeComponent();
			curSetting = ReviToDWG_App.configManager.GetCurSetting();
			// -1 means no placeholder selection is forced; it stays -1 only when a stored name
			// exists and is found in the document.
			int index = -1;

			// Requires an open active document, since the export settings are collected from it.
			doc = ReviToDWG_App.gCommandData.Application.ActiveUIDocument;
			dbDoc = doc.Document;

			// -- fetch export configuration name and check wether available or not
			string expSettingName = curSetting.getExpSettingName();
			eraseExportSetting = rm.GetString("SELECT_EMPTY_EXPORT_SETTING",curCulture);
			selectOtherExportSetting = rm.GetString("SELECT_EXP_SETTING", curCulture);

			richTextExportConfigName.Text = expSettingName;
			bExportConfigEmpty = (expSettingName.Length == 0);

			// -- collect export settings
			FilteredElementCollector fecExportSettings = new FilteredElementCollector(dbDoc);
			fecExportSettings.OfClass(typeof(ExportDWGSettings));
			FilteredElementIterator feiExportSettings = fecExportSettings.GetElementIterator();

			if (exportConfigNames == null)
				exportConfigNames = new List<string>();
			else
				exportConfigNames.Clear();

			while (feiExportSettings.MoveNext())
			{
				// The collector is filtered by class, so each element casts to ExportDWGSettings.
				ExportDWGSettings curSettings = feiExportSettings.Current as ExportDWGSettings;
				exportConfigNames.Add(curSettings.Name);
			}

			// -- check wether export configuration name is found in project
			bExportConfigNotFound = true;
			foreach (string curItem in exportConfigNames)
			{
				// string.CompareTo is culture-sensitive; 0 means the stored name matches a
				// document setting.
				if (curItem.CompareTo(expSettingName) == 0)
				{
					bExportConfigNotFound = false;
					break;
				}
			}

			comboExportSettings.Items.Clear();
			comboExportSettings.Enabled = true;

			if (bExportConfigEmpty)
			{
				// no export settings name is specified in Acadexportconfig.xml

				labelExportSettings.Text = rm.GetString("EMPTY_EXPORT_SETTING" ,curCulture); 

				// With an empty stored name, no erase entry is added, so the combo is either
				// [placeholder, names...] or a single disabled "no settings" entry.
				if (exportConfigNames.Count() > 0)
				{
					// if export configurations found in revit project => enable switching to another exportconfiguration
					comboExportSettings.Items.Add(selectOtherExportSetting);
					index = 0;
				}
				else
				{
					// no export settings available in project
					comboExportSettings.Items.Add(rm.GetString("NO_EXP_SETTING",curCulture));
					index = 0;
					comboExportSettings.Enabled = false;
				}
			}
			else
			{
				if (exportConfigNames.Count() > 0)
				{
					// Missing name: the combo becomes [placeholder, names..., erase]. The
					// placeholder uses the same resource key as selectOtherExportSetting, so the
					// change handler treats both alike.
					if (bExportConfigNotFound)
					{
						labelExportSettings.Text = rm.GetString("EXP_SETTING_MISSING",curCulture);
						comboExportSettings.Items.Add(rm.GetString("SELECT_EXP_SETTING", curCulture));
						index = 0;
					}
					else
					{
						labelExportSettings.Text = rm.GetString("LIST_EXP_CONFIGS" ,curCulture); 
					}
				}
				else
				{
					// No settings in the document: bExportConfigNotFound stays true, and the
					// single disabled entry at index 0 leaves the stored name unchanged on OK.
					labelExportSettings.Text = "";
					comboExportSettings.Items.Add(rm.GetString("NO_EXP_SETTING",curCulture));
					index = 0;
					comboExportSettings.Enabled = false;
				}
			}
			foreach (string newItem in exportConfigNames)
			{
				comboExportSettings.Items.Add(newItem);
			}	
			
			// The erase entry is always last; butOK_Click detects it by comparing SelectedIndex
			// with Items.Count - 1.
			if (exportConfigNames.Count() > 0 && !bExportConfigEmpty)
			{
				comboExportSettings.Items.Add(eraseExportSetting);
			}

			if (!bExportConfigNotFound)
			{
				// On a DropDownList, setting Text selects the matching item and raises
				// SelectedIndexChanged, which copies the name into the read-only box.
				comboExportSettings.Text = expSettingName;
			}
			else
			{
				if (index != -1) comboExportSettings.SelectedIndex = index;
			}
			// -- spaces & subtraction
			checkExportSpaces.Checked = curSetting.getExportSpaces();
			// Layer and color fields are filled only when export of spaces is on; otherwise they
			// stay blank until the checkbox handler refills them.
			textLayerSpacePoly.Text = (checkExportSpaces.Checked) ? curSetting.getLayerSpace() : "";
			textLayerSub.Text = (checkExportSpaces.Checked) ? curSetting.getLayerSubtraction() : "";
			textColSpacePoly.Text = (checkExportSpaces.Checked) ? curSetting.getColLayerSpace().ToString() : "";
			textColSubPoly.Text = (checkExportSpaces.Checked) ? curSetting.getColLayerSub().ToString() : "";
			enableExportSpaces();
			
			// -- fill combobox with unit setting
			comboUnit.Items.Clear();
			// Six localized entries EXP_UNIT_0..5 replace the designer items. The stored unit
			// number is used directly as the index, and values outside 0..5 fall back to 0.
			for (int i = 0; i < 6; i++)
			{
				comboUnit.Items.Add(rm.GetString("EXP_UNIT_"+i.ToString(), curCulture));
			}
			iCurUnit = curSetting.getiUnitSetting();
			if (iCurUnit > -1 && iCurUnit < 6)
				comboUnit.SelectedIndex = iCurUnit;
			else
				comboUnit.SelectedIndex = 0; // default

			// -- seperate text on checkboxes into 2 lines if needed
			string tmp1 = rm.GetString("XREF_CHECKBOX_TEXT_LINE1", curCulture);
			string tmp2 = rm.GetString("XREF_CHECKBOX_TEXT_LINE2", curCulture);

			// Example: line parts of 20 and 25 characters (45 in total) are joined with a space;
			// 30 and 25 characters (55) are split with CRLF.
			if (tmp1.Length + tmp2.Length < 50)
			{
				checkXrefs.Text = tmp1 + " " + tmp2;
			}
			else
			{
				checkXrefs.Text = tmp1 + "\r\n" + tmp2;
			}

			checkXrefs.Checked = curSetting.getbDoCreateXrefs();
			
			// update space tag position
			checkSpacePos.Checked = curSetting.getUpdateSpaceTagPosition();

			// update Revit links
			checkRvtLinks.Checked = curSetting.getPostProcessRevitLinks();
			
			// Annotation settings
			comboUnassignedAttsDefault.Items.Clear();
			for (int i = 0; i<4; i++)
			{
				string token = "ATTS_UNASSIGNED_OPT_"+i.ToString();
				string tt = rm.GetString(token,curCulture);

				comboUnassignedAttsDefault.Items.Add(tt);
			}

			int unassignedOption = 0;
			bool createRevGraphics = false;
			bool updateAttPos = false;
			bool createAttSpecs = false;
			bool createAttsForGenericAnnotations = true;
			bool requireLayerForSharedParams = true;
			// The single stored annotation flag is unpacked into these locals; the defaults above
			// apply to anything the helper leaves untouched.
			Utils.GetFlagForAnnotation(curSetting.getDefaultSettingsForAnnotations(), ref createRevGraphics, ref updateAttPos, ref unassignedOption, 
				ref createAttSpecs, ref createAttsForGenericAnnotations, ref requireLayerForSharedParams);

			// Index into the four ATTS_UNASSIGNED_OPT_ entries added above.
			comboUnassignedAttsDefault.SelectedIndex = unassignedOption;
			checkRevitGraphicsDafeult.Checked = createRevGraphics;
			checkAttPosDefault.Checked = updateAttPos;
			
			checkShared.Checked = curSetting.getSharedCoordinates();

			int iAcadVers = curSetting.getAutoCADVersion();
			foreach (string curItem in AutoCADVersions) comboAcadVers.Items.Add(curItem);
			// An unknown stored version code shows "AutoCAD 2013", so saving then writes 22.
			if (acadVersDict.ContainsKey(iAcadVers))
			{
				comboAcadVers.Text = acadVersDict[iAcadVers];
			}
			else
			{
				comboAcadVers.Text = "AutoCAD 2013"; // default
			}
        }
		/// <summary>
		/// Validates input, writes all values into curSetting, then saves and closes unless Revit
		/// links are requested without Xrefs.
		/// </summary>
		private void butOK_Click(object sender, EventArgs e)
		{
			bool bOk = true;
			string msg = null;

			// -- if export of spaces then check wether colors are valid or not
			if (checkExportSpaces.Checked)
			{
				// &= runs both range checks even when the first fails, so msg can report on both
				// color fields.
				bOk &= ReviToDWG_App.validator.checkIntRange(textColSubPoly.Text, 0, 255, "NO_COL_SUB", ref msg);
				bOk &= ReviToDWG_App.validator.checkIntRange(textColSpacePoly.Text, 0, 255, "NO_COL_SPACE", ref msg);
				
				if (!bOk)
				{
					MessageBox.Show(msg);
					// Returns before any setter runs, so nothing changes and the dialog stays
					// open.
					return;
				}
			}
			
			curSetting.setExportSpaces(checkExportSpaces.Checked);

			if (checkExportSpaces.Checked)
			{
				curSetting.setLayerSpace(textLayerSpacePoly.Text);
				curSetting.setLayerSubtraction(textLayerSub.Text);
				curSetting.setColLayerSpace(Convert.ToInt32(textColSpacePoly.Text));
				curSetting.setColLayerSub(Convert.ToInt32(textColSubPoly.Text));
			}

			// -- save export configuration if available
			//    and that the user didn't select the "no exportsetting object in file" option or "use standard settings"
			string selectedSetting = curSetting.getExpSettingName();
			// Example: with configs A, B, C and a missing stored name "X", the items are
			// [placeholder, A, B, C, erase] with Count 5. Index 2 saves "B", index 4 saves "", and
			// index 0 keeps "X".
			if (bExportConfigEmpty)
			{
				// no config. in acadexportconf.xml
				if (comboExportSettings.SelectedIndex > 0) // must be if export configurations used in file
					selectedSetting = comboExportSettings.Text;
			}
			else
			{
				// there is config. in acadexportconf.xml
				if (bExportConfigNotFound)
				{
					if (comboExportSettings.SelectedIndex > 0 && comboExportSettings.SelectedIndex < comboExportSettings.Items.Count -1)
						selectedSetting = comboExportSettings.Text;
					else if (comboExportSettings.SelectedIndex > 0 && comboExportSettings.SelectedIndex == comboExportSettings.Items.Count -1)
						selectedSetting = "";
				}
				else
				{
					// Found case: the items are [names..., erase], so any index but the last is a
					// real name.
					if (comboExportSettings.SelectedIndex == comboExportSettings.Items.Count -1)
						selectedSetting = "";
					else
						selectedSetting = comboExportSettings.Text;
				}
			}
			curSetting.setExpSettingName(selectedSetting);	
			curSetting.setiUnitSetting(comboUnit.SelectedIndex);
			curSetting.setbDoCreateXrefs(checkXrefs.Checked);
			// The three annotation options without a control are written as fixed false, true,
			// true, replacing whatever was stored for them.
			curSetting.setDefaultSettingsForAnnotations(Utils.CaluclateFlagForAnnotation(checkRevitGraphicsDafeult.Checked, checkAttPosDefault.Checked, comboUnassignedAttsDefault.SelectedIndex, false, true, true));
			curSetting.setSharedCoordinates(checkShared.Checked);
			curSetting.setUpdateSpaceTagPosition(checkSpacePos.Checked);
			// Safe lookup because comboAcadVers only holds keys of acadVersDictReverse.
			curSetting.setAutoCADVersion(acadVersDictReverse[comboAcadVers.Text]);
			curSetting.setPostProcessRevitLinks(checkRvtLinks.Checked);

			// curSetting has already been updated at this point; this branch only skips writing to
			// file and closing, leaving the dialog open for correction.
			if (checkRvtLinks.Checked == true && checkXrefs.Checked == false)
			{
				Utils.MsgForm("REVIT_LINKS_XREF_ONLY");
			}
			else
			{
				ReviToDWG_App.configManager.UpdateSettingsToFile();
				changes = true;
				Close();
			}
		}
		private void butCancel_Click(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Restores the stored layers and colors only when export of spaces was already enabled in
		/// the settings; otherwise the fields keep their current text.
		/// </summary>
		private void checkExportSpaces_CheckedChanged(object sender, EventArgs e)
		{
			// -- fill with default values starting from settings
			if (checkExportSpaces.Checked && curSetting.getExportSpaces())
			{
				textLayerSpacePoly.Text = curSetting.getLayerSpace();
				textLayerSub.Text = curSetting.getLayerSubtraction();
				textColSpacePoly.Text = curSetting.getColLayerSpace().ToString();
				textColSubPoly.Text = curSetting.getColLayerSub().ToString();
			}

			enableExportSpaces();	
		}
		/// <summary>
		/// Enables or disables all eight space-related controls together, based on the checkbox.
		/// </summary>
		private void enableExportSpaces()
		{
			textLayerSpacePoly.Enabled = checkExportSpaces.Checked;
			textLayerSub.Enabled = checkExportSpaces.Checked;
			textColSpacePoly.Enabled = checkExportSpaces.Checked;
			textColSubPoly.Enabled = checkExportSpaces.Checked;
			labelSpacePoly.Enabled = checkExportSpaces.Checked;
			labelSubPoly.Enabled = checkExportSpaces.Checked;
			labelColIndexPoly.Enabled = checkExportSpaces.Checked;
			labelColIndexSubPoly.Enabled = checkExportSpaces.Checked;
		}
		private void textLayerSpacePoly_TextChanged(object sender, EventArgs e)
		{
		}
		private void textColSpacePoly_TextChanged(object sender, EventArgs e)
		{
		}
		private void textLayerSub_TextChanged(object sender, EventArgs e)
		{
		}
		private void textColSubPoly_TextChanged(object sender, EventArgs e)
		{
		}
		private void checkRevitGraphicsDafeult_CheckedChanged(object sender, EventArgs e)
		{
		}
		private void checkAttPosDefault_CheckedChanged(object sender, EventArgs e)
		{

		}

		private void comboUnassignedAttsDefault_SelectedIndexChanged(object sender, EventArgs e)
		{

		}

		private void checkXrefs_CheckedChanged(object sender, EventArgs e)
		{
		}
		private void comboUnit_SelectedIndexChanged(object sender, EventArgs e)
		{
		}
		private void GeneralSettings_Load(object sender, EventArgs e)
		{

		}
		/// <summary>
		/// Selecting the placeholder leaves the displayed name unchanged, the erase entry clears
		/// it, and any other entry shows its text as the chosen name.
		/// </summary>
		private void comboExportSettings_SelectedIndexChanged(object sender, EventArgs e)
		{
			string str = comboExportSettings.Text;
			if (str.CompareTo(selectOtherExportSetting) != 0)
			{
				// if selection isn't to use standard settings then show name
				if (eraseExportSetting.CompareTo(comboExportSettings.Text) == 0)
					richTextExportConfigName.Text = "";
				else
					richTextExportConfigName.Text = comboExportSettings.Text;
			}
		}

		/// <summary>
		/// Disposes the designer container when present, then the base form.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer setup: resources supply texts and layout, three combos are DropDownList, the
		/// name box is read-only, and the event handlers above are wired here.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GeneralSettings));
			this.butOK = new System.Windows.Forms.Button();
			this.butCancel = new System.Windows.Forms.Button();
			this.comboUnit = new System.Windows.Forms.ComboBox();
			this.label17 = new System.Windows.Forms.Label();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.checkSpacePos = new System.Windows.Forms.CheckBox();
			this.labelColIndexSubPoly = new System.Windows.Forms.Label();
			this.labelColIndexPoly = new System.Windows.Forms.Label();
			this.textColSubPoly = new System.Windows.Forms.TextBox();
			this.textColSpacePoly = new System.Windows.Forms.TextBox();
			this.labelSubPoly = new System.Windows.Forms.Label();
			this.labelSpacePoly = new System.Windows.Forms.Label();
			this.checkExportSpaces = new System.Windows.Forms.CheckBox();
			this.textLayerSub = new System.Windows.Forms.TextBox();
			this.textLayerSpacePoly = new System.Windows.Forms.TextBox();
			this.groupBox12 = new System.Windows.Forms.GroupBox();
			this.label21 = new System.Windows.Forms.Label();
			this.comboUnassignedAttsDefault = new System.Windows.Forms.ComboBox();
			this.checkAttPosDefault = new System.Windows.Forms.CheckBox();
			this.checkRevitGraphicsDafeult = new System.Windows.Forms.CheckBox();
			this.labelExportSettings = new System.Windows.Forms.Label();
			this.richTextExportConfigName = new System.Windows.Forms.RichTextBox();
			this.label20 = new System.Windows.Forms.Label();
			this.comboExportSettings = new System.Windows.Forms.ComboBox();
			this.checkXrefs = new System.Windows.Forms.CheckBox();
			this.checkShared = new System.Windows.Forms.CheckBox();
			this.comboAcadVers = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.checkRvtLinks = new System.Windows.Forms.CheckBox();
			this.groupBox3.SuspendLayout();
			this.groupBox12.SuspendLayout();
			this.SuspendLayout();
			// 
			// butOK
			// 
			resources.ApplyResources(this.butOK, "butOK");
			this.butOK.Name = "butOK";
			this.butOK.UseVisualStyleBackColor = true;
			this.butOK.Click += new System.EventHandler(this.butOK_Click);
			// 
			// butCancel
			// 
			resources.ApplyResources(this.butCancel, "butCancel");
			this.butCancel.Name = "butCancel";
			this.butCancel.UseVisualStyleBackColor = true;
			this.butCancel.Click += new System.EventHandler(this.butCancel_Click);
			// 
			// comboUnit
			// 
			resources.ApplyResources(this.comboUnit, "comboUnit");
			this.comboUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboUnit.FormattingEnabled = true;
			this.comboUnit.Items.AddRange(new object[] {
				resources.GetString("comboUnit.Items"),
				resources.GetString("comboUnit.Items1"),
				resources.GetString("comboUnit.Items2"),
				resources.GetString("comboUnit.Items3"),
				resources.GetString("comboUnit.Items4"),
				resources.GetString("comboUnit.Items5")});
			this.comboUnit.Name = "comboUnit";
			this.comboUnit.SelectedIndexChanged += new System.EventHandler(this.comboUnit_SelectedIndexChanged);
			// 
			// label17
			// 
			resources.ApplyResources(this.label17, "label17");
			this.label17.Name = "label17";
			// 
			// groupBox3
			// 
			resources.ApplyResources(this.groupBox3, "groupBox3");
			this.groupBox3.Controls.Add(this.checkSpacePos);
			this.groupBox3.Controls.Add(this.labelColIndexSubPoly);
			this.groupBox3.Controls.Add(this.labelColIndexPoly);
			this.groupBox3.Controls.Add(this.textColSubPoly);
			this.groupBox3.Controls.Add(this.textColSpacePoly);
			this.groupBox3.Controls.Add(this.labelSubPoly);
			this.groupBox3.Controls.Add(this.labelSpacePoly);
			this.groupBox3.Controls.Add(this.checkExportSpaces);
			this.groupBox3.Controls.Add(this.textLayerSub);
			this.groupBox3.Controls.Add(this.textLayerSpacePoly);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.TabStop = false;
			this.groupBox3.Tag = "";
			// 
			// checkSpacePos
			// 
			resources.ApplyResources(this.checkSpacePos, "checkSpacePos");
			this.checkSpacePos.Name = "checkSpacePos";
			this.checkSpacePos.UseVisualStyleBackColor = true;
			// 
			// labelColIndexSubPoly
			// 
			resources.ApplyResources(this.labelColIndexSubPoly, "labelColIndexSubPoly");
			this.labelColIndexSubPoly.Name = "labelColIndexSubPoly";
			// 
			// labelColIndexPoly
			// 
			resources.ApplyResources(this.labelColIndexPoly, "labelColIndexPoly");
			this.labelColIndexPoly.Name = "labelColIndexPoly";
			// 
			// textColSubPoly
			// 
			resources.ApplyResources(this.textColSubPoly, "textColSubPoly");
			this.textColSubPoly.Name = "textColSubPoly";
			this.textColSubPoly.TextChanged += new System.EventHandler(this.textColSubPoly_TextChanged);
			// 
			// textColSpacePoly
			// 
			resources.ApplyResources(this.textColSpacePoly, "textColSpacePoly");
			this.textColSpacePoly.Name = "textColSpacePoly";
			this.textColSpacePoly.TextChanged += new System.EventHandler(this.textColSpacePoly_TextChanged);
			// 
			// labelSubPoly
			// 
			resources.ApplyResources(this.labelSubPoly, "labelSubPoly");
			this.labelSubPoly.Name = "labelSubPoly";
			// 
			// labelSpacePoly
			// 
			resources.ApplyResources(this.labelSpacePoly, "labelSpacePoly");
			this.labelSpacePoly.Name = "labelSpacePoly";
			// 
			// checkExportSpaces
			// 
			resources.ApplyResources(this.checkExportSpaces, "checkExportSpaces");
			this.checkExportSpaces.Name = "checkExportSpaces";
			this.checkExportSpaces.UseVisualStyleBackColor = true;
			this.checkExportSpaces.CheckedChanged += new System.EventHandler(this.checkExportSpaces_CheckedChanged);
			// 
			// textLayerSub
			// 
			resources.ApplyResources(this.textLayerSub, "textLayerSub");
			this.textLayerSub.Name = "textLayerSub";
			this.textLayerSub.TextChanged += new System.EventHandler(this.textLayerSub_TextChanged);
			// 
			// textLayerSpacePoly
			// 
			resources.ApplyResources(this.textLayerSpacePoly, "textLayerSpacePoly");
			this.textLayerSpacePoly.Name = "textLayerSpacePoly";
			this.textLayerSpacePoly.TextChanged += new System.EventHandler(this.textLayerSpacePoly_TextChanged);
			// 
			// groupBox12
			// 
			resources.ApplyResources(this.groupBox12, "groupBox12");
			this.groupBox12.Controls.Add(this.label21);
			this.groupBox12.Controls.Add(this.comboUnassignedAttsDefault);
			this.groupBox12.Controls.Add(this.checkAttPosDefault);
			this.groupBox12.Controls.Add(this.checkRevitGraphicsDafeult);
			this.groupBox12.Name = "groupBox12";
			this.groupBox12.TabStop = false;
			// 
			// label21
			// 
			resources.ApplyResources(this.label21, "label21");
			this.label21.Name = "label21";
			// 
			// comboUnassignedAttsDefault
			// 
			resources.ApplyResources(this.comboUnassignedAttsDefault, "comboUnassignedAttsDefault");
			this.comboUnassignedAttsDefault.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboUnassignedAttsDefault.FormattingEnabled = true;
			this.comboUnassignedAttsDefault.Name = "comboUnassignedAttsDefault";
			this.comboUnassignedAttsDefault.SelectedIndexChanged += new System.EventHandler(this.comboUnassignedAttsDefault_SelectedIndexChanged);
			// 
			// checkAttPosDefault
			// 
			resources.ApplyResources(this.checkAttPosDefault, "checkAttPosDefault");
			this.checkAttPosDefault.Name = "checkAttPosDefault";
			this.checkAttPosDefault.UseVisualStyleBackColor = true;
			this.checkAttPosDefault.CheckedChanged += new System.EventHandler(this.checkAttPosDefault_CheckedChanged);
			// 
			// checkRevitGraphicsDafeult
			// 
			resources.ApplyResources(this.checkRevitGraphicsDafeult, "checkRevitGraphicsDafeult");
			this.checkRevitGraphicsDafeult.Name = "checkRevitGraphicsDafeult";
			this.checkRevitGraphicsDafeult.UseVisualStyleBackColor = true;
			this.checkRevitGraphicsDafeult.CheckedChanged += new System.EventHandler(this.checkRevitGraphicsDafeult_CheckedChanged);
			// 
			// labelExportSettings
			// 
			resources.ApplyResources(this.labelExportSettings, "labelExportSettings");
			this.labelExportSettings.Name = "labelExportSettings";
			// 
			// richTextExportConfigName
			// 
			resources.ApplyResources(this.richTextExportConfigName, "richTextExportConfigName");
			this.richTextExportConfigName.Name = "richTextExportConfigName";
			this.richTextExportConfigName.ReadOnly = true;
			// 
			// label20
			// 
			resources.ApplyResources(this.label20, "label20");
			this.label20.Name = "label20";
			// 
			// comboExportSettings
			// 
			resources.ApplyResources(this.comboExportSettings, "comboExportSettings");
			this.comboExportSettings.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboExportSettings.FormattingEnabled = true;
			this.comboExportSettings.Name = "comboExportSettings";
			this.comboExportSettings.SelectedIndexChanged += new System.EventHandler(this.comboExportSettings_SelectedIndexChanged);
			// 
			// checkXrefs
			// 
			resources.ApplyResources(this.checkXrefs, "checkXrefs");
			this.checkXrefs.Name = "checkXrefs";
			this.checkXrefs.UseVisualStyleBackColor = true;
			this.checkXrefs.CheckedChanged += new System.EventHandler(this.checkXrefs_CheckedChanged);
			// 
			// checkShared
			// 
			resources.ApplyResources(this.checkShared, "checkShared");
			this.checkShared.Name = "checkShared";
			this.checkShared.UseVisualStyleBackColor = true;
			// 
			// comboAcadVers
			// 
			resources.ApplyResources(this.comboAcadVers, "comboAcadVers");
			this.comboAcadVers.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboAcadVers.FormattingEnabled = true;
			this.comboAcadVers.Name = "comboAcadVers";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// checkRvtLinks
			// 
			resources.ApplyResources(this.checkRvtLinks, "checkRvtLinks");
			this.checkRvtLinks.Name = "checkRvtLinks";
			this.checkRvtLinks.UseVisualStyleBackColor = true;
			// 
			// GeneralSettings
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.checkRvtLinks);
			this.Controls.Add(this.comboAcadVers);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.checkShared);
			this.Controls.Add(this.checkXrefs);
			this.Controls.Add(this.labelExportSettings);
			this.Controls.Add(this.richTextExportConfigName);
			this.Controls.Add(this.label20);
			this.Controls.Add(this.comboExportSettings);
			this.Controls.Add(this.groupBox12);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.comboUnit);
			this.Controls.Add(this.label17);
			this.Controls.Add(this.butOK);
			this.Controls.Add(this.butCancel);
			this.Name = "GeneralSettings";
			this.Load += new System.EventHandler(this.GeneralSettings_Load);
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			this.groupBox12.ResumeLayout(false);
			this.groupBox12.PerformLayout();
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
