/*
 * Drives the General Options tab of the export configuration form. Entering the tab loads
 * curSetting and the Revit document's DWG export settings into the controls while bInInit holds
 * back change events. After that, each control handler calls checkMod_tabGeneralOptions, which
 * compares the controls with curSetting and enables butApply. check_tabGeneralOptions validates
 * the enabled fields, and update_tabGeneralOptions writes the controls back and saves them through
 * the config manager. The fields bExportConfigEmpty and bExportConfigNotFound, set on entry, fix
 * the item layout of the export-settings combo that the later methods index into; layer standards
 * are also selected, edited, deleted and renamed here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;      // for file check
using System.Text;
using System.Text.Json;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;


namespace RevitToDWG
{
    public partial class ExpConfig : System.Windows.Forms.Form
    {


        private void checkAutoMode_CheckedChanged(object sender, EventArgs e)
        {
            // nothing to do
        }

        // *****************************************
        // tabGeneralOptions
        // *****************************************
        private void tabGeneralOptions_Enter(object sender, EventArgs e)
        {
            // Changes in dialog currently not saved yet?
            CheckChanges();

            // Resetting this flag lets fillLayoutsCombo show the Layout1 message at most once per
            // tab entry. It is called twice below, directly and again through enableTemplate.
            bMessageLayout1Displayed = false;
            // While bInInit is true, checkMod_tabGeneralOptions and
            // comboLayerStandards_SelectedIndexChanged return at once. The many change events
            // fired while the controls are filled therefore neither show the layer-standard
            // warning nor enable Apply. The flag is cleared at the end of this method.
            bInInit = true;

            int indexSel = -1;
            string expSettingName = curSetting.getExpSettingName();
            prevLayerStandard = curSetting.getLayerStandardName();
            // An empty stored name means no export setting is assigned. This flag, together with
            // bExportConfigNotFound, decides which extra entries surround the real names in
            // comboExportSettings and how checkMod and update read the selected index.
            bExportConfigEmpty = (expSettingName.Length == 0);
            richTextExportConfigName.Text = expSettingName;

            // The names of the document's ExportDWGSettings elements are collected only while
            // bDoInitialize is set. After the first pass, the cached exportConfigNames list is
            // reused on later entries to this tab.
            if (bDoInitialize == true)
            {
                // Get all exportDWG settings
                FilteredElementCollector collector = new FilteredElementCollector(dbDoc);

                collector.OfClass(typeof(ExportDWGSettings));
                FilteredElementIterator itor = collector.GetElementIterator();

                if (exportConfigNames == null) exportConfigNames = new List<string>();
                else exportConfigNames.Clear();

                while (itor.MoveNext())
                {

                    ExportDWGSettings exportDWGSetting = itor.Current as ExportDWGSettings;

                    // Create a new item for comboExportSettings;
                    exportConfigNames.Add(exportDWGSetting.Name);
                }
                bDoInitialize = false;
            }

            // The name counts as missing until an exact, case-sensitive match is found. With no
            // names at all, the flag stays true.
            bExportConfigNotFound = true;

            foreach (string szName in exportConfigNames)
            {
                if (szName.CompareTo(expSettingName) == 0)
                {
                    bExportConfigNotFound = false;
                    break;
                }
            }

            // The combo is rebuilt in one of five shapes, shown here with names A and B. An empty
            // name gives [select, A, B]. An empty name with no names gives a disabled [none]. A
            // missing name gives [select, A, B, select empty]. A found name gives [A, B, select
            // empty]. A non-empty name with no names gives a disabled [none]. Later index checks
            // depend on these positions.
            comboExportSettings.Items.Clear();
            comboExportSettings.Enabled = true;

            if (bExportConfigEmpty == true)
            {
                labelExportSettings.Text = rm.GetString("EMPTY_EXPORT_SETTING", curCulture);

                if (exportConfigNames.Count() > 0)
                {
                    comboExportSettings.Items.Add(rm.GetString("SELECT_EXP_SETTING", curCulture));
                    indexSel = 0;
                }
                else
                {
                    comboExportSettings.Items.Add(rm.GetString("NO_EXP_SETTING", curCulture));
                    indexSel = 0;
                    comboExportSettings.Enabled = false;
                }
            }
            else
            {
                if (exportConfigNames.Count() > 0)
                {
                    if (bExportConfigNotFound == true)
                    {
                        labelExportSettings.Text = rm.GetString("EXP_SETTING_MISSING", curCulture);
                        comboExportSettings.Items.Add(rm.GetString("SELECT_EXP_SETTING", curCulture));
                        indexSel = 0;
                    }
                    else
                    {
                        labelExportSettings.Text = rm.GetString("LIST_EXP_CONFIGS", curCulture);
                    }
                }
                else
                {
                    labelExportSettings.Text = "";
                    comboExportSettings.Items.Add(rm.GetString("NO_EXP_SETTING", curCulture));
                    indexSel = 0;
                    comboExportSettings.Enabled = false;
                }
            }

            // Fill all item strings in combobox for exportDWG settings
            foreach (string szName in exportConfigNames)
            {
                comboExportSettings.Items.Add(szName);
            }


            // The trailing "select empty" entry is offered only when a name is currently assigned,
            // so whenever it exists it is the last item.
            if (exportConfigNames.Count() > 0 && bExportConfigEmpty != true)
            {
                comboExportSettings.Items.Add(rm.GetString("SELECT_EMPTY_EXPORT_SETTING", curCulture));

            }




            // For a found name, assigning Text makes the combo select the matching item; otherwise
            // the placeholder at index 0 is selected.
            if (bExportConfigNotFound != true)
            {
                comboExportSettings.Text = expSettingName;
            }
            else
            {
                if (indexSel != -1) comboExportSettings.SelectedIndex = indexSel;
            }




            // This reads comboLayerStandards as it stands before loadLayerStandards refills it
            // further down. An unknown standard leaves the rename text box empty.
            LayerStandard lstd = ReviToDWG_App.configManager.getLayerStandard(comboLayerStandards.Text);
            if (lstd != null)
            {
                textLayerStandardName.Text = lstd.getName();
            }
            else
            {
                textLayerStandardName.Text = "";
            }
            butLstdRename.Enabled = false; // prevent rename if combobox item changes



            // template drawing
            checkTemplate.Checked = curSetting.getbDoTemplateDWG();
            // The stored template path is shown only while template use is on; fillLayoutsCombo
            // then reads the layouts from that path.
            richTextTemplateDwg.Text = (checkTemplate.Checked) ? curSetting.getPathTemplateDrawing() : "";
            fillLayoutsCombo();
            enableTemplate();



            bChangesMade = false;




            
            checkExportSpaces.Checked = curSetting.getExportSpaces();
            // Space layer names and color indices are shown only while space export is on and are
            // left blank otherwise, matching checkExportSpaces_CheckedChanged.
            textLayerSpacePoly.Text = (checkExportSpaces.Checked) ? curSetting.getLayerSpace() : "";
            textLayerSub.Text = (checkExportSpaces.Checked) ? curSetting.getLayerSubtraction() : "";
            textColSpacePoly.Text = (checkExportSpaces.Checked) ? curSetting.getColLayerSpace().ToString() : "";
            textColSubPoly.Text = (checkExportSpaces.Checked) ? curSetting.getColLayerSub().ToString() : "";
            enableExportSpaces();


            checkAnno.Checked = curSetting.getbDoAnnotations();
            checkSubst.Checked = curSetting.getbDoCategorySubstition();
            checkBlocks.Checked = curSetting.getbDoBlocks();
            checkDoorWin.Checked = curSetting.getbDoDoorWinProceccing();
            checkWalls.Checked = curSetting.getbDoWallPP();

            // fill standards combo
            loadLayerStandards();

            // unit
            comboUnit.Items.Clear();
            // Six unit entries are loaded from the keys EXP_UNIT_0 to EXP_UNIT_5. A stored unit
            // outside 0..5, such as 7, therefore falls back to index 0.
            for (int i = 0; i < 6; i++)
            {
                comboUnit.Items.Add(rm.GetString("EXP_UNIT_" + i.ToString() , curCulture));
            }

            // iCurUnit keeps the stored value so that checkMod_tabGeneralOptions can compare the
            // combo selection against it.
            iCurUnit = curSetting.getiUnitSetting();

            if (iCurUnit > -1 && iCurUnit < 6) comboUnit.SelectedIndex = iCurUnit;
            else comboUnit.SelectedIndex = 0;

            // xrefs


            string szCheckXrefLine1 = rm.GetString("XREF_CHECKBOX_TEXT_LINE1", curCulture);
            string szCheckXrefLine2 = rm.GetString("XREF_CHECKBOX_TEXT_LINE2", curCulture);
            // The checkbox caption is built from two resource lines joined with a CRLF break.
            checkXrefs.Text = szCheckXrefLine1 + "\r\n" + szCheckXrefLine2;

            checkXrefs.Checked = curSetting.getbDoCreateXrefs();



            comboUnassignedAttsDefault.Items.Clear();
            // Four options are added, ATTS_UNASSIGNED_OPT_0 to _3. The decoded
            // unassigned-attribute choice is used directly as the combo index and so has to lie in
            // 0..3.
            for (int i = 0; i <= 3; i++)
            {
                string ldKey = "ATTS_UNASSIGNED_OPT_" + i.ToString();
                string szOption = rm.GetString(ldKey, curCulture);

                comboUnassignedAttsDefault.Items.Add(szOption);
            }

            int    attSettingUnassAtts = 0;
            bool   flagRevitGraphics   = false;
            bool   flagAttPos          = false;
            bool   bValue3             = false;
            bool   bValue4             = false;

            // The stored annotation default is a single integer. Utils.GetFlagForAnnotation splits
            // it into the flags and the unassigned-attribute choice returned through the ref
            // arguments, and it also writes the form field bNotAddAllAtts.
            // update_tabGeneralOptions packs the values back with
            // Utils.CaluclateFlagForAnnotation.
            Utils.GetFlagForAnnotation(
                curSetting.getDefaultSettingsForAnnotations(), 
                ref flagRevitGraphics,
                ref flagAttPos,
                ref attSettingUnassAtts,
                ref bValue3,
                ref bValue4,
                ref bNotAddAllAtts  // not add all atts
                );


            // Unassigned atts
            comboUnassignedAttsDefault.SelectedIndex = attSettingUnassAtts;

            // Rotate x90/y90
            checkRevitGraphicsDafeult.Checked    = flagRevitGraphics;
            

            // att position 
            checkAttPosDefault.Checked    = flagAttPos;



            // From here on, control events trigger the change check again.
            bInInit = false;

        }



        /// <summary>
        /// Rebuilds comboLayouts with two fixed entries, no layout at index 0 and use view name at
        /// index 1, followed by the template drawing's layouts when template use is on. The stored
        /// layout name picks the selection: an exact match selects its position, "*" selects index
        /// 1, and anything else, including an empty name, selects index 0.
        /// </summary>
        private void fillLayoutsCombo()
        {
            
            List<string> layoutNames = new List<string>();
            bool bAutomaticLayouts = false;


            if (checkTemplate.Checked == true)
            {
                AcadUtils.getLayoutsListFromDwg(richTextTemplateDwg.Text, ref layoutNames);

                int ind = -1;
                for (int i = 0; i < layoutNames.Count(); i++)
                {
                    string szLayouName = layoutNames[i];
                    // Comparing the upper-cased name makes "Layout1" and "LAYOUT1" match. Only the
                    // first match is removed, because the loop stops there.
                    if (szLayouName.ToUpper().CompareTo("LAYOUT1") == 0)
                    {
                        ind = i;
                        break;
                    }
                }

                if (ind != -1)
                {
                    layoutNames.RemoveAt(ind);
                    if (bMessageLayout1Displayed == false)
                    {
                        // The message appears only while bMessageLayout1Displayed is false;
                        // entering the tab and choosing a new template reset it.
                        Utils.MsgForm("MSG_LAYOUT1");
                        bMessageLayout1Displayed = true;
                    }
                        
                }
            }
            else
            {
                layoutNames = new List<string>();
            }

            int iIndOld = comboLayouts.SelectedIndex;

            string szCurLayoutName = curSetting.getLayoutName();
            bAutomaticLayouts = (szCurLayoutName.CompareTo("*") == 0);

            //append layouts if neccessary

            string szNoLayout = rm.GetString("NO_LAYOUT", curCulture);
            string szUseViewName = rm.GetString("USE_VIEW_NAME", curCulture);
            comboLayouts.Items.Clear();
            comboLayouts.Items.Add(szNoLayout);
            comboLayouts.Items.Add(szUseViewName);

            int indCurLayout = -1;

            // Real layout names start at index 2, after the two fixed entries. Example: template
            // layouts [Layout1, A0, A1] with stored name "A1" give the items [no layout, view
            // name, A0, A1] and select index 3.
            int counter = 2;
            foreach (string szName in layoutNames)
            {
                if (szName.CompareTo(szCurLayoutName) == 0) indCurLayout = counter;
                comboLayouts.Items.Add(szName);
                counter++;
            }

            if (indCurLayout > -1)
            {
                comboLayouts.SelectedIndex = indCurLayout;
            }
            else
            {
                if (bAutomaticLayouts == true) comboLayouts.SelectedIndex = 1;
                else comboLayouts.SelectedIndex = 0;
            }
        }


        private void checkRevitGraphicsDefault_CheckedChanged(object sender, EventArgs e)
        {

            checkMod_tabGeneralOptions();
        }



        private void checkAttPosDefault_CheckedChanged(object sender, EventArgs e)
        {
            checkMod_tabGeneralOptions();

        }

        private void comboUnassignedAttsDefault_SelectedIndexChanged(object sender, EventArgs e)
        {
            checkMod_tabGeneralOptions();

        }

        /// <summary>
        /// Compares each control on the tab with curSetting and enables butApply when any of them
        /// differs. Each check runs only while nothing differs yet, so the first difference decides
        /// and later comparisons are skipped. The method returns at once while bInInit is set.
        /// </summary>
        private void checkMod_tabGeneralOptions()
        {
            if (bInInit) return;

            bool bModified = false;

            bModified = (!comboLayerStandards.Text.Equals(curSetting.getLayerStandardName()));


            // Template usage or not?
            if (!bModified)
            {
                bModified = (checkTemplate.Checked != curSetting.getbDoTemplateDWG());
            }


            // Is a drawing selected?
            if (!bModified && checkTemplate.Checked == true)
            {
                // The path counts only while template use is on, because the text box is blank
                // otherwise.
                bModified = (!richTextTemplateDwg.Text.Equals(curSetting.getPathTemplateDrawing()));
            }

            // Do export spaces ? 
            if (!bModified)
            {
                bModified = (checkExportSpaces.Checked != curSetting.getExportSpaces());
            }


            // if yes: 
            if (!bModified && checkExportSpaces.Checked == true)
            {
                // check if layernames are equal:
                bModified = !(textLayerSub.Text.Equals(curSetting.getLayerSubtraction()));

                if (!bModified)
                {
                    bModified = !(textLayerSpacePoly.Text.Equals(curSetting.getLayerSpace()));
                }

                // check color indices
                if (!bModified)
                {
                    // Color text that is not an integer, including empty text, becomes -1 and so
                    // counts as a change unless the stored index is -1. Example: stored 7 with
                    // text "7" is no change; text "x" gives -1 and counts as a change.
                    int col = -1;
                    try
                    {
                        col = System.Convert.ToInt32(textColSpacePoly.Text);
                    }
                    catch
                    {
                        col = -1;
                    }

                    bModified = (curSetting.getColLayerSpace() != col);

                    if (!bModified)
                    {
                        try
                        {
                            col = System.Convert.ToInt32(textColSubPoly.Text);
                        }
                        catch
                        {
                            col = -1;
                        }
                        bModified = (curSetting.getColLayerSub() != col);
                    }
                }

            }


            // EXPORT CONFIG SETTINGS, could have been modified since star of the dialog
            if (!bModified)
            {
                // These index tests follow the combo shapes built in tabGeneralOptions_Enter. With
                // an empty stored name, any index above 0 is a real name. With a missing name,
                // index 0 is the placeholder. With a found name, the last item is the "select
                // empty" entry, and otherwise the text may name another setting.
                if (bExportConfigEmpty == true)
                {

                    // was EMPTY_EXPORT_SETTING option selected?
                    // or was one exported config selected?
                    bModified = (comboExportSettings.SelectedIndex > 0);

                }
                else
                {

                    if (bExportConfigNotFound == true)
                    {
                        // was SELECT_EXP_SETTING option selected?
                        // or was EMPTY_EXPORT_SETTING option selected?
                        // or was a new config selected?
                        bModified = comboExportSettings.SelectedIndex > 0;
                    }
                    else
                    {
                        // was EMPTY_EXPORT_SETTING option selected?
                        // or was a new config selected?
                        bModified = (comboExportSettings.SelectedIndex == (comboExportSettings.Items.Count - 1) || (comboExportSettings.Text.CompareTo(curSetting.getExpSettingName()) != 0));
                    }
                }
            }


            if (!bModified) bModified = (checkAnno.Checked != curSetting.getbDoAnnotations());

            if (!bModified) bModified = (checkSubst.Checked != curSetting.getbDoCategorySubstition());

            if (!bModified) bModified = (checkDoorWin.Checked != curSetting.getbDoDoorWinProceccing());

            if (!bModified) bModified = (checkWalls.Checked != curSetting.getbDoWallPP());

            if (!bModified) bModified = (checkBlocks.Checked != curSetting.getbDoBlocks());

            // iCurUnit holds the unit read on tab entry; it is not re-read from curSetting here.
            if (!bModified) bModified = (iCurUnit != comboUnit.SelectedIndex);

            if (!bModified) bModified = (checkXrefs.Checked != curSetting.getbDoCreateXrefs());


            // layouts 
            if (!bModified)
            {
                // Layout indices map as in fillLayoutsCombo: index 0 stands for an empty stored
                // name, index 1 for "*", and higher indices for the item text.
                if (comboLayouts.SelectedIndex == 0)
                {
                    bModified = (curSetting.getLayoutName().Length > 0);
                }
                else
                {
                    if (comboLayouts.SelectedIndex == 1)
                    {
                        bModified = (curSetting.getLayoutName().CompareTo("*") != 0);
                    }
                    else
                    {
                        bModified = (comboLayouts.Text.CompareTo(curSetting.getLayoutName()) != 0);
                    }
                }
            }


         
            // Att options:  
            if (!bModified)
            {
                int    unassAttChoice     = 0;
                bool   flagRevitGraphics  = false;
                bool   flagAttPos         = false;

                // Besides the three values compared below, this call writes the form fields
                // bModifyAttStyle, bNotModifyAttLayer and bNotAddAllAtts through its last three
                // ref arguments.
                Utils.GetFlagForAnnotation(
                    curSetting.getDefaultSettingsForAnnotations(), 
                    ref flagRevitGraphics,
                    ref flagAttPos,
                    ref unassAttChoice, 
                    ref bModifyAttStyle, 
                    ref bNotModifyAttLayer, 
                    ref bNotAddAllAtts
                    );

                bModified =     checkRevitGraphicsDafeult.Checked != flagRevitGraphics 
                             || flagAttPos != checkAttPosDefault.Checked
                             || comboUnassignedAttsDefault.SelectedIndex != unassAttChoice;
            }
            

            butApply.Enabled = bModified;



        }



        /// <summary>
        /// Validates the enabled template and space fields through ReviToDWG_App.validator,
        /// collecting messages in errMsgSheet after clearing it. The result starts true and is
        /// ANDed with each check, so one false check makes it false. Because &amp;= on bool does
        /// not short-circuit, every check still runs and can add its message. Sections whose
        /// checkbox is off are not checked.
        /// </summary>
        private bool check_tabGeneralOptions()
        {
            bool bMissingSettings = true;

            errMsgSheet = "";


            // template dwg
            if (checkTemplate.Checked)
            {
                bMissingSettings &= ReviToDWG_App.validator.checkEmptyText(
                    richTextTemplateDwg.Text,
                    "ERR_NO_TEMPLATE",
                    ref errMsgSheet
                    );
            }



            // Export spaces


            if (checkExportSpaces.Checked)
            {

                bMissingSettings &= ReviToDWG_App.validator.checkEmptyText(
                   textLayerSpacePoly.Text,
                   "NO_LAYER_SPACE",
                   ref errMsgSheet
                   );

                bMissingSettings &= ReviToDWG_App.validator.checkEmptyText(
                   textLayerSub.Text,
                   "NO_LAYER_SUB",
                   ref errMsgSheet
                   );

                // Both color indices must be integers in the range 0 to 255.
                bMissingSettings &= ReviToDWG_App.validator.checkIntRange(
                   textColSpacePoly.Text,
                   0,
                   255,
                   "NO_COL_SPACE",
                   ref errMsgSheet
                   );

                bMissingSettings &= ReviToDWG_App.validator.checkIntRange(
                   textColSubPoly.Text,
                   0,
                   255,
                   "NO_COL_SUB",
                   ref errMsgSheet
                   );
            }


            return bMissingSettings;
        }


        /// <summary>
        /// Copies the tab's controls into curSetting, clears the Apply state and returns the result
        /// of ReviToDWG_App.configManager.UpdateSettingsToFile. Space values and the template path
        /// are written only when their checkbox is on, so the stored values remain when it is off.
        /// Convert.ToInt32 throws on non-numeric color text, so the color boxes must hold integers
        /// while space export is on, which check_tabGeneralOptions tests.
        /// </summary>
        private bool update_tabGeneralOptions()
        {
            // Layer standards
            curSetting.setLayerStandardName(comboLayerStandards.Text);


            // Export spaces defaults

            curSetting.setExportSpaces(checkExportSpaces.Checked);

            if (checkExportSpaces.Checked)
            {
                curSetting.setLayerSpace(textLayerSpacePoly.Text);
                curSetting.setLayerSubtraction(textLayerSub.Text);
                curSetting.setColLayerSpace(System.Convert.ToInt32(textColSpacePoly.Text));
                curSetting.setColLayerSub(System.Convert.ToInt32(textColSubPoly.Text));
            }

            // template usage

            curSetting.setbDoTemplateDWG(checkTemplate.Checked);
            if (checkTemplate.Checked)
            {
                curSetting.setPathTemplateDrawing(richTextTemplateDwg.Text);
            }

            // The stored name is the starting value, so an index that matches no case below leaves
            // it unchanged. One example is the disabled single entry shown when the document has
            // no export settings.
            string szExpSettings = curSetting.getExpSettingName();


            if (bExportConfigEmpty == true)
            {
                if (comboExportSettings.SelectedIndex > 0) szExpSettings = comboExportSettings.Text;
            }
            else
            {
                // Example with names A and B and a missing stored name: the items are [select, A,
                // B, select empty] with Count 4. Index 2 stores "B", index 3 stores an empty name,
                // and index 0 keeps the missing name.
                if (bExportConfigNotFound == true)
                {
                    if (comboExportSettings.SelectedIndex > 0 && comboExportSettings.SelectedIndex < comboExportSettings.Items.Count - 1) szExpSettings = comboExportSettings.Text;
                    else if (comboExportSettings.SelectedIndex > 0 && comboExportSettings.SelectedIndex == (comboExportSettings.Items.Count - 1)) szExpSettings = "";
                }
                else
                {
                    // When the stored name was found, the combo has no leading placeholder, so any
                    // index other than the last stores the shown name.
                    if (comboExportSettings.SelectedIndex == (comboExportSettings.Items.Count - 1)) szExpSettings = "";
                    else szExpSettings = comboExportSettings.Text;
                }
            }



            curSetting.setExpSettingName(szExpSettings);





            curSetting.setbDoAnnotations(checkAnno.Checked);
            curSetting.setbDoCategorySubstition(checkSubst.Checked);
            curSetting.setbDoBlocks(checkBlocks.Checked);
            curSetting.setbDoDoorWinProceccing(checkDoorWin.Checked);
            curSetting.setbDoWallPP(checkWalls.Checked);
            curSetting.setiUnitSetting(comboUnit.SelectedIndex);

            curSetting.setbDoCreateXrefs(checkXrefs.Checked);


           


            // This is the inverse of the mapping in fillLayoutsCombo: index 0 stores an empty
            // name, index 1 stores "*", and any higher index stores the layout name.
            if (comboLayouts.SelectedIndex == 0) curSetting.setLayoutName("");
            else
            {
                if (comboLayouts.SelectedIndex == 1) curSetting.setLayoutName("*");
                else curSetting.setLayoutName(comboLayouts.Text);
            }





            // ATT   OPTIONS:    
            bool   flagRevitGraphics   = checkRevitGraphicsDafeult.Checked;
            bool   flagAttPosDefault   = checkAttPosDefault.Checked;
            // The last three inputs to Utils.CaluclateFlagForAnnotation are fixed here as false,
            // true and true rather than read from controls.
            bool   bValue3             = false;
            bool   bValue4             = true;
            bool   bValue5             = true;

          

            int attIndexForAnno = 0;

            // Packs the two checkboxes, the unassigned-attribute index and these fixed values into
            // the single integer stored as the annotation default.
            attIndexForAnno = Utils.CaluclateFlagForAnnotation(
                flagRevitGraphics, 
                flagAttPosDefault, 
                comboUnassignedAttsDefault.SelectedIndex,
                bValue3,
                bValue4,
                bValue5 );

           
            curSetting.setDefaultSettingsForAnnotations(attIndexForAnno);







            // Done with Update_tabgeneral, reset buttons

            butApply.Enabled = false;
            bChangesMade      = false;

            // The return value is whatever the config manager reports for writing the settings
            // file.
            return ReviToDWG_App.configManager.UpdateSettingsToFile();
        }

        private void checkExportSpaces_CheckedChanged(object sender, EventArgs e)
        {

            // The stored layer names and colors come back only when the box is turned on and the
            // stored setting also had space export on; otherwise the fields are cleared. When
            // unchecking, Checked is already false, so the text handlers skip the change check. It
            // is therefore called once at the end.
            if (checkExportSpaces.Checked == true && (curSetting.getExportSpaces() == true))
            {
                textLayerSpacePoly.Text = curSetting.getLayerSpace();
                textLayerSub.Text = curSetting.getLayerSubtraction();
                textColSpacePoly.Text = curSetting.getColLayerSpace().ToString();
                textColSubPoly.Text = curSetting.getColLayerSub().ToString();
            }
            else
            {
                textLayerSpacePoly.Text = "";
                textLayerSub.Text = "";
                textColSpacePoly.Text = "";
                textColSubPoly.Text = "";

            }

            enableExportSpaces();
            checkMod_tabGeneralOptions();

        }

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



        // template

        private void butSelTemplate_Click(object sender, EventArgs e)
        {

            // Files picked directly inside this folder are stored by file name alone; other files
            // keep their full path.
            string initialDirectory = ReviToDWG_App.getBaseDir() + "\\Block_DWGS";


            OpenFileDialog dlg = new OpenFileDialog();

            dlg.InitialDirectory = initialDirectory;
            dlg.Filter = "DWT|*.dwt|DWG|*.dwg";

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // sanity check!


                string szFile = dlg.FileName;



                // Example: picking <base>\Block_DWGS\a.dwt puts the last separator exactly at
                // iFolderEnd, so "a.dwt" is stored. Picking <base>\Block_DWGS\sub\b.dwt keeps the
                // full path.
                int index = szFile.IndexOf(initialDirectory);
                if (index != -1)
                {

                    // reduce to filename
                    int iFolderEnd = index + initialDirectory.Length;

                    index = szFile.LastIndexOf('\\');

                    szFile = szFile.Substring(index + 1);
                    // keep the full path unless the file is directly in the folder
                    if (index != iFolderEnd) szFile = dlg.FileName;
                }

                richTextTemplateDwg.Text = szFile;
                // Resetting the flag lets the Layout1 message appear again for the newly chosen
                // template while fillLayoutsCombo reloads its layouts.
                bMessageLayout1Displayed = false;
                fillLayoutsCombo();
            }


        }

        private void textLayerSpacePoly_TextChanged(object sender, EventArgs e)
        {
            // These text handlers check for changes only while the space fields are active; the
            // checkbox handler runs the check itself.
            if (checkExportSpaces.Checked) checkMod_tabGeneralOptions();
        }

        private void textLayerSub_TextChanged(object sender, EventArgs e)
        {
            if (checkExportSpaces.Checked) checkMod_tabGeneralOptions();

        }

        private void textColSubPoly_TextChanged(object sender, EventArgs e)
        {
            if (checkExportSpaces.Checked) checkMod_tabGeneralOptions();

        }

        private void textColSpacePoly_TextChanged(object sender, EventArgs e)
        {
            if (checkExportSpaces.Checked) checkMod_tabGeneralOptions();

        }

        private void comboExportSettings_SelectedIndexChanged(object sender, EventArgs e)
        {
            checkMod_tabGeneralOptions();

        }

        private void checkTemplate_CheckedChanged(object sender, EventArgs e)
        {
            // Turning template use on restores the stored path rather than the last typed one;
            // enableTemplate then reloads the layouts for that path.
            richTextTemplateDwg.Text = (checkTemplate.Checked) ? curSetting.getPathTemplateDrawing() : "";
            enableTemplate();
            checkMod_tabGeneralOptions();
        }

        private void enableTemplate()
        {
            richTextTemplateDwg.Enabled = checkTemplate.Checked;
            butSelTemplate.Enabled = checkTemplate.Checked;
            // Because of this refill, every toggle of template use rebuilds comboLayouts, keeping
            // the stored layout selected when it still exists.
            fillLayoutsCombo();
        }

        private void richTextTemplateDwg_TextChanged(object sender, EventArgs e)
        {
            // Typing in the path box does not reload layouts; only butSelTemplate_Click and
            // enableTemplate do that.
            if (checkTemplate.Checked) checkMod_tabGeneralOptions();
        }

        private void checkAnno_CheckedChanged(object sender, EventArgs e)
        {
            checkMod_tabGeneralOptions();

        }

        private void checSubst_CheckedChanged(object sender, EventArgs e)
        {
            checkMod_tabGeneralOptions();

        }

        private void checDoorWin_CheckedChanged(object sender, EventArgs e)
        {
            checkMod_tabGeneralOptions();

        }

        private void checkWalls_CheckedChanged(object sender, EventArgs e)
        {
            checkMod_tabGeneralOptions();

        }

        private void checkBlocks_CheckedChanged(object sender, EventArgs e)
        {
            checkMod_tabGeneralOptions();

        }

        private void checkXrefs_CheckedChanged(object sender, EventArgs e)
        {
            checkMod_tabGeneralOptions();
        }

        // **********************************************************
        // Layer standards
        // **********************************************************
        public void loadLayerStandards()
        {

            // Rebuilds comboLayerStandards from the config manager's list and selects the stored
            // standard. The create, edit and delete buttons are enabled only when that standard is
            // in the list.
            layerStdList = ReviToDWG_App.configManager.getLayerStandards(true);


            string szCurLayerStandard = curSetting.getLayerStandardName();
            comboLayerStandards.Items.Clear();

            foreach (string szStd in layerStdList)
            {
                int ind = comboLayerStandards.Items.Add(szStd);

                // The item is selected by index during the loop, and the later Text assignment
                // selects the same item again.
                if (szStd.Equals(szCurLayerStandard)) comboLayerStandards.SelectedIndex = ind;
            }

            if (comboLayerStandards.Items.Contains(szCurLayerStandard))
            {
                butCreateLayerStd.Enabled = true;
                butEditLayerStd.Enabled = true;
                butDeleteLayerStd.Enabled = true;

                comboLayerStandards.Text = szCurLayerStandard;

            }
            else
            {
                butCreateLayerStd.Enabled = false;
                butEditLayerStd.Enabled = false;
                butDeleteLayerStd.Enabled = false;
            }

        }

        /// <summary>
        /// Asks before switching the layer standard. Option 3, or closing the warning without OK,
        /// puts the previous standard back. Option 2 resets the current config's layer assignment
        /// file. Any other OK choice keeps the assignments. prevLayerStandard then follows the
        /// accepted standard.
        /// </summary>
        private void comboLayerStandards_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (bInInit) return;

            if (comboLayerStandards.Text.CompareTo(prevLayerStandard) != 0)
            {
                LayerStandadChangeWarning dlg = new LayerStandadChangeWarning();

                dlg.warning = rm.GetString("DELETE_LAYER_ASSIGNMENT_WARNING", curCulture).Replace("{br}", System.Environment.NewLine);

                dlg.text1 = rm.GetString("LAYER_ASSIGNMENT_CHANGE_OPT1", curCulture).Replace("{br}", System.Environment.NewLine); // continue without deleting
                dlg.text2 = rm.GetString("LAYER_ASSIGNMENT_CHANGE_OPT2", curCulture).Replace("{br}", System.Environment.NewLine);// delete all
                dlg.text3 = rm.GetString("LAYER_ASSIGNMENT_CHANGE_OPT3", curCulture).Replace("{br}", System.Environment.NewLine); // cancel


                DialogResult res = dlg.ShowDialog();


                // && binds tighter than ||, so this reads as OK with option 3, or any result other
                // than OK. Restoring Text may raise this handler again, but the text then equals
                // prevLayerStandard, so no second warning appears.
                if (res == DialogResult.OK && dlg.option_selected == 3 || res != DialogResult.OK)
                {
                    comboLayerStandards.Text = prevLayerStandard;
                    return;
                }
                else if (res == DialogResult.OK && dlg.option_selected == 2)
                {


                    // delete all layer assignments
                    string szPathCsvLayerAss = ReviToDWG_App.configManager.getCurConfigDir() + "\\" + "LayerAssignments.csv";

                    // Opening with append false truncates LayerAssignments.csv in the current
                    // config folder and leaves only the column header line, so all assignment rows
                    // are removed.
                    StreamWriter writerAssCsv = new StreamWriter(szPathCsvLayerAss, false, Encoding.UTF8);
                    writerAssCsv.WriteLine("CatID:int;SpecialType:int;CategoryType:int;Layer:string;LayerSec:string;Color:int;ColorSec:int");
                    writerAssCsv.Close();

                    prevLayerStandard = comboLayerStandards.Text;
                }
                else
                {
                    prevLayerStandard = comboLayerStandards.Text;
                }
            }

            // The three buttons follow whether a standard is selected in the list.
            bool bEnable = false;
            if (comboLayerStandards.SelectedIndex > -1)
            {
                bEnable = true;
            }

            butCreateLayerStd.Enabled = bEnable;
            butEditLayerStd.Enabled = bEnable;
            butDeleteLayerStd.Enabled = bEnable;

            checkMod_tabGeneralOptions();
        }

        /// <summary>
        /// Reloads the standard list only when a create-mode dialog closes with OK; a dialog opened
        /// for editing leaves the list unchanged.
        /// </summary>
        private void layerStdDlg_FormClosed(object sender, FormClosedEventArgs e)
        {

            LayerStdDlg dlg = (LayerStdDlg)sender;
            if (dlg.DialogResult == DialogResult.OK)
            {
                if (dlg.isCreate() == true)
                {
                    loadLayerStandards();
                }
            }
        }

        private void butEditLayerStd_Click(object sender, EventArgs e)
        {

            LayerStandard lstd = ReviToDWG_App.configManager.getLayerStandard(comboLayerStandards.Text);
            if (lstd != null)
            {
                // Passing false opens the dialog in edit mode, so closing it does not reload the
                // list.
                LayerStdDlg dlg = new LayerStdDlg(lstd, false);
                dlg.FormClosed += new FormClosedEventHandler(layerStdDlg_FormClosed);
                dlg.ShowDialog();

            }
        }

        private void butCreateLayerStd_Click(object sender, EventArgs e)
        {
            LayerStandard lstd = ReviToDWG_App.configManager.getLayerStandard(comboLayerStandards.Text);
            if (lstd != null)
            {
                // Opens the dialog in create mode with the selected standard passed in, so closing
                // it with OK reloads the list.
                LayerStdDlg dlg = new LayerStdDlg(lstd, true);
                dlg.FormClosed += new FormClosedEventHandler(layerStdDlg_FormClosed);
                dlg.ShowDialog();

            }
        }

        private void butNewLayerStd_Click(object sender, EventArgs e)
        {
            // Create mode with no standard passed in; closing with OK also reloads the list.
            LayerStdDlg dlg = new LayerStdDlg(null, true);
            dlg.FormClosed += new FormClosedEventHandler(layerStdDlg_FormClosed);
            dlg.ShowDialog();

        }

        private void butDeleteLayerStd_Click(object sender, EventArgs e)
        {
            LayerStandard lstd = ReviToDWG_App.configManager.getLayerStandard(comboLayerStandards.Text);
            if (lstd != null)
            {
                // Deletion runs only after a Yes answer; the list is then reloaded from the config
                // manager.
                DialogResult bRes = Utils.MsgYesNoForm1("DELETE_LAYERSTD_CONFIRM", lstd.getName(), false);
                if (bRes == DialogResult.Yes)
                {
                    lstd.delete();
                    loadLayerStandards();
                }
            }

        }





        private void comboUnit_SelectedIndexChanged(object sender, EventArgs e)
        {
            checkMod_tabGeneralOptions();
        }

        private void comboLayouts_SelectedIndexChanged(object sender, EventArgs e)
        {
            checkMod_tabGeneralOptions();
        }

        private void checkTitleGraphics_CheckedChanged(object sender, EventArgs e)
        {
            checkMod_tabGeneralOptions();
        }




        /// <summary>
        /// Renames the selected layer standard on disk. The new name must match no folder name at
        /// any depth under LayerStandards and no csv file directly in that folder. The csv file,
        /// the folder and the configs that refer to the standard are then updated in that order,
        /// each step running only after the previous one succeeded.
        /// </summary>
        private void butLstdRename_Click(object sender, EventArgs e)
        {
            // Sanity checks for user input for standard when renaming
            // Name already used?


            string szChangedName = this.textLayerStandardName.Text;
            string szNameOrg = this.comboLayerStandards.Text;


            // In case of RENAME:
            // check if new name is unique

            string baseDir = ReviToDWG_App.getBaseDir() + "\\LayerStandards";


            // AllDirectories checks folder names at every depth, so a nested folder with the new
            // name also blocks the rename. CompareTo makes the match case-sensitive.
            string[] subDirectories = Directory.GetDirectories(
                baseDir,
                "*",
                SearchOption.AllDirectories
                );


            bool bNameAlreadyUsed = false;
            foreach (string szDir in subDirectories)
            {
                int index = szDir.LastIndexOf(Path.DirectorySeparatorChar);
                string szShortDir;
                szShortDir = szDir.Substring(index + 1);

                if (szShortDir.CompareTo(szChangedName) == 0)
                {
                    bNameAlreadyUsed = true;
                    break;
                }
            }

            if (bNameAlreadyUsed)
            {
                Utils.MsgFormatString("LAYER_CONF_ALREADY_EXISTS", szChangedName);
            }
            else
            {
                // Also test if csv file does exist!!

                var filesInDir = Directory.GetFiles(baseDir, "*.csv");

                bNameAlreadyUsed = false;

                // Files are matched by their whole name including the .csv extension.
                // Directory.GetFiles without a search option looks only in the top folder.
                string szFileName = szChangedName + ".csv";

                foreach (string szFile in filesInDir)
                {
                    int index = szFile.LastIndexOf(Path.DirectorySeparatorChar);
                    string szShortDir;
                    szShortDir = szFile.Substring(index + 1);

                    if (szShortDir.CompareTo(szFileName) == 0)
                    {
                        bNameAlreadyUsed = true;
                        break;
                    }
                }


                if (bNameAlreadyUsed)
                {
                    Utils.MsgFormatString("LAYER_CONF_ALREADY_EXISTS", szChangedName);
                }
                else
                {

                    bool bRenamed = true;

                    //  Rename File
                    string szFullPathOld = baseDir + "\\" + szNameOrg + ".csv";
                    string szFullPathNew = baseDir + "\\" + szChangedName + ".csv";

                    try
                    {
                        // The csv file is moved first, then the folder; if the folder move fails,
                        // the csv is moved back to its old name.
                        System.IO.File.Move(szFullPathOld, szFullPathNew);

                    }
                    catch (System.SystemException except)
                    {
                        string msg = except.Message;
                        bRenamed = false;
                    }

                    if (bRenamed == false)
                    {
                        Utils.MsgFormatString("LAYER_CONF_RENAME_FAILED", szChangedName);
                    }
                    else
                    {

                        // Rename Directory

                        string szOldPath = baseDir + "\\" + szNameOrg;
                        string szNewPath = baseDir + "\\" + szChangedName;
                        try
                        {
                            System.IO.Directory.Move(szOldPath, szNewPath);
                        }
                        catch
                        {
                            bRenamed = false;
                            System.IO.File.Move(szFullPathNew, szFullPathOld);
                        }


                        if (bRenamed == false)
                        {
                            Utils.MsgFormatString("LAYER_CONF_RENAME_FAILED", szChangedName);
                        }
                        else
                        {

                            // All configs have to be modified!!!




                            if (ReviToDWG_App.configManager.UpdateConfigsAfterLayerStandardRename(szNameOrg, szChangedName) == false)
                            {
                                // If this step fails, the file and folder keep their new name and
                                // only a message is shown.
                                Utils.MsgFormatString("LAYER_CONF_RENAME_UPDATE_FAILED", szChangedName);
                            }
                            else
                            {
                                // bInInit blocks comboLayerStandards_SelectedIndexChanged while
                                // the item is replaced at the same index, so neither the
                                // layer-standard warning nor the change check runs for the rename.
                                bInInit = true;
                                comboLayerStandards.BeginUpdate();
                                int ind = comboLayerStandards.SelectedIndex;
                                comboLayerStandards.Items.RemoveAt(ind);
                                comboLayerStandards.Items.Insert(ind, szChangedName);
                                comboLayerStandards.Text = szChangedName;
                                comboLayerStandards.EndUpdate();
                                bInInit = false;
                                this.butLstdRename.Enabled = false;

                            }
                        }



                    }




                }

            }
        }
    }
}
