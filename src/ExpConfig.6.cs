/*
 * Builds the symbol-to-layer override page of the export dialog. createFamilyInstancesList walks
 * the document's elements and fills nested sorted dictionaries (category, then family, then type
 * names), plus a map from category name to category id. tabLayerSymbols_Enter fills the symbol
 * tree from those dictionaries once and loads the assignment table from a CSV in the current
 * config folder. It also derives, per category, how often each replacement category occurs in that
 * table. Selecting a node loads its state into the shared fields curSymbolInfo,
 * symbolInfoOriginalValue and the two override flags; the Add and Delete buttons and the category
 * combo change that state. update_tabLayerSymbol writes new, changed and deleted rows back to the
 * table and the file. bInInit and bRespondToChange keep change handlers from reacting while
 * controls are filled by code.
 */
namespace RevitToDWG
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
	using System.Data;
	using System.Resources;
	using Microsoft.Win32;
	using Autodesk.Revit.DB;
	using Autodesk.Revit.UI;
	using Autodesk.Revit.Attributes;
	using Autodesk.Revit.DB.Architecture;
	using Autodesk.Revit.DB.Analysis;
	using Autodesk.Revit.DB.Structure;
	using Autodesk.Revit.DB.Visual;
	using RevitCompat;

	public partial class ExpConfig : System.Windows.Forms.Form {

		/// <summary>
		/// Fills one of the two family dictionaries. With bForBlocks false it always builds the
		/// user-defined one; with true it follows the page's current setting, and a setting other
		/// than the two handled values leaves both dictionaries untouched.
		/// </summary>
		private void createFamilyInstancesList(bool bForBlocks)
		{
			FilteredElementCollector collector = null;
			FilteredElementIterator elementIterator = null;
			ReviToDWG_App.CategoryForBlocksAndSubst iCurSetting;

			if (bForBlocks)
				iCurSetting = ReviToDWG_App.iCurSettingForCategoriesInBlocksPage;
			else
				iCurSetting = ReviToDWG_App.CategoryForBlocksAndSubst.UserDefinedFamilies;
			
			switch (iCurSetting)
			{
				case ReviToDWG_App.CategoryForBlocksAndSubst.UserDefinedFamilies:

					// User Defined Family Instances
					collector = new FilteredElementCollector(dbDoc);
					collector.OfClass(typeof(FamilyInstance));
					elementIterator = collector.GetElementIterator();
					createUserDefinedFamiliesDictionary(elementIterator, ref userDefinedFamilyInstances, ref categoryNameToIntDictUserDef);

					break;

				case ReviToDWG_App.CategoryForBlocksAndSubst.SystemFamilies:

					// These category ids are excluded from both system family passes below; they
					// are passed on unchanged.
					List<int> categoriesToSkip = new List<int>
					{
						-2008111,
						-2008112,
						-2008113,
						-2008040,
						-2008104,
						-2008122,
						-2008123,
						-2001352,
						-2008106
		              };
					// Rooms are collected by a second pass over instances rather than element
					// types, so their category shows up even though it is not reached through a
					// type.
					List<BuiltInCategory> annotationsToAdd = new List<BuiltInCategory>
					{ 
						BuiltInCategory.OST_Rooms
					};

					// System Family Instances
					elementIterator = getAllObjectTypesInDoc(dbDoc);
					// First pass: element types only (useTypeOnly defaults to true), so each entry
					// has a non-empty family and type name.
					createSystemFamiliesDictionary(elementIterator, ref systemFamilyInstances, ref categoryNameToIntDictSystem, categoriesToSkip);

					ElementMulticategoryFilter mFilter = new ElementMulticategoryFilter(annotationsToAdd);
					collector = new FilteredElementCollector(dbDoc).WherePasses(mFilter);
					elementIterator = collector.GetElementIterator();
					// Second pass with useTypeOnly false: room instances are not ElementType, so
					// their names stay empty. The first room registers the category with no family
					// under it. A later room then finds the category and adds a family keyed ""
					// holding "", once only, because duplicates are checked.
					createSystemFamiliesDictionary(elementIterator, ref systemFamilyInstances, 
						                           ref categoryNameToIntDictSystem, categoriesToSkip, false);
					break;
			}
		}
		
		/// <summary>
		/// Adds every FamilyInstance or AnnotationSymbol to familyInstances under category, family
		/// name and type name. Only categoryNameToIntDict is cleared here. Categories already in
		/// familyInstances keep their entries, so they are never re-added to the cleared map.
		/// </summary>
		private void createUserDefinedFamiliesDictionary(FilteredElementIterator elementIterator, ref SortedDictionary<string, 
			                                    SortedDictionary<string, List<string>>> familyInstances, ref Dictionary<string, int> categoryNameToIntDict)

		{
			List<string> list = null;
			SortedDictionary<string, List<string>> instancesForCategory = null;
			bool bCategoryFound;
			bool bTypeFound;
			string curCategoryName;
			string curFamilyName = "";
			string curInstanceName = "";
			Category tmpCat;
			List<int> categoriesToSkip = new List<int>
			{
				-2001260,
				-2001300,
				-2001330
			};

			categoryNameToIntDict.Clear();

			while (elementIterator.MoveNext())
			{
				Element element = elementIterator.Current;
				// Elements in these three category ids are dropped before any name is read.
				if (categoriesToSkip.Contains(element.Category.Id.GetInt()))
					continue;

				Type t = element.GetType();
				string mystr = t.Name;
				// The switch compares the exact runtime type name, so a type derived from
				// FamilyInstance or AnnotationSymbol has another name and falls to default.
				switch (mystr)
				{
					case "FamilyInstance":

						FamilyInstance instance = element as FamilyInstance;
						if (instance == null)
							continue;

						FamilySymbol symbol = instance.Symbol;
						if (symbol == null)
							continue;

						curFamilyName = symbol.Family.Name;
						curInstanceName = symbol.Name;
						break;

					case "AnnotationSymbol":

						AnnotationSymbol symbolInstance = element as AnnotationSymbol;
						if (symbolInstance == null)
							continue;

						FamilySymbol fs = symbolInstance.Symbol;
						if (fs == null)
							continue;

						curFamilyName = fs.Family.Name;
						curInstanceName = fs.Name;
						break;

					default:
						continue;
				}

				// Instances whose type has an empty name are not listed; both names are assigned
				// in each accepted case, so no value carries over from the previous element.
				if (curInstanceName.Length == 0)
					continue;

				bCategoryFound = false;
				tmpCat = element.Category;
				curCategoryName = element.Category.Name;
				// Linear scan for the category. If found, the type is added to an existing family
				// list or a new family with a one-element list is created. For example, two
				// instances of family "Desk", type "60x30", give {Desk: [60x30]} with one list
				// entry.
				foreach (var categoryPair in familyInstances)
				{
					string key = categoryPair.Key;
					if (key.CompareTo(curCategoryName) == 0)
					{
						SortedDictionary<string, List<string>> dictForCurCat = categoryPair.Value;
						bCategoryFound = true;
						bTypeFound = false;
						foreach (var instancePair in dictForCurCat)
						{
							string k = instancePair.Key;
							if (curFamilyName.CompareTo(k) == 0)
							{
								bTypeFound = true;
								List<string> val = instancePair.Value;
								if (!val.Contains(curInstanceName)) (instancePair.Value).Add(curInstanceName);
							}
						}
						if (!bTypeFound)
						{
							List<string> lTmp = new List<string>();
							lTmp.Add(curInstanceName);
							categoryPair.Value.Add(curFamilyName, lTmp);
						}
					}
				}

				// A category met for the first time goes into both dictionaries, with its integer
				// id recorded for later lookups.
				if (!bCategoryFound) // Category not registered yet
				{
					instancesForCategory = new SortedDictionary<string, List<string>>();
					familyInstances.Add(curCategoryName, instancesForCategory);
					categoryNameToIntDict.Add(curCategoryName, tmpCat.Id.GetInt());

					list = new List<string>();
					list.Add(curInstanceName);
					instancesForCategory.Add(curFamilyName, list);
				}
			}
		}

		/// <summary>
		/// Adds element categories, families and types to familyInstances. FamilySymbol elements
		/// are always skipped. With useTypeOnly true, only ElementType elements with a non-empty
		/// type and family name count. With false, other elements are accepted with empty names,
		/// which registers only their category. The map is not cleared here, so both passes from
		/// createFamilyInstancesList accumulate into it.
		/// </summary>
		private void createSystemFamiliesDictionary(FilteredElementIterator elementIterator, 
			ref SortedDictionary<string, SortedDictionary<string, List<string>>> familyInstances,
			ref Dictionary<string, int> categoryNameToIntDict, List<int> categoriesToSkip, bool useTypeOnly = true)
		{
			List<string> list = null;
			SortedDictionary<string, List<string>> instancesForCategory = null;
			bool bCategoryFound;
			bool bTypeFound;
			string curCategoryName;
			string familyName = "";
			string typeName = "";

			while (elementIterator.MoveNext())
			{
				Element element = elementIterator.Current;
				// Reset per element, because a non-type element assigns neither name and must not
				// inherit the previous element's values.
				typeName = "";
				familyName = "";

				if (element is FamilySymbol)
					continue;

				if (element is ElementType)
				{
					ElementType elType = element as ElementType;
					typeName = element.Name;
					familyName = elType.FamilyName;
				}
				else if (useTypeOnly)
					continue;

				if (useTypeOnly && (typeName.Length == 0 || familyName.Length == 0))
					continue;

				bCategoryFound = false;
				Category tmpCat = element.Category;
				if (tmpCat == null)
					continue;
				if (categoriesToSkip.Contains(tmpCat.Id.GetInt()))
					continue;
				// Positive category ids are skipped, so only the negative ids used by
				// BuiltInCategory remain.
				if (tmpCat.Id.GetInt() > 0)
					continue;
				
				curCategoryName = element.Category.Name;				
				foreach (var categoryPair in familyInstances)
				{
					string key = categoryPair.Key;
					if (key.CompareTo(curCategoryName) == 0)
					{
						SortedDictionary<string, List<string>> dictForCurCat = categoryPair.Value;
						bCategoryFound = true;
						bTypeFound = false;
						foreach (var instancePair in dictForCurCat)
						{
							string k = instancePair.Key;
							if (familyName.CompareTo(k) == 0)
							{
								bTypeFound = true;
								List<string> val = instancePair.Value;
								if (!val.Contains(typeName)) (instancePair.Value).Add(typeName);
							}
						}
						if (!bTypeFound)
						{
							List<string> lTmp = new List<string>();
							lTmp.Add(typeName);
							categoryPair.Value.Add(familyName, lTmp);
						}
					}
				}

				if (!bCategoryFound) // Category not registered yet
				{
					instancesForCategory = new SortedDictionary<string, List<string>>();
					familyInstances.Add(curCategoryName, instancesForCategory);
					categoryNameToIntDict.Add(curCategoryName, tmpCat.Id.GetInt());

					// A category first met through a nameless element is registered without any
					// family under it.
					if (typeName.Length > 0)
					{
						list = new List<string>();
						list.Add(typeName);
						instancesForCategory.Add(familyName, list);
					}
				}
			}
		}

		/// <summary>
		/// Prepares the symbol page each time it is entered. Re-entering while the symbols tab was
		/// already the last active one does nothing. Otherwise pending changes are checked and the
		/// controls are reset. Tree, table and replacement suggestions are built only when still
		/// empty.
		/// </summary>
		private void tabLayerSymbols_Enter(object sender, EventArgs e)
		{
			TabPage tp = sender as TabPage;
			if (tp != null)
			{
				iCurTab = (tabs)getPropIndex();
				if (iCurTab == tabs.SYMBOLS && iLastActiveTab == ExpConfig.tabs.SYMBOLS)
					return;
			}

			CheckChanges();
			if (textMissing == null) textMissing = rm.GetString("OMITTABLE_COMP", curCulture);
			bInInit = true;
			doConstructLayerName = false;
			butApply.Enabled = false;
			curNodeCat = "";

			string curConfigLocUsr = ReviToDWG_App.configManager.getCurConfigDir();

			// tabEnterCheck receives the getter and setter of the category substitution option; a
			// false result leaves the page as it is.
			bool bSuccess = tabEnterCheck(ReviToDWG_App.configManager.GetCurSetting().getbDoCategorySubstition,
				                          ReviToDWG_App.configManager.GetCurSetting().setbDoCategorySubstition, ref tabLayerSymbols);
			if (!bSuccess)
				return;

			tabLayerSymbols.Enabled = true;

			// Fill tree structure
			if (userDefinedFamilyInstances.Count == 0)
			{
				// Built lazily: a document with no user-defined family instances leaves the
				// dictionary empty and is rescanned on every entry.
				createFamilyInstancesList(false);
			}

			// Populate category combobox items
			if (categoriesList.Count == 0)
			{
				// Only top-level categories (no parent) become choices for the combo and for the
				// replacement scan below.
				foreach (Autodesk.Revit.DB.Category cur in categories)
				{
					if (cur.Parent != null)
						continue;
					else
						categoriesList.Add(cur.Name);
				}
			}

			// The first visit builds the tree and loads the CSV. The file name is appended
			// directly to the config directory string, so that string must end with a separator.
			// Later visits only check that the table was loaded and clear the selection.
			if (treeSymbols.Nodes.Count == 0)
			{
				PopulateTreeView(ref treeSymbols, false, userDefinedFamilyInstances, categoryNameToIntDictUserDef);
				fnSymbolAssignment = curConfigLocUsr + "SymbolLayerAssignments.csv";
				bSuccess = Utils.CreateTableFromCSV(fnSymbolAssignment, out dtSymbolLayers);
				if (!bSuccess)
				{
					Utils.MsgForm("NO_SYMB_ASS");
					tabLayerSymbols.Enabled = false;
					return;
				}

				// Wires the symbol panel's color, layer-name and text handlers.
				initLayersTables(ref tableLayoutPanelSymbols, false, null, null, new System.EventHandler(projectionColorChangedForSymbols), null,
					new System.EventHandler(projectionLayerNameChangedForSymbols), null, null,
					new System.EventHandler(projectionTextChangedForSymbols), null);
			}
			else
			{
				if (dtSymbolLayers == null)
				{
					tabLayerSymbols.Enabled = false; // NB: it would be useless only if there is no selectable node, otherwise let's try
					return;
				}
				if (dtSymbolLayers.Columns.Count == 0)
				{
					tabLayerSymbols.Enabled = false; // NB: it would be useless only if there is no selectable node, otherwise let's try
					return;
				}
				treeSymbols.SelectedNode = null;
			}

			string newCategory = "";
			// Built once: for each top-level category, every table row whose original category has
			// that name and maps to a different category adds one count to that target. Rows
			// (A→B), (A→B), (A→C) give A: [B:2, C:1].
			if (dictLayerToCat.Count == 0)
			{
				// initialize replacement dictionary
				string newCatDefault = "";
				curSetting.readLayerAssignmentFile();
				DataTable dt = curSetting.getLayerAssignment().getDataTable();
				foreach (string curCategory in categoriesList)
				{
					for (int r = 0; r < dtSymbolLayers.Rows.Count; r++)
					{
						DataRow row = dtSymbolLayers.Rows[r];
						Category cat;
						// The unboxing casts require the catId and catIdNew columns to hold Int32
						// values.
						int catIdCur = (int)row["catId"];
						try
						{
							// The categories indexer throws for ids it does not know; such rows
							// are skipped.
							cat = categories[(BuiltInCategory)catIdCur];
						}
						catch
						{
							continue;
						}
						if (cat == null)
							continue;
						if (cat.Name != curCategory)
							continue;

						int catId = (int)row["catIdNew"];
						// A row that maps a category to itself is not a replacement.
						if (catId == catIdCur)
							continue;
						try
						{
							cat = categories[(BuiltInCategory)catId];
						}
						catch
						{
							continue;
						}
						if (cat == null)
							continue;

						newCategory = cat.Name;
						if (!dictCategoryReplacements.ContainsKey(curCategory))
						{
							CatetoryReplacement catRepl = new CatetoryReplacement(newCategory, 1);
							dictCategoryReplacements.Add(curCategory, new List<CatetoryReplacement>() { catRepl });
						}
						else
						{
							List<CatetoryReplacement> l = dictCategoryReplacements[curCategory];
							int index = -1;
							for (int ii = 0; ii < l.Count; ii++)
							{
								CatetoryReplacement cr = l[ii];
								if (cr.Name == newCategory)
								{
									index = ii;
									break;
								}
							}
							if (index != -1)
							{
								l[index].Count = l[index].Count + 1;

							}
							else
							{
								l.Add(new CatetoryReplacement(newCategory, 1));
							}
							// The list is sorted after every count change, most common first:
							// SelectedIndex 0 in treeSymbols_AfterSelect relies on this order.
							l.Sort((x, y) => y.CompareTo(x));
							dictCategoryReplacements[curCategory] = l;
						}
					}
				}
				// newCategory holds the last target found in the whole scan, so the combo shows
				// that one.
				if (newCategory.Length > 0) comboCatAssigned.Text = newCategory;

				createLayerCatAssignments(ref dt);
			}

			// Block options restart at automatic naming without renaming on every entry.
			bRadioBlockNameFix = false;
			bRadioBlockAutoName = true;
			bRadioBlockUseTemplate = false;

			bRadioBlockRename = false;
			bRadioBlockDontRename = true;

			SetModeSymbolLayerComponents(false);
			rowIndicesSymbolAssignmentsToDelete = new List<int>();
			comboCatAssigned.SelectedIndex = -1;
			butAddSymbAssignment.Enabled = false;
			butDelSymbAssignment.Enabled = false;
			bDtSymbolLayersMod = false;
			bInInit = false;
			doConstructLayerName = true;
		}

		/// <summary>
		/// Stores the edits of the current node in its symbolInfoStruct before another node is
		/// selected or changes are counted. Row index meanings: 0 and up is a row in
		/// dtSymbolLayers, -1 means no override, -2 means a new row to be added on apply. A
		/// requested override becomes -2 only once its values differ from the original; until then
		/// the request stays open.
		/// </summary>
		private void checkPreviouslySelectedOvrNode()
		{
			if	(bOverrideRequestedForCurNode_Symbols || bCurNodeHadOverride_Symbols)
			{
				if (bOverrideRequestedForCurNode_Symbols)
				{
					if (!(curSymbolInfo.IsEqualTo(symbolInfoOriginalValue)))
					{
						curSymbolInfo.rowIndex = -2; // Row index will be assigned during apply
						curSymbolInfo.bModified = true;
						bOverrideRequestedForCurNode_Symbols = false;
					}
				}
				if (bCurNodeHadOverride_Symbols)
				{
					// For a node that already had an override, bModified follows whether the
					// current values differ from the original.
					curSymbolInfo.bModified = !(curSymbolInfo.IsEqualTo(symbolInfoOriginalValue));
				}
			}
		}

		/// <summary>
		/// One switch for all controls that edit a symbol override.
		/// </summary>
		private void SetModeSymbolLayerComponents(bool mode)
		{
			tableLayoutPanelSymbols.Enabled = mode;
			groupBlockGeneral.Enabled = mode;
			groupBlockRename.Enabled = mode;
			comboBlocksList.Enabled = mode;
		}

		/// <summary>
		/// Loads the selected node's override state into the shared fields and sets up the editing
		/// controls. Nodes without a tag disable editing, and category nodes (no parent) carry
		/// nothing to edit.
		/// </summary>
		private void treeSymbols_AfterSelect(object sender, TreeViewEventArgs e)
		{
			TreeNode treeNode = e.Node;
			// Get user selected for this node
			int rowIndex = -1;
			bRespondToChange = false;
			doConstructLayerName = false;
			if (treeNode.Tag != null)
			{
				if (treeNode.Parent == null)
					return;
				else
				{
					// get previous info
					checkPreviouslySelectedOvrNode();
					// a pending request belonged to the node that was left
					bOverrideRequestedForCurNode_Symbols = false;
					// The tag is the node's own object, which later code changes through this
					// reference, so edits to curSymbolInfo are stored on the node itself.
					curSymbolInfo = ((symbolInfoStruct)treeNode.Tag);

					// Write current status
					bCurNodeHadOverride_Symbols = ((curSymbolInfo.rowIndex >= 0) ||
													(curSymbolInfo.rowIndex == -2));

					if (!bCurNodeHadOverride_Symbols)
					{
						symbolInfoOriginalValue = new symbolInfoStruct(curSymbolInfo.bIsFamily, curSymbolInfo.catId, curSymbolInfo.catName, curSymbolInfo.familyName, curSymbolInfo.typeName);

						// Try to recover info
						rowIndex = findRowInSymbolTable(curSymbolInfo);
						if (rowIndex != -1)
						{
							bCurNodeHadOverride_Symbols = true;
							DataRow curRow = dtSymbolLayers.Rows[rowIndex];
							symbolInfoOriginalValue.Layer = curRow["Layer"].ToString();
							symbolInfoOriginalValue.col = (int)curRow["col"];
							symbolInfoOriginalValue.rowIndex = rowIndex;

							curSymbolInfo.Layer = symbolInfoOriginalValue.Layer;
							curSymbolInfo.col = symbolInfoOriginalValue.col;
							curSymbolInfo.rowIndex = rowIndex;
							
							// The row's catIdNew decides the combo text. bInInit is raised around
							// the assignment so the combo handler ignores it, and is left
							// unchanged if it was already set.
							int catId = (int)curRow["catIdNew"];
							curSymbolInfo.catIdNew = catId;
							try
							{
								curCategory = categories[(BuiltInCategory)catId];
							}
							catch
							{
								curCategory = null;
							}
							if (curCategory != null)
							{
								string text = curCategory.Name;
								if (!bInInit)
								{
									bInInit = true;
									comboCatAssigned.Text = text;
									bInInit = false;
								}
								else
								{
									comboCatAssigned.Text = text;
								}
							}
						}
						else
						{
							// Without a table row, the combo lists the replacement suggestions
							// first, most common first, then the remaining categories. Setting
							// SelectedIndex to 0 raises comboCatAssigned_SelectedIndexChanged;
							// unless bInInit is set, that handler writes the category's id into
							// curSymbolInfo.catIdNew and refreshes the layer column.
							if (dictCategoryReplacements.ContainsKey(curSymbolInfo.catName))
							{
								comboCatAssigned.Items.Clear();

								List<CatetoryReplacement> l = dictCategoryReplacements[curSymbolInfo.catName];
								foreach (CatetoryReplacement curCatRepl in l)
								{
									comboCatAssigned.Items.Add(curCatRepl.Name);
								}
								foreach (string curCat in categoriesList)
								{
									if (!comboCatAssigned.Items.Contains(curCat))
										comboCatAssigned.Items.Add(curCat);
								}

								comboCatAssigned.SelectedIndex = 0;
								if (dictCatToLayer.ContainsKey(comboCatAssigned.Text))
								{
									curSymbolInfo.Layer = dictCatToLayer[comboCatAssigned.Text];
									reconstructColumnFromLayerInfo(1, curSymbolInfo.Layer, curSymbolInfo.col, ref tableLayoutPanelSymbols);
								}
							}
							else
							{
								// No suggestions: the combo shows the node's own category and its
								// layer, if dictCatToLayer has one.
								comboCatAssigned.Text = curSymbolInfo.catName;
								if (dictCatToLayer.ContainsKey(curSymbolInfo.catName))
								{
									curSymbolInfo.Layer = dictCatToLayer[curSymbolInfo.catName];
									reconstructColumnFromLayerInfo(1, curSymbolInfo.Layer, curSymbolInfo.col, ref tableLayoutPanelSymbols);
								}
								try
								{
									curCategory = categories[(BuiltInCategory)curSymbolInfo.catId];
								}
								catch
								{
									curCategory = null;
								}
							}
						}
					}
					else
					{
						// An existing override, as a table row or pending as -2. The original
						// keeps the node's identity, and its Layer and col are read from the table
						// only when a row exists.
						symbolInfoOriginalValue = new symbolInfoStruct(curSymbolInfo.bIsFamily, curSymbolInfo.catId, curSymbolInfo.catName, curSymbolInfo.familyName, curSymbolInfo.typeName);
						if (curSymbolInfo.rowIndex >= 0)
						{
							DataRow curRow = dtSymbolLayers.Rows[curSymbolInfo.rowIndex];
							symbolInfoOriginalValue.Layer = curRow["Layer"].ToString();
							symbolInfoOriginalValue.col = (int)curRow["col"];
						}
						butAddSymbAssignment.Enabled = false;
						butDelSymbAssignment.Enabled = true;
						SetModeSymbolLayerComponents(true);
						bInInit = true;
						bCurNodeHadOverride_Symbols = true;
						bOverrideRequestedForCurNode_Symbols = false;

						// curCategory is still the category chosen for the previous node here, or
						// null when an earlier lookup failed; then it is looked up again.
						if (curCategory == null || curCategory.Id.GetInt() != curSymbolInfo.catIdNew)
						{
							try
							{
								curCategory = categories[(BuiltInCategory)curSymbolInfo.catIdNew];
							}
							catch
							{
								curCategory = null;
							}
							if (curCategory != null)
							{
								if (comboCatAssigned.Text.CompareTo(curCategory.Name) != 0)
									comboCatAssigned.Text = curCategory.Name;
							}
						}
					}
				}
				// The layer column is rebuilt with bRespondToChange false so the panel's handlers
				// do not take it as an edit. Afterwards responses stay on only for nodes with an
				// override, the editable ones.
				bInInit = false;
				butAddSymbAssignment.Enabled = !bCurNodeHadOverride_Symbols;
				butDelSymbAssignment.Enabled = bCurNodeHadOverride_Symbols;
				SetModeSymbolLayerComponents(bCurNodeHadOverride_Symbols);
				bRespondToChange = false;
				reconstructColumnFromLayerInfo(1, curSymbolInfo.Layer, curSymbolInfo.col, ref tableLayoutPanelSymbols);
				bRespondToChange = bCurNodeHadOverride_Symbols;
			}
			else
			{
				butAddSymbAssignment.Enabled = false;
				butDelSymbAssignment.Enabled = false;
				SetModeSymbolLayerComponents(false);
			}
			doConstructLayerName = true;
		}

		/// <summary>
		/// Starts an override for the selected node. The node's current values become the original
		/// to compare against. A row of this node queued for deletion is taken off the queue, so
		/// adding again undoes the delete. The node turns into a new row (-2) only once its values
		/// change.
		/// </summary>
		private void butAddSymbAssignment_Click(object sender, EventArgs e)
		{
			TreeNode treeNode = treeSymbols.SelectedNode;
			if (treeNode == null)
				return;

			symbolInfoStruct syms = ((symbolInfoStruct)treeNode.Tag);
			symbolInfoOriginalValue.setFrom(syms);
			if (syms == null)
				return;

			if (syms.rowIndex >= 0)
				if (rowIndicesSymbolAssignmentsToDelete.Contains(syms.rowIndex))
					rowIndicesSymbolAssignmentsToDelete.Remove(syms.rowIndex);

			prevLayer = syms.Layer;
			bOverrideRequestedForCurNode_Symbols = true;
			SetModeSymbolLayerComponents(true);
			butAddSymbAssignment.Enabled = false;
			butDelSymbAssignment.Enabled = true;
			bRespondToChange = true;
			bDtSymbolLayersMod = true;
			butApply.Enabled = true;
		}

		/// <summary>
		/// Removes the override of the current node. Values are reset to the node's identity
		/// through a fresh struct. An existing table row is queued for deletion, which
		/// update_tabLayerSymbol carries out, and a pending new row is dropped by setting -1.
		/// </summary>
		private void butDelSymbAssignment_Click(object sender, EventArgs e)
		{
			symbolInfoOriginalValue = new symbolInfoStruct(curSymbolInfo.bIsFamily, curSymbolInfo.catId, curSymbolInfo.catName, curSymbolInfo.familyName, curSymbolInfo.typeName);
			curSymbolInfo.setFrom(symbolInfoOriginalValue);

			if (bCurNodeHadOverride_Symbols)
			{
				if (curSymbolInfo.rowIndex >= 0)
				{
					rowIndicesSymbolAssignmentsToDelete.Add(curSymbolInfo.rowIndex);
					curSymbolInfo.rowIndex = -1;
					curSymbolInfo.bModified = false;
					bDtSymbolOptionsMod = true;
				}
				else
				{
					curSymbolInfo.rowIndex = -1;
				}
				bCurNodeHadOverride_Symbols = false;
			}
			else
			{
				curSymbolInfo.rowIndex = -1;
				bOverrideRequestedForCurNode_Symbols = false;
			}

			SetModeSymbolLayerComponents(false);
			butAddSymbAssignment.Enabled = true;
			butDelSymbAssignment.Enabled = false;

			checkMod_tabLayerSymbol();
			butApply.Enabled = bChangesMade;
			bDtSymbolLayersMod = bChangesMade;
			bRespondToChange = false;
			butApply.Enabled = true;
		}

		/// <summary>
		/// Sets bChangesMade when any node has a modified existing row or a pending new row
		/// (rowIndex below -1), or when deletions are queued. It checks the two levels below the
		/// root nodes and returns at the first change found.
		/// </summary>
		private void checkMod_tabLayerSymbol()
		{
			if (bInInit)
				return;

			bChangesMade = false;

			checkPreviouslySelectedOvrNode();

			foreach (TreeNode n0 in treeSymbols.Nodes)
			{
				foreach (TreeNode n1 in n0.Nodes)
				{
					symbolInfoStruct syms = ((symbolInfoStruct)n1.Tag);
					if (syms == null)
						continue;

					bChangesMade = ((syms.rowIndex >= 0) && (syms.bModified)) || (syms.rowIndex < -1);
					if (bChangesMade)
						return;

					foreach (TreeNode n2 in n1.Nodes)
					{
						syms = ((symbolInfoStruct)n2.Tag);
						if (syms == null)
							continue;
						bChangesMade = ((syms.rowIndex >= 0) && (syms.bModified)) || (syms.rowIndex < -1);
						if (bChangesMade)
							return;
					}
				}
			}
			if (!bChangesMade)
				bChangesMade = (rowIndicesSymbolAssignmentsToDelete.Count > 0);

			bDtSymbolOptionsMod = bChangesMade;
		}

		/// <summary>
		/// Applies the page. It stores the current node's open request, writes modified existing
		/// rows, deletes queued rows, adds rows for nodes marked -2 and writes the table to the
		/// CSV. Then it resets every node to -1. Nothing is written unless some node was modified
		/// or bDtSymbolLayersMod is set.
		/// </summary>
		private void update_tabLayerSymbol()
		{
			symbolInfoStruct syms;
			bool bModified = false;

			if (bOverrideRequestedForCurNode_Symbols)
			{
				if (!(curSymbolInfo.IsEqualTo(symbolInfoOriginalValue)))
				{
					curSymbolInfo.rowIndex = -2; // Row index will be assigned during apply
					curSymbolInfo.bModified = true;
					bOverrideRequestedForCurNode_Symbols = false;
				}
			}

			foreach (TreeNode n0 in treeSymbols.Nodes)
			{
				foreach (TreeNode n1 in n0.Nodes)
				{
					syms = ((symbolInfoStruct)n1.Tag);
					if (syms == null)
						continue;
					if ((syms.rowIndex >= 0) && (syms.bModified))
					{
						updateRowInSymbolTable(ref syms);
						bModified = true;
					}
					foreach (TreeNode n2 in n1.Nodes)
					{
						syms = ((symbolInfoStruct)n2.Tag);
						if (syms == null)
							continue;
						// At this level a modified node counts even without an existing row, such
						// as a pending -2, so the insert pass below runs for it.
						if (syms.bModified)
						{
							if (syms.rowIndex >= 0)
								updateRowInSymbolTable(ref syms);
							bModified = true;
						}
					}
				}
			}
			if (bModified || bDtSymbolLayersMod)
			{

				if (rowIndicesSymbolAssignmentsToDelete.Count > 0)
				{
					// Indices are visited from highest to lowest, so a removal cannot shift a row
					// still to be visited.
					rowIndicesSymbolAssignmentsToDelete.Sort();
					rowIndicesSymbolAssignmentsToDelete.Reverse();
					foreach (int rowIndex in rowIndicesSymbolAssignmentsToDelete)
					{
						dtSymbolLayers.Rows[rowIndex].Delete();
					}
				}

				// Apply changes present in nodes not selected and not yet committed
				foreach (TreeNode n0 in treeSymbols.Nodes)
				{
					foreach (TreeNode n1 in n0.Nodes)
					{
						syms = ((symbolInfoStruct)n1.Tag);
						if (syms == null)
							continue;
						if (syms.rowIndex == -2)
						{// New record required
							DataRow row = dtSymbolLayers.NewRow();
							assignDbRecordLayerOverride(syms, ref row, true);
							dtSymbolLayers.Rows.Add(row);
						}
						foreach (TreeNode n2 in n1.Nodes)
						{
							syms = ((symbolInfoStruct)n2.Tag);
							if (syms == null)
								continue;
							if (syms.rowIndex == -2)
							{// New record
								DataRow row = dtSymbolLayers.NewRow();
								assignDbRecordLayerOverride(syms, ref row, true);
								dtSymbolLayers.Rows.Add(row);
							}
						}
					}
				}

				Utils.CreateCSV_FromTable(dtSymbolLayers, fnSymbolAssignment);
				// The deleted rows leave the table as they left the file, so that the lookups on
				// the next selections read only live rows.
				dtSymbolLayers.AcceptChanges();

				foreach (TreeNode n0 in treeSymbols.Nodes)
				{
					foreach (TreeNode n1 in n0.Nodes)
					{
						syms = ((symbolInfoStruct)n1.Tag);
						if (syms == null)
							continue;
						// After AcceptChanges the row positions may differ, so each node forgets
						// its index and the next selection finds its row again through
						// findRowInSymbolTable.
						syms.rowIndex = -1;
						syms.bModified = false;
						foreach (TreeNode n2 in n1.Nodes)
						{
							syms = ((symbolInfoStruct)n2.Tag);
							if (syms == null)
								continue;
							syms.rowIndex = -1;
							syms.bModified = false;
						}
					}
				}
				rowIndicesSymbolAssignmentsToDelete.Clear();
				treeSymbols.SelectedNode = null;
			}
		}

		/// <summary>
		/// Writes a symbol's override into a row. New rows get the identity columns catId,
		/// catIdNew, familyName and typeName. For an existing row only Layer and col are written,
		/// grouped in one BeginEdit/EndEdit.
		/// </summary>
		private void assignDbRecordLayerOverride(symbolInfoStruct symbolInfo, ref DataRow row, bool bIsNewRecord)
		{
			if (bIsNewRecord)
			{
				row["catId"] = symbolInfo.catId;
				row["catIdNew"] = symbolInfo.catIdNew;
				row["familyName"] = symbolInfo.familyName;
				row["typeName"] = symbolInfo.typeName;
			}
			else
			{
				row.BeginEdit();
			}
			row["Layer"] = symbolInfo.Layer;
			row["col"] = symbolInfo.col;
			if (!bIsNewRecord)
			{
				row.EndEdit();
			}
		}

		/// <summary>
		/// The user picked a category for the selected symbol. The category is looked up by name,
		/// and an unknown name ends the handler. Only a symbol node (one with a parent) gets the
		/// new catIdNew. The layer column shows that category's layer and color; newCol starts at 7
		/// and keeps that value with an empty layer when the category has no entry. Apply is
		/// enabled only for a node that already has an override.
		/// </summary>
		private void comboCatAssigned_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (bInInit)
				return;

			string catName = comboCatAssigned.Text;
			try
			{
				curCategory = categories[catName];
			}
			catch
			{
				curCategory = null;
			}
			if (curCategory == null)
				return;

			if (treeSymbols.SelectedNode != null)
			{
				TreeNode selNode = treeSymbols.SelectedNode;
				if ((selNode.Parent != null) && (curCategory != null))
				{
					curSymbolInfo.catIdNew = curCategory.Id.GetInt();
				}
			}

			string newLayer = "";
			int newCol = 7;
			if (dictCatToLayer.ContainsKey(catName))
			{
				newLayer = dictCatToLayer[catName];
				newCol = (int)dictCatToCol[catName];
			}
			reconstructColumnFromLayerInfo(1, newLayer, newCol, ref tableLayoutPanelSymbols);

			if (bCurNodeHadOverride_Symbols)
				butApply.Enabled = true;
		}
	}
}
