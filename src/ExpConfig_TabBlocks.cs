using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Revit.DB;
using DialogResult = System.Windows.Forms.DialogResult;

namespace RevitToDWG
{
    public partial class ExpConfig : System.Windows.Forms.Form
    {
        private void TabBlocks_Enter(object sender, EventArgs e)
        {
            // if the tab expands, check first for possible changes
            if (sender is TabPage tabSender)
            {
                iCurTab = (tabs)getPropIndex();
                if (iCurTab == tabs.BLOCKS && iLastActiveTab == tabs.BLOCKS) return;
            }

            // Pending changes on the previous tab are checked before this tab's state is
            // reinitialised.
            CheckChanges();
            iLastActiveTab = iCurTab;
            // initialize flags
            curNodeCat = "";
            bOverrideRequestedForCurNode_Blocks = false;
            bDtBlockOptionsMod = false;
            typeCheckedBefore = "";

            // get directory
            string configDir = ReviToDWG_App.configManager.getCurConfigDir();

            // does UI enable preference apply to the current tab?
            if (!tabEnterCheck(ReviToDWG_App.configManager.GetCurSetting().getbDoBlocks, 
                ReviToDWG_App.configManager.GetCurSetting().setbDoBlocks, ref tabBlocks))
                return; // if not disable tab and exit.

            // else set up  the controls
            tabBlocks.Enabled = true;

            // set atts for tags/pars Group disabled
            buildFamiliesListAndTree();
            groupAttribOptions.Enabled = false;
            butAttTagAssignment.Enabled = false;
            checkTagsToAttributes.Enabled = false;
            checkTagsToAttributes.Checked = false;
            radioAttsAuto.Checked = true;
            // user cannot add new block subsitutions or rearrange the block substitutions table
            butAddSubst.Enabled = false;
            butRemSubst.Enabled = false;

            butAttParAssignment.Enabled = false;


            fnBlocksAssignment = configDir + "BlockSubst.csv";
            // read block substitution and create a data table from it. 
            if (! Utils.CreateTableFromCSV(fnBlocksAssignment, out dtBlockSubstitution))  // create dataTable from CSV
            {
                Utils.MsgForm("NO_BLOCK_SUBST");
                tabBlocks.Enabled = false; // if that fails, disable the tabPage
                return;
            }
            
            rowIndicesBlockSubstitutuinsToDelete = new List<int>();

            SetModeBlockComponents(false);
            rowIndicesBlockAssignmentsToDelete = new List<int>();

            // Stale block info from an earlier visit must not mix with the rows loaded now.
            blockInfoDict.Clear(); // crucial

            // no  revit families or data yet loaded, 
            // user defined families will be read by default 
            switch (ReviToDWG_App.iCurSettingForCategoriesInBlocksPage)
            {
                case ReviToDWG_App.CategoryForBlocksAndSubst.UserDefinedFamilies:
                    radioCatUser.Checked = true;
                    bUserFamiliesActive = true;
                    bSystemFamiliesActive = false;
                    readBlockSubstTableAndAssignToTree();
                    break;
                case ReviToDWG_App.CategoryForBlocksAndSubst.SystemFamilies:
                    radioCatSystem.Checked = true;
                    bUserFamiliesActive = false;
                    bSystemFamiliesActive = true;
                    readBlockSubstTableAndAssignToTree();
                    break;
            }
        }

        // try to find  a match for each open file, in order as indicated by
        // the matching levels. Also build a dictionary that records the status
        // of the loaded block substitutions. This dictionary is used
        // later when moving from node to node in the <family, types> setup
        // to determine if changes made in the dialog data should be applied
        // to a given node or not.
        private void readBlockSubstTableAndAssignToTree()
        {
            // initialize global dictionary for recording status at load time
            dictEntriesAtLoadTime.Clear();

            // scan all rows in the  table of block substitutions
            for (int i = 0; i < dtBlockSubstitution.Rows.Count; i++)
            {

                DataRow curRow = dtBlockSubstitution.Rows[i];

                // try to find a node in the tree that corresponds to the row info
                TreeNode curNode = findNodeforRow(curRow);

                // no match, skip
                if (curNode == null) continue;

                // info struct associated with that node should be the same class as the one
                // regularly used for blocks in the xml.
                if (curNode.Tag == null) continue;

                // The Tag is cast directly, so every tagged node in this tree must hold a
                // blockInfoStruct.
                var fi = (blockInfoStruct)curNode.Tag;

                // the row index for subsequent access is saved in the node, for 
                // easy access later
                fi.rowIndex = i;
                // the remaining fields of the node are filled.
                fi.blockName = AcadUtils.checkBlockName(curRow["BlockName"].ToString());

                // The direct casts require the CSV columns to have been typed as bool, int and
                // double; a missing column or a DBNull value throws here.
                fi.bModifyBlock = (bool)curRow["bModifyBlock"];
                fi.bAutomaticName = (bool)curRow["bAutomaticName"];
                fi.bUseFromTemplate = (bool)curRow["bUseFromTemplate"];
                fi.bTransform = (bool)curRow["bTransformBlock"];

                int iFlags = (int)curRow["iMultiFlag"];
                // The flags are stored as int in the table and reinterpreted as uint, so negative
                // values keep their bit pattern.
                fi.iMultiFlag = (uint)iFlags;
                // These two flags are derived from iMultiFlag rather than read from their own
                // columns.
                fi.bRedefineBlock = fi.bGetRedefineBlock();
                fi.bDontProcess = fi.bGetDontProcess();

                fi.posX = (double)curRow["offsX"];
                fi.posY = (double)curRow["offsY"];
                fi.posZ = (double)curRow["offsZ"];

                fi.scaleX = (double)curRow["scaleX"];
                fi.scaleY = (double)curRow["scaleY"];
                fi.scaleZ = (double)curRow["scaleZ"];

                fi.rotation = (double)curRow["rotAngle"];
                fi.bAttribgsForTags = (bool)curRow["bAttsForTags"];
                fi.bAttribsForPars = (bool)curRow["bAttsForPars"];
                fi.bAttsfromBlock = (bool)curRow["bUseAttsThisBlock"];
                fi.blockForAtts = curRow["BlockNameForAtts"].ToString();
                fi.nameTextStye = curRow["AttStyle"].ToString();
                fi.txtHeight = (double)curRow["AttSize"];
                fi.txtOffset = (double)curRow["AttOffs"];
                fi.blockNameFormat = curRow["BlockNameFormat"].ToString();
                // new default entry
                fi.bAttsFromTagsAutomatic = (bool)curRow["bAttsFromTagsAutomatic"];

                // build name of =type to be saved in dictionary
                string key = fi.catName + "_" + fi.familyName + "_" + fi.typeName;

                // need a copy of the class. If passed by value, only the reference will be stored
                // not the value itself
                blockInfoStruct fi1 = new blockInfoStruct(fi.bIsFamily, fi.catId, fi.catName,
                    fi.familyName, fi.typeName);
                fi1.setFrom(fi);
                // test whether that key was already loaded
                if (dictEntriesAtLoadTime.ContainsKey(key))
                    // then simply overwrite with new value
                    dictEntriesAtLoadTime[key] = fi1;
                else
                    // if not previously loaded, store block info on hash map
                    dictEntriesAtLoadTime.Add(key, fi1);
            }
        }

        // try to find a node whose path corresponds to category, family and type given in the DataRow
        // So far can be user defined or system families default to user
        private TreeNode findNodeforRow(DataRow row)
        {
            string catNam, famNam, typeNam;
            int catId;

            // if cannot read typeId, if fails no match, return.
            try
            {
                // A catId that is missing, DBNull or not typed as int makes the row unmatchable
                // instead of stopping the load.
                catId = (int)row["catId"];
            }
            catch
            {
                return null;
            }

            // this time succesfully read category id, try to make more sense
            famNam = row["familyName"].ToString();
            typeNam = row["typeName"].ToString();

            int cat;

            // go over the nodes in cycle, decent in the tree as the required depth increases
            //  (1) no family given this is a category type, do a double cycle over nodes 
            //     and categories, match the types and return the category
            if (famNam.Length == 0)
            {
                foreach (TreeNode catNode in treeBlockSubst.Nodes)
                {
                    catNam = catNode.Text;

                    // categorie may have been deactivated, check
                    bool good = bUserFamiliesActive ? categoryNameToIntDictUserDef.ContainsKey(catNam)
                        : categoryNameToIntDictSystem.ContainsKey(catNam);
                    if (!good) continue;

                    cat = bUserFamiliesActive ? categoryNameToIntDictUserDef[catNam] 
                        : categoryNameToIntDictSystem[catNam];
                    if (catId == cat) return catNode;
                }
            }
            //  (2) there's family but no type. Find the category, representing the "catId",
            //      cycle over the families and types inside that category
            //      until match in the family is found, then return the family
            else if (typeNam.Length == 0)
            {
                foreach (TreeNode catNode in treeBlockSubst.Nodes)
                {
                    catNam = catNode.Text;

                    // categorie may have been deactivated, check
                    bool good = bUserFamiliesActive ? categoryNameToIntDictUserDef.ContainsKey(catNam)
                        : categoryNameToIntDictSystem.ContainsKey(catNam);
                    if (!good) continue;

                    cat = bUserFamiliesActive ? categoryNameToIntDictUserDef[catNam] 
                        : categoryNameToIntDictSystem[catNam];
                    if (catId != cat) continue;

                    foreach (TreeNode famNode in catNode.Nodes)
                    {
                        // The match is ordinal and case-sensitive, so family names must be exactly
                        // the same as in the model.
                        if (famNode.Text.CompareTo(famNam) == 0) return famNode;
                    }
                }
            }
            //  (3) there's family and type, proceed as in (2) but with the types
            else
            {

                foreach (TreeNode catNode in treeBlockSubst.Nodes)
                {
                    catNam = catNode.Text;

                    // categorie may have been deactivated, check
                    bool good = bUserFamiliesActive ? categoryNameToIntDictUserDef.ContainsKey(catNam)
                        : categoryNameToIntDictSystem.ContainsKey(catNam);
                    if (!good) continue;

                    cat = bUserFamiliesActive ? categoryNameToIntDictUserDef[catNam] 
                        : categoryNameToIntDictSystem[catNam];
                    if (catId != cat) continue;

                    foreach (TreeNode famNode in catNode.Nodes)
                    {
                        if (famNode.Text.CompareTo(famNam) != 0) continue;

                        // same family, now look for a type node in this family node
                        foreach (TreeNode typNode in famNode.Nodes)
                        {
                            // Only the first type node with that name is returned, which matters
                            // if a family lists the same type twice.
                            if (typNode.Text.CompareTo(typeNam) == 0) return typNode;
                        }
                    }
                }
            }

            // no match could be found
            return null;
        }

        // read the block mode from the radio buttons
        private ExpConfig.BlockMode getBlockMode()
        {
            if (radioDontProcess.Checked) return BlockMode.DontProcess;
            else if (radioBlockDontRename.Checked) return BlockMode.DontRename;
            else if (radioBlockRename.Checked) return BlockMode.RenameCreate;
            else return BlockMode.UseFromTemplate;
        }

        private void buildFamiliesListAndTree()
        {
            // clear  the tree of nodes in the Blocks substitutions tab
            treeBlockSubst.Nodes.Clear();

            // regenerate no matter what, to go under the assumption of fresh data from Revit
            switch (ReviToDWG_App.iCurSettingForCategoriesInBlocksPage)
            {
                case ReviToDWG_App.CategoryForBlocksAndSubst.UserDefinedFamilies:
                    // The instance list is built only when empty, so tree rebuilds reuse it;
                    // createFamilyInstancesList is called with the same argument in both cases.
                    if (userDefinedFamilyInstances.Count == 0)
                    {
                        createFamilyInstancesList(true);
                    }
                    PopulateTreeView(ref treeBlockSubst, true, userDefinedFamilyInstances, categoryNameToIntDictUserDef);
                    break;
                case ReviToDWG_App.CategoryForBlocksAndSubst.SystemFamilies:
                    if (systemFamilyInstances.Count == 0)
                    {
                        createFamilyInstancesList(true);
                    }
                    PopulateTreeView(ref treeBlockSubst, true, systemFamilyInstances, categoryNameToIntDictSystem);
                    break;
                default:
                    break;
            }

            // handle block combos

            // check for file before

            if (comboBlocksList.Items.Count == 0)
            {
                foreach (string blockName in blockListFromTemplate)
                {
                    comboBlocksList.Items.Add(blockName);
                    comboBlockList2.Items.Add(blockName);
                }
            }

            // copy the styles to the styles empty combo box
            if (comboStyle.Items.Count == 0)
            {
                List<string> styles;
                string initStyle = "";
                // The template drawing is read here; if it fails the style combo stays empty and
                // is tried again on the next entry.
                if (AcadUtils.getStylesList(curSetting.getPathTemplateDrawing(), out styles, ref initStyle))
                {
                    foreach (var style in styles)
                    {
                        comboStyle.Items.Add(style);
                    }
                    comboStyle.Text = initStyle;
                }
            }

            // set false so that on click event with empty node list is not executed
            treeBlockSubst.SelectedNode = null;
            bOverrideRequestedForCurNode_Blocks = bCurNodeHadOverride_Blocks = false;
        }

        // called by CheckChanges at destroy time flag field was initialized at the beginning
        // modifications made to the data shown on the blocks tab, should be reflected on the blockInfoStruct
        // entries in the tree
        private void checkMod_tabBlocks()
        {
            // if still in init process, just skip
            if (bInInit) return;

            bChangesMade = false;
            // The last selected node is processed first so that its dialog edits are reflected in
            // the tree before the scan.
            checkPreviouslySelectedNode();

            // level 1

            blockInfoStruct curInfoStruct;

            foreach (TreeNode catNode in treeBlockSubst.Nodes)
            {
                curInfoStruct = (blockInfoStruct)catNode.Tag;
                if (curInfoStruct == null) continue;

                // if one of the substitutions at category level is mod return with a true.
                bChangesMade = curInfoStruct.rowIndex >= 0 & curInfoStruct.bModified | curInfoStruct.rowIndex < -1;
                if (bChangesMade) return;
                // level 2
                foreach (TreeNode famNode in catNode.Nodes)
                {
                    curInfoStruct = (blockInfoStruct)famNode.Tag;
                    if (curInfoStruct == null) continue;

                    // one of the substitutions of a family within a category is mod, return true.
                    bChangesMade = curInfoStruct.rowIndex >= 0 & curInfoStruct.bModified | curInfoStruct.rowIndex < -1;
                    if (bChangesMade) return;

                    // level 3 
                    foreach (TreeNode typeNode in famNode.Nodes)
                    {
                        curInfoStruct = (blockInfoStruct)typeNode.Tag;
                        if (curInfoStruct == null) continue;

                        // one of the substitutions of a family within a category is mod, return true.
                        bChangesMade = curInfoStruct.rowIndex >= 0 & curInfoStruct.bModified | curInfoStruct.rowIndex < -1;
                        if (bChangesMade) return;
                    }
                }
            }
            // no changes at the tree level, do a change at the datagridview level.
            bDtBlockOptionsMod = bChangesMade;
        }


        // scan the  dialog controls
        // and set state in  curinfo struct  accordingly
        // bRedefineBlock is set on button push time
        private void assignBlockInfoFromDialog(ref blockInfoStruct info)
        {

            // radio button tells what to do

            info.bModifyBlock = radioBlockRename.Checked || radioBlockUseTemplate.Checked;


            // note this is also done in button handlers


            info.bAttribgsForTags = checkTagsToAttributes.Checked;
            info.bAttribsForPars = checkParToAttributes.Checked;

            // radioBlockAutoName refers to 'Automatic Naming' of the blocks

            bRadioBlockAutoName = radioBlockAutoName.Checked;
            info.bAutomaticName = bRadioBlockAutoName;

            info.bRedefineBlock = checkRedefineBlock.Checked;

            // The name format and manual name are only read in rename mode; other modes leave the
            // stored values unchanged.
            if (radioBlockRename.Checked)
            {
                // automatic naming, choose between when empty textbox or manual
                if (radioBlockAutoName.Checked)
                {
                    info.blockNameFormat = createBlockNameFormatString();
                    if (info.blockNameFormat.Length == 0)
                    {
                        // An empty format falls back to the default, and the dialog is updated to
                        // show what will be used.
                        info.blockNameFormat = blockNameFormatDefault;
                        setDialogToBlockNameFormatString(blockNameFormatDefault);
                    }
                }
                // manual naming, accept what's (legally valid) in the textbox 
                // But modify name if empty
                else
                {
                    // The cleaned name is shown back in the textbox so the user sees the name that
                    // will actually be used.
                    info.blockName = AcadUtils.checkBlockName(textBlockName.Text);
                    if (info.blockName.CompareTo(textBlockName.Text) != 0)
                        textBlockName.Text = info.blockName;
                }
                // make sure that the replacement format string is always up to date
                // for the case when the user decided to make a change in the buildin format dialog
                // and set it as active by the time the accept button is pushed.
                var tempStr = createBlockNameFormatString();
                if (tempStr.CompareTo(info.blockNameFormat) != 0)
                    info.blockNameFormat = tempStr;
            }

            // the options connected with rename and use from template

            info.bUseFromTemplate = radioBlockUseTemplate.Checked;

            if (radioBlockUseTemplate.Checked)
            {
                info.bUseFromTemplate = true;
                // The template block name is run through checkBlockName like a manual name, so an
                // empty or invalid selection is changed in the same way.
                info.blockName = AcadUtils.checkBlockName(comboBlocksList.Text);
            }

            // no option offered in dialog to set the bTransform flag explicitely
            info.bTransform = bSettingBlockTransform;

            // no dialog option to change the bModified flag on a per type basis

            // group {atts controls}  still refers to blocks atts from tags or pars
            // only if the check box that's blocks renaming is checked

            // used later in case both checkParToAttributes and checkTagsToAttributes
            //  are unchecked. If one of them is checked this is overwritten

            info.bAttribgsForTags = checkTagsToAttributes.Checked;
            if (checkTagsToAttributes.Checked) // no effect if buttons were disabled
            {
                info.bAttsfromBlock = radioAttsThisBlock.Checked;
                info.bAttsFromTagsAutomatic = radioAttsAuto.Checked;
                if (radioAttsOtherBlock.Checked)
                {
                    info.blockForAtts = comboBlockList2.Text;
                }
                else
                {
                    info.blockForAtts = "";
                }
            }


            // When both checkboxes are on, this block overwrites the attribute-source fields set
            // for tags; the values are the same because they come from the same radio buttons.
            info.bAttribsForPars = checkParToAttributes.Checked;
            if (checkParToAttributes.Checked) // no effect if buttons were disabled
            {
                info.bAttsfromBlock = radioAttsThisBlock.Checked;
                info.bAttsFromTagsAutomatic = radioAttsAuto.Checked;
                if (radioAttsOtherBlock.Checked)
                {
                    info.blockForAtts = comboBlockList2.Text;
                }
                else
                {
                    info.blockForAtts = "";
                }

                // no sanity check, It makes no sense to put Cirillic or Arabic letters
                // as block substitutions in a west environment.
                info.nameTextStye = comboStyle.Text;
                // information if a attribBetweenColumns textbox is empty
                if (textAttDist.Text.Length == 0) textAttDist.Text = "0.1";
                if (textAttSize.Text.Length == 0) textAttSize.Text = "0.1";
                try
                {
                    info.txtHeight = Convert.ToDouble(textAttSize.Text);
                    info.txtOffset = Convert.ToDouble(textAttDist.Text);
                }
                catch
                {
                    Utils.MsgForm("ATT_GEO_DATA_INVALID");
                }
            }
            else
            {
                // Without parameter attributes the text style is cleared and the size falls back
                // to 0.1, even when tag attributes are enabled.
                info.nameTextStye = "";
                info.txtHeight = 0.1;
                info.txtOffset = 0.1;
            }
        }
    }
}
