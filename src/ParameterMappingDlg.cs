/*
 * Lets the user edit the part of a shared mapping table that assigns layer values to the values of
 * one component's parameter. Load takes a snapshot of the table, reads the component's storage
 * type and sorts the component's live entries into one lookup, keyed by lower bound, text or
 * yes/no flag, that points back to each entry's table key. The grid is always rebuilt from that
 * lookup. Add, update and delete change both the lookup and the shared table; new entries get
 * negative keys, and existing positive-keyed entries are flagged rather than removed. OK records
 * the result on the component, and any close without OK puts the snapshot back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

namespace RevitToDWG
{
    public class ParameterMappingDlg : Form
    {
        /// <summary>
        /// Set by the caller before the form loads; Load uses it as the key into
        /// dict_ComponentNameToDatabaseId, so a name missing from that dictionary makes Load throw.
        /// </summary>
        public string compName;
        int compId;
        /// <summary>
        /// Storage type code of the component's parameter: 0 to 4 follow the StorageType enum
        /// values (1 integer, 2 double, 3 string, 4 element id), and 5 stands for yes/no, which has
        /// no enum member.
        /// </summary>
        int iStorageType;
        Document rvDoc;
        /// <summary>
        /// Filled in Load; the read-values button treats each item as a BuiltInCategory value.
        /// </summary>
        public List<int> categoriesList;
        CategoryInfo_Components component;
        /// <summary>
        /// Raised while code itself fills the text fields or the grid, so the TextChanged and
        /// SelectionChanged handlers ignore those changes and only react to the user.
        /// </summary>
        bool bInInit;
        /// <summary>
        /// True for double and integer parameters that are not enumerations; it enables the
        /// upper-bound field and lets the value list select several items to form a range.
        /// </summary>
        bool bHasInterval;
        bool bIsBoolean;
        /// <summary>
        /// Must be set before the form loads; its mapping table is edited in place, so other
        /// holders of the layer standard see the changes while the form is open.
        /// </summary>
        public LayerStandard lstd;
        /// <summary>
        /// Only the lookup that matches iStorageType is filled. Each maps a lower bound, text or
        /// flag to a key of the shared mapping table. The sorted ones give the grid its ascending
        /// order.
        /// </summary>
        SortedDictionary<int, int> intEntries;
        SortedDictionary<double, int> dblEntries;
        SortedDictionary<string, int> stringEntries;
        Dictionary<bool, int> boolEntries;
        bool bIsTypePar;
        string parameterName;
        /// <summary>
        /// Backing table of the grid, with columns Lower, Upper, Eps, Value and the hidden integer
        /// Key.
        /// </summary>
        DataTable listData;
        /// <summary>
        /// True while a grid row is loaded for editing; checkContentForNewLine then enables Update
        /// instead of Add.
        /// </summary>
        bool bInUpdateMode;
        CategoryInfo_MappingTableEntry curMappingItemEntry;

        /// <summary>
        /// Largest absolute value among the negative keys in the whole table, across all
        /// components. addToDict counts on from it, so with keys 7, -1 and -3 present the next new
        /// entry gets -4.
        /// </summary>
        int iCountNewItems = 0;
        /// <summary>
        /// Snapshot taken on load: for every table key, the entry together with its bToBeDeleted,
        /// bModified and LayerValue at that moment. Only these three fields are written back on
        /// close.
        /// </summary>
        Dictionary<int, Tuple<CategoryInfo_MappingTableEntry, bool, bool, string>> entriesOnOpen;
        /// <summary>
        /// Set by OK so that FormClosing leaves the edited table as it is.
        /// </summary>
        bool bContentSaved = false;
        /// <summary>
        /// Makes Cancel ask for confirmation before the edits are thrown away.
        /// </summary>
        bool bChangesMade = false;
        /// <summary>
        /// Percent of the usable grid width for Lower, Upper, Eps and Value; the last slot belongs
        /// to the hidden Key column. With a usable width of 460 this gives 92, 92, 92 and 184
        /// pixels.
        /// </summary>
        double[] columnWidth = new double[] { 20, 20, 20, 40, 0};
        /// <summary>
        /// Table key of the grid row loaded for editing; delete and update use it to find the
        /// entry.
        /// </summary>
        int currentKey = 0;


        public ParameterMappingDlg()
        {
            InitializeComponent();

            // These four handlers are wired here; the designer method wires the buttons and text
            // fields.
            dgvMappings.SelectionChanged += new System.EventHandler(this.DgvMappings_SelectionChanged);
            this.listValues.SelectedIndexChanged += new System.EventHandler(this.ListValues_SelectedIndexChanged);
            this.listValues.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.ListValues_MouseDoubleClick);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ParameterMappingDlg_FormClosing);
        }

        /// <summary>
        /// A double click on a value acts like the copy button, using the current selection.
        /// </summary>
        private void ListValues_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            this.butCopyVal_Click(sender, e);
        }

        /// <summary>
        /// Unless OK was pressed, the shared mapping table is set back to its state on opening:
        /// additions are removed, deleted, flagged and updated entries restored.
        /// </summary>
        private void ParameterMappingDlg_FormClosing(object sender, FormClosingEventArgs e)
        {
            // OK sets this before it closes the form. Cancel, the window's close box and the early
            // close inside OK all come through here.
            if (bContentSaved)
                return;

            foreach (KeyValuePair<int, Tuple<CategoryInfo_MappingTableEntry, bool, bool, string>> p in entriesOnOpen)
            {
                p.Value.Item1.bToBeDeleted = p.Value.Item2;
                p.Value.Item1.bModified = p.Value.Item3;
                p.Value.Item1.LayerValue = p.Value.Item4;
            }
            // Building a new dictionary from the snapshot's keys drops entries added in this
            // session and brings back entries that delete removed. The layer standard ends up
            // holding a different dictionary object from the one it held before.
            lstd.dict_CategoryInfo_MappingTable = entriesOnOpen.ToDictionary(p => p.Key, p => p.Value.Item1);
        }

        /// <summary>
        /// Copying is allowed for one value, or for several values only if they form one unbroken
        /// run. Each neighbouring pair in the selected indices must differ by exactly 1, so {2,3,4}
        /// enables the button and {2,4} does not.
        /// </summary>
        private void ListValues_SelectedIndexChanged(object sender, EventArgs e)
        {
            ListBox.SelectedIndexCollection indices = this.listValues.SelectedIndices;
            if (indices.Count > 1)
            {
                bool bValidSelection = true;
                for (int i = 0; i < indices.Count - 1; i++)
                {
                    int a = indices[i];
                    int b = indices[i + 1];
                    if (b - a != 1)
                    {
                        bValidSelection = false;
                        break;
                    }
                }
                butCopyVal.Enabled = bValidSelection;
            }
            else
                butCopyVal.Enabled = (indices.Count == 1);
        }

        /// <summary>
        /// Loads the selected grid row into the edit fields and switches to update mode. The guard
        /// stops this from running while rebuildList or Load changes the grid.
        /// </summary>
        private void DgvMappings_SelectionChanged(object sender, EventArgs e)
        {
            if (bInInit)
                return;

            DataGridViewSelectedRowCollection rows = dgvMappings.SelectedRows;
            // Anything but exactly one selected row, including the cleared selection after a
            // rebuild, leaves update mode without loading anything.
            if (rows == null || rows.Count != 1)
            {
                butUpdate.Enabled = false;
                return;
            }

            DataRow row = listData.NewRow();
            row = ((DataRowView)dgvMappings.SelectedRows[0].DataBoundItem).Row;

            curMappingItemEntry = new CategoryInfo_MappingTableEntry();
            // Filling the text fields would otherwise fire their TextChanged handlers and run the
            // Add/Update enabling logic halfway through the load.
            bInInit = true;
            switch (iStorageType)
            {
                case (int)StorageType.None:
                    break;
                case (int)StorageType.Double:
                    textLower.Text = row["Lower"].ToString();
                    textUpper.Text = row["Upper"].ToString();
                    textTol.Text = row["Eps"].ToString();
                    // The strings were written by rebuildList with ToString, and Convert reads
                    // them back in the same thread culture.
                    curMappingItemEntry.Value_Double_Lower = Convert.ToDouble(textLower.Text);
                    curMappingItemEntry.Value_Double_Upper = Convert.ToDouble(textUpper.Text);
                    curMappingItemEntry.Double_Eps = Convert.ToDouble(textTol.Text);
                    break;
                case (int)StorageType.Integer:
                    textLower.Text = row["Lower"].ToString();
                    textUpper.Text = row["Upper"].ToString();
                    textTol.Text = "";
                    textTol.Text = "";
                    curMappingItemEntry.Value_Int_Lower = Convert.ToInt32(textLower.Text);
                    curMappingItemEntry.Value_Int_Upper = Convert.ToInt32(textUpper.Text);
                    break;
                case (int)StorageType.ElementId:
                case (int)StorageType.String:
                    textLower.Text = row["Lower"].ToString();
                    textUpper.Text = "";
                    textTol.Text = "";
                    curMappingItemEntry.Value_String = textLower.Text;
                    break;
                // Yes/no row: only the exact localized yes text counts as true, and any other text
                // is read as false and shown as the no text.
                case 5:
                    string yesText = row["Lower"].ToString();
                    string cmp = ReviToDWG_App.rm.GetString("BOOL_YES", ReviToDWG_App.curCulture);
                    bool bBoolVal = (yesText.CompareTo(cmp) == 0);
                    yesText = (bBoolVal ? ReviToDWG_App.rm.GetString("BOOL_YES", ReviToDWG_App.curCulture) : ReviToDWG_App.rm.GetString("BOOL_NO", ReviToDWG_App.curCulture));
                    textLower.Text = yesText;
                    textUpper.Text = "";
                    textTol.Text = "";
                    curMappingItemEntry.Value_Boolean = bBoolVal;
                    break;
            }
            // The bound fields are locked, so in update mode only the layer value can change;
            // butCancelUpdate_Click unlocks them again.
            textLower.Enabled = false;
            textUpper.Enabled = false;
            textTol.Enabled = false;
            textValue.Text = row["Value"].ToString();

            // The hidden Key column links the row back to its entry in the shared table.
            currentKey = (int)row["Key"];
            curMappingItemEntry.LayerValue = textValue.Text;

            butAdd.Enabled = false;
            butDel.Enabled = true;
            butUpdate.Enabled = true;
            butCancelUpdate.Enabled = true;
            bInUpdateMode = true;

            bInInit = false;
        }

        /// <summary>
        /// Prepares the form once per opening; the order matters, because the lookups must exist
        /// before rebuildList runs and the snapshot must be taken before anything is flagged.
        /// </summary>
        private void ParameterMappingDlg_Load(object sender, EventArgs e)
        {
            // Kept raised until the end so that setting up the fields and the grid does not
            // trigger the edit handlers.
            bInInit = true;

            butOK.Enabled = false;
            textCompName.Text = compName;
            // The snapshot is taken before the loop below flags mismatched or overlapping entries,
            // so closing without OK also removes those flags.
            entriesOnOpen = lstd.dict_CategoryInfo_MappingTable.ToDictionary(p => p.Key, p => Tuple.Create(p.Value, p.Value.bToBeDeleted, p.Value.bModified, p.Value.LayerValue));

            // Throws if compName or its id is not in the layer standard's dictionaries.
            compId = lstd.dict_ComponentNameToDatabaseId[compName];
            component = lstd.dict_CategoryInfo_Components[compId];

            // Kategorien für Bauteil ermitteln
            categoriesList = PPUtils.getCategoriesList(lstd, component, compId);

            textParameterName.Text = component.ParameterName;

            bIsBoolean = bHasInterval = false;
            // Enumerations stored as integers are matched by single values, not ranges, so
            // bHasInterval stays false for them.
            iStorageType = component.ParStorageType;
            bHasInterval = false;
            switch (iStorageType)
            {
                case (int)StorageType.Double:
                case (int)StorageType.Integer:
                    bHasInterval = !component.IsAnEnumeration;
                    break;
                case 5:     // Boolean
                    bIsBoolean = true;
                    break;
                case (int)StorageType.String:
                    break;
                case (int)StorageType.ElementId:
                    break;
            }

            // Tolerance fields only make sense for double ranges; without an interval the upper
            // bound is disabled as well.
            if (bHasInterval)
            {
                textTol.Enabled = (component.ParStorageType == (int)StorageType.Double);
                textToleranz.Enabled = (component.ParStorageType == (int)StorageType.Double);
            }
            else
            {
                textToleranz.Enabled = false;
                textTol.Enabled = false;
                textUpper.Enabled = false;
            }


            // Reading values from the model is disabled for yes/no, because the list is filled
            // below with the two localized texts.
            butReadParValues.Enabled = !bIsBoolean;

            intEntries = new SortedDictionary<int, int>();
            dblEntries = new SortedDictionary<double, int>();
            stringEntries = new SortedDictionary<string, int>();
            boolEntries = new Dictionary<bool, int>();
            // Walks the whole shared table but indexes only this component's live entries that
            // have a matching type.
            foreach (KeyValuePair<int, CategoryInfo_MappingTableEntry> item in lstd.dict_CategoryInfo_MappingTable)
            {
                CategoryInfo_MappingTableEntry entry = item.Value;
                // Negative keys of every component count here, so keys that addToDict creates
                // never collide with earlier new entries.
                if (item.Key < 0)
                {
                    if (Math.Abs(item.Key) > iCountNewItems)
                    {
                        iCountNewItems = Math.Abs(item.Key);
                    }
                }
                if (entry.Component_ID != compId)
                    continue;
                if (item.Value.bToBeDeleted)
                    continue;

                // Entries stored under another storage type than the component has now are flagged
                // for deletion and not shown.
                if (item.Value.iStorageType != iStorageType)
                {
                    item.Value.bToBeDeleted = true;
                    continue;
                }

                // Auf Bereichsüberlappungen prüfen
                if (checkForOverlap(ref entry))
                    continue;

                // Entries that reach this point passed the type and overlap checks. An entry
                // overlapping one indexed earlier in this loop has already been flagged, so the
                // first one enumerated is kept.
                switch (iStorageType)
                {
                    case (int)StorageType.Double:
                        dblEntries.Add(item.Value.Value_Double_Lower, item.Key);
                        break;
                    case (int)StorageType.Integer:
                        intEntries.Add(item.Value.Value_Int_Lower, item.Key);
                        break;
                    case (int)StorageType.String:
                    case (int)StorageType.ElementId:
                        stringEntries.Add(item.Value.Value_String, item.Key);
                        break;
                    case 5:     // Boolean
                        boolEntries.Add(item.Value.Value_Boolean, item.Key);
                        break;
                }
            }

            // For yes/no the value list offers only the flags that have no mapping yet, and it is
            // disabled once both are mapped.
            if (bIsBoolean)
            {
                string yesText = ReviToDWG_App.rm.GetString("BOOL_YES", ReviToDWG_App.curCulture);
                string noText = ReviToDWG_App.rm.GetString("BOOL_NO", ReviToDWG_App.curCulture);

                if (!boolEntries.ContainsKey(true))
                {
                    listValues.Items.Add(yesText);
                }
                if (!boolEntries.ContainsKey(false))
                {
                    listValues.Items.Add(noText);
                }
                listValues.Enabled = listValues.Items.Count > 0;

                listValues.SelectionMode = SelectionMode.One;
            }
            else
            {
                // Intervals allow several values to be picked, from which the copy button takes
                // the lowest and highest; other types take one value.
                listValues.SelectionMode = (bHasInterval ? SelectionMode.MultiSimple : SelectionMode.One);
            }

            // Set again after the branch above, so the default-tolerance field is enabled only for
            // double ranges.
            textToleranz.Enabled = bHasInterval && component.ParStorageType == (int)StorageType.Double;
            // Default tolerance, written in the current culture. It is copied into the
            // tolerance field of each new double range whose tolerance was left empty.
            if (textToleranz.Enabled)
                textToleranz.Text = (0.1).ToString();


            // Buttons initialisieren
            butAdd.Enabled = false;
            butDel.Enabled = false;
            butUpdate.Enabled = false;
            butCopyVal.Enabled = false;

            // Tabelle initialisieren
            listData = new DataTable();
            listData.Columns.Add("Lower");
            listData.Columns.Add("Upper");
            listData.Columns.Add("Eps");
            listData.Columns.Add("Value");
            listData.Columns.Add("Key", typeof(int));              // wird nicht in Tabelle angezeigt → Zuordnung des aktuell selektierten Eintrages mit der Mappingliste

            dgvMappings.DataSource = listData;

            // Space left for the columns after the vertical scroll bar and the row headers, which
            // the columnWidth percentages split up.
            double gesWidth = dgvMappings.Width - SystemInformation.VerticalScrollBarWidth - dgvMappings.RowHeadersWidth;
            // The loop stops before the last column, so only the four visible columns get a
            // localized header and a width.
            for (int i = 0; i < listData.Columns.Count - 1; i++)
            {
                string sCol = "MAPPING_COL_" + i.ToString();
                dgvMappings.Columns[i].HeaderText = ReviToDWG_App.rm.GetString(sCol, ReviToDWG_App.curCulture);
                dgvMappings.Columns[i].Width = (int)(gesWidth * columnWidth[i] / 100d);
            }
            // Column 4 is Key; it stays in the data but is hidden from the user.
            dgvMappings.Columns[4].Visible = false;

            dgvMappings.AllowUserToAddRows = false;
            dgvMappings.AllowUserToDeleteRows = false;

            butCancelUpdate.Enabled = false;

            // The rows are filled and the selection is cleared, so the form opens in add mode and
            // no row is loaded for editing.
            rebuildList();
            dgvMappings.ClearSelection();

            bInInit = false;
        }


        /// <summary>
        /// Compares the entry against the ones already collected for this component. Ranges are
        /// tested with OverlapsWith (double ranges also by an equal lower bound, their lookup key),
        /// while texts and yes/no values count as overlapping only when equal. On overlap the
        /// passed entry is flagged bToBeDeleted and true is returned.
        /// </summary>
        private bool checkForOverlap(ref CategoryInfo_MappingTableEntry item)
        {
            // Only the lookup for the current storage type is consulted; other type codes, such as
            // 0, report no overlap.
            bool bOverlaps = false;
            switch (iStorageType)
            {
                // The literal cases match the StorageType enum values used elsewhere, with 5 for
                // yes/no.
                case 1:     // Integer
                    bOverlaps = false;
                    foreach (KeyValuePair<int, int> v in intEntries)
                    {
                        // Each lookup value is a table key, so the stored entry is fetched to
                        // compare its full range.
                        CategoryInfo_MappingTableEntry entry = lstd.dict_CategoryInfo_MappingTable[v.Value];
                        if (item.OverlapsWith(entry, component.ParStorageType))
                        {
                            bOverlaps = true;
                            item.bToBeDeleted = true;
                            break;
                        }
                    }
                    break;
                case 2:     // Double
                    bOverlaps = false;
                    foreach (KeyValuePair<double, int> v in dblEntries)
                    {
                        CategoryInfo_MappingTableEntry entry = lstd.dict_CategoryInfo_MappingTable[v.Value];
                        // An equal lower bound also counts as an overlap, because dblEntries is
                        // keyed by lower bound and Add would throw on a duplicate key.
                        if (item.OverlapsWith(entry, component.ParStorageType) || v.Key == item.Value_Double_Lower)
                        {
                            bOverlaps = true;
                            item.bToBeDeleted = true;
                            break;
                        }
                    }
                    break;
                case 3:     // String
                case 4:     // ElementId
                    // Texts and element ids collide only on the same key under the lookup's
                    // comparer.
                    if (stringEntries.ContainsKey(item.Value_String))
                    {
                        item.bToBeDeleted = true;
                        bOverlaps = true;
                    }
                    break;
                case 5:     // Boolean
                    if (boolEntries.ContainsKey(item.Value_Boolean))
                    {
                        item.bToBeDeleted = true;
                        bOverlaps = true;
                    }
                    break;
            }
            return bOverlaps;
        }

        /// <summary>
        /// Collects the distinct values of the component's parameter from the elements of its
        /// categories in the active document, and lists them sorted so they can be copied into the
        /// edit fields.
        /// </summary>
        private void butReadParValues_Click(object sender, EventArgs e)
        {
            // The document is taken from the command data that the add-in keeps globally.
            rvDoc = ReviToDWG_App.gCommandData.Application.ActiveUIDocument.Document;
            Categories categories = rvDoc.Settings.Categories;
            FilteredElementCollector collector;
            List<string> parValues = new List<string>();

            parameterName = component.ParameterName;
            bIsTypePar = component.IsTypeParameter;

            foreach (int catId in categoriesList)
            {
                Category cat;
                // Category ids that the document cannot resolve are skipped, whether the lookup
                // throws or returns null.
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

                collector = new FilteredElementCollector(rvDoc);
                ElementCategoryFilter filter = new ElementCategoryFilter(cat.Id);
                collector.WherePasses(filter);
                FilteredElementIterator iter = collector.GetElementIterator();
                while (iter.MoveNext())
                {
                    Element elem = iter.Current;
                    // Type parameters are read only from element types, and instance parameters
                    // only from elements that are not types.
                    if (bIsTypePar)
                    {
                        if (!(elem is ElementType))
                            continue;
                    }
                    else
                    {
                        if (elem is ElementType)
                            continue;
                    }

                    Parameter par = null;
                    // The first parameter whose definition name compares equal to the component's
                    // parameter name is used.
                    foreach (Parameter p in elem.Parameters)
                    {
                        if (p.Definition.Name.CompareTo(parameterName) == 0)
                        {
                            par = p;
                            break;
                        }
                    }
                    if (par == null)
                        continue;
                    if (!par.HasValue)
                        continue;

                    // Every value is turned into the same text form that the add and copy code
                    // later parse.
                    string sValue = "";
                    switch (iStorageType)
                    {
                        case (int)StorageType.ElementId:
                            sValue = par.AsValueString();
                            break;
                        case (int)StorageType.String:
                            sValue = par.AsString();
                            break;
                        case (int)StorageType.Double:
                            // Keeps digits, dots and a minus only as the first kept character,
                            // which removes unit text: "-12.50 mm" becomes "-12.50". The dot is
                            // then replaced by the add-in culture's separator, giving "-12,50"
                            // where that separator is a comma.
                            string valString = par.AsValueString();
                            sValue = "";
                            foreach (char ch in valString)
                            {
                                if ("0123456789.".Contains(ch) || (ch == '-' && sValue.Length == 0))
                                    sValue += ch;
                            }
                            string decSep = ReviToDWG_App.curCulture.NumberFormat.NumberDecimalSeparator;
                            if (decSep.CompareTo(".") != 0)
                            {
                                if (sValue.IndexOf('.') != -1)
                                    sValue = sValue.Replace('.', decSep[0]);
                            }
                            break;
                        case (int)StorageType.Integer:
                            // Enumerations are listed as "label (number)", for example "Open (2)",
                            // so getIntFromEnumeration can read the number back.
                            if (component.IsAnEnumeration)
                                sValue = par.AsValueString() + " (" + par.AsInteger().ToString() + ")";
                            else
                                sValue = par.AsInteger().ToString();
                            break;
                    }
                    // Values are kept only once across all elements and categories.
                    if (!parValues.Contains(sValue))
                        parValues.Add(sValue);
                }

                // parValues keeps growing across categories, so the list filled after the last
                // category holds the values of all of them.
                listValues.Items.Clear();
                sortListValues(ref parValues);
                foreach (string val in parValues)
                    listValues.Items.Add(val);
            }

            if (listValues.Items.Count == 0)
                Utils.MsgForm("NO_PARAMETER_VALUES_FOUND");
        }

        /// <summary>
        /// Bubble sort: it repeats passes over neighbouring pairs until a pass swaps nothing,
        /// comparing numerically where the type allows. With integers "10","9","2" the passes give
        /// "9","2","10", then "2","9","10", then stop; a plain text order would have put "10"
        /// first.
        /// </summary>
        private void sortListValues(ref List<string> parValues)
        {
            bool bSorted = false;
            while (!bSorted)
            {
                bSorted = true;
                for (int i = 0; i < parValues.Count - 1; i++)
                {
                    bool bSwap = false;
                    string first = parValues[i];
                    string second = parValues[i + 1];
                    switch (iStorageType)
                    {
                        case (int)StorageType.Double:
                            // Convert uses the thread culture, so the values must use that
                            // culture's decimal separator to parse.
                            double dFirst = Convert.ToDouble(first);
                            double dSecond = Convert.ToDouble(second);
                            bSwap = dFirst > dSecond;
                            break;
                        case (int)StorageType.Integer:
                            int iFirst, iSecond;
                            if (component.IsAnEnumeration)
                            {
                                iFirst = getIntFromEnumeration(first);
                                iSecond = getIntFromEnumeration(second);
                            }
                            else
                            {
                                iFirst = Convert.ToInt32(first);
                                iSecond = Convert.ToInt32(second);
                            }
                            bSwap = iFirst > iSecond;
                            break;
                        case (int)StorageType.String:
                        case (int)StorageType.ElementId:
                            bSwap = first.CompareTo(second) > 0;
                            break;
                        case 5:     // Boolean
                            bSwap = first.CompareTo(second) > 0;
                            break;
                    }
                    if (bSwap)
                    {
                        parValues[i] = second;
                        parValues[i + 1] = first;
                        bSorted = false;
                    }
                }
            }
        }

        /// <summary>
        /// Creates a mapping entry from the edit fields. For ranges it rejects reversed bounds and
        /// overlaps with a message. For texts and yes/no, a value that already has an entry only
        /// gets its layer value replaced.
        /// </summary>
        private void butAdd_Click(object sender, EventArgs e)
        {
            CategoryInfo_MappingTableEntry entry = new CategoryInfo_MappingTableEntry();
            entry.LayerValue = textValue.Text;
            entry.Component_ID = compId;
            entry.iStorageType = iStorageType;

            bool bChanges = false;
            switch (iStorageType)
            {
                case 1:     // Integer
                    int val1, val2;
                    val1 = Convert.ToInt32(textLower.Text);
                    val2 = Convert.ToInt32(textUpper.Text);
                    if (val2 < val1)
                    {
                        Utils.MsgForm("SEQUENCE_ERR");
                        // The break leaves the switch, so nothing is added and bChanges stays
                        // false.
                        break;
                    }
                    // Datenstruktur aufbauen
                    entry.Value_Int_Lower = val1;
                    // Range 3 to 7 against an existing 5 to 9 is reported as an overlap by
                    // checkForOverlap, and the entry is not stored.
                    entry.Value_Int_Upper = val2;
                    // Auf Überlappung prüfen
                    if (checkForOverlap(ref entry))
                    {
                        Utils.MsgForm("OVERLAP_ERR");
                        break;
                    }

                    // The new entry gets the next negative table key, and the lookup points its
                    // lower bound at it.
                    int key = addToDict(entry);
                    intEntries.Add(entry.Value_Int_Lower, key);
                    bChanges = true;
                    rebuildList();
                    break;
                case 2:     // Double
                    double dVal1, dVal2, eps;
                    dVal1 = Convert.ToDouble(textLower.Text);
                    dVal2 = Convert.ToDouble(textUpper.Text);
                    // Add is only enabled after checkContentForNewLine has found all three double
                    // fields parseable and filled empty ones from the lower bound and the default
                    // tolerance.
                    eps = Convert.ToDouble(textTol.Text);
                    if (dVal2 < dVal1)
                    {
                        Utils.MsgForm("SEQUENCE_ERR");
                        break;
                    }
                    entry.Value_Double_Lower = dVal1;
                    entry.Value_Double_Upper = dVal2;
                    entry.Double_Eps = eps;
                    // Auf Überlappung prüfen
                    if (checkForOverlap(ref entry))
                    {
                        Utils.MsgForm("OVERLAP_ERR");
                        break;
                    }
                    int key1 = addToDict(entry);
                    bChanges = true;
                    dblEntries.Add(entry.Value_Double_Lower, key1);
                    rebuildList();
                    break;
                case 3:     // String
                case 4:     // ElementId
                    string val = textLower.Text;
                    entry.Value_String = val;

                    // Replacing the layer value of an existing text entry does not set bChanges,
                    // so the edit fields keep their contents.
                    if (stringEntries.ContainsKey(val))
                    {
                        int i = stringEntries[val];
                        CategoryInfo_MappingTableEntry existing = lstd.dict_CategoryInfo_MappingTable[i];
                        if (existing.LayerValue.CompareTo(textValue.Text) != 0)
                        {
                            existing.LayerValue = textValue.Text;
                            bChangesMade = true;
                            butOK.Enabled = true;
                        }
                    }
                    else
                    {
                        int key2 = addToDict(entry);
                        stringEntries.Add(val, key2);
                        bChanges = true;
                    }

                    rebuildList();
                    break;
                case 5:     // Boolean
                    string yesText = ReviToDWG_App.rm.GetString("BOOL_YES", ReviToDWG_App.curCulture);
                    string noText = ReviToDWG_App.rm.GetString("BOOL_NO", ReviToDWG_App.curCulture);

                    string cmp = textLower.Text;
                    // Only the exact localized yes or no text is accepted as a flag.
                    if ((cmp.CompareTo(yesText) != 0) && (cmp.CompareTo(noText) != 0))
                    {
                        Utils.MsgForm("NO_BOOLVAL");
                        break;
                    }
                    bool bValue = cmp.CompareTo(yesText) == 0;
                    if (boolEntries.ContainsKey(bValue))
                    {
                        int iBool = boolEntries[bValue];
                        CategoryInfo_MappingTableEntry existingBool = lstd.dict_CategoryInfo_MappingTable[iBool];
                        if (existingBool.LayerValue.CompareTo(textValue.Text) != 0)
                        {
                            existingBool.LayerValue = textValue.Text;
                            bChangesMade = true;
                            butOK.Enabled = true;
                        }
                    }
                    else
                    {
                        int key3 = addToDict(entry);
                        boolEntries.Add(bValue, key3);
                        bChanges = true;
                    }
                    // The flag is stored on the entry after it has been added to the table and the
                    // lookup.
                    entry.Value_Boolean = bValue;
                    rebuildList();
                    break;

                case 0:     // None
                default:
                    break;
            }

            // After a real addition the fields are emptied and Add is disabled until
            // checkContentForNewLine finds complete input again.
            if (bChanges)
            {
                textValue.Text = "";
                textLower.Text = "";
                textUpper.Text = "";
                textTol.Text = "";
                butAdd.Enabled = false;
                bChangesMade = true;
                butOK.Enabled = true;
            }

            // Keeps the grid out of update mode after an addition.
            dgvMappings.ClearSelection();
        }

        /// <summary>
        /// Stores a new entry under the next free negative key and returns that key. With
        /// iCountNewItems at 3 the entry is stored as -4 and -4 is returned.
        /// </summary>
        private int addToDict(CategoryInfo_MappingTableEntry entry)
        {
            iCountNewItems++;
            lstd.dict_CategoryInfo_MappingTable.Add(-iCountNewItems, entry);

            return -iCountNewItems;
        }

        /// <summary>
        /// Refills the grid from the current type's lookup in its order, skipping flagged entries.
        /// The guard keeps the selection handler from loading rows while they are replaced.
        /// </summary>
        private void rebuildList()
        {
            bInInit = true;
            listData.Clear();
            switch (iStorageType)
            {
                case (int)StorageType.Integer:
                    foreach (KeyValuePair<int, int> v in intEntries)
                    {
                        // Every lookup value must still be a key of the shared table, otherwise
                        // this indexer throws.
                        CategoryInfo_MappingTableEntry entry = lstd.dict_CategoryInfo_MappingTable[v.Value];
                        if (entry.bToBeDeleted)
                            continue;
                        DataRow row = listData.NewRow();
                        row["Lower"] = entry.Value_Int_Lower.ToString();
                        row["Upper"] = entry.Value_Int_Upper.ToString();
                        row["Eps"] = "";
                        row["Value"] = entry.LayerValue;
                        row["Key"] = v.Value;
                        listData.Rows.Add(row);
                    }
                    break;
                case (int)StorageType.Double:
                    foreach (KeyValuePair<double, int> v in dblEntries)
                    {
                        CategoryInfo_MappingTableEntry entry = lstd.dict_CategoryInfo_MappingTable[v.Value];
                        if (entry.bToBeDeleted)
                            continue;
                        DataRow row = listData.NewRow();
                        row["Lower"] = entry.Value_Double_Lower.ToString();
                        row["Upper"] = entry.Value_Double_Upper.ToString();
                        row["Eps"] = entry.Double_Eps.ToString();
                        row["Value"] = entry.LayerValue;
                        row["Key"] = v.Value;
                        listData.Rows.Add(row);
                    }
                    break;
                case (int)StorageType.String:
                case (int)StorageType.ElementId:
                    foreach (KeyValuePair<string, int> v in stringEntries)
                    {
                        CategoryInfo_MappingTableEntry entry = lstd.dict_CategoryInfo_MappingTable[v.Value];
                        if (entry.bToBeDeleted)
                            continue;
                        DataRow row = listData.NewRow();
                        row["Lower"] = entry.Value_String;
                        row["Upper"] = "";
                        row["Eps"] = "";
                        row["Value"] = entry.LayerValue;
                        row["Key"] = v.Value;
                        listData.Rows.Add(row);
                    }
                    break;
                case 5:     // Boolean
                    foreach (KeyValuePair<bool, int> item in boolEntries)
                    {
                        CategoryInfo_MappingTableEntry entry = lstd.dict_CategoryInfo_MappingTable[item.Value];
                        if (entry.bToBeDeleted)
                            continue;
                        DataRow row = listData.NewRow();
                        row["Lower"] = (entry.Value_Boolean ? ReviToDWG_App.rm.GetString("BOOL_YES", ReviToDWG_App.curCulture) : ReviToDWG_App.rm.GetString("BOOL_NO", ReviToDWG_App.curCulture));
                        row["Upper"] = "";
                        row["Eps"] = "";
                        row["Value"] = entry.LayerValue;
                        row["Key"] = item.Value;
                        listData.Rows.Add(row);
                    }
                    break;
            }

            // A rebuild always ends with no selected row, so update mode is never entered by the
            // refill itself.
            dgvMappings.ClearSelection();

            bInInit = false;
        }

        /// <summary>
        /// Copies the picked list values into the bound fields. One value fills the lower bound,
        /// and also the upper bound for intervals. A run of several values uses the first and last
        /// as the range.
        /// </summary>
        private void butCopyVal_Click(object sender, EventArgs e)
        {
            ListBox.SelectedIndexCollection indices = listValues.SelectedIndices;
            if (indices.Count == 1)
            {
                if (component.IsAnEnumeration)
                    textLower.Text = getIntFromEnumeration(listValues.Items[indices[0]].ToString()).ToString();
                else
                    textLower.Text = listValues.Items[indices[0]].ToString();
                if (bHasInterval)
                    textUpper.Text = textLower.Text;
            }
            else
            {
                // Starts low at the item count and high at -1, so any selected index replaces
                // both.
                int iLow = listValues.Items.Count;
                int iHigh = -1;
                foreach (int sel in indices)
                {
                    if (sel < iLow)
                        iLow = sel;
                    if (sel > iHigh)
                        iHigh = sel;
                }
                // The list is sorted ascending, so picking "2.5", "3" and "3.5" gives lower 2.5
                // and upper 3.5.
                textLower.Text = listValues.Items[iLow].ToString();
                textUpper.Text = listValues.Items[iHigh].ToString();
            }
            // Clearing the layer value makes the user enter one before Add becomes enabled.
            textValue.Text = "";
            butCopyVal.Enabled = false;
            listValues.ClearSelected();
        }

        #region Dialog Buttons
        /// <summary>
        /// Removes the entry loaded in update mode. A negative key is removed from the table; a
        /// positive one is only flagged bToBeDeleted. Afterwards its lookup slot is cleared.
        /// </summary>
        private void butDel_Click(object sender, EventArgs e)
        {
            bool bFound = false;
            double dLowerVal = 0;
            int iLowerVal = 0;
            string sLowerVal = "";
            bool bLowerValBoolean = false;

            // Closing without OK undoes both cases: the snapshot brings removed keys back and
            // restores the flag.
            if (currentKey < 0)
            {
                lstd.dict_CategoryInfo_MappingTable.Remove(currentKey);
            }
            else
            {
                CategoryInfo_MappingTableEntry delEntry = lstd.dict_CategoryInfo_MappingTable[currentKey];
                delEntry.bToBeDeleted = true;
            }

            switch (iStorageType)
            {
                // The lookups are keyed by bound or text, so the slot is found by scanning for the
                // table key and removed after the loop ends.
                case (int)StorageType.Double:
                    // aus Dictionary löschen
                    // zuerst Schlüssel auslesen
                    foreach (KeyValuePair<double, int> v in dblEntries)
                    {
                        if (v.Value == currentKey)
                        {
                            bFound = true;
                            dLowerVal = v.Key;
                            break;
                        }
                    }
                    if (bFound)
                        dblEntries.Remove(dLowerVal);
                    break;
                case (int)StorageType.Integer:
                    // aus Dictionary löschen
                    // zuerst Schlüssel auslesen
                    foreach (KeyValuePair<int, int> v in intEntries)
                    {
                        if (v.Value == currentKey)
                        {
                            bFound = true;
                            iLowerVal = v.Key;
                            break;
                        }
                    }
                    if (bFound)
                        intEntries.Remove(iLowerVal);
                    break;
                case (int)StorageType.String:
                case (int)StorageType.ElementId:
                    // aus Dictionary löschen
                    // zuerst Schlüssel auslesen
                    foreach (KeyValuePair<string, int> v in stringEntries)
                    {
                        if (v.Value == currentKey)
                        {
                            bFound = true;
                            sLowerVal = v.Key;
                            break;
                        }
                    }
                    if (bFound)
                        stringEntries.Remove(sLowerVal);
                    break;
                case 5:     // Boolean
                    // aus Dictionary löschen
                    // zuerst Schlüssel auslesen
                    foreach (KeyValuePair<bool, int> v in boolEntries)
                    {
                        if (v.Value == currentKey)
                        {
                            bFound = true;
                            bLowerValBoolean = v.Key;
                            break;
                        }
                    }
                    if (bFound)
                        boolEntries.Remove(bLowerValBoolean);
                    break;
            }

            // The lookup slot must be gone before this rebuild, because a removed negative key
            // could no longer be found in the table.
            rebuildList();
            // Leaves update mode and re-enables the bound fields for a new entry.
            butCancelUpdate_Click(sender, e);
            // Buttons are switched off after the cancel call, so nothing stays enabled until new
            // input or a new selection.
            butUpdate.Enabled = false;
            butCancelUpdate.Enabled = false;
            butAdd.Enabled = false;
            butDel.Enabled = false;
            bChangesMade = true;
            butOK.Enabled = true;
        }

        /// <summary>
        /// Changes only the layer value of the selected entry. The grid row is edited in place
        /// instead of being rebuilt.
        /// </summary>
        private void butUpdate_Click(object sender, EventArgs e)
        {
            if (bInInit)
                return;

            DataGridViewSelectedRowCollection rows = dgvMappings.SelectedRows;
            if (rows.Count < 1)
                return;

            DataRow row = listData.NewRow();
            row = ((DataRowView)dgvMappings.SelectedRows[0].DataBoundItem).Row;

            // Nothing is marked as changed when the layer value is the same as before.
            if (row["Value"].ToString().CompareTo(textValue.Text) != 0)
            {
                row.BeginEdit();
                row["Value"] = textValue.Text;
                row.EndEdit();
                bChangesMade = true;
                butOK.Enabled = true;

                CategoryInfo_MappingTableEntry entry = lstd.dict_CategoryInfo_MappingTable[currentKey];
                entry.LayerValue = textValue.Text;
                // Only entries with positive keys get bModified; negative-keyed entries are left
                // unflagged.
                if (currentKey > 0)
                    entry.bModified = true;
            }

            // Leaves update mode, clears the selection and unlocks the bound fields.
            butCancelUpdate_Click(sender, e);
        }

        /// <summary>
        /// Each of the four text fields re-checks the input on user edits, so Add or Update is
        /// enabled once the input is complete.
        /// </summary>
        private void textLower_TextChanged(object sender, EventArgs e)
        {
            if (bInInit)
                return;

            checkContentForNewLine();
        }

        private void textUpper_TextChanged(object sender, EventArgs e)
        {
            if (bInInit)
                return;

            checkContentForNewLine();
        }

        private void textTol_TextChanged(object sender, EventArgs e)
        {
            if (bInInit)
                return;

            checkContentForNewLine();
        }

        private void textValue_TextChanged(object sender, EventArgs e)
        {
            if (bInInit)
                return;

            checkContentForNewLine();
        }

        /// <summary>
        /// Decides whether the edit fields hold a complete mapping and, if so, enables Add or
        /// Update according to the mode. It only switches buttons on, never off. A layer value is
        /// always required.
        /// </summary>
        private bool checkContentForNewLine()
        {
            bool bEnable = false;

            if (textValue.Text.Length == 0)
                return false;

            switch (iStorageType)
            {
                case (int)StorageType.Double:
                    // Filling an empty upper bound or tolerance fires that field's TextChanged and
                    // runs this method once more. The fields are filled by then, so it does not go
                    // deeper. Lower "2" with default tolerance "0.1" becomes the range 2 to 2 with
                    // tolerance 0.1.
                    if (textUpper.Text.Length == 0)
                        textUpper.Text = textLower.Text;
                    if (textTol.Text.Length == 0)
                        textTol.Text = textToleranz.Text;

                    if (checkDouble(textLower.Text) && checkDouble(textUpper.Text) && checkDouble(textTol.Text))
                    {
                        if ((textLower.Text.Length != 0 && textUpper.Text.Length != 0) && (textTol.Text.Length != 0))
                            bEnable = true;
                    }
                    break;
                case (int)StorageType.Integer:
                    if (textUpper.Text.Length == 0)
                        textUpper.Text = textLower.Text;
                    if (checkInt(textLower.Text) && checkInt(textUpper.Text))
                    {
                        if ((textLower.Text.Length != 0 && textUpper.Text.Length != 0))
                            bEnable = true;
                    }
                    break;
                case (int)StorageType.String:
                case (int)StorageType.ElementId:
                    // Any non-empty text or element id value is enough.
                    bEnable = textLower.Text.Length > 0;
                    break;
                case 5:     // Boolean
                    string yesText = ReviToDWG_App.rm.GetString("BOOL_YES", ReviToDWG_App.curCulture);
                    string noText = ReviToDWG_App.rm.GetString("BOOL_NO", ReviToDWG_App.curCulture);

                    string text = textLower.Text;
                    bEnable = (text.CompareTo(yesText) == 0 || text.CompareTo(noText) == 0);
                    break;
            }

            // Update mode reuses the same check but enables Update instead of Add.
            if (bEnable)
            {
                if (bInUpdateMode)
                {
                    butUpdate.Enabled = true;
                }
                else
                {
                    butAdd.Enabled = true;
                }
            }
            return bEnable;
        }

        /// <summary>
        /// Marks the content as saved, then updates the component's flags from its remaining
        /// entries before closing with OK.
        /// </summary>
        private void butOK_Click(object sender, EventArgs e)
        {
            bContentSaved = true;
            // Counts entries of this component that are not flagged for deletion, including new
            // negative-keyed ones.
            int iMappingEntriesForComponent = 0;
            foreach (KeyValuePair<int, CategoryInfo_MappingTableEntry> item in lstd.dict_CategoryInfo_MappingTable)
            {
                if ((item.Value.Component_ID == compId) && (!item.Value.bToBeDeleted))
                    iMappingEntriesForComponent++;
            }
            // With at least one mapping the component stops using the raw parameter value; with
            // none it uses it again. bModified is set only when the flag actually flips.
            if (iMappingEntriesForComponent > 0)
            {
                if (component.UseParameterValue)
                {
                    component.UseParameterValue = false;
                    component.bModified = true;
                }
            }
            else
            {
                if (!component.UseParameterValue)
                {
                    component.UseParameterValue = true;
                    component.bModified = true;
                }
            }
            // A component that maps values needs a default layer, taken from the matching layer
            // standard component when none is set.
            if (!component.UseParameterValue && component.DefaultValue.Length == 0)
            {
                LayerStandardComponent lstdComp = lstd.getComponent(component.Component);
                if (lstdComp == null)
                {
                    MessageBox.Show(ReviToDWG_App.rm.GetString("SAVE_COMPONENT", ReviToDWG_App.curCulture));
                    // bContentSaved is already true, so this close keeps the edits without
                    // returning OK.
                    this.Close();
                    return;
                }
                else
                    component.DefaultValue = lstdComp.getDefaultLayerName();
                component.bModified = true;
            }

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Asks before discarding changes; the restore itself happens in FormClosing.
        /// </summary>
        private void butCancel_Click(object sender, EventArgs e)
        {
            if (bChangesMade)
            {
                if (Utils.MsgYesNoForm("CHANGES_MADE", false) != DialogResult.Yes)
                    return;
            }
            this.Close();
        }

        /// <summary>
        /// Leaves update mode and unlocks the bound fields the same way Load enables them: the
        /// upper bound for intervals, the tolerance only for double intervals.
        /// </summary>
        private void butCancelUpdate_Click(object sender, EventArgs e)
        {
            dgvMappings.ClearSelection();
            butUpdate.Enabled = false;
            butCancelUpdate.Enabled = false;
            butDel.Enabled = false;
            textLower.Enabled = true;
            textUpper.Enabled = bHasInterval;
            textTol.Enabled = (bHasInterval && iStorageType == (int)StorageType.Double);
            bInUpdateMode = false;
        }
        #endregion

        #region Auxiliary Methods
        /// <summary>
        /// Reads the integer between the first '(' and the first ')'. For "Open (2)" iOpen is 5 and
        /// iClose is 7, so Substring(6, 1) yields "2".
        /// </summary>
        private int getIntFromEnumeration(string str)
        {
            int iOpen = str.IndexOf('(');
            int iClose = str.IndexOf(')');
            return Convert.ToInt32(str.Substring(iOpen + 1, iClose - iOpen - 1));
        }

        /// <summary>
        /// Parses with the thread culture, so "1,5" counts as a number only where the comma is the
        /// decimal separator; empty text fails.
        /// </summary>
        private bool checkDouble(string text)
        {
            double dummy;
            return (Double.TryParse(text, out dummy));
        }

        /// <summary>
        /// Empty text or values beyond the Int32 range fail.
        /// </summary>
        private bool checkInt(string text)
        {
            int dummy;
            return (Int32.TryParse(text, out dummy));
        }
        #endregion

        #region Windows Form Designer generated code
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Disposes the components container when there is one, then the form itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls, applies their localized resources and wires the button and
        /// text-field handlers. The grid is read-only and uses three cell styles.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ParameterMappingDlg));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.label4 = new System.Windows.Forms.Label();
            this.textParameterName = new System.Windows.Forms.TextBox();
            this.butReadParValues = new System.Windows.Forms.Button();
            this.butOK = new System.Windows.Forms.Button();
            this.butCancel = new System.Windows.Forms.Button();
            this.dgvMappings = new System.Windows.Forms.DataGridView();
            this.textCompName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.butAdd = new System.Windows.Forms.Button();
            this.butDel = new System.Windows.Forms.Button();
            this.textToleranz = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.listValues = new System.Windows.Forms.ListBox();
            this.textLower = new System.Windows.Forms.TextBox();
            this.textUpper = new System.Windows.Forms.TextBox();
            this.textTol = new System.Windows.Forms.TextBox();
            this.textValue = new System.Windows.Forms.TextBox();
            this.butCopyVal = new System.Windows.Forms.Button();
            this.butUpdate = new System.Windows.Forms.Button();
            this.butCancelUpdate = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dgvMappings)).BeginInit();
            this.SuspendLayout();
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // textParameterName
            // 
            resources.ApplyResources(this.textParameterName, "textParameterName");
            this.textParameterName.Name = "textParameterName";
            this.textParameterName.ReadOnly = true;
            // 
            // butReadParValues
            // 
            resources.ApplyResources(this.butReadParValues, "butReadParValues");
            this.butReadParValues.Name = "butReadParValues";
            this.butReadParValues.UseVisualStyleBackColor = true;
            this.butReadParValues.Click += new System.EventHandler(this.butReadParValues_Click);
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
            // dgvMappings
            // 
            resources.ApplyResources(this.dgvMappings, "dgvMappings");
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.875F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvMappings.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgvMappings.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.875F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvMappings.DefaultCellStyle = dataGridViewCellStyle2;
            this.dgvMappings.Name = "dgvMappings";
            this.dgvMappings.ReadOnly = true;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.875F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvMappings.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.dgvMappings.RowTemplate.Height = 33;
            // 
            // textCompName
            // 
            resources.ApplyResources(this.textCompName, "textCompName");
            this.textCompName.Name = "textCompName";
            this.textCompName.ReadOnly = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // butAdd
            // 
            resources.ApplyResources(this.butAdd, "butAdd");
            this.butAdd.Name = "butAdd";
            this.butAdd.UseVisualStyleBackColor = true;
            this.butAdd.Click += new System.EventHandler(this.butAdd_Click);
            // 
            // butDel
            // 
            resources.ApplyResources(this.butDel, "butDel");
            this.butDel.Name = "butDel";
            this.butDel.UseVisualStyleBackColor = true;
            this.butDel.Click += new System.EventHandler(this.butDel_Click);
            // 
            // textToleranz
            // 
            resources.ApplyResources(this.textToleranz, "textToleranz");
            this.textToleranz.Name = "textToleranz";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // listValues
            // 
            resources.ApplyResources(this.listValues, "listValues");
            this.listValues.FormattingEnabled = true;
            this.listValues.Name = "listValues";
            // 
            // textLower
            // 
            resources.ApplyResources(this.textLower, "textLower");
            this.textLower.Name = "textLower";
            this.textLower.TextChanged += new System.EventHandler(this.textLower_TextChanged);
            // 
            // textUpper
            // 
            resources.ApplyResources(this.textUpper, "textUpper");
            this.textUpper.Name = "textUpper";
            this.textUpper.TextChanged += new System.EventHandler(this.textUpper_TextChanged);
            // 
            // textTol
            // 
            resources.ApplyResources(this.textTol, "textTol");
            this.textTol.Name = "textTol";
            this.textTol.TextChanged += new System.EventHandler(this.textTol_TextChanged);
            // 
            // textValue
            // 
            resources.ApplyResources(this.textValue, "textValue");
            this.textValue.Name = "textValue";
            this.textValue.TextChanged += new System.EventHandler(this.textValue_TextChanged);
            // 
            // butCopyVal
            // 
            resources.ApplyResources(this.butCopyVal, "butCopyVal");
            this.butCopyVal.Name = "butCopyVal";
            this.butCopyVal.UseVisualStyleBackColor = true;
            this.butCopyVal.Click += new System.EventHandler(this.butCopyVal_Click);
            // 
            // butUpdate
            // 
            resources.ApplyResources(this.butUpdate, "butUpdate");
            this.butUpdate.Name = "butUpdate";
            this.butUpdate.UseVisualStyleBackColor = true;
            this.butUpdate.Click += new System.EventHandler(this.butUpdate_Click);
            // 
            // butCancelUpdate
            // 
            resources.ApplyResources(this.butCancelUpdate, "butCancelUpdate");
            this.butCancelUpdate.Name = "butCancelUpdate";
            this.butCancelUpdate.UseVisualStyleBackColor = true;
            this.butCancelUpdate.Click += new System.EventHandler(this.butCancelUpdate_Click);
            // 
            // ParameterMappingDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.butCancelUpdate);
            this.Controls.Add(this.butUpdate);
            this.Controls.Add(this.butCopyVal);
            this.Controls.Add(this.textValue);
            this.Controls.Add(this.textTol);
            this.Controls.Add(this.textUpper);
            this.Controls.Add(this.textLower);
            this.Controls.Add(this.listValues);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.textToleranz);
            this.Controls.Add(this.butDel);
            this.Controls.Add(this.butAdd);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.textParameterName);
            this.Controls.Add(this.butReadParValues);
            this.Controls.Add(this.butOK);
            this.Controls.Add(this.butCancel);
            this.Controls.Add(this.dgvMappings);
            this.Controls.Add(this.textCompName);
            this.Controls.Add(this.label1);
            this.Name = "ParameterMappingDlg";
            this.Load += new System.EventHandler(this.ParameterMappingDlg_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgvMappings)).EndInit();
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox textParameterName;
        private System.Windows.Forms.Button butReadParValues;
        private System.Windows.Forms.Button butOK;
        private System.Windows.Forms.Button butCancel;
        private System.Windows.Forms.DataGridView dgvMappings;
        private System.Windows.Forms.TextBox textCompName;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button butAdd;
        private System.Windows.Forms.Button butDel;
        /// <summary>
        /// Holds the default tolerance that checkContentForNewLine copies into textTol when a
        /// double range's tolerance is left empty.
        /// </summary>
        private System.Windows.Forms.TextBox textToleranz;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.ListBox listValues;
        private System.Windows.Forms.TextBox textLower;
        private System.Windows.Forms.TextBox textUpper;
        private System.Windows.Forms.TextBox textTol;
        private System.Windows.Forms.TextBox textValue;
        private System.Windows.Forms.Button butCopyVal;
        private System.Windows.Forms.Button butUpdate;
        private System.Windows.Forms.Button butCancelUpdate;
        #endregion
    }
}
