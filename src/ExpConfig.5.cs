/*
 * Runs the Blocks page of the export settings dialog. It keeps the block and attribute controls
 * enabled in step with each other, and builds and reads back a pipe-separated format string for
 * automatic block names. It also checks the settings of the block entry being edited and saves the
 * tree's entries into the block substitution table and its CSV file. PopulateTreeView builds a
 * category/family/type tree whose node tags are blockInfoStruct records, and the control handlers
 * feed edits through updateBlockSettings. check_tabBlocks validates curBlockInfo, and
 * update_tabBlocks writes changed tags back to dtBlockSubstitution. These methods share
 * curBlockInfo, dtBlockSubstitution, dictEntriesAtLoadTime, rowIndicesBlockAssignmentsToDelete,
 * typeCheckedBefore and bDtBlockOptionsMod.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Resources;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.ExtensibleStorage;

using Autodesk.AutoCAD.DatabaseServices;

namespace RevitToDWG
{
    public partial class ExpConfig : System.Windows.Forms.Form
    {
        private void radioAttsThisBlock_CheckedChanged(object sender, EventArgs e)
        {
            // The second block list is only usable when attributes come from another block.
            comboBlockList2.Enabled = radioAttsOtherBlock.Checked;
            // The tag assignment button also needs tags-to-attributes on and automatic attribute
            // assignment off.
            butAttTagAssignment.Enabled = !radioAttsAuto.Checked && checkTagsToAttributes.Checked;
            updateBlockSettings();
        }

        private void radioAttsOtherBlock_CheckedChanged(object sender, EventArgs e)
        {
            comboBlockList2.Enabled = radioAttsOtherBlock.Checked;
            // Here automatic mode is not consulted, so the tag assignment button follows the
            // tags-to-attributes checkbox alone.
            butAttTagAssignment.Enabled = checkTagsToAttributes.Checked;
            updateBlockSettings();
        }

        private void checkParToAttributes_CheckedChanged(object sender, System.EventArgs e)
        {
            groupBoxAttsFromPars.Enabled = checkParToAttributes.Checked;
            butAttParAssignment.Enabled = checkParToAttributes.Checked;
            // The shared attribute options stay enabled while either attribute source, tags or
            // parameters, is switched on.
            groupAttribOptions.Enabled = checkTagsToAttributes.Checked || checkParToAttributes.Checked;
            comboStyle.Enabled = checkParToAttributes.Checked;

            if (checkParToAttributes.Checked)
            {
                if (comboStyle.Items.Count == 0)
                {
                }
            }

            updateBlockSettings();
        }

        /// <summary>
        /// Builds the block-name format string from the three name-part checkboxes, their delimiter
        /// boxes and the numbering radios. If any delimiter contains a character listed in
        /// invalidCharactersACAD, it shows a message for the first such character and returns an
        /// empty string. A successful result is never empty, because it always holds at least the
        /// three flags and the separators. The textDel handlers rely on this to detect rejected
        /// input.
        /// </summary>
        private string createBlockNameFormatString()
        {
            string textCategory, textFamily, textType;
            String formatstring = "";

            // Each delimiter box is scanned in turn, so a bad character in the category box is
            // reported before any in the family or type boxes.
            textCategory = textDel1.Text;
            foreach (char ch in textCategory)
            {
                if (invalidCharactersACAD.IndexOf(ch) != -1)
                {
                    Utils.MsgFormatString("INVALID_CHAR", Convert.ToString(ch));
                    return formatstring;
                }
            }

            textFamily = textDel2.Text;
            foreach (char ch in textFamily)
            {
                if (invalidCharactersACAD.IndexOf(ch) != -1)
                {
                    Utils.MsgFormatString("INVALID_CHAR", Convert.ToString(ch));
                    return formatstring;
                }
            }

            textType = textDel3.Text;
            foreach (char ch in textType)
            {
                if (invalidCharactersACAD.IndexOf(ch) != -1)
                {
                    Utils.MsgFormatString("INVALID_CHAR", Convert.ToString(ch));
                    return formatstring;
                }
            }

            // Each part adds its flag and delimiter as "flag|delimiter|". Example: category and
            // family checked with "_", type unchecked with "-", none selected gives
            // "1|_|1|_|0|-|N".
            formatstring = checkCategoryName.Checked ? "1" : "0";
            formatstring = formatstring + "|" + textCategory + "|";

            formatstring += checkFamName.Checked ? "1" : "0";
            formatstring = formatstring + "|" + textFamily + "|";

            formatstring += checkTypeName.Checked ? "1" : "0";
            formatstring = formatstring + "|" + textType + "|";

            if (radioNone.Checked)
            {
                formatstring += "N"; // to save the info that it was set to none; with 0, the option is not saved as none but with block number 
            }
            else
            {
                // The last field is "1" when numbering is chosen and "0" otherwise, that is, when
                // the object-id option is set.
                formatstring += radioNumber.Checked ? "1" : "0";
            }
            return formatstring;
        }

        /// <summary>
        /// Reverses createBlockNameFormatString. It parses a stored format string into flags and
        /// delimiters and sets the checkboxes, delimiter boxes and radios from them.
        /// </summary>
        private void setDialogToBlockNameFormatString(string formatString)
        {
            string padding1 = "_", padding2 = "_", padding3 = "_";
            // These defaults are passed by reference, so they stay in effect for any value the
            // parser does not set.
            bool useCategory = true, useFamily = true, useType = true, updateAutoName = true, useNumbering = true;

            string formatStringOrig = formatString;
            // The parser may rewrite formatString in place. The comparison below depends on the
            // unchanged copy kept in formatStringOrig.
            if (!Utils.analyseAutoFormatString(ref formatString, ref padding1, ref padding2, ref padding3,
                            ref useCategory, ref useFamily, ref useType, ref updateAutoName, ref useNumbering))
            {
                // When parsing fails and the current entry has no format yet, it gets
                // blockNameFormatDefault.
                if (curBlockInfo != null)
                    if (curBlockInfo.blockNameFormat.Length == 0) curBlockInfo.blockNameFormat = blockNameFormatDefault;
            }

            // check whether effective format string was different to the one read from the table:
            if (formatString.CompareTo(formatStringOrig) != 0) bDtBlockOptionsMod = true; // set to update the table on saving



            // Sets the controls from the parsed values.
            checkCategoryName.Checked = useCategory;
            checkFamName.Checked = useFamily;
            checkTypeName.Checked = useType;

            textDel1.Text = padding1;
            textDel2.Text = padding2;
            textDel3.Text = padding3;

            // With automatic naming off, the "none" radio is selected and the numbering radios are
            // left as they are.
            if (updateAutoName)
            {
                radioNumber.Checked = useNumbering;
                radioObjectId.Checked = !useNumbering;
            }
            else
                radioNone.Checked = true;
        }

        /// <summary>
        /// The three delimiter handlers work the same way. An empty result from
        /// createBlockNameFormatString means a character was rejected, so the box being edited is
        /// cleared before the block settings are refreshed.
        /// </summary>
        private void textDel1_TextChanged(object sender, System.EventArgs e)
        {
            string formatString = createBlockNameFormatString();
            if (formatString.Length == 0) textDel1.Text = "";

            updateBlockSettings();
        }

        private void textDel2_TextChanged(object sender, System.EventArgs e)
        {
            string formatString = createBlockNameFormatString();
            if (formatString.Length == 0) textDel2.Text = "";

            updateBlockSettings();
        }

        private void textDel3_TextChanged(object sender, System.EventArgs e)
        {
            string formatString = createBlockNameFormatString();
            if (formatString.Length == 0) textDel3.Text = "";

            updateBlockSettings();
        }

        /// <summary>
        /// Switches the tree between user-defined and system families. Assemblies are turned off,
        /// the page setting on ReviToDWG_App is stored, the tree is rebuilt and the substitution
        /// table is read into it again.
        /// </summary>
        private void radioCatUser_CheckedChanged(object sender, EventArgs e)
        {
            bool bNewVal = radioCatUser.Checked;
            // Returns early when the flag already matches the radio. If a switch fires the
            // handlers of both radios, the first one updates the flags and the second finds them
            // matching, so the tree is rebuilt only once.
            if (bNewVal == bUserFamiliesActive) return;

            // Block components are turned off before the tree is rebuilt, since the node being
            // edited goes away.
            SetModeBlockComponents(false);
            bUserFamiliesActive = bNewVal;
            bSystemFamiliesActive = !bNewVal;
            bAssembliesActive = false;
            ReviToDWG_App.iCurSettingForCategoriesInBlocksPage =
                bUserFamiliesActive ? ReviToDWG_App.CategoryForBlocksAndSubst.UserDefinedFamilies :
                            ReviToDWG_App.CategoryForBlocksAndSubst.SystemFamilies;
            buildFamiliesListAndTree();

            if (bUserFamiliesActive)
                readBlockSubstTableAndAssignToTree();
            else
                readBlockSubstTableAndAssignToTree();
        }

        /// <summary>
        /// Same as radioCatUser_CheckedChanged, but driven by the system-family radio.
        /// </summary>
        private void radioCatSystem_CheckedChanged(object sender, EventArgs e)
        {
            bool bNewVal = radioCatSystem.Checked;
            if (bNewVal == bSystemFamiliesActive) return;

            SetModeBlockComponents(false);
            bUserFamiliesActive = !bNewVal;
            bSystemFamiliesActive = bNewVal;
            bAssembliesActive = false;
            ReviToDWG_App.iCurSettingForCategoriesInBlocksPage =
                bUserFamiliesActive ? ReviToDWG_App.CategoryForBlocksAndSubst.UserDefinedFamilies :
                            ReviToDWG_App.CategoryForBlocksAndSubst.SystemFamilies;
            buildFamiliesListAndTree();

            if (bUserFamiliesActive)
                readBlockSubstTableAndAssignToTree();
            else
                readBlockSubstTableAndAssignToTree();
        }

        /// <summary>
        /// Saves the tree's block entries to dtBlockSubstitution and then to the CSV file. rowIndex
        /// on each tag means the following: -1 is no table row, -2 is a new entry that still needs
        /// a row, and 0 or more is an existing row. The method first looks for any change. Only
        /// then does it update modified rows, queue irrelevant ones for deletion, delete them, add
        /// the new rows, write the CSV and reset the flags on the tags.
        /// </summary>
        private bool update_tabBlocks()
        {
            bool result = true;
            bool bChanged = false;

            // Commits the node that was selected before, so its pending edits take part in the
            // change scan.
            checkPreviouslySelectedNode();

            // Clearing this makes check_tabBlocks ask the unique-block question again for the next
            // type it checks.
            typeCheckedBefore = "";
            // Check first whether anything has changed:
            foreach (TreeNode cat in treeBlockSubst.Nodes)
            {
                // bChanged stops all three loop levels. Each inner break only leaves its own loop,
                // so every outer loop tests the flag again.
                if (bChanged) break;

                // cat is a category
                blockInfoStruct blockInfo = (blockInfoStruct)cat.Tag;
                if (blockInfo == null) continue;
                // An entry counts as changed if it is a modified existing row or a new one (-2).
                // An unchanged row or an entry with no row (-1) does not count. bChangesMade is a
                // class field, so its last value stays visible to other methods.
                bChangesMade = (blockInfo.rowIndex >= 0 && blockInfo.bModified) || blockInfo.rowIndex < -1;
                if (bChangesMade)
                {
                    bChanged = true;
                    break;
                }

                foreach (TreeNode fam in cat.Nodes)
                {
                    if (bChanged) break;

                    // fam is a FamilyName
                    blockInfo = (blockInfoStruct)fam.Tag;
                    if (blockInfo == null) continue;
                    bChangesMade = (blockInfo.rowIndex >= 0 && blockInfo.bModified) || blockInfo.rowIndex < -1;
                    if (bChangesMade)
                    {
                        bChanged = true;
                        break;
                    }

                    foreach (TreeNode typ in fam.Nodes)
                    {
                        if (bChanged) break;

                        // typ is a BlockName
                        blockInfo = (blockInfoStruct)typ.Tag;
                        if (blockInfo == null) continue;
                        bChangesMade = (blockInfo.rowIndex >= 0 && blockInfo.bModified) || blockInfo.rowIndex < -1; ;
                        if (bChangesMade)
                        {
                            bChanged = true;
                            break;
                        }
                    }
                }
            }

            // bDtBlockOptionsMod forces a save even when no tree entry changed, for example after
            // setDialogToBlockNameFormatString rewrote a format string.
            if (bChanged || bDtBlockOptionsMod)
            {
                string compareKey;

                // Treat changes in blockInfo of the tree-view entries
                // add or delete the associated row in the database table
                foreach (TreeNode cat in treeBlockSubst.Nodes)
                {
                    // cat is a category
                    blockInfoStruct blockInfo = (blockInfoStruct)cat.Tag;
                    if (blockInfo == null) continue;
                    // Keys for dictEntriesAtLoadTime join the names with underscores: "Cat__" for
                    // a category, "Cat_Fam_" for a family and "Cat_Fam_Type" for a type. For
                    // example, "Doors", "Single" and "A1" give "Doors_Single_A1".
                    compareKey = cat.Text + "__";

                    // Only modified existing rows are handled here. New entries (-2) are added
                    // after the deletions.
                    if (blockInfo.rowIndex >= 0 && blockInfo.bModified)
                    {
                        // A relevant entry gets its row rewritten in place. An irrelevant one has
                        // its row queued for deletion.
                        if (blockInfo.bIsRelevant())
                        {
                            DataRow row = dtBlockSubstitution.Rows[blockInfo.rowIndex];
                            assignDbRecordBlockSubst(blockInfo, ref row, false);

                            // The dictionary gets a new blockInfoStruct filled through setFrom,
                            // not the node's own tag instance.
                            blockInfoStruct blockInfoNew = new blockInfoStruct(blockInfo.bIsFamily, blockInfo.catId, blockInfo.catName, blockInfo.familyName, blockInfo.typeName);
                            blockInfoNew.setFrom(blockInfo);
                            // update bIsRelevant state in dictEntriesAtLoadTime dictionary entry:
                            if (dictEntriesAtLoadTime.ContainsKey(compareKey))
                                dictEntriesAtLoadTime[compareKey] = blockInfoNew;
                            else
                                dictEntriesAtLoadTime.Add(compareKey, blockInfoNew);
                        }
                        else // block settings are fully unchanged, therefore delete from table
                        {
                            // The duplicate check keeps any row index from being deleted twice.
                            if (!rowIndicesBlockAssignmentsToDelete.Contains(blockInfo.rowIndex))
                                rowIndicesBlockAssignmentsToDelete.Add(blockInfo.rowIndex);
                        }
                    }

                    // The family and type levels repeat the category handling with longer compare
                    // keys.
                    foreach (TreeNode fam in cat.Nodes)
                    {
                        // fam is a FamilyName
                        compareKey = cat.Text + "_" + fam.Text + "_";
                        blockInfo = (blockInfoStruct)fam.Tag;
                        if (blockInfo == null) continue;

                        if (blockInfo.rowIndex >= 0 && blockInfo.bModified)
                        {
                            if (blockInfo.bIsRelevant())
                            {
                                DataRow row = dtBlockSubstitution.Rows[blockInfo.rowIndex];
                                assignDbRecordBlockSubst(blockInfo, ref row, false);

                                blockInfoStruct blockInfoNew = new blockInfoStruct(blockInfo.bIsFamily, blockInfo.catId, blockInfo.catName, blockInfo.familyName, blockInfo.typeName);
                                blockInfoNew.setFrom(blockInfo);
                                // update bIsRelevant state in dictEntriesAtLoadTime dictionary entry:
                                if (dictEntriesAtLoadTime.ContainsKey(compareKey))
                                    dictEntriesAtLoadTime[compareKey] = blockInfoNew;
                                else
                                    dictEntriesAtLoadTime.Add(compareKey, blockInfoNew);
                            }
                            else // block settings are fully unchanged, therefore delete from table
                            {
                                if (!rowIndicesBlockAssignmentsToDelete.Contains(blockInfo.rowIndex))
                                    rowIndicesBlockAssignmentsToDelete.Add(blockInfo.rowIndex);
                            }
                        }

                        // Type nodes with no table row are skipped before the modified check.
                        foreach (TreeNode typ in fam.Nodes)
                        {
                            // typ is a BlockName

                            compareKey = cat.Text + "_" + fam.Text + "_" + typ.Text;
                            blockInfo = (blockInfoStruct)typ.Tag;
                            if (blockInfo == null) continue;

                            if (blockInfo.rowIndex == -1)
                                continue; // no table row used, skip
                            if (blockInfo.rowIndex >= 0 && blockInfo.bModified)
                            {
                                if (blockInfo.bIsRelevant())
                                {
                                    DataRow row = dtBlockSubstitution.Rows[blockInfo.rowIndex];
                                    assignDbRecordBlockSubst(blockInfo, ref row, false);

                                    blockInfoStruct blockInfoNew = new blockInfoStruct(blockInfo.bIsFamily, blockInfo.catId, blockInfo.catName, blockInfo.familyName, blockInfo.typeName);
                                    blockInfoNew.setFrom(blockInfo);
                                    // update bIsRelevant state in dictEntriesAtLoadTime dictionary entry:
                                    if (dictEntriesAtLoadTime.ContainsKey(compareKey))
                                        dictEntriesAtLoadTime[compareKey] = blockInfoNew;
                                    else
                                        dictEntriesAtLoadTime.Add(compareKey, blockInfoNew);
                                }
                                else // block settings are fully unchanged, therefore delete from table
                                {
                                    if (!rowIndicesBlockAssignmentsToDelete.Contains(blockInfo.rowIndex))
                                        rowIndicesBlockAssignmentsToDelete.Add(blockInfo.rowIndex);
                                }
                            }
                        }
                    }
                }

                if (rowIndicesBlockAssignmentsToDelete.Count > 0) // delete records first, to ensure they are removed if they are re-entered
                {
                    // Sorting in descending order means each Delete works on the highest remaining
                    // index first. Any row that is removed from the collection therefore cannot
                    // shift the indices still waiting to be deleted.
                    rowIndicesBlockAssignmentsToDelete.Sort();
                    rowIndicesBlockAssignmentsToDelete.Reverse();
                    foreach (int index in rowIndicesBlockAssignmentsToDelete)
                    {
                        dtBlockSubstitution.Rows[index].Delete();
                    }
                }

                foreach (TreeNode cat in treeBlockSubst.Nodes)
                {
                    // cat is a category
                    blockInfoStruct blockInfo = (blockInfoStruct)cat.Tag;
                    if (blockInfo == null) continue;
                    compareKey = cat.Text + "__";

                    // Entries marked -2 get a new row. This runs after the deletions, so a removed
                    // and re-added entry ends up with a fresh row.
                    if (blockInfo.rowIndex == -2)
                    {
                        DataRow row = dtBlockSubstitution.NewRow();
                        assignDbRecordBlockSubst(blockInfo, ref row, true);
                        dtBlockSubstitution.Rows.Add(row);
                        // The node now owns this row, held as a stored row so that a later
                        // Delete() only marks it.
                        row.AcceptChanges();
                        // The new row was just appended, so its index is the last one in the
                        // collection. Rows that are only marked deleted stay in the collection and
                        // are counted.
                        blockInfo.rowIndex = dtBlockSubstitution.Rows.Count - 1;

                        blockInfoStruct blockInfoNew = new blockInfoStruct(blockInfo.bIsFamily, blockInfo.catId, blockInfo.catName, blockInfo.familyName, blockInfo.typeName);
                        blockInfoNew.setFrom(blockInfo);
                        // update bIsRelevant state in dictEntriesAtLoadTime dictionary entry:
                        if (dictEntriesAtLoadTime.ContainsKey(compareKey))
                            dictEntriesAtLoadTime[compareKey] = blockInfoNew;
                        else
                            dictEntriesAtLoadTime.Add(compareKey, blockInfoNew);
                    }

                    foreach (TreeNode fam in cat.Nodes)
                    {
                        // fam is a FamilyName
                        blockInfo = (blockInfoStruct)fam.Tag;
                        if (blockInfo == null) continue;

                        compareKey = cat.Text + "_" + fam.Text + "_";
                        if (blockInfo.rowIndex == -2)
                        {
                            DataRow row = dtBlockSubstitution.NewRow();
                            assignDbRecordBlockSubst(blockInfo, ref row, true);
                            dtBlockSubstitution.Rows.Add(row);
                            // The node now owns this row, held as a stored row so that a later
                            // Delete() only marks it.
                            row.AcceptChanges();
                            blockInfo.rowIndex = dtBlockSubstitution.Rows.Count - 1;

                            blockInfoStruct blockInfoNew = new blockInfoStruct(blockInfo.bIsFamily, blockInfo.catId, blockInfo.catName, blockInfo.familyName, blockInfo.typeName);
                            blockInfoNew.setFrom(blockInfo);

                            // update bIsRelevant state in dictEntriesAtLoadTime dictionary entry:
                            if (dictEntriesAtLoadTime.ContainsKey(compareKey))
                                dictEntriesAtLoadTime[compareKey] = blockInfoNew;
                            else
                                dictEntriesAtLoadTime.Add(compareKey, blockInfoNew);
                        }

                        foreach (TreeNode typ in fam.Nodes)
                        {
                            // typ is a BlockName
                            blockInfo = (blockInfoStruct)typ.Tag;
                            if (blockInfo == null) continue;

                            compareKey = cat.Text + "_" + fam.Text + "_" + typ.Text;

                            if (blockInfo.rowIndex == -2)
                            {
                                DataRow row = dtBlockSubstitution.NewRow();
                                assignDbRecordBlockSubst(blockInfo, ref row, true);
                                dtBlockSubstitution.Rows.Add(row);
                                // The node now owns this row, held as a stored row so that a later
                                // Delete() only marks it.
                                row.AcceptChanges();
                                blockInfo.rowIndex = dtBlockSubstitution.Rows.Count - 1;

                                blockInfoStruct blockInfoNew = new blockInfoStruct(blockInfo.bIsFamily, blockInfo.catId, blockInfo.catName, blockInfo.familyName, blockInfo.typeName);
                                blockInfoNew.setFrom(blockInfo);

                                // update bIsRelevant state in dictEntriesAtLoadTime dictionary entry:
                                if (dictEntriesAtLoadTime.ContainsKey(compareKey))
                                    dictEntriesAtLoadTime[compareKey] = blockInfoNew;
                                else
                                    dictEntriesAtLoadTime.Add(compareKey, blockInfoNew);
                            }
                        }
                    }
                }

                // The whole table, including rows just written or added, is written to
                // fnBlocksAssignment.
                Utils.CreateCSV_FromTable(dtBlockSubstitution, fnBlocksAssignment);


                // Check all tree nodes and delete invalid references e.g. when a node was deleted with its row in dtBlockSustitution:
                foreach (TreeNode cat in treeBlockSubst.Nodes)
                {
                    // cat is a category
                    blockInfoStruct blockInfo = (blockInfoStruct)cat.Tag;
                    if (blockInfo == null) continue;
                    // Tags that pointed at a deleted row go back to -1 (no row), and every tag
                    // loses its modified flag. A later save then sees no changes until something
                    // is edited again.
                    if (rowIndicesBlockAssignmentsToDelete.Contains(blockInfo.rowIndex)) blockInfo.rowIndex = -1;
                    blockInfo.bModified = false;

                    foreach (TreeNode fam in cat.Nodes)
                    {
                        // fam is a FamilyName
                        blockInfo = (blockInfoStruct)fam.Tag;
                        if (blockInfo == null) continue;
                        if (rowIndicesBlockAssignmentsToDelete.Contains(blockInfo.rowIndex)) blockInfo.rowIndex = -1;
                        blockInfo.bModified = false;

                        foreach (TreeNode typ in fam.Nodes)
                        {
                            blockInfo = (blockInfoStruct)typ.Tag;
                            if (blockInfo == null) continue;
                            if (rowIndicesBlockAssignmentsToDelete.Contains(blockInfo.rowIndex)) blockInfo.rowIndex = -1;
                            blockInfo.bModified = false;
                        }
                    }
                }

                // The delete list is emptied only after the reset above has used it. The selection
                // is also cleared and the block editing controls are turned off.
                rowIndicesBlockAssignmentsToDelete.Clear();
                treeBlockSubst.SelectedNode = null;
                SetModeBlockComponents(false);
                butAddSubst.Enabled = false;
                butRemSubst.Enabled = false;
            }
            return result;
        }

        /// <summary>
        /// Copies a blockInfoStruct into a table row. Only new rows get the key columns catId,
        /// familyName and typeName. Existing rows keep their key and have only the setting columns
        /// rewritten.
        /// </summary>
        private void assignDbRecordBlockSubst(blockInfoStruct blockInfo, ref DataRow row, bool bIsNewRecord)
        {
            if (bIsNewRecord)
            {
                row["catId"] = blockInfo.catId;
                row["familyName"] = blockInfo.familyName;
                row["typeName"] = blockInfo.typeName;
            }
            else
            {
                // Existing rows are edited between BeginEdit and EndEdit, so the column changes
                // are handled as one edit of the row.
                row.BeginEdit();
            }
            row["BlockName"] = blockInfo.blockName;
            row["bModifyBlock"] = blockInfo.bModifyBlock;
            row["bAutomaticName"] = blockInfo.bAutomaticName;
            row["bUseFromTemplate"] = blockInfo.bUseFromTemplate;
            row["bTransformBlock"] = blockInfo.bTransform;
            row["offsX"] = blockInfo.posX;
            row["offsY"] = blockInfo.posY;
            row["offsZ"] = blockInfo.posZ;
            row["scaleX"] = blockInfo.scaleX;
            row["scaleY"] = blockInfo.scaleY;
            row["scaleZ"] = blockInfo.scaleZ;
            row["rotAngle"] = blockInfo.rotation;

            // Attribute settings: from tags or parameters, the source block, and the text style,
            // height and offset of attribute text.
            row["bAttsForTags"] = blockInfo.bAttribgsForTags;
            row["bAttsForPars"] = blockInfo.bAttribsForPars;
            row["bUseAttsThisBlock"] = blockInfo.bAttsfromBlock;
            row["BlockNameForAtts"] = blockInfo.blockForAtts;
            row["AttStyle"] = blockInfo.nameTextStye;
            row["AttSize"] = blockInfo.txtHeight;
            row["AttOffs"] = blockInfo.txtOffset;

            // The format string and the automatic-attributes and multi flags close the record.
            row["BlockNameFormat"] = blockInfo.blockNameFormat;
            row["bAttsFromTagsAutomatic"] = blockInfo.bAttsFromTagsAutomatic;
            row["iMultiFlag"] = blockInfo.iMultiFlag;

            if (!bIsNewRecord)
            {
                row.EndEdit();
            }
        }

        /// <summary>
        /// Copies the attribute source radios into curBlockInfo. The block name for attributes is
        /// only rewritten when attributes do not come from this block.
        /// </summary>
        private void updateBlockInfoAttributeSettingsFromDialog()
        {
            curBlockInfo.bAttsfromBlock = radioAttsThisBlock.Checked;
            curBlockInfo.bAttsFromTagsAutomatic = radioAttsAuto.Checked;
            if (!curBlockInfo.bAttsfromBlock)
            {
                // A name is stored only when a list entry is selected and automatic assignment is
                // off. Otherwise the name is cleared.
                if (comboBlockList2.SelectedIndex != -1 && !radioAttsAuto.Checked)
                {
                    curBlockInfo.blockForAtts = comboBlockList2.Text;
                }
                else
                {
                    curBlockInfo.blockForAtts = "";
                }
            }

        }


        /// <summary>
        /// Validates curBlockInfo before leaving the page or changing node. It returns false and
        /// puts a localized message in errMsgSheet when a rule fails, and clears errMsgSheet when
        /// all pass. With no current entry there is nothing to check, so it returns true.
        /// </summary>
        private bool check_tabBlocks()
        {
            bool result = true;

            if (curBlockInfo == null)
                return true;

            // The chosen attribute source block and template block are taken from their lists only
            // when an item is selected and the name differs.
            if (checkTagsToAttributes.Checked
                && radioAttsOtherBlock.Checked)
            {
                if (comboBlockList2.SelectedIndex != -1)
                    if (curBlockInfo.blockForAtts.CompareTo(comboBlockList2.Text) != 0)
                        curBlockInfo.blockForAtts = comboBlockList2.Text;
            }

            if (radioBlockUseTemplate.Checked)
            {
                if (comboBlocksList.SelectedIndex != -1)
                    if (curBlockInfo.blockName.CompareTo(comboBlocksList.Text) != 0)
                        curBlockInfo.blockName = AcadUtils.checkBlockName(comboBlocksList.Text);
            }
            else
            {
                if (radioBlockNameFix.Checked)
                {
                    if (curBlockInfo.blockName.CompareTo(textBlockName.Text) != 0)
                        curBlockInfo.blockName = AcadUtils.checkBlockName(textBlockName.Text);

                    // A fixed name with "none" numbering gives every instance the same block name.
                    // Family entries are refused here with a message box, and errMsgSheet is not
                    // set.
                    if (radioNone.Checked)
                    {
                        if (curBlockInfo.bIsFamily)
                        {
                            Utils.MsgForm("BLNAME_UNIQUE_TYPES_ONLY");
                            return false;
                        }
                        // The type key joins category, family and type names. Comparing it with
                        // typeCheckedBefore makes the yes/no warning appear once per type, not on
                        // every check of the same type.
                        string newType = curBlockInfo.catName + curBlockInfo.familyName + curBlockInfo.typeName;
                        if (newType.CompareTo(typeCheckedBefore) != 0) // only test move to next type
                        {
                            typeCheckedBefore = newType;
                            DialogResult diaResult = Utils.MsgYesNoForm("UNIQUE_BLOCK_WARNING", false);
                            if (diaResult != DialogResult.Yes)
                            {
                                errMsgSheet = rm.GetString("BLNAME_FIX_SETTINGS", curCulture);
                                return false;
                            }
                        }
                    }
                }
                else
                {
                    // For an automatic name with "none" numbering, the format must include the
                    // type name, as checked by bBlockNameFormatOk. Otherwise names of different
                    // types could match.
                    if (radioNone.Checked)
                    {
                        if (!bBlockNameFormatOk(curBlockInfo, radioNone.Checked))
                        {
                            errMsgSheet = rm.GetString("AUTO_BLOCK_NO_TYPE_USED", curCulture);
                            return false;
                        }
                        string newType = curBlockInfo.catName + curBlockInfo.familyName + curBlockInfo.typeName;
                        if (newType.CompareTo(typeCheckedBefore) != 0) // only test move to next type
                        {
                            typeCheckedBefore = newType;
                            DialogResult diaResult = Utils.MsgYesNoForm("UNIQUE_BLOCK_WARNING", false);
                            if (diaResult != DialogResult.Yes)
                            {
                                errMsgSheet = rm.GetString("BLNAME_FIX_SETTINGS", curCulture);
                                return false;
                            }
                        }
                    }
                }
            }

            // A modified block needs a name from the matching source. A template block needs a
            // block name, an automatic name needs a format string, and a fixed name needs a block
            // name.
            if (curBlockInfo.bModifyBlock)
            {
                if (curBlockInfo.bUseFromTemplate)
                {
                    if (curBlockInfo.blockName.Length == 0)
                    {
                        errMsgSheet = rm.GetString("NO_BLOCK_SEL_FOR_SUBST", curCulture);
                        return false;
                    }
                }
                else if (curBlockInfo.bAutomaticName)
                {
                    if (curBlockInfo.blockNameFormat.Length == 0)
                    {
                        errMsgSheet = rm.GetString("NO_VALID_FORMAT_FOR_AUTO_NAME", curCulture);
                        return false;
                    }
                }
                else
                {
                    if (curBlockInfo.blockName.Length == 0)
                    {
                        errMsgSheet = rm.GetString("NO_BLOCK_NAME", curCulture);
                        return false;
                    }
                }
            }

            // When attributes are taken from another block without automatic assignment, that
            // block must be named.
            if (curBlockInfo.bAttribgsForTags ||
                curBlockInfo.bAttribsForPars)
            {
                if (!curBlockInfo.bAttsFromTagsAutomatic)
                {
                    if (!curBlockInfo.bAttsfromBlock && curBlockInfo.blockForAtts.Length == 0)
                    {
                        errMsgSheet = rm.GetString("BLOCK_UNMOD_NO_ATT_BLOCK", curCulture);
                        return false;
                    }
                }
            }
            // The transform texts are parsed with the invariant culture, so a decimal point is
            // expected whatever the user's locale. Any conversion failure rejects the whole page
            // with TRANSFORM_DATA_INVALID.
            if (bSettingBlockTransform)
            {
                try
                {
                    curBlockInfo.posX = Convert.ToDouble(textTrans_X_Text, System.Globalization.CultureInfo.InvariantCulture);
                    curBlockInfo.posY = Convert.ToDouble(textTrans_Y_Text, System.Globalization.CultureInfo.InvariantCulture);
                    curBlockInfo.posZ = Convert.ToDouble(textTrans_Z_Text, System.Globalization.CultureInfo.InvariantCulture);
                    curBlockInfo.scaleX = Convert.ToDouble(textScale_X_Text, System.Globalization.CultureInfo.InvariantCulture);
                    curBlockInfo.scaleY = Convert.ToDouble(textScale_Y_Text, System.Globalization.CultureInfo.InvariantCulture);
                    curBlockInfo.scaleZ = Convert.ToDouble(textScale_Z_Text, System.Globalization.CultureInfo.InvariantCulture);
                    curBlockInfo.rotation = Convert.ToDouble(textRotate_Text, System.Globalization.CultureInfo.InvariantCulture);
                }
                catch
                {
                    errMsgSheet = rm.GetString("TRANSFORM_DATA_INVALID", curCulture);
                    return false;
                }
            }
            errMsgSheet = "";

            return result;
        }

        /// <summary>
        /// Checks whether an automatic name format includes the type name. With uniqueNameChecked
        /// false, no restriction applies and the result is true.
        /// </summary>
        private bool bBlockNameFormatOk(blockInfoStruct blockInfo, bool uniqueNameChecked)
        {
            if (!uniqueNameChecked) return true; // no name filter checked, all ok

            // These defaults differ from those in setDialogToBlockNameFormatString: numbering
            // defaults to off here. The parser's return value is ignored, and only useType is
            // used.
            bool useCategory = true, useFamily = true, useType = true, updateAutoName = true, useNumbering = false;
            string padding1 = "_", padding2 = "_", padding3 = "_";

            string formatStringOrig = blockInfo.blockNameFormat;
            Utils.analyseAutoFormatString(ref formatStringOrig, ref padding1, ref padding2, ref padding3,
                            ref useCategory, ref useFamily, ref useType, ref updateAutoName, ref useNumbering);
            return useType;
        }


        private void comboBlocksList_SelectedIndexChanged(object sender, EventArgs e)
        {
            updateBlockSettings();
        }

        private void checkCategoryName_CheckedChanged(object sender, EventArgs e)
        {
            updateBlockSettings();
        }
        private void checkFamName_CheckedChanged(object sender, EventArgs e)
        {
            updateBlockSettings();
        }

        private void checkTypeName_CheckedChanged(object sender, EventArgs e)
        {
            updateBlockSettings();
        }

        private void comboBlockList2_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            updateBlockSettings();
        }

        private void checkCreateBlock_CheckedChanged(object sender, System.EventArgs e)
        {
            updateBlockSettings();
        }

        private void radioObjectId_CheckedChanged(object sender, System.EventArgs e)
        {
            updateBlockSettings();
        }

        private void radioNumber_CheckedChanged(object sender, System.EventArgs e)
        {
            updateBlockSettings();
        }

        private void radioNone_CheckedChanged(object sender, System.EventArgs e)
        {
            updateBlockSettings();
        }

        private void radioAttsAuto_CheckedChanged(object sender, System.EventArgs e)
        {
            updateBlockSettings();
            // The button state is set after updateBlockSettings and needs automatic mode off and
            // tags-to-attributes on.
            butAttTagAssignment.Enabled = !radioAttsAuto.Checked && checkTagsToAttributes.Checked;
        }

        /// <summary>
        /// Opens the additional block options dialog for the current entry and copies its results
        /// back if the user confirms.
        /// </summary>
        private void butAdditionalBlockOptions_Click(object sender, System.EventArgs e)
        {
            // The seven strings are passed in a fixed order: offset X, Y, Z, scale X, Y, Z, then
            // rotation. The indices read back below depend on this order.
            AdditionalBlockOptions blockOptionsForm = new AdditionalBlockOptions(new string[] {
                                    textTrans_X_Text, textTrans_Y_Text, textTrans_Z_Text,
                                    textScale_X_Text, textScale_Y_Text, textScale_Z_Text,
                                    textRotate_Text });

            // Transform fields are editable only for template blocks. The other options need a
            // non-template block and an enabled extra-options button.
            blockOptionsForm.ebableTransform = radioBlockUseTemplate.Checked;
            blockOptionsForm.enableOptherOptions = !radioBlockUseTemplate.Checked && butBlockExtraOptions.Enabled;

            blockOptionsForm.transformActive = curBlockInfo.bTransform;

            // The layer-0 flag is refreshed from the entry before it is shown, so the dialog
            // starts from the current value.
            curBlockInfo.bModifyBlockLayersToLayer_0 = curBlockInfo.bGetModifyBlockLayersToLayer_0();
            blockOptionsForm.bLayer0 = curBlockInfo.bModifyBlockLayersToLayer_0;

            DialogResult result = blockOptionsForm.ShowDialog();

            if (result == DialogResult.OK)
            {
                // The texts are copied back and the transform flag is updated. The texts are then
                // parsed one after another, so if one value fails to convert, the values before it
                // are already stored and the rest keep their old values. For example, a bad scale
                // X text leaves the new offsets stored and the old scales and rotation unchanged.
                if (blockOptionsForm.ebableTransform)
                {
                    string[] tsNumsStrings = blockOptionsForm.values;
                    textTrans_X_Text = tsNumsStrings[0];
                    textTrans_Y_Text = tsNumsStrings[1];
                    textTrans_Z_Text = tsNumsStrings[2];
                    textScale_X_Text = tsNumsStrings[3];
                    textScale_Y_Text = tsNumsStrings[4];
                    textScale_Z_Text = tsNumsStrings[5];
                    textRotate_Text = tsNumsStrings[6];

                    curBlockInfo.bTransform = blockOptionsForm.transformActive;
                    bSettingBlockTransform = curBlockInfo.bTransform;
                    if (bSettingBlockTransform)
                    {
                        try
                        {
                            curBlockInfo.posX = Convert.ToDouble(textTrans_X_Text, System.Globalization.CultureInfo.InvariantCulture);
                            curBlockInfo.posY = Convert.ToDouble(textTrans_Y_Text, System.Globalization.CultureInfo.InvariantCulture);
                            curBlockInfo.posZ = Convert.ToDouble(textTrans_Z_Text, System.Globalization.CultureInfo.InvariantCulture);
                            curBlockInfo.scaleX = Convert.ToDouble(textScale_X_Text, System.Globalization.CultureInfo.InvariantCulture);
                            curBlockInfo.scaleY = Convert.ToDouble(textScale_Y_Text, System.Globalization.CultureInfo.InvariantCulture);
                            curBlockInfo.scaleZ = Convert.ToDouble(textScale_Z_Text, System.Globalization.CultureInfo.InvariantCulture);
                            curBlockInfo.rotation = Convert.ToDouble(textRotate_Text, System.Globalization.CultureInfo.InvariantCulture);
                        }
                        catch
                        {
                            // Unlike check_tabBlocks, a failure here only shows a message and
                            // leaves the transform flag on.
                            Utils.MsgForm("ATT_GEO_DATA_INVALID");
                        }
                    }
                    else
                    {
                        // no transform
                        curBlockInfo.posX = 0;
                        curBlockInfo.posY = 0;
                        curBlockInfo.posZ = 0;
                        // With the transform off, the entry is reset to an identity transform:
                        // zero offset, unit scale and zero rotation.
                        curBlockInfo.scaleX = 1;
                        curBlockInfo.scaleY = 1;
                        curBlockInfo.scaleZ = 1;
                        curBlockInfo.rotation = 0;
                    }
                }
                if (blockOptionsForm.enableOptherOptions)
                {
                    // The layer-0 setter is called only when the dialog's value differs from the
                    // entry's.
                    if (curBlockInfo.bModifyBlockLayersToLayer_0 != blockOptionsForm.bLayer0)
                    {
                        curBlockInfo.bSetModifyBlockLayersToLayer_0(blockOptionsForm.bLayer0);
                    }
                }

                // Block settings are refreshed only after OK. Cancel changes nothing, though the
                // layer-0 flag was already updated from the entry's getter.
                updateBlockSettings();
            }
            blockOptionsForm.Dispose();
        }

        /// <summary>
        /// Rebuilds treeSymbols from a sorted map of category to family to type names. With
        /// bForBlocks, every node gets a blockInfoStruct tag. Otherwise category nodes get no tag,
        /// and family and type nodes get a symbolInfoStruct. The first constructor argument is true
        /// for category and family nodes and false for type nodes. Every category name must be a
        /// key of categoryNameToIntDict, because the indexer throws on a missing key.
        /// </summary>
        private void PopulateTreeView(ref TreeView treeSymbols, bool bForBlocks, SortedDictionary<string, SortedDictionary<string, List<string>>> instancesDict, Dictionary<string, int> categoryNameToIntDict)
        {
            // treeSymbols contains the sorted tree of categories, families, and types of components to be substituted by blocks
            TreeNode newTypeNode = null;
            TreeNode newFamilyNode = null;
            TreeNode newCategoryNode = null;

            symbolInfoStruct symbInfo;
            blockInfoStruct blockInfo;

            string catName = "";
            string famName = "";

            // All existing nodes are removed first, so the tree reflects only instancesDict.
            treeSymbols.Nodes.Clear();
            foreach (KeyValuePair<string, SortedDictionary<string, List<string>>> categoryAndFamilies in instancesDict)
            {
                newCategoryNode = new TreeNode();
                catName = categoryAndFamilies.Key;
                newCategoryNode.Text = catName;

                if (bForBlocks)
                {
                    blockInfo = new blockInfoStruct(true, categoryNameToIntDict[catName], catName, "", "");
                    newCategoryNode.Tag = blockInfo;
                }
                else
                {
                    newCategoryNode.Tag = null;
                }
                treeSymbols.Nodes.Add(newCategoryNode);

                foreach (KeyValuePair<string, List<string>> family in categoryAndFamilies.Value)
                {
                    // A family with an empty name is skipped together with all of its types.
                    if (family.Key.Length == 0) continue; // Error! no/undefined family name: ignore
                    newFamilyNode = new TreeNode();
                    famName = family.Key;
                    newFamilyNode.Text = famName;

                    if (bForBlocks)
                    {
                        blockInfo = new blockInfoStruct(true,
                            categoryNameToIntDict[catName], catName, famName, "");
                        newFamilyNode.Tag = blockInfo;
                    }
                    else
                    {
                        symbInfo = new symbolInfoStruct(true, categoryNameToIntDict[catName], catName, famName, "");
                        newFamilyNode.Tag = symbInfo;
                    }
                    newCategoryNode.Nodes.Add(newFamilyNode);


                    foreach (string symbol in family.Value)
                    {
                        newTypeNode = new TreeNode();
                        newTypeNode.Text = symbol;

                        if (bForBlocks)
                        {
                            blockInfo = new blockInfoStruct(false,
                                categoryNameToIntDict[catName], catName, famName, symbol);
                            newTypeNode.Tag = blockInfo;
                        }
                        else
                        {
                            symbInfo = new symbolInfoStruct(false, categoryNameToIntDict[catName], catName, famName, symbol);
                            newTypeNode.Tag = symbInfo;
                        }
                        newFamilyNode.Nodes.Add(newTypeNode);
                    }
                }
            }
            // For the non-block tree, categoriesList is added to the items of comboCatAssigned.
            if (!bForBlocks)
                foreach (string cat in categoriesList)
                    comboCatAssigned.Items.Add(cat);
        }
    }
}
