/*
 * Lets the user choose the categories a layer standard component applies to, either from a list of
 * the document's top-level categories or by category type. Load lists the categories by name,
 * checks those with live entries for the component in lstd, and sets the controls from
 * componentInitialValue. OK validates, builds componentValue as an edited copy and sets
 * bComponentSettingsChanged, while category entries are edited directly in
 * lstd.dict_CategoryInfo_Categories. Cancel changes nothing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using RevitCompat;
using Category = Autodesk.Revit.DB.Category;
using CategoryType = Autodesk.Revit.DB.CategoryType;

namespace RevitToDWG
{
    /// <summary>
    /// Chooses for which categories a layer standard component is used: by the categories
    /// checked in the list (DefineByCatUsed; kept as CategoryInfo_Categories entries of the
    /// component in lstd) or by category type (DefineByCategoryType with Model, Annotation,
    /// Analytical), and the value if the component is not used.
    /// </summary>
    public class CategorySelectionForm : Form
    {
        public string compName;
        public LayerStandard lstd;
        /// <summary>
        /// Must be set before the form loads; it is read but not modified.
        /// </summary>
        public CategoryInfo_Components componentInitialValue;
        /// <summary>
        /// Set only by OK, so it stays null after Cancel.
        /// </summary>
        public CategoryInfo_Components componentValue;
        public bool bComponentSettingsChanged = false;
        /// <summary>
        /// Maps category name to id; the dictionary is sorted, so the list is alphabetical, and a
        /// repeated name keeps the last id.
        /// </summary>
        private SortedDictionary<string, int> docCategories = new SortedDictionary<string, int>();
        private RadioButton radioByCatUsed;
        private RadioButton radioByCatType;
        private CheckedListBox listCategories;
        private CheckBox checkModel;
        private CheckBox checkAnnotation;
        private CheckBox checkAnalytical;
        private CheckBox checkIgnoreIfNotUsed;
        private TextBox textValueIfNotUsed;
        private Button butOK;
        private Button butCancel;

        public CategorySelectionForm()
        {
            InitializeComponent();
        }

        private int componentId()
        {
            // compName must be a key of the standard's name-to-id map.
            return lstd.dict_ComponentNameToDatabaseId[compName];
        }

        private void CategorySelectionForm_Load(object sender, EventArgs e)
        {
            Text = compName;
            foreach (Category cat in ReviToDWG_App.gCommandData.Application.ActiveUIDocument.Document.Settings.Categories)
            {
                // Subcategories and Invalid or Internal categories are left out.
                if (cat.Parent != null || cat.CategoryType == CategoryType.Invalid || cat.CategoryType == CategoryType.Internal) continue;
                docCategories[cat.Name] = cat.Id.GetInt();
            }
            int compId = componentId();
            List<int> assigned = new List<int>();
            // Entries marked for deletion stay unchecked.
            foreach (CategoryInfo_Categories entry in lstd.dict_CategoryInfo_Categories.Values)
                if (entry.Component_ID == compId && !entry.bToBeDeleted) assigned.Add(entry.Category_ID);
            foreach (KeyValuePair<string, int> pair in docCategories)
                listCategories.Items.Add(pair.Key, assigned.Contains(pair.Value));

            CategoryInfo_Components c = componentInitialValue;
            // Only DefineByCategoryType picks the mode, so any other component opens in list mode.
            radioByCatType.Checked = c.DefineByCategoryType;
            radioByCatUsed.Checked = !c.DefineByCategoryType;
            checkModel.Checked = c.Model;
            checkAnnotation.Checked = c.Annotation;
            checkAnalytical.Checked = c.Analytical;
            checkIgnoreIfNotUsed.Checked = c.IgnoreIfNotUsed;
            textValueIfNotUsed.Text = c.ValueIfNotUsed;
            // Called directly so the enabling matches even if setting the radios raised no
            // CheckedChanged.
            modeChanged(this, EventArgs.Empty);
        }

        private void modeChanged(object sender, EventArgs e)
        {
            // Only radioByCatUsed is wired, but because the two radios exclude each other it fires
            // on every switch.
            listCategories.Enabled = radioByCatUsed.Checked;
            checkModel.Enabled = checkAnnotation.Enabled = checkAnalytical.Enabled = radioByCatType.Checked;
        }

        private void butOK_Click(object sender, EventArgs e)
        {
            // butOK has no DialogResult, so returning here keeps the form open.
            if (radioByCatUsed.Checked && listCategories.CheckedItems.Count == 0)
            {
                Utils.MsgForm("NO_CATS_SELECTED");
                return;
            }
            CategoryInfo_Components c = componentInitialValue;
            componentValue = new CategoryInfo_Components();
            componentValue.setFrom(c);
            // Categories are chosen only for a component not used for all of them.
            componentValue.AllCategories = false;
            componentValue.DefineByCatUsed = radioByCatUsed.Checked;
            componentValue.DefineByCategoryType = radioByCatType.Checked;
            componentValue.Model = checkModel.Checked;
            componentValue.Annotation = checkAnnotation.Checked;
            componentValue.Analytical = checkAnalytical.Checked;
            componentValue.IgnoreIfNotUsed = checkIgnoreIfNotUsed.Checked;
            componentValue.ValueIfNotUsed = textValueIfNotUsed.Text;
            // A component that was used for all categories always counts as changed, since
            // AllCategories is now false.
            bComponentSettingsChanged = c.AllCategories || c.DefineByCatUsed != componentValue.DefineByCatUsed || c.DefineByCategoryType != componentValue.DefineByCategoryType
                || c.Model != componentValue.Model || c.Annotation != componentValue.Annotation || c.Analytical != componentValue.Analytical
                || c.IgnoreIfNotUsed != componentValue.IgnoreIfNotUsed || c.ValueIfNotUsed != componentValue.ValueIfNotUsed;

            // Category entries of the component: unchecked ones are marked for deletion, newly
            // checked ones are added with a new negative key.
            int compId = componentId();
            List<int> present = new List<int>();
            foreach (CategoryInfo_Categories entry in lstd.dict_CategoryInfo_Categories.Values)
            {
                if (entry.Component_ID != compId) continue;
                string name = null;
                // Reverse lookup of the entry's category; entries for categories not in the list
                // are left as they are.
                foreach (KeyValuePair<string, int> pair in docCategories) if (pair.Value == entry.Category_ID) name = pair.Key;
                if (name == null) continue;
                bool isChecked = listCategories.CheckedItems.Contains(name);
                // Equal flags mean the entry's state must flip: a deleted entry that is checked is
                // revived, and a live one that is unchecked is marked deleted.
                if (entry.bToBeDeleted == isChecked)
                {
                    entry.bToBeDeleted = !isChecked;
                    bComponentSettingsChanged = true;
                }
                // Revived and unchanged entries count as present, so the loop below doesn't add
                // them again.
                present.Add(entry.Category_ID);
            }
            int newKey = -1;
            // Whatever the key order, newKey ends one below the smallest key, or -1 when no key is
            // negative; e.g. keys 5, -1, -3 give -4, and decrementing keeps the new keys unique.
            foreach (int key in lstd.dict_CategoryInfo_Categories.Keys) if (key <= newKey) newKey = key - 1;
            foreach (string name in listCategories.CheckedItems)
            {
                if (present.Contains(docCategories[name])) continue;
                CategoryInfo_Categories entry = new CategoryInfo_Categories();
                entry.Component_ID = compId;
                entry.Category_ID = docCategories[name];
                lstd.dict_CategoryInfo_Categories.Add(newKey--, entry);
                bComponentSettingsChanged = true;
            }
            // Setting DialogResult closes the form only after lstd and componentValue are updated.
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            System.Resources.ResourceManager rm = ReviToDWG_App.rm;
            System.Globalization.CultureInfo culture = ReviToDWG_App.GetCulture();
            radioByCatUsed = new RadioButton { Text = "By categories", Location = new Point(12, 12), Size = new Size(200, 24) };
            listCategories = new CheckedListBox { CheckOnClick = true, Location = new Point(12, 40), Size = new Size(300, 250) };
            radioByCatType = new RadioButton { Text = "By category type", Location = new Point(330, 12), Size = new Size(200, 24) };
            checkModel = new CheckBox { Text = rm.GetString("CAT_TYPE_MODEL", culture), Location = new Point(345, 40), Size = new Size(185, 24) };
            checkAnnotation = new CheckBox { Text = rm.GetString("CAT_TYPE_ANNOTATION", culture), Location = new Point(345, 66), Size = new Size(185, 24) };
            checkAnalytical = new CheckBox { Text = rm.GetString("CAT_TYPE_ANAYTICAL", culture), Location = new Point(345, 92), Size = new Size(185, 24) };
            checkIgnoreIfNotUsed = new CheckBox { Text = "Ignore if not used", Location = new Point(330, 140), Size = new Size(200, 24) };
            Label labelValue = new Label { Text = "Value if not used", Location = new Point(330, 170), Size = new Size(200, 18) };
            textValueIfNotUsed = new TextBox { Location = new Point(330, 190), Size = new Size(200, 20) };
            butOK = new Button { Text = "OK", Location = new Point(374, 300), Size = new Size(75, 23) };
            butCancel = new Button { Text = "Cancel", Location = new Point(455, 300), Size = new Size(75, 23), DialogResult = DialogResult.Cancel };
            radioByCatUsed.CheckedChanged += modeChanged;
            butOK.Click += butOK_Click;
            Controls.AddRange(new Control[] { radioByCatUsed, listCategories, radioByCatType, checkModel, checkAnnotation, checkAnalytical,
                checkIgnoreIfNotUsed, labelValue, textValueIfNotUsed, butOK, butCancel });
            ClientSize = new Size(542, 335);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            CancelButton = butCancel;
            Load += CategorySelectionForm_Load;
        }
    }
}
