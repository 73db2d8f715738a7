/*
 * Runs the block-settings page of the export configuration form, where each tree node's Tag may
 * hold a blockInfoStruct for a category, family or type. Selecting a node loads that struct into
 * curBlockInfo and pushes it into the radios, combos and text fields. Control changes flow back
 * through updateBlockSettings, which copies the dialog into curBlockInfo, flags it as modified and
 * enables Apply. The add and remove buttons open or drop an override: a stored row index (0 or
 * above) is queued in rowIndicesBlockAssignmentsToDelete on removal, and -2 marks a new override
 * not yet stored. Shadow booleans named bRadio… mirror the radio states so CheckedChanged handlers
 * can skip repeated events, and bInInit stops write-back while the dialog is being filled.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace RevitToDWG
{
    public partial class ExpConfig : System.Windows.Forms.Form
    {
        #region symbol block options

        /// <summary>
        /// Set block component enable modes dependent on menu state
        /// </summary>
        /// <param name="mode"></param>
        private void SetModeBlockComponents(bool mode)
        {
            // block user controls
            groupBlockGeneral.Enabled = mode;
            // The rename group is usable only while the page is enabled and the rename radio is
            // selected.
            groupBlockRename.Enabled = mode && radioBlockRename.Checked;
            if (groupBlockGeneral.Enabled)
            {
                // Families may not take a block from the template, so a checked template radio
                // falls back to "don't rename", and a fixed name falls back to automatic naming
                // when renaming is chosen.
                if (curBlockInfo.bIsFamily) { 
                    // for families force the user to use the existing block name (because revit automatically assigns the family name as the block name)
                    radioBlockUseTemplate.Enabled = false;
                    if (radioBlockUseTemplate.Checked) radioBlockDontRename.Checked = true;

                    comboBlocksList.Enabled = false;
                    if (radioBlockRename.Checked)
                    {
                        if (radioBlockNameFix.Checked) radioBlockAutoName.Checked = true;
                    }
                }
                else
                {
                    // A non-family node offers the template option only if it carries a family
                    // name and bUserFamiliesActive is set; a node with an empty familyName always
                    // has the option disabled.
                    if(curBlockInfo.familyName.Length > 0 && bUserFamiliesActive)
                    {
                        radioBlockUseTemplate.Enabled = true;
                    }
                    else
                    {
                        radioBlockUseTemplate.Enabled = false;

                    }
                }
            }
            // This runs after the family handling above, so for a family, whose template radio was
            // just unchecked, the combo ends up disabled even when mode is true.
            comboBlocksList.Enabled = mode && radioBlockUseTemplate.Checked;


            groupAttribOptions.Enabled = mode;
            // A family block cannot supply attributes from itself, so a checked "this block"
            // choice moves to "other block" and opens that block's combo.
            if (groupAttribOptions.Enabled && curBlockInfo.bIsFamily)
            {
                radioAttsThisBlock.Enabled = false;
                if (radioAttsThisBlock.Checked)
                {
                    radioAttsOtherBlock.Checked = true;
                    comboBlockList2.Enabled = true;
                }
            }


            groupBoxAttsFromPars.Enabled = mode && !curBlockInfo.bDontProcess;
            checkParToAttributes.Enabled = mode && !curBlockInfo.bDontProcess;
            checkTagsToAttributes.Enabled = mode;
            // This reads the bRedefineBlock field, which TreeBlockSubst_AfterSelect loads from the
            // struct, not the current state of the checkbox.
            butBlockExtraOptions.Enabled = mode && bRedefineBlock;
            // The attribute options need at least one of the two attribute checkboxes; with mode
            // true and both unchecked the group is disabled.
            groupAttribOptions.Enabled = mode && (checkTagsToAttributes.Checked || checkParToAttributes.Checked);
            butAttTagAssignment.Enabled = mode && checkTagsToAttributes.Checked;
            groupBoxAttsFromPars.Enabled = mode && checkParToAttributes.Checked;
            // The parameter-mapping button follows its group, so it needs both mode and the
            // parameter checkbox.
            butAttParAssignment.Enabled = groupBoxAttsFromPars.Enabled;

            checkRedefineBlock.Enabled = mode;

            // The name text box follows only the fixed-name radio, whatever mode is.
            textBlockName.Enabled = radioBlockNameFix.Checked;
        }

        /// <summary>
        /// Remove the block override from the selected node
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void butRemSubst_Click(object sender, EventArgs e)
        {
            // The new struct is built from the identity fields alone (family flag, category id and
            // name, family, type), and setFrom copies it over curBlockInfo, so every option set on
            // the node is dropped.
            blockInfoOriginalValue = new blockInfoStruct(curBlockInfo.bIsFamily, curBlockInfo.catId, curBlockInfo.catName, curBlockInfo.familyName, curBlockInfo.typeName);
            curBlockInfo.setFrom(blockInfoOriginalValue);
            // A node whose override was stored has its row index queued once for deletion; a
            // negative index, such as -2 for an override that was never stored, is reset to -1
            // instead.
            if (bCurNodeHadOverride_Blocks)
            {
                if (!(curBlockInfo.rowIndex < 0))
                {
                    if (!rowIndicesBlockAssignmentsToDelete.Contains(curBlockInfo.rowIndex))
                    {
                        rowIndicesBlockAssignmentsToDelete.Add(curBlockInfo.rowIndex);
                    }
                }
               else
                {
                    curBlockInfo.rowIndex = -1;
                }
                // Clearing the override flag, marking the struct and page as modified and enabling
                // Apply lets the removal be saved like any other edit.
                bCurNodeHadOverride_Blocks = false;
                curBlockInfo.bModified = true;
                bDtBlockOptionsMod = true;
                butApply.Enabled = true;
            }
            else
            { 
                // just for cancelling a not yet applied override
                curBlockInfo.rowIndex = -1;
                // Clearing the pending request keeps checkPreviouslySelectedNode from turning this
                // node into a new -2 override when the selection moves on.
                bOverrideRequestedForCurNode_Blocks = false;
            }
            // The checkboxes are cleared before SetModeBlockComponents runs, so the enables it
            // derives from them come out off.
            checkRedefineBlock.Checked = false;
            checkRedefineBlock.Enabled = false;
            checkTagsToAttributes.Checked = false;
            checkParToAttributes.Checked = false;

            // Controls are disabled first and then reloaded from the reset struct;
            // SetDialogToCurBlockInfo sets bInInit, so updateBlockSettings does not write the
            // controls back while they are filled.
            SetModeBlockComponents(false);
            SetDialogToCurBlockInfo();


            butAddSubst.Enabled = true;
            butRemSubst.Enabled = false;

            checkRedefineBlock.Checked = false;
            checkRedefineBlock.Enabled = false;

            // These flags are cleared on the struct after the refresh, so the dialog shows the
            // values that setFrom left in place.
            curBlockInfo.bModifyBlock = false;
            curBlockInfo.bAttribgsForTags = false;
            curBlockInfo.bAttribsForPars = false;
            curBlockInfo.bRedefineBlock = false;
            curBlockInfo.bUseFromTemplate = false;

            butRemSubst.Enabled = false;
            butAddSubst.Enabled = false;
            // Clearing the selection with both buttons disabled leaves no node open for editing
            // after a removal.
            treeBlockSubst.SelectedNode = null;
        }

        /// <summary>
        /// Reports whether an ancestor holds a stored override (row index 0 or above); -2 does not
        /// count. A family node with a family name checks only its parent, and other nodes check
        /// the parent and then the grandparent; for a type under a family under a category, a
        /// stored row on either ancestor returns true.
        /// </summary>
        private bool bCheckIfParentHasOverride(TreeNode node)
        {
            TreeNode parentNode;
            blockInfoStruct parentCurBlockInfo = (blockInfoStruct)node.Tag;
            if (parentCurBlockInfo == null) return false; // to avoid null pointer debug message
            if (parentCurBlockInfo.bIsFamily)
            {
                // Family info with an empty family name returns false without looking at the tree.
                if(parentCurBlockInfo.familyName.Length == 0)
                {
                    return false;
                }
                parentNode = node.Parent;
                if (parentNode == null) return false;
                parentCurBlockInfo = (blockInfoStruct)parentNode.Tag;
                if (parentCurBlockInfo == null) return false;// to avoid null pointer debug message
                return parentCurBlockInfo.rowIndex >= 0;
            }
            else 
            {
                parentNode = node.Parent;
                if (parentNode == null)
                {

                    return false;
                }
                // A parent with a stored row answers at once; otherwise the search goes one level
                // higher.
                parentCurBlockInfo = (blockInfoStruct)parentNode.Tag;
                // A parent without block settings has no override; the grandparent may have one.
                if (parentCurBlockInfo != null && !(parentCurBlockInfo.rowIndex < 0))
                {
                    return true;
                }
                parentNode = parentNode.Parent;
                if (parentNode == null) return false;
                parentCurBlockInfo = (blockInfoStruct)parentNode.Tag;
                if (parentCurBlockInfo == null) return false;// to avoid null pointer debug message
                return parentCurBlockInfo.rowIndex >= 0;
            }
        }

        /// <summary>
        /// Opens an override request on the selected node: it works out whether an ancestor is
        /// overridden, withdraws a queued deletion of this node's stored row, enables the editing
        /// controls and locks both buttons until the selection changes.
        /// </summary>
        private void butAddSubst_Click(object sender, EventArgs e)
        {
            TreeNode selectedNode = treeBlockSubst.SelectedNode;
            bool bEnable = true;
            bNodeHasOverideInParent = bCheckIfParentHasOverride(selectedNode);
            // Re-adding an override that was removed but not yet applied takes its row back off
            // the deletion list, so the stored row is kept.
            if (!(curBlockInfo.rowIndex < 0))
            {
                if (rowIndicesBlockAssignmentsToDelete.Contains(curBlockInfo.rowIndex))
                {
                    rowIndicesBlockAssignmentsToDelete.Remove(curBlockInfo.rowIndex);
                }
            }


            // indicate an override was requested
            bOverrideRequestedForCurNode_Blocks = true;

            SetModeBlockComponents(bEnable);


            butAddSubst.Enabled = false;
            butRemSubst.Enabled = false;
            // "Don't process" is offered only when an ancestor already has a stored override that
            // this node would opt out of.
            radioDontProcess.Enabled = bNodeHasOverideInParent;
        }

        /// <summary>
        /// Each block-mode radio handler compares the new checked state with its shadow flag and
        /// returns when they agree; radioBlockMode clears all four shadow flags and sets the one
        /// for the computed mode.
        /// </summary>
        private void radioDontProcess_CheckedChanged(object sender, EventArgs e)
        {
            bool newVal = radioDontProcess.Checked;
            if (newVal == bRadioBlockDontProcess) return;
            radioBlockMode();
        }
        private void radioSymbDontRename_CheckedChanged(object sender, EventArgs e)
        {
            bool newVal = radioBlockDontRename.Checked;
            if (newVal == bRadioBlockDontRename) return;
            radioBlockMode();
        }

        /// <summary>
        /// Unlike its neighbours, this handler stores the new state in its shadow flag before
        /// calling radioBlockMode, which then resets it by mode.
        /// </summary>
        private void radioeBlockRename(object sender, EventArgs e)
        {
            bool newVal = radioBlockRename.Checked;
            if (newVal == bRadioBlockRename) return;
            bRadioBlockRename = newVal;
            radioBlockMode();
        }

        private void radioBlockUseTemplate_CheckedChanged(object sender, EventArgs e)
        {
            bool newVal = radioBlockUseTemplate.Checked;
            if (newVal == bRadioBlockUseTemplate) return;
            radioBlockMode();
        }
        /// <summary>
        /// Applies the block mode from getBlockMode: it sets the shadow flags and per-mode control
        /// and struct flags, then adjusts the rename group and the template combo, makes sure a
        /// name format exists and writes the dialog back through updateBlockSettings.
        /// </summary>
        private void radioBlockMode()
        {
            if (curBlockInfo == null) return; // a node without block settings
            blockMode = getBlockMode();
            bRadioBlockUseTemplate = bRadioBlockRename = bRadioBlockDontRename = bRadioBlockDontProcess = false;
            switch (blockMode)
            {
                // "Don't process" drops the attribute, redefine and transform options and disables
                // their controls.
                case BlockMode.DontProcess:
                    bRadioBlockDontProcess = true;
                    curBlockInfo.bSetDontProcess(true);
                    groupAttribOptions.Enabled = false;
                    groupBlockRename.Enabled = false;
                    checkParToAttributes.Enabled = false;
                    checkParToAttributes.Checked = false;
                    checkRedefineBlock.Enabled = false;
                    checkRedefineBlock.Checked = false;
                    butBlockExtraOptions.Enabled = false;
                    curBlockInfo.bTransform = false;
                    break;
                // "Don't rename" changes the block only if the redefine checkbox is ticked.
                case BlockMode.DontRename:
                    bRadioBlockDontRename = true;
                    checkParToAttributes.Enabled = true;
                    checkRedefineBlock.Enabled = true;
                    curBlockInfo.bTransform = false;
                    curBlockInfo.bModifyBlock = checkRedefineBlock.Checked;
                    break;
                case BlockMode.RenameCreate:
                    checkParToAttributes.Enabled = true;
                    checkRedefineBlock.Enabled = true;
                    curBlockInfo.bModifyBlock = true;
                    bRadioBlockRename = true;
                    curBlockInfo.bTransform = false;
                    break;
                // A template block is used as it is: redefining, moving to layer 0 and automatic
                // naming are switched off, and the redefine checkbox is locked.
                case BlockMode.UseFromTemplate:
                    bRadioBlockUseTemplate = true;
                    checkParToAttributes.Enabled = true;
                    curBlockInfo.bUseFromTemplate = true;
                    curBlockInfo.bModifyBlock = true;
                    curBlockInfo.bSetRedefineBlock(false);
                    curBlockInfo.bSetModifyBlockLayersToLayer_0(false);
                    curBlockInfo.bAutomaticName = false;
                    checkRedefineBlock.Enabled = false;
                    break;
            }
            bool radioSymbDontRename_Checked = radioBlockDontRename.Checked;
            bool radioSymbUseTemplate_Checked = radioBlockUseTemplate.Checked;
            // Extra options need a block that will be changed and processed; for example, "don't
            // rename" with redefine unchecked leaves bModifyBlock false and the button disabled.
            butBlockExtraOptions.Enabled = curBlockInfo.bModifyBlock && !bRadioBlockDontProcess;


            // The rename group opens only for the rename mode; it mixes the live don't-rename
            // radio with the shadow flags set above.
            groupBlockRename.Enabled = !radioSymbDontRename_Checked && !bRadioBlockDontProcess && !bRadioBlockUseTemplate ;
            if (groupBlockRename.Enabled)
            {
                // Families must use automatic names and cannot use template blocks; clearing the
                // local template flag makes the code below empty and disable the combo.
                if (curBlockInfo.bIsFamily)
                {
                    if (!radioBlockAutoName.Checked) radioBlockAutoName.Checked = true;
                    radioBlockUseTemplate.Enabled = false;
                    comboBlocksList.Enabled = false;
                    radioSymbUseTemplate_Checked = false;
                }
                else
                {
                    radioBlockNameFix.Enabled = true;
                    radioBlockUseTemplate.Enabled = true;
                    radioBlockAutoName.Enabled = true;
                }
                // The "none" choice depends only on bUserFamiliesActive.
                radioNone.Enabled = bUserFamiliesActive;
            }
            // Without a template the combo selection is cleared; with one, all naming controls are
            // disabled and the name text is emptied, because the template supplies the name.
            if (!radioSymbUseTemplate_Checked)
            {
                comboBlocksList.SelectedIndex = -1;
            }
            else
            {
                radioBlockAutoName.Enabled = false;
                radioBlockNameFix.Enabled = false;
                textBlockName.Text = "";
                textBlockName.Enabled = false;
                groupBlockRename.Enabled = false;
            }
            comboBlocksList.Enabled = radioSymbUseTemplate_Checked;
            // An empty format, as on a struct that never had one, is replaced by
            // blockNameFormatDefault and shown in the dialog.
            if (curBlockInfo.blockNameFormat.Length == 0)
            {
                // to force update
                curBlockInfo.blockNameFormat = blockNameFormatDefault;
                setDialogToBlockNameFormatString(blockNameFormatDefault);
            }
            // Attributes from this block can be chosen only while the template radio is checked.
            radioAttsThisBlock.Enabled = radioBlockUseTemplate.Checked;
            // The write-back comes last so that curBlockInfo takes in every control change made
            // above.
            updateBlockSettings();

        }

        /// <summary>
        /// The naming handlers update their shadow flag first; updateBlockSettings then runs twice,
        /// once inside radioSymbolNameMode and once here.
        /// </summary>
        private void radioBlockAutoName_CheckedChanged(object sender, EventArgs e)
        {
            bool newVal = radioBlockAutoName.Checked;
            if (newVal == bRadioBlockAutoName) return;
            bRadioBlockAutoName = newVal;
            radioSymbolNameMode();
            updateBlockSettings();
        }

        private void radioSymbNameFix_CheckedChanged(object sender, EventArgs e)
        {
            bool newVal = radioBlockNameFix.Checked;
            if (newVal == bRadioBlockNameFix) return;
            bRadioBlockNameFix = newVal;
            radioSymbolNameMode();
            updateBlockSettings();
        }

        /// <summary>
        /// update text box according symbol automatic name radio button state
        /// </summary>
        private void radioSymbolNameMode()
        {
            bool radioSymbAutoName_Checked = radioBlockAutoName.Checked;
            // Automatic naming empties the name text and locks the box; a fixed name unlocks it
            // with its current text.
            if (radioSymbAutoName_Checked) textBlockName.Text = "";
            textBlockName.Enabled = !radioSymbAutoName_Checked;
            updateBlockSettings();
        }

        /// <summary>
        /// Every keystroke in the name box copies the dialog back into curBlockInfo.
        /// </summary>
        private void textBlockName_TextChanged(object sender, EventArgs e)
        {
            updateBlockSettings();
        }

        private void comboSymbBlocksList_SelectedIndexChanged(object sender, EventArgs e)
        {
            updateBlockSettings();
        }

        /// <summary>
        /// copy block config from the dialog to the cur info struct and compute if current node is "modified" 
        /// </summary>
        private void updateBlockSettings()
        {
            // bInInit is set while SetDialogToCurBlockInfo fills the controls, so their change
            // events do not write half-loaded values back; nodes without a struct are skipped too.
            if (bInInit) return;
            TreeNode curNode = treeBlockSubst.SelectedNode;
            if (curNode == null) return;
            if (curNode.Tag == null) return;
            // This identity-only snapshot is taken before the dialog is copied in, so for a node
            // without a stored override any option that differs from the struct's defaults counts
            // as a change.
            blockInfoStruct curBlockInfoBefore = new blockInfoStruct(curBlockInfo.bIsFamily, curBlockInfo.catId, curBlockInfo.catName, curBlockInfo.familyName, curBlockInfo.typeName);
            assignBlockInfoFromDialog(ref curBlockInfo);

            // A node that had an override is compared with blockInfoOriginalValue, the snapshot
            // taken when the node was selected.
            if (bCurNodeHadOverride_Blocks)
                curBlockInfo.bModified = !curBlockInfo.IsEqualTo(blockInfoOriginalValue);
            else
                curBlockInfo.bModified = !curBlockInfo.IsEqualTo(curBlockInfoBefore);
           // Apply is only ever switched on here, never off: after an edit is undone, bModified is
           // false but Apply stays enabled, and bDtBlockOptionsMod takes the same value when it is
           // set.
           if (!butApply.Enabled) butApply.Enabled = bDtBlockOptionsMod = curBlockInfo.bModified;
            // With automatic attributes no other block supplies them, so the attribute
            // source block is cleared.
            if (radioAttsAuto.Checked) curBlockInfo.blockForAtts = "";
            
        }
        #endregion block
        /// <summary>
        /// Writes the attribute settings back, checks the page with check_tabBlocks, finds the
        /// category by name and opens the tag-to-attribute mapping dialog modally; a failed lookup
        /// or a null category returns without a message.
        /// </summary>
        private void butAttTagAssignment_Click(object sender, EventArgs e)
        {
            updateBlockInfoAttributeSettingsFromDialog();
            // be sure there is a list of intersting parameters from all categories
            if (!check_tabBlocks())
            {
                MessageBox.Show(errMsgSheet);
                return;
            }

            MappingDlg dlgMapping = new MappingDlg();  // constructor must stay here to prevent "holding variable by windows.forms
            dlgMapping.categoryName = curBlockInfo.catName;
            Category catCur;

            try
            {
                // Any exception from the categories lookup, such as a missing name, ends the click
                // silently.
                catCur = categories[curBlockInfo.catName];
            }
            catch
            {
                return;
            }
            if (catCur == null) return;
            dlgMapping.catTag = catCur;
            // With attributes from this block, its checked name is passed; otherwise the other
            // block's name is passed, or an empty string when none is set.
            dlgMapping.blockName = curBlockInfo.bAttsfromBlock  ? AcadUtils.checkBlockName(curBlockInfo.blockName) : curBlockInfo.blockForAtts.Length > 0 ? curBlockInfo.blockForAtts : "";
            dlgMapping.familyName = curBlockInfo.familyName;
            dlgMapping.rm = rm;
            dlgMapping.curCulture = curCulture;
            dlgMapping.dbDoc = dbDoc;
            dlgMapping.filePrefix = "BLOCK_TAGS";
            dlgMapping.msg_key = "NO_CAT_FAM_TAG_ASSIGNMENT";
            dlgMapping.dialogType = MappingDlg.DialogType.tagPropertiesToAttributes;
            // The family-instance flag comes from bUserFamiliesActive, not from the node's
            // bIsFamily.
            dlgMapping.bIsForFamilyInstance = bUserFamiliesActive;
            dlgMapping.ShowDialog();
        }

        /// <summary>
        /// Same flow as the tag button, but for mapping parameters to attributes with its own file
        /// prefix and message key.
        /// </summary>
        private void butAttParAssignment_Click(object sender, EventArgs e)
        {
            updateBlockInfoAttributeSettingsFromDialog();
            // be sure there is a list of intersting parameters from all categories
            if (!check_tabBlocks())
            {
                MessageBox.Show(errMsgSheet);
                return;
            }
            MappingDlg dlgMapping = new MappingDlg();  // constructor must stay here to prevent "holding variable by windows.forms
            dlgMapping.categoryName = curBlockInfo.catName;
            Category catCur;
           

            try
            {
                catCur = categories[curBlockInfo.catName];
            }
            catch
            {
                return;
            }
            if (catCur == null) return;
            dlgMapping.catTag = catCur;
            // Automatic attributes pass an empty block name; otherwise this block's checked name
            // or blockForAtts is passed unchanged.
            if (curBlockInfo.bAttsFromTagsAutomatic) dlgMapping.blockName = ""; else dlgMapping.blockName = curBlockInfo.bAttsfromBlock ? AcadUtils.checkBlockName(curBlockInfo.blockName): curBlockInfo.blockForAtts;
            dlgMapping.familyName = curBlockInfo.familyName;
            dlgMapping.rm = rm;
            dlgMapping.curCulture = curCulture;
            dlgMapping.dbDoc = dbDoc;
            dlgMapping.filePrefix = "BLOCK_ATTS";
            dlgMapping.msg_key = "NO_CAT_FAM_PAR_ASSIGNMENT";
            dlgMapping.dialogType = MappingDlg.DialogType.parametersToAttributes;
            dlgMapping.bIsForFamilyInstance = bUserFamiliesActive;
            dlgMapping.ShowDialog();
        }


        /// <summary>
        /// from tree event.
        /// only okay when current tablayout is ok
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeBlockSubst_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            // The page is checked only if a struct is loaded, an earlier node exists and the
            // selection is not being restored in code; the selection itself goes ahead, and
            // AfterSelect reads bCancelNodeSelection to jump back.
            if (curBlockInfo != null && privouslySelectedNode != null && !bSkipNodeTest)
            {
                bCancelNodeSelection = !check_tabBlocks();
                if (bCancelNodeSelection)
                {
                    MessageBox.Show(errMsgSheet);
                    typeCheckedBefore = "";
                }
            }
        }

        /// <summary>
        /// from tree event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeBlockSubst_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // After a failed check the previous node is selected again, with bSkipNodeTest set so
            // BeforeSelect does not check the page a second time.
            if (bCancelNodeSelection)
            {
                bSkipNodeTest = true;
                treeBlockSubst.SelectedNode = privouslySelectedNode;
                bSkipNodeTest = false;
                return;
            }
            TreeNode newNode = e.Node;
            privouslySelectedNode = newNode;
            // the default button caption

            string butAddStr = rm.GetString("TREE_BLOCKS_BUTTON_ADD");
            string butRemStr = rm.GetString("TREE_BLOCKS_BUTTON_REMOVE");
            // The button captions take a suffix keyed by tree depth; a node at Level 2 uses the
            // resource "TREE_BLOCKS_OPTION_LEVEL_2".
            string addrep = "TREE_BLOCKS_OPTION_LEVEL_" + newNode.Level.ToString();
            butAddStr += rm.GetString(addrep);
            butRemStr += rm.GetString(addrep);
            butAddSubst.Text = butAddStr;
            butRemSubst.Text = butRemStr;
            // This must run while curBlockInfo still holds the struct of the node being left,
            // before it is replaced below.
            checkPreviouslySelectedNode();
            // Resetting to null means a node without a Tag leaves no stale struct behind, and
            // SetDialogToCurBlockInfo takes its default branch.
            curBlockInfo = null;
            if (newNode.Tag == null)
            {
                // there are no block settings for this node
                // configure display accordingly
                SetDialogToCurBlockInfo();
                SetModeBlockComponents(false);


            }
            else
            {
                // there are block settings for this node
                curBlockInfo = (blockInfoStruct)newNode.Tag;
                // A node counts as overridden if its stored row (0 or above) is not queued for
                // deletion, or if its index is -2, a new override registered earlier; for example,
                // row 5 on the deletion list gives false, -1 gives false and -2 gives true.
                bCurNodeHadOverride_Blocks = !(curBlockInfo.rowIndex < 0 || rowIndicesBlockAssignmentsToDelete.Contains(curBlockInfo.rowIndex)) || curBlockInfo.rowIndex == -2;
                if (!bCurNodeHadOverride_Blocks)
                {
                    blockInfoOriginalValue = new blockInfoStruct(curBlockInfo.bIsFamily, curBlockInfo.catId, curBlockInfo.catName, curBlockInfo.familyName, curBlockInfo.typeName);
                    if (!(curBlockInfo.rowIndex < 0))
                    {
                        bCurNodeHadOverride_Blocks = !rowIndicesBlockAssignmentsToDelete.Contains(curBlockInfo.rowIndex);

                        // In this branch a stored row is one queued for deletion, and its current
                        // settings become the baseline for the modified check.
                        blockInfoOriginalValue.setFrom(curBlockInfo);
                    }
                }
                else
                {
                    // memory the original value
                    blockInfoOriginalValue = new blockInfoStruct(curBlockInfo.bIsFamily, curBlockInfo.catId, curBlockInfo.catName, curBlockInfo.familyName, curBlockInfo.typeName);
                    // Only a stored row copies its settings into the snapshot; for -2 the snapshot
                    // holds the identity fields alone.
                    if (!(curBlockInfo.rowIndex < 0))
                    {
                        blockInfoOriginalValue.setFrom(curBlockInfo);
                    }
                    // An overridden node may choose "don't process" only beneath an ancestor with
                    // a stored override.
                    radioDontProcess.Enabled = bCheckIfParentHasOverride(newNode);
                }
                // The shadow flags are seeded from the struct so that the CheckedChanged handlers
                // fired while the dialog is filled can compare against them.
                bRadioBlockRename = curBlockInfo.bModifyBlock;
                bRadioBlockNameFix = !curBlockInfo.bAutomaticName;
                bRadioBlockAutoName = curBlockInfo.bAutomaticName;
                bRadioBlockUseTemplate = curBlockInfo.bUseFromTemplate;
                bRedefineBlock = curBlockInfo.bRedefineBlock;
                bRadioBlockDontRename = !bRadioBlockRename;
                bool curNodeHasOverride = bCurNodeHadOverride_Blocks;
                // visualize that a override exsits
                butAddSubst.Enabled = !curNodeHasOverride;
                butRemSubst.Enabled = curNodeHasOverride;
                bSettingBlockTransform = curBlockInfo.bTransform;

                SetDialogToCurBlockInfo();
                // Editing controls are enabled only for a node that carries an override.
                SetModeBlockComponents(curNodeHasOverride);

            }
        }

        /// <summary>
        /// Settles the node being left before curBlockInfo switches. A pending request on a node
        /// that has relevant options gets row index -2 when it has no stored row, or is marked
        /// modified when it has one; a request without options shows a message. It then compares
        /// the node with its load-time entry.
        /// </summary>
        private void checkPreviouslySelectedNode()
        {
            if (bOverrideRequestedForCurNode_Blocks || bCurNodeHadOverride_Blocks)
            {

                if (bOverrideRequestedForCurNode_Blocks)
                {
                    if (curBlockInfo.bIsRelevant())
                    {
                        // Without a stored row a new relevant override gets -2; a stored row
                        // (index 0 or above) is flagged modified instead.
                        if (curBlockInfo.rowIndex < 0)
                            curBlockInfo.rowIndex = -2;
                        else
                        {

                            curBlockInfo.bModified = true;
                        }
                    }
                    else
                    {
                        Utils.MsgForm("NO_OPTIONS_FOR_OVERRIDE");
                    }
                    // mark the current node as an already processed override request
                    bOverrideRequestedForCurNode_Blocks = false;
                }
                // The request flag was just cleared, so this comparison runs only for nodes that
                // had an override when selected.
                if (bCurNodeHadOverride_Blocks || bOverrideRequestedForCurNode_Blocks)
                {
                    // The key joins category, family and type with underscores; category "A", an
                    // empty family and type "T" give "A__T". A key with no load-time entry leaves
                    // bModified unchanged.
                    string key = curBlockInfo.catName + "_" + curBlockInfo.familyName + "_" + curBlockInfo.typeName;
                    if (dictEntriesAtLoadTime.ContainsKey(key))
                    {
                        blockInfoStruct entryAtLoadTime = dictEntriesAtLoadTime[key];
                        curBlockInfo.bModified = !curBlockInfo.IsEqualTo(entryAtLoadTime);
                    }
                }
            }
        }

        /// <summary>
        /// sets the controls hat are item dependant 
        /// </summary>
        private void SetDialogToCurBlockInfo()
        {
            // bInInit stays set until the end so that updateBlockSettings ignores the control
            // changes made here.
            bInInit = true;
            if (curBlockInfo != null)
            {

                if (curBlockInfo.bModifyBlock)
                {

                    if (curBlockInfo.bUseFromTemplate)
                    {
                        // A stored template block that is missing from the combo turns the node
                        // back to "don't rename" and marks it modified, so the change reaches
                        // Apply.
                        if (!comboBlocksList.Items.Contains(curBlockInfo.blockName))
                        {
                            // the stord bock cant be found in the options list!
                            curBlockInfo.bUseFromTemplate = false;
                            curBlockInfo.bModifyBlock = false;
                            curBlockInfo.bModified = true;
                            radioBlockDontRename.Checked = true;
                        }
                        else
                        {
                            comboBlocksList.Enabled = true;
                            comboBlocksList.Text = curBlockInfo.blockName;
                            radioBlockUseTemplate.Checked = true;
                        }
                    }
                    else
                    {
                        bRadioBlockUseTemplate = false;
                        if (curBlockInfo.bAutomaticName)
                        {
                            radioBlockAutoName.Checked = true;
                            bRadioBlockAutoName = true;
                            bRadioBlockRename = true;
                            textBlockName.Text = "";
                        }
                        else
                        {
                            radioBlockNameFix.Checked = true;
                            bRadioBlockNameFix = true;
                            textBlockName.Text = curBlockInfo.blockName;
                        }
                        radioBlockRename.Checked = true;
                        bRadioBlockRename = true;
                    }
                    // When the node changes the block, the "none" choice follows
                    // bUserFamiliesActive.
                    radioNone.Enabled = bUserFamiliesActive;
                }
                else if (curBlockInfo.bDontProcess)
                {
                    // A skipped block shows the "don't process" radio with every other mode flag
                    // false, as radioBlockMode leaves them for that mode.
                    radioDontProcess.Checked = true;
                    radioBlockAutoName.Checked = false;
                    groupBlockGeneral.Enabled = false;
                    groupBlockRename.Enabled = false;
                    bRadioBlockDontRename = false;
                    bRadioBlockRename = false;
                    bRadioBlockUseTemplate = false;
                    bRadioBlockAutoName = false;
                    bRadioBlockNameFix = false;
                }
                else
                {
                    // A node that neither changes nor skips its block shows the defaults: don't
                    // rename, automatic name, and groups locked.
                    radioBlockDontRename.Checked = true;
                    radioBlockAutoName.Checked = true;
                    // symb general disabled
                    groupBlockGeneral.Enabled = false;
                    groupBlockRename.Enabled = false;
                    bRadioBlockDontRename = true;
                    bRadioBlockRename = false;
                    bRadioBlockUseTemplate = false;
                    bRadioBlockAutoName = true;
                    bRadioBlockNameFix = false;
                }
                bSettingBlockTransform = curBlockInfo.bTransform;
                checkRedefineBlock.Checked = curBlockInfo.bRedefineBlock;
                // Stored transforms are shown with "F2" (two decimals in the current culture, so
                // 1.5 shows as "1.50"); otherwise the identity is shown: zero offsets and
                // rotation, scale 1.
                if (curBlockInfo.bTransform)
                {
                    textTrans_X_Text = curBlockInfo.posX.ToString("F2");
                    textTrans_Y_Text = curBlockInfo.posY.ToString("F2");
                    textTrans_Z_Text = curBlockInfo.posZ.ToString("F2");
                    textScale_X_Text = curBlockInfo.scaleX.ToString("F2");
                    textScale_Y_Text = curBlockInfo.scaleY.ToString("F2");
                    textScale_Z_Text = curBlockInfo.scaleZ.ToString("F2");
                    textRotate_Text = curBlockInfo.rotation.ToString("F2");
                }
                else
                {
                    textTrans_X_Text = "0.00";
                    textTrans_Y_Text = "0.00";
                    textTrans_Z_Text = "0.00";
                    textScale_X_Text = "1.00";
                    textScale_Y_Text = "1.00";
                    textScale_Z_Text = "1.00";
                    textRotate_Text = "0.00";
                }
                // With tag attributes the attribute source is loaded from the struct; without them
                // it resets to automatic with no block selected.
                checkTagsToAttributes.Checked = curBlockInfo.bAttribgsForTags;
                if (curBlockInfo.bAttribgsForTags)
                {
                    setAttributeOptions();
                }
                else
                {
                    radioAttsAuto.Checked = true;
                    comboBlockList2.SelectedIndex = -1;
                    comboBlockList2.Enabled = false;
                }
                checkParToAttributes.Checked = curBlockInfo.bAttribsForPars;
                if (curBlockInfo.bAttribsForPars)
                {
                    setAttributeOptions();
                    // A stored text style missing from the combo falls back to "Standard".
                    if (comboStyle.Items.Contains(curBlockInfo.nameTextStye))
                    {
                        comboStyle.Text = curBlockInfo.nameTextStye;
                    }
                    else
                    {
                        comboStyle.Text = "Standard";
                    }
                    textAttSize.Text = curBlockInfo.txtHeight.ToString("F2");
                    textAttDist.Text = curBlockInfo.txtOffset.ToString("F2");
                }
                // The name format is pushed last, after all other controls are set.
                setDialogToBlockNameFormatString(curBlockInfo.blockNameFormat);
            }
            else
            {
                // With no struct, every control returns to its default and the editing parts are
                // disabled.
                radioBlockDontRename.Checked = true;
                radioBlockAutoName.Checked = true;
                // symb general disabled
                groupBlockGeneral.Enabled = false;
                groupBlockRename.Enabled = false;
                bRadioBlockDontRename = true;
                bRadioBlockRename = false;
                bRadioBlockUseTemplate = false;
                bRadioBlockAutoName = true;
                bRadioBlockNameFix = false;
                bSettingBlockTransform = false;
                checkRedefineBlock.Checked = false;
                textTrans_X_Text = "0.00";
                textTrans_Y_Text = "0.00";
                textTrans_Z_Text = "0.00";
                textScale_X_Text = "1.00";
                textScale_Y_Text = "1.00";
                textScale_Z_Text = "1.00";
                textRotate_Text = "0.00";
                butBlockExtraOptions.Enabled = false;
                checkRedefineBlock.Enabled = false;
                checkTagsToAttributes.Checked = false;
                groupAttribOptions.Enabled = false;
                butAttTagAssignment.Enabled = false;
                checkParToAttributes.Checked = false;
                groupBoxAttsFromPars.Enabled = false;
            }
            bInInit = false;
        }

        private void setAttributeOptions()
        {
            // The source radios are set from the struct: this block, or else automatic or another
            // block according to bAttsFromTagsAutomatic.
            radioAttsThisBlock.Checked = curBlockInfo.bAttsfromBlock;
            if (!curBlockInfo.bAttsfromBlock)
            {
                if (curBlockInfo.bAttsFromTagsAutomatic) radioAttsAuto.Checked = true; else radioAttsOtherBlock.Checked = true;
            }
            if (radioAttsOtherBlock.Checked)
            {
                // A stored source block missing from the list falls back to "this block" with the
                // combo cleared and locked.
                if (comboBlockList2.Items.Contains(curBlockInfo.blockForAtts))
                {
                    comboBlockList2.Text = curBlockInfo.blockForAtts;
                    comboBlockList2.Enabled = true;
                }
                else
                {
                    comboBlockList2.SelectedIndex = -1;
                    radioAttsThisBlock.Checked = true;
                    comboBlockList2.Enabled = false;
                }
            }
            else
            {
                comboBlockList2.SelectedIndex = -1;
                comboBlockList2.Enabled = false;
            }
        }

        /// <summary>
        /// try to find a data row matching to the (custom) info
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        private int findRowInBlockSubstTable( blockInfoStruct info)
        {
            // A linear scan that returns the first row whose catId equals the info's and whose
            // family name matches ignoring case. A family matches only a row with an empty
            // typeName, while a type must also match the type name ignoring case; a family "Desk"
            // matches a row with "DESK" and an empty type. A match whose index is queued in
            // rowIndicesBlockSubstitutuinsToDelete gives -1.
            int foundRow = -1;
            DataRow row;
            bool isItemRowMatchCustomInfo;
            for (int i = 0; i < dtBlockSubstitution.Rows.Count;i++)

            {
                row = dtBlockSubstitution.Rows[i];
                if ((int)row["catId"] == info.catId)
                {
                    // the correct category is found
                    isItemRowMatchCustomInfo = row["familyName"].ToString().ToUpper().CompareTo(info.familyName.ToUpper()) == 0;
                    if (isItemRowMatchCustomInfo)
                    {
                        if (info.bIsFamily)
                        {
                            string type = row["typeName"].ToString();
                            if(type.Length == 0)
                            {
                                foundRow = i;
                                break;
                            }
                        }
                        else
                        {
                            if (row["typeName"].ToString().ToUpper().CompareTo(info.typeName.ToUpper()) == 0)
                            {
                                foundRow = i;
                                break;
                            }
                        }
                    }
                }
            }
            if (foundRow > -1)
            {
                if (rowIndicesBlockSubstitutuinsToDelete.Contains(foundRow)) return -1;
            }
            return foundRow;
        }
        


        /// <summary>
        /// configure forms depended on option "redefine block"
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkRedefineBlock_CheckedChanged(object sender, EventArgs e)
        {
            bool bNewChecked = checkRedefineBlock.Checked;
            if (curBlockInfo == null) return; // a node without block settings
            // Redefining is stored on the struct first; extra options stay available while
            // redefining or using a template block.
            curBlockInfo.bSetRedefineBlock(bNewChecked);
            butBlockExtraOptions.Enabled = bNewChecked || curBlockInfo.bUseFromTemplate;
            updateBlockSettings();
        }

        private void checkTagsToAttributes_CheckedChanged(object sender, EventArgs e)
        {
            // The shared attribute group opens if either attribute checkbox is ticked, and each
            // mapping button follows its own checkbox.
            groupAttribOptions.Enabled = checkTagsToAttributes.Checked || checkParToAttributes.Checked;
            butAttTagAssignment.Enabled = checkTagsToAttributes.Checked;
            butAttParAssignment.Enabled = checkParToAttributes.Checked;
            if (groupAttribOptions.Enabled)
            {
                // Only a template block can supply attributes from itself; otherwise a "this
                // block" choice, found when neither other nor automatic is checked, is switched to
                // automatic.
                if (radioBlockUseTemplate.Checked)
                {
                    radioAttsThisBlock.Enabled = true;
                    radioAttsOtherBlock.Enabled = true;
                }
                else
                {
                    radioAttsThisBlock.Enabled = false;
                    radioAttsOtherBlock.Enabled = true;
                    if (!radioAttsOtherBlock.Checked && !radioAttsAuto.Checked)
                    {
                        radioAttsAuto.Checked = true;
                        comboBlockList2.Enabled = false;
                    }
                }
            }
            updateBlockSettings();
        }
    }
}
