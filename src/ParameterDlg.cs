/*
 * Lets the user choose one Revit parameter for a component and set whether its value or a mapping
 * is used, with a default text. Load reads compName, categoriesList and componentInitialValue, so
 * they must be set before the form is shown. Load copies the initial settings into component and
 * indexes the project parameter definitions bound to the listed categories. The read button
 * samples elements of those categories, classifies each parameter, fills a DataTable bound to the
 * grid and reselects the stored parameter. The radio buttons hide rows, and OK writes the selected
 * parameter's identity into component and sets bComponentSettingsChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using RevitCompat;

namespace RevitToDWG;

/// <summary>
/// The caller reads DialogResult, component and bComponentSettingsChanged once the form has been
/// closed by OK or Cancel.
/// </summary>
public class ParameterDlg : System.Windows.Forms.Form
{
    /// <summary>
    /// Grid column names. Their index order is shared with types4 and is used by index when rows
    /// are filled: 0 name, 1–5 flags, 6 data type text, 7 row key, 8 shared GUID, 9 built-in
    /// parameter value.
    /// </summary>
    private string[] cols4 = new string[]
    {
        "ParName",
        "bIsType",
        "bIsBuiltIn",
        "bIsShared",
        "bIsProject",
        "bIsFamily",
        "Datatype",
        "Key",
        "guid_str",
        "builtin_intval"
    };

    /// <summary>
    /// Column types, paired with cols4 by index when the DataTable columns are created, so both
    /// arrays must keep the same length and order.
    /// </summary>
    private Type[] types4 = new Type[]
    {
        typeof(string),
        typeof(bool),
        typeof(bool),
        typeof(bool),
        typeof(bool),
        typeof(bool),
        typeof(string),
        typeof(string),
        typeof(string),
        typeof(int)
    };

    /// <summary>
    /// Column widths as percentages of the usable grid width. Only the first seven entries are
    /// read, and they add up to 100. For example, a usable width of 800 gives the name column 280
    /// pixels, each flag 64 and the data type 200.
    /// </summary>
    private List<double> relWidthColums4 = new List<double>()
    {
        35.0,
        8.0,
        8.0,
        8.0,
        8.0,
        8.0,
        25.0,
        0.0,
        0.0
    };

    /// <summary>
    /// Shown read-only in textCompName during Load.
    /// </summary>
    public string compName;

    private Document rvDoc;

    /// <summary>
    /// Category ids as integers; they are cast to BuiltInCategory when collecting elements. When
    /// there is exactly one, the "only common" checkbox is disabled.
    /// </summary>
    public List<int> categoriesList;

    /// <summary>
    /// Working copy edited by the dialog; a separate object filled from componentInitialValue in
    /// Load.
    /// </summary>
    public CategoryInfo_Components component;

    /// <summary>
    /// Baseline that component is compared against to compute bComponentSettingsChanged.
    /// </summary>
    public CategoryInfo_Components componentInitialValue;

    /// <summary>
    /// True while Load sets controls, so the change handlers that fire as a result return without
    /// acting.
    /// </summary>
    private bool bInInit;

    /// <summary>
    /// Reassigned for each element in the read step to the name-to-definition map of that element's
    /// category, or to an empty map.
    /// </summary>
    private Dictionary<string, Definition> dict_ProjectParDefinitions;

    /// <summary>
    /// Per category id, the project parameter definitions bound to it by name; only the first
    /// definition seen for a name is stored.
    /// </summary>
    private Dictionary<int, Dictionary<string, Definition>> dict_ProjectParDefinitionsByCatgory;

    /// <summary>
    /// Names for the current element's category, reassigned together with
    /// dict_ProjectParDefinitions.
    /// </summary>
    private List<string> listProjectParameterNames;

    /// <summary>
    /// Per category id, the bound project parameter names in binding order. It is created together
    /// with the matching entry in dict_ProjectParDefinitionsByCatgory.
    /// </summary>
    private Dictionary<int, List<string>> dict_ProjectParameterNamesByCatetory;

    /// <summary>
    /// Per category id, the collected parameters keyed by location letter, kind letter, colon and
    /// name, e.g. "TF:Depth" for a family type parameter.
    /// </summary>
    private Dictionary<int, Dictionary<string, Parameter>> dict_ParametersByCategory;

    /// <summary>
    /// Parameters shown in the grid, with the same keys. OK looks up the selected row's hidden Key
    /// cell here.
    /// </summary>
    private Dictionary<string, Parameter> dictParameters;

    private BindingMap bindingsMap;

    private Categories categories;

    /// <summary>
    /// Pixel width available for the visible columns after row headers and the vertical scrollbar.
    /// </summary>
    private int totWidth;

    /// <summary>
    /// Data source of dgvPars. It is cleared to force a re-read when a read-affecting checkbox
    /// changes.
    /// </summary>
    private DataTable dt_parameters;

    /// <summary>
    /// Set when component differs from componentInitialValue by IsEqualToByParameterDef.
    /// </summary>
    public bool bComponentSettingsChanged;

    /// <summary>
    /// Names bound more than once to the same category. A name is added once per extra occurrence,
    /// so it can appear several times.
    /// </summary>
    private List<string> listDuplicateProjectParameters;
    private TextBox textCompName;
    private Label label1;
    private GroupBox groupBox1;
    private RadioButton radioBoth;
    private RadioButton radioInst;
    private RadioButton radioType;
    private CheckBox checkAnnoPars;
    private CheckBox checkOnlyCommon;
    private DataGridView dgvPars;
    private Button butOK;
    private Button butCancel;
    private Button butReadPar;
    private GroupBox groupBox2;
    private TextBox textDefault;
    private Label label2;
    private RadioButton radioMap;
    private RadioButton radioPar;
    private Label label3;
    private TextBox textParameterName;
    private Label label4;

    /// <summary>
    /// Designer container, disposed in Dispose.
    /// </summary>
    private IContainer components = null;

    /// <summary>
    /// InitializeComponent must run first because the SelectionChanged subscription below needs
    /// dgvPars to exist. The collections are created here because Load and the read step add to
    /// them.
    /// </summary>
    public ParameterDlg()
    {
        InitializeComponent();

        categoriesList = new List<int>();
        dict_ProjectParDefinitions = new Dictionary<string, Definition>();
        dict_ProjectParDefinitionsByCatgory = new Dictionary<int, Dictionary<string, Definition>>();
        dict_ProjectParameterNamesByCatetory = new Dictionary<int, List<string>>();
        dict_ParametersByCategory = new Dictionary<int, Dictionary<string, Parameter>>();
        listDuplicateProjectParameters = new List<string>();

        dgvPars.SelectionChanged += DgvPars_SelectionChanged;
    }

    private void ParameterDlg_Load(object sender, EventArgs e)
    {
        // Setting Checked and Text below raises change events; this flag makes those handlers
        // return early.
        bInInit = true;

        string[] wallFunctionNames = Enum.GetNames(typeof(WallFunction));

        // Default filter: show both instance and type rows, with only the parameters common to all
        // categories.
        radioBoth.Checked = true;
        checkAnnoPars.Checked = false;
        checkOnlyCommon.Checked = true;

        // With a single category, the intersection and the union of parameters are the same
        // dictionary, so the option would change nothing.
        if (categoriesList.Count == 1) checkOnlyCommon.Enabled = false;
        butReadPar.Enabled = true;
        // OK stays disabled until a single row is selected or a setting differs from the initial
        // one.
        butOK.Enabled = false;

        textCompName.Text = compName;

        // Edits go to this separate object so that componentInitialValue remains the comparison
        // baseline.
        component = new CategoryInfo_Components();
        component.setFrom(componentInitialValue);

        // The active document is taken from the command data stored by the application.
        rvDoc = ReviToDWG_App.gCommandData.Application.ActiveUIDocument.Document;
        bindingsMap = rvDoc.ParameterBindings;

        DefinitionBindingMapIterator iter = bindingsMap.ForwardIterator();

        categories = rvDoc.Settings.Categories;

        dt_parameters = new DataTable();

        // DataTable columns are created pairwise from cols4 and types4.
        for (int i = 0; i < cols4.Count(); i++)
            dt_parameters.Columns.Add(cols4[i], types4[i]);

        // Each entry pairs a parameter definition (Key) with its binding (Current).
        while (iter.MoveNext())
        {
            ElementBinding elemBinding = iter.Current as ElementBinding;
            // Only element bindings carry a category set; any other binding is skipped.
            if (elemBinding == null) continue;

            Definition param = iter.Key;

            InternalDefinition param_internal = param as InternalDefinition;

            CategorySet projParameterCategories = elemBinding.Categories;

            List<int> paramCategories = new List<int>();

            // Category ids are gathered as integers through GetInt so they can be compared with
            // categoriesList.
            foreach (Category cat in projParameterCategories)
            {
                paramCategories.Add(cat.Id.GetInt());
            }

            foreach (int catInt in paramCategories)
            {
                // Categories the dialog was not opened for are ignored.
                if (!categoriesList.Contains(catInt)) continue;

                Dictionary<string, Definition> dictCat;
                List<string> listParNames;

                // Both per-category containers are created and added together, so finding the key
                // in one guarantees the other holds it too.
                if (dict_ProjectParDefinitionsByCatgory.ContainsKey(catInt))
                {
                    dictCat = dict_ProjectParDefinitionsByCatgory[catInt];
                    listParNames = dict_ProjectParameterNamesByCatetory[catInt];
                }
                else
                {
                    dictCat = new Dictionary<string, Definition>();
                    listParNames = new List<string>();

                    dict_ProjectParDefinitionsByCatgory.Add(catInt, dictCat);
                    dict_ProjectParameterNamesByCatetory.Add(catInt, listParNames);
                }

                // The first definition with a name is kept; each later one with the same name in
                // this category is only recorded as a duplicate. For example, two definitions
                // named "X", both bound to categories A and B, add "X" to the duplicate list
                // twice.
                if (!dictCat.ContainsKey(param.Name))
                {
                    dictCat.Add(param.Name, param);
                    listParNames.Add(param.Name);
                }
                else
                    listDuplicateProjectParameters.Add(param.Name);
            }
        }

        // Stored settings are shown here; the radio and text change handlers do nothing yet
        // because bInInit is still true.
        textParameterName.Text = component.ParameterName;
        if (component.UseParameterValue)
            radioPar.Checked = true;
        else
            radioMap.Checked = true;
        textDefault.Text = component.DefaultValue;

        // The duplicate names are joined with ", " (e.g. ["A","B"] gives "A, B") and reported
        // through the MULTIPLE_PROJECT_PARS message.
        if (listDuplicateProjectParameters.Count > 0)
        {
            string dupPars = listDuplicateProjectParameters[0];
            for (int i = 1; i < listDuplicateProjectParameters.Count; i++)
                dupPars = dupPars + ", " + listDuplicateProjectParameters[i];
            Utils.MsgFormatString("MULTIPLE_PROJECT_PARS", dupPars);
        }

        // From here on, control changes update component and the OK state.
        bInInit = false;
    }

    private void DgvPars_SelectionChanged(object sender, EventArgs e)
    {
        // Selection changes caused by binding during Load are ignored.
        if (bInInit) return;

        DataGridViewSelectedRowCollection selectedRows = dgvPars.SelectedRows;
        // Exactly one selected row enables OK. This can override the enabled state set by the
        // setting-change handlers.
        butOK.Enabled = selectedRows.Count == 1;
    }

    private void checkAnnoPars_CheckedChanged(object sender, EventArgs e)
    {
        if (bInInit) return;

        // A disabled read button means the table holds read results; changing this option discards
        // them and re-enables reading. Otherwise only the row filter is reapplied.
        if (!butReadPar.Enabled)
        {
            dt_parameters.Clear();
            butReadPar.Enabled = true;
        }
        else
            handleFilterChange();
    }

    private void checkOnlyCommon_CheckedChanged(object sender, EventArgs e)
    {
        if (bInInit) return;

        // Same rule as checkAnnoPars: read results are discarded because the common-only choice is
        // applied while reading.
        if (!butReadPar.Enabled)
        {
            dt_parameters.Clear();
            butReadPar.Enabled = true;
        }
        else
            handleFilterChange();
    }

    /// <summary>
    /// Collects parameters from sample elements of the listed categories, builds the grid and
    /// selects the stored parameter. Instance parameters come from the element and type parameters
    /// from its type element. Each one is tagged as built-in, project or family using the binding
    /// data built in Load. Any system exception is reported through a localized message and written
    /// to the log when one is present.
    /// </summary>
    private void butReadPar_Click(object sender, EventArgs e)
    {
        try
        {
            FilteredElementCollector collector;
            FilteredElementIterator iterator;

            string fName = "";
            string fInfo;
            Dictionary<int, List<string>> dictFamilyNames = new Dictionary<int, List<string>>();
            Dictionary<string, Parameter> dictPars = new Dictionary<string, Parameter>();

            // Becomes true at the first family instance and is not reset inside the loop, so every
            // later element uses the family-versus-project rules.
            bool parsByFamily = false;

            // Results of any previous read are dropped.
            dict_ParametersByCategory.Clear();

            List<BuiltInCategory> categoriesToProcess = new List<BuiltInCategory>();

            foreach (int catInt in categoriesList)
            {

                Autodesk.Revit.DB.Category category;
                // A category id that get_Item rejects, or that yields null, is skipped rather than
                // aborting the read.
                try
                {
                    category = categories.get_Item((BuiltInCategory)catInt);
                }
                catch
                {
                    continue;
                }
                if (category == null) continue;

                categoriesToProcess.Add((BuiltInCategory)catInt);
            }

            // One collector covers all remaining categories at once.
            ElementMulticategoryFilter multiCatFilter = new ElementMulticategoryFilter(categoriesToProcess);

            collector = new FilteredElementCollector(rvDoc).WherePasses(multiCatFilter);
            iterator = collector.GetElementIterator();

            while (iterator.MoveNext())
            {
                Element element = iterator.Current;

                // Type elements are skipped; their parameters are read through the instances'
                // types further down.
                if (element is ElementType) continue;

                Autodesk.Revit.DB.Category elementCategory = element.Category;
                int catId = elementCategory.Id.GetInt();

                fName = "";

                // For family instances, one element per family name and category is sampled;
                // further instances of an already-seen family are skipped.
                if (element is FamilyInstance)
                {
                    FamilyInstance inst = element as FamilyInstance;
                    if (inst == null) continue;
                    parsByFamily = true;
                    FamilySymbol fs = inst.Symbol;
                    if (fs == null) continue;
                    fName = fs.FamilyName;

                    if (dictFamilyNames.ContainsKey(catId))
                    {
                        if (dictFamilyNames[catId].Contains(fName))
                            continue;
                        else
                        {
                            // Parameters of different families in the same category accumulate in
                            // one dictionary.
                            dictPars = dict_ParametersByCategory[catId];
                            dictFamilyNames[catId].Add(fName);
                        }
                    }
                    else
                    {
                        dictFamilyNames.Add(catId, new List<string>());
                        dictFamilyNames[catId].Add(fName);
                        if (!dict_ParametersByCategory.ContainsKey(catId))
                        {
                            dictPars = new Dictionary<string, Parameter>();
                            dict_ParametersByCategory.Add(catId, dictPars);
                        }
                        else
                            dictPars = dict_ParametersByCategory[catId];
                    }
                }
                else
                {
                    // For elements that are not family instances, only the first element of each
                    // category is read.
                    if (dict_ParametersByCategory.ContainsKey(catId))
                        continue;
                    else
                    {
                        dictPars = new Dictionary<string, Parameter>();
                        dict_ParametersByCategory.Add(catId, dictPars);
                    }
                }

                // Project definitions bound to this element's category are used for
                // classification; the map is empty when none are bound.
                if (dict_ProjectParDefinitionsByCatgory.ContainsKey(catId))
                {
                    dict_ProjectParDefinitions = dict_ProjectParDefinitionsByCatgory[catId];
                    listProjectParameterNames = dict_ProjectParameterNamesByCatetory[catId];
                }
                else
                {
                    dict_ProjectParDefinitions = new Dictionary<string, Definition>();
                    listProjectParameterNames = new List<string>();
                }

                // The element's type, read after the instance parameters with the "T" location;
                // null when the element has no type.
                Element typeEl = rvDoc.GetElement(element.GetTypeId());

                string whichParType = "";
                string famName = "";
                ParameterSet parameterSet = element.Parameters;
                string parLoc = "I";
                whichParType = "";
                int builtInVal = -1;

                foreach (Parameter par in parameterSet)
                {
                    builtInVal = -1;
                    Definition parDefinition = par.Definition;
                    string parName = parDefinition.Name;

                    InternalDefinition parDef = parDefinition as InternalDefinition;
                    if (parDef != null)
                    {
                        // A built-in parameter gets kind "B" and keeps its enumeration value.
                        if (parDef.BuiltInParameter != BuiltInParameter.INVALID)
                        {
                            whichParType = "B";
                            builtInVal = (int)parDef.BuiltInParameter;
                        }
                        else
                        {
                            // Before any family instance is seen, every non-built-in parameter
                            // counts as a project parameter.
                            if (!parsByFamily)
                                whichParType = "P";
                            else
                            {
                                // When another parameter in the set has the same name, group and
                                // data type, and the name is not a duplicate binding, both cannot
                                // be told apart by name. If they also match the bound project
                                // definition, the one ParametersMap returns for the name is
                                // treated as the family parameter and the other as the project
                                // parameter. Otherwise this one is the family parameter.
                                if (checkMultiple(parameterSet, par) && !listDuplicateProjectParameters.Contains(parName))
                                {
                                    Definition def = dict_ProjectParDefinitions[parName];
                                    if (parDefinition.GetGroupTypeId().Equals(def.GetGroupTypeId()) &&
                                        parDefinition.GetDataType().Equals(def.GetDataType()))
                                        if (element.ParametersMap.get_Item(parName).Id.GetInt() == par.Id.GetInt())
                                            whichParType = "F";
                                        else
                                            whichParType = "P";
                                    else
                                        whichParType = "F";
                                }
                                else
                                    whichParType = listProjectParameterNames.Contains(parName) ? "P" : "F";
                            }
                        }
                    }

                    rvt_parameter.par_type_enum parType = rvt_parameter.par_type_enum.BuiltIn;
                    famName = "";

                    switch (whichParType)
                    {
                        case "B":
                            parType = rvt_parameter.par_type_enum.BuiltIn;
                            break;
                        case "P":
                            parType = rvt_parameter.par_type_enum.Project;
                            break;
                        case "F":
                            parType = rvt_parameter.par_type_enum.Family;
                            famName = fName;
                            break;
                        default:
                            break;

                    }

                    // Key example: instance location "I", family kind "F" and name "Width" give
                    // "IF:Width". The three-character prefix is stripped again when rows are
                    // built.
                    fInfo = parLoc + whichParType + ":" + parDefinition.Name;
                    // Within a category, only the first parameter with a given key is kept.
                    if (!dictPars.ContainsKey(fInfo))
                    {
                        dictPars.Add(fInfo, par);
                        string guid_str = par.IsShared ? par.GUID.ToString() : "";
                        ForgeTypeId paramType;
                        if (par.StorageType == StorageType.Double)
                        {
                            try
                            {
                                paramType = par.Definition.GetDataType();
                            }
                            catch { paramType = new ForgeTypeId();}
                        }

                    }
                }

                // Type parameters are handled the same way but tagged with location "T", and twins
                // are resolved through the type element's ParametersMap.
                if (typeEl != null)
                {
                    parameterSet = typeEl.Parameters;
                    parLoc = "T";
                    foreach (Parameter par in parameterSet)
                    {
                        builtInVal = -1;
                        Definition parDefinition = par.Definition;
                        string parName = parDefinition.Name;

                        InternalDefinition parDef = parDefinition as InternalDefinition;
                        if (parDef != null)
                        {
                            if (parDef.BuiltInParameter != BuiltInParameter.INVALID)
                            {
                                whichParType = "B";
                                builtInVal = (int)parDef.BuiltInParameter;
                            }
                            else
                            {
                                if (!parsByFamily)
                                    whichParType = "P";
                                else
                                {
                                    if (checkMultiple(parameterSet, par) && !listDuplicateProjectParameters.Contains(parName))
                                    {
                                        Definition def = dict_ProjectParDefinitions[parName];
                                        if (parDefinition.GetGroupTypeId().Equals(def.GetGroupTypeId()) &&
                                            parDefinition.GetDataType().Equals(def.GetDataType()))
                                            if (typeEl.ParametersMap.get_Item(parName).Id.GetInt() == par.Id.GetInt())
                                                whichParType = "F";
                                            else
                                                whichParType = "P";
                                        else
                                            whichParType = "F";
                                    }
                                    else
                                        whichParType = listProjectParameterNames.Contains(parName) ? "P" : "F";
                                }
                            }
                        }

                        fInfo = parLoc + whichParType + ":" + parDefinition.Name;

                        rvt_parameter.par_type_enum parType = rvt_parameter.par_type_enum.BuiltIn;
                        famName = "";

                        switch (whichParType)
                        {
                            case "B":
                                parType = rvt_parameter.par_type_enum.BuiltIn;
                                break;
                            case "P":
                                parType = rvt_parameter.par_type_enum.Project;
                                break;
                            case "F":
                                parType = rvt_parameter.par_type_enum.Family;
                                famName = fName;
                                break;
                            default:
                                break;

                        }

                        if (!dictPars.ContainsKey(fInfo))
                        {
                            dictPars.Add(fInfo, par);
                            string guid_str = par.IsShared ? par.GUID.ToString() : "";
                            if (par.StorageType == StorageType.Double)
                            {
                                ForgeTypeId paramType;
                                try
                                {
                                    paramType = par.Definition.GetDataType();
                                }
                                catch { paramType = new ForgeTypeId(); }

                            }
                        }

                    }
                }
            }

            // dictPars still refers to the empty dictionary created at the top when no element
            // reached the parameter loops; that case ends the read with a message.
            if (dictPars.Count == 0)
            {
                Utils.MsgForm("NO_ELEMENTS_FOUND");
                return;
            }

            dictParameters = new Dictionary<string, Parameter>();
            // Common-only mode keeps a key when every collected category has it, with the same
            // storage type and shared flag, and for doubles the same GetTypeId. The parameter
            // object kept is the one from the first category. For example, A with {IB:Comments,
            // TF:Width} and B with {IB:Comments} keep only IB:Comments.
            if (checkOnlyCommon.Checked)
            {
                dictParameters.Clear();

                Dictionary<string, Parameter> dictPars1, dictPars2;
                string parName = "";
                Parameter parComp = null;
                Parameter parToCompare;
                bool bCommonPar = false;

                List<int> list_Cats = new List<int>();
                foreach (KeyValuePair<int, Dictionary<string, Parameter>> item in dict_ParametersByCategory)
                {
                    list_Cats.Add(item.Key);
                }

                if (list_Cats.Count > 1)
                {
                    dictPars1 = dict_ParametersByCategory[list_Cats[0]];
                    foreach (KeyValuePair<string, Parameter> item in dictPars1)
                    {
                        parName = item.Key;
                        parComp = item.Value;
                        bCommonPar = true;

                        for (int i = 1; i < list_Cats.Count; i++)
                        {
                            dictPars2 = dict_ParametersByCategory[list_Cats[i]];
                            if (!dictPars2.ContainsKey(parName))
                            {
                                bCommonPar = false;
                                break;
                            }
                            parToCompare = dictPars2[parName];
                            if (parComp.StorageType != parToCompare.StorageType ||
                                parComp.IsShared != parToCompare.IsShared)
                            {
                                bCommonPar = false;
                                break;
                            }
                            else if (parComp.StorageType == StorageType.Double)
                            {
                                if (!parComp.GetTypeId().Equals(parToCompare.GetTypeId()))
                                {
                                    bCommonPar = false;
                                    break;
                                }
                            }
                        }
                        if (bCommonPar)
                            dictParameters.Add(parName, parComp);
                    }
                }
                else if (list_Cats.Count == 1)
                    dictParameters = dict_ParametersByCategory[list_Cats[0]];
            }
            else
            {
                // Union mode: for a key found in several categories, the entry met first is kept.
                foreach (KeyValuePair<int, Dictionary<string, Parameter>> item in dict_ParametersByCategory)
                {
                    Dictionary<string, Parameter> dictPars1 = item.Value;
                    foreach (KeyValuePair<string, Parameter> kvp in dictPars1)
                    {
                        if (!dictParameters.ContainsKey(kvp.Key))
                            dictParameters.Add(kvp.Key, kvp.Value);
                    }
                }
            }

            dt_parameters.Clear();

            // saveToSel marks the row that matches the stored parameter, x records that a match
            // was found, and oa holds that row's values. When several rows match, oa ends up with
            // the last one.
            bool saveToSel = false;
            bool x = false;
            object[] oa = null;

            foreach (KeyValuePair<string, Parameter> kvp in dictParameters)
            {
                Parameter par = kvp.Value;
                Definition parDef = par.Definition;
                string parGR = kvp.Key;
                // The text after the three-character prefix is the parameter name; the first
                // letter is the location and the second the kind.
                string parName = parGR.Substring(3);

                bool isTypePar = parGR.Substring(0, 1) == "T";
                bool isBuiltIn = false;
                bool isShared = false;
                bool isProject = false;
                bool isFamily = false;

                switch (parGR.Substring(1, 1))
                {
                    case "B":
                        isBuiltIn = true;
                        break;
                    case "F":
                        isFamily = true;
                        break;
                    case "P":
                        isProject = true;
                        break;
                    default:
                        break;
                }

                isShared = par.IsShared;

                DataRow newRow = dt_parameters.NewRow();
                newRow[cols4[0]] = parName;
                newRow[cols4[1]] = isTypePar;
                newRow[cols4[2]] = isBuiltIn;
                newRow[cols4[3]] = isShared;
                newRow[cols4[4]] = isProject;
                newRow[cols4[5]] = isFamily;
                newRow[cols4[7]] = parGR;

                string guid_str = isShared ? par.GUID.ToString() : "";
                newRow[cols4[8]] = guid_str;
                string datatype = "";

                // The data type text is a resource key chosen from the storage type. Integer
                // storage is split into Yes/No boolean, enumeration (by checkIfEnumeration) and
                // plain integer.
                switch (par.StorageType)
                {
                    case StorageType.Double:
                        datatype = "DT_DOUBLE";
                        break;

                    case StorageType.Integer:
                        if (parDef.GetDataType() == SpecTypeId.Boolean.YesNo)
                            datatype = "DT_BOOLEAN";
                        else
                        {
                            bool isEnumeration = checkIfEnumeration(par);
                            if (isEnumeration)
                                datatype = "DT_ENUMERATION";
                            else
                                datatype = "DT_INTEGER";
                        }
                        break;
                    case StorageType.String:
                        datatype = "DT_STRING";
                        break;
                    case StorageType.ElementId:
                        datatype = "DT_ELEMENTREF";
                        break;
                    case StorageType.None:
                        datatype = "DT_NONE";
                        break;
                }
                newRow[cols4[6]] = ReviToDWG_App.rm.GetString(datatype, ReviToDWG_App.curCulture);

                // Stores the built-in enumeration value, which is INVALID for parameters that are
                // not built-in.
                InternalDefinition defInt = (InternalDefinition)par.Definition;
                newRow[cols4[9]] = (int)defInt.BuiltInParameter;

                // The stored parameter is matched only when a name is stored and the instance/type
                // location agrees. It then matches by built-in value, by shared GUID, or by name
                // plus storage type, where storage value 5 stands for a Yes/No parameter as
                // written by OK.
                if (component.ParameterName.Length > 0 && !saveToSel)
                {
                    if (component.IsTypeParameter == isTypePar)
                    {
                        if (isBuiltIn && (component.ParameterBuiltinInt == (int)defInt.BuiltInParameter))
                            saveToSel = true;
                        else if (isShared && par.GUID == component.ParameterGuid)
                            saveToSel = true;
                        else if (component.ParameterName.CompareTo(parName) == 0)
                        {
                            if (component.ParStorageType == 5)
                            {
                                if (parDef.GetDataType().Equals(SpecTypeId.Boolean.YesNo))
                                    saveToSel = true;
                            }
                            else if ((int)par.StorageType == component.ParStorageType)
                                saveToSel = true;
                        }
                    }
                }

                dt_parameters.Rows.Add(newRow);
                if (saveToSel)
                {
                    oa = newRow.ItemArray;
                    x = true;
                    saveToSel = false;
                }
            }

            try
            {
                dgvPars.DataSource = dt_parameters;
            }
            catch (System.Exception exc1)
            {
                string msg = exc1.Message;
            }

            // The instance/type filter is applied after binding so that the hidden state follows
            // the current radio choice.
            ApplyFilter(ref dgvPars);

            dgvPars.MultiSelect = false;
            totWidth = dgvPars.Width;
            setDgvParsColumsWidth();
            // Headers 0–6 get localized captions and percentage widths. Columns 7–9 stay in the
            // table but are hidden, because OK reads Key and the reselection compares every value.
            for (int i = 0; i < cols4.Count(); i++)
            {
                string caption = "PAR_TABLE_HEADER_" + i.ToString();
                if (i < 7)
                {
                    dgvPars.Columns[i].HeaderText = ReviToDWG_App.rm.GetString(caption, ReviToDWG_App.curCulture);
                    dgvPars.Columns[i].Width = (int)(totWidth * (relWidthColums4[i] / 100.0));
                }
            }
            dgvPars.Columns[7].Visible = false;
            dgvPars.Columns[8].Visible = false;
            dgvPars.Columns[9].Visible = false;

            try
            {
                // Rows are sorted by parameter name.
                dgvPars.Sort(dgvPars.Columns[0], ListSortDirection.Ascending);
            }
            catch(SystemException exc) 
            {
                string msg = exc.Message; 
            }

            dgvPars.AllowUserToAddRows = false;
            dgvPars.AllowUserToDeleteRows = false;
            dgvPars.ReadOnly = true;
            dgvPars.Enabled = true;
            // Any selection made by binding is cleared so that only the matched row ends up
            // selected.
            dgvPars.ClearSelection();
            // The grid is searched rather than using the table index, because sorting changes the
            // row order. A row matches when every boolean, integer and string value equals the
            // saved one. Values of other runtime types are not compared.
            if (x)
            {
                int rowIndex = -1;
                for (int i = 0; i < dgvPars.Rows.Count; i++)
                {
                    DataGridViewRow row = dgvPars.Rows[i];
                    DataRow dr = ((DataRowView)row.DataBoundItem).Row;

                    bool bPlausible = true;
                    object[] oItems = dr.ItemArray;

                    for (int j = 0; j < oItems.Count(); j++)
                    {
                        switch (oa[j].GetType().Name)
                        {
                            case "Boolean":
                                bPlausible = (bool)oItems[j] == (bool)oa[j];
                                break;
                            case "Int32":
                                bPlausible = (int)oItems[j] == (int)oa[j];
                                break;
                            case "String":
                                bPlausible = oItems[j].ToString().CompareTo(oa[j].ToString()) == 0;
                                break;
                        }
                        if (!bPlausible) break;
                    }

                    if (bPlausible)
                    {
                        rowIndex = i;
                        break;
                    }
                }
                if (rowIndex != -1)
                {
                    dgvPars.Rows[rowIndex].Selected = true;
                    // Scrolling is done only for a row that the filter leaves visible and that is
                    // not already on screen.
                    if (dgvPars.Rows[rowIndex].Visible && !dgvPars.Rows[rowIndex].Displayed) dgvPars.FirstDisplayedScrollingRowIndex = rowIndex;
                }
            }
            // A disabled read button marks the table as current; the checkbox handlers rely on
            // this state.
            butReadPar.Enabled = false;
        }
        catch (SystemException exc)
        {
            string caption = ReviToDWG_App.rm.GetString("CATCH_INFO_PARS_FOR_LAYER_COMP", ReviToDWG_App.curCulture);
            Utils.MsgFormatString("CATCH_INFO_MESSAGE", caption);
            if (ReviToDWG_App.log != null) ReviToDWG_App.log.WriteLine("Catch occured, case: " + caption + " , Message: " + exc.Message + ", StackTrace: " + exc.StackTrace);
        }
    }

    /// <summary>
    /// An integer parameter counts as an enumeration when its display string contains any
    /// non-digit. For example, "12" gives false, while "Left", "-5" and "1 200" give true. A null
    /// display string gives false, and so does an empty one because no character fails the test.
    /// </summary>
    private bool checkIfEnumeration(Parameter par)
    {
        bool res = false;

        string strVal = par.AsValueString();
        if (strVal != null)
        {
            bool allDigits = true;
            foreach (char c in strVal) 
            { 
                if (!"0123456789".Contains(c))
                {
                    allDigits = false;
                    break;
                }
            }
            res = !allDigits;
        }
        return res; 
    }

    /// <summary>
    /// Returns true when some other non-built-in parameter in the set, found by a different Id, has
    /// the same name, group type and data type as parTest. Each definition in the set is cast to
    /// InternalDefinition for the built-in test.
    /// </summary>
    private bool checkMultiple(ParameterSet parameters, Parameter parTest)
    {
        bool multiple = false;
        Definition defPar;
        Definition defTest = parTest.Definition;

        foreach (Parameter p in parameters)
        {
            if (p.Id == parTest.Id) continue;
            defPar = p.Definition;
            InternalDefinition intDef = (InternalDefinition)defPar;
            if (intDef.BuiltInParameter != BuiltInParameter.INVALID) continue;
            if (defPar.Name.CompareTo(defTest.Name) != 0) continue;
            if (defPar.GetGroupTypeId().Equals(defTest.GetGroupTypeId()) && defPar.GetDataType().Equals(defTest.GetDataType()))
            {
                multiple = true;
                break;
            }
        }
        return multiple;
    }

    /// <summary>
    /// With "both" checked, every bound row is shown; otherwise a row is shown when its bIsType
    /// flag equals radioType.Checked, so the instance choice shows rows whose flag is false.
    /// Switching a radio button raises CheckedChanged on both buttons, so this runs twice, with the
    /// same result.
    /// </summary>
    private void ApplyFilter(ref DataGridView dgv)
    {
        bool vVisible = false;
        DataRow row = null;
        foreach (DataGridViewRow rw in dgv.Rows)
        {
            if (rw.DataBoundItem == null) continue;
            vVisible = true;
            row = ((DataRowView)rw.DataBoundItem).Row;
            if (!radioBoth.Checked)
                vVisible = (bool)row["bIsType"] == radioType.Checked;
            if (rw.Visible != vVisible)
            {
                // Binding is suspended around the change because the grid refuses to hide the row
                // at the currency manager's position while binding is active.
                CurrencyManager cm = (CurrencyManager)this.BindingContext[dgv.DataSource];
                cm.SuspendBinding();
                rw.Visible = vVisible;
                cm.ResumeBinding();
            }
        }
        // The rows are sorted by name again after filtering; a sort failure is only logged.
        try
        { dgvPars.Sort(dgvPars.Columns[0], ListSortDirection.Ascending); }
        catch (SystemException exc) { string msg = exc.Message; if (ReviToDWG_App.log != null) ReviToDWG_App.log.WriteLine("ParSort catch, Message: " + exc.Message + ", StackTrace: " + exc.StackTrace); }
    }

    /// <summary>
    /// With exactly one selected row, its hidden Key finds the Parameter, whose name, built-in
    /// value, GUID (Guid.Empty when not shared), location and storage type are copied into
    /// component. The default text and the radio choice are stored even when no row is selected.
    /// </summary>
    private void butOK_Click(object sender, EventArgs e)
    {
        DataGridViewSelectedRowCollection selectedRows = dgvPars.SelectedRows;
        if (selectedRows != null)
            if (selectedRows.Count == 1)
            {
                DataGridViewRow selectedRow = selectedRows[0];
                var selCell = selectedRow.Cells["Key"];
                string key = selCell.Value.ToString();
                Parameter selectedPar = dictParameters[key];

                component.ParameterName = selectedPar.Definition.Name;
                InternalDefinition intDef = selectedPar.Definition as InternalDefinition;
                component.ParameterBuiltinInt = (int)intDef.BuiltInParameter;
                component.ParameterGuid = selectedPar.IsShared ? selectedPar.GUID : Guid.Empty;
                component.IsTypeParameter = key.Substring(0, 1) == "T";
                component.ParStorageType = (int)selectedPar.StorageType;
                // Reset so that only an integer enumeration parameter ends with IsAnEnumeration
                // set.
                component.IsAnEnumeration = false;

                Definition parDef = selectedPar.Definition;

                if (selectedPar.StorageType == StorageType.Integer)
                {
                    if (parDef.GetDataType() == SpecTypeId.Boolean.YesNo)
                    {
                        // 5 is stored in place of the integer storage type to mark a Yes/No
                        // parameter; the read step checks for the same value when reselecting.
                        component.ParStorageType = 5;
                    }
                    else
                    {
                        component.ParStorageType = (int)selectedPar.StorageType;
                        if (checkIfEnumeration(selectedPar))
                            component.IsAnEnumeration = true;
                    }
                }
                else
                {
                    component.ParStorageType = (int)selectedPar.StorageType;
                }
            }
        // The default text is written to both ValueIfNotUsed and DefaultValue.
        component.ValueIfNotUsed = textDefault.Text;
        component.UseParameterValue = radioPar.Checked;
        component.DefaultValue = textDefault.Text;
        this.DialogResult = DialogResult.OK;

        // Computed after all fields are set, so the caller sees whether anything differs from the
        // initial settings.
        bComponentSettingsChanged = !component.IsEqualToByParameterDef(componentInitialValue);

        this.Close();
    }

    private void handleFilterChange()
    {
        // Ignores radio changes made during Load.
        if (bInInit) return;
        ApplyFilter(ref dgvPars);
    }

    /// <summary>
    /// Usable width is the grid width minus row headers and, when shown, the vertical scrollbar.
    /// For example, 820 − 41 − 17 = 762 leaves the name column 35% of it, 266 pixels.
    /// </summary>
    private void setDgvParsColumsWidth()
    {
        totWidth = dgvPars.Width - dgvPars.RowHeadersWidth;
        ScrollBar vScrollBar = dgvPars.Controls.OfType<VScrollBar>().First();
        if (vScrollBar.Visible) totWidth -= SystemInformation.VerticalScrollBarWidth;

        for (int i = 0; i < cols4.Count(); i++)
        {
            string caption = "PAR_TABLE_HEADER_" + i.ToString();
            if (i < 7)
            {
                dgvPars.Columns[i].HeaderText = ReviToDWG_App.rm.GetString(caption, ReviToDWG_App.curCulture);
                dgvPars.Columns[i].Width = (int)(totWidth * (relWidthColums4[i] / 100.0));
            }
        }
    }

    private void radioType_CheckedChanged(object sender, EventArgs e)
    {
        handleFilterChange();
    }

    private void radioInst_CheckedChanged(object sender, EventArgs e)
    {
        handleFilterChange();
    }

    private void radioBoth_CheckedChanged(object sender, EventArgs e)
    {
        handleFilterChange();
    }

    private void butCancel_Click(object sender, EventArgs e)
    {
        this.DialogResult = DialogResult.Cancel;
        this.Close();
    }

    /// <summary>
    /// Keeps component in step with the radio choice and enables OK only while the settings differ
    /// from the initial ones.
    /// </summary>
    private void radioPar_CheckedChanged(object sender, EventArgs e)
    {
        if (bInInit) return;

        component.UseParameterValue = radioPar.Checked;

        bComponentSettingsChanged = !component.IsEqualToByParameterDef(componentInitialValue);
        butOK.Enabled = bComponentSettingsChanged;
    }

    private void radioMap_CheckedChanged(object sender, EventArgs e)
    {
        if (bInInit) return;

        // Reads radioPar rather than radioMap, so both handlers of the pair store the same state.
        component.UseParameterValue = radioPar.Checked;

        bComponentSettingsChanged = !component.IsEqualToByParameterDef(componentInitialValue);
        butOK.Enabled = bComponentSettingsChanged;
    }

    private void groupBox2_Enter(object sender, EventArgs e) { }

    /// <summary>
    /// Each edit updates component and enables OK only while the result differs from the initial
    /// settings.
    /// </summary>
    private void textDefault_TextChanged(object sender, EventArgs e)
    {
        if (bInInit) return;

        component.DefaultValue = textDefault.Text;

        bComponentSettingsChanged = !component.IsEqualToByParameterDef(componentInitialValue);
        butOK.Enabled = bComponentSettingsChanged;
    }

    /// <summary>
    /// Releases the designer components, then lets the base form dispose its controls.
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
    /// Designer-built layout: properties come from the form's resources, and the change and click
    /// handlers above are wired here, including Load.
    /// </summary>
    private void InitializeComponent()
    {
    System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ParameterDlg));
    this.textCompName = new System.Windows.Forms.TextBox();
    this.label1 = new System.Windows.Forms.Label();
    this.groupBox1 = new System.Windows.Forms.GroupBox();
    this.radioBoth = new System.Windows.Forms.RadioButton();
    this.radioInst = new System.Windows.Forms.RadioButton();
    this.radioType = new System.Windows.Forms.RadioButton();
    this.checkAnnoPars = new System.Windows.Forms.CheckBox();
    this.checkOnlyCommon = new System.Windows.Forms.CheckBox();
    this.dgvPars = new System.Windows.Forms.DataGridView();
    this.butOK = new System.Windows.Forms.Button();
    this.butCancel = new System.Windows.Forms.Button();
    this.butReadPar = new System.Windows.Forms.Button();
    this.groupBox2 = new System.Windows.Forms.GroupBox();
    this.radioMap = new System.Windows.Forms.RadioButton();
    this.radioPar = new System.Windows.Forms.RadioButton();
    this.textDefault = new System.Windows.Forms.TextBox();
    this.label2 = new System.Windows.Forms.Label();
    this.label3 = new System.Windows.Forms.Label();
    this.textParameterName = new System.Windows.Forms.TextBox();
    this.label4 = new System.Windows.Forms.Label();
    this.groupBox1.SuspendLayout();
    ((System.ComponentModel.ISupportInitialize)(this.dgvPars)).BeginInit();
    this.groupBox2.SuspendLayout();
    this.SuspendLayout();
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
    // groupBox1
    // 
    resources.ApplyResources(this.groupBox1, "groupBox1");
    this.groupBox1.Controls.Add(this.radioBoth);
    this.groupBox1.Controls.Add(this.radioInst);
    this.groupBox1.Controls.Add(this.radioType);
    this.groupBox1.Name = "groupBox1";
    this.groupBox1.TabStop = false;
    // 
    // radioBoth
    // 
    resources.ApplyResources(this.radioBoth, "radioBoth");
    this.radioBoth.Name = "radioBoth";
    this.radioBoth.TabStop = true;
    this.radioBoth.UseVisualStyleBackColor = true;
    this.radioBoth.CheckedChanged += new System.EventHandler(this.radioBoth_CheckedChanged);
    // 
    // radioInst
    // 
    resources.ApplyResources(this.radioInst, "radioInst");
    this.radioInst.Name = "radioInst";
    this.radioInst.TabStop = true;
    this.radioInst.UseVisualStyleBackColor = true;
    this.radioInst.CheckedChanged += new System.EventHandler(this.radioInst_CheckedChanged);
    // 
    // radioType
    // 
    resources.ApplyResources(this.radioType, "radioType");
    this.radioType.Name = "radioType";
    this.radioType.TabStop = true;
    this.radioType.UseVisualStyleBackColor = true;
    this.radioType.CheckedChanged += new System.EventHandler(this.radioType_CheckedChanged);
    // 
    // checkAnnoPars
    // 
    resources.ApplyResources(this.checkAnnoPars, "checkAnnoPars");
    this.checkAnnoPars.Name = "checkAnnoPars";
    this.checkAnnoPars.UseVisualStyleBackColor = true;
    this.checkAnnoPars.CheckedChanged += new System.EventHandler(this.checkAnnoPars_CheckedChanged);
    // 
    // checkOnlyCommon
    // 
    resources.ApplyResources(this.checkOnlyCommon, "checkOnlyCommon");
    this.checkOnlyCommon.Name = "checkOnlyCommon";
    this.checkOnlyCommon.UseVisualStyleBackColor = true;
    this.checkOnlyCommon.CheckedChanged += new System.EventHandler(this.checkOnlyCommon_CheckedChanged);
    // 
    // dgvPars
    // 
    resources.ApplyResources(this.dgvPars, "dgvPars");
    this.dgvPars.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
    this.dgvPars.Name = "dgvPars";
    this.dgvPars.RowTemplate.Height = 33;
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
    // butReadPar
    // 
    resources.ApplyResources(this.butReadPar, "butReadPar");
    this.butReadPar.Name = "butReadPar";
    this.butReadPar.UseVisualStyleBackColor = true;
    this.butReadPar.Click += new System.EventHandler(this.butReadPar_Click);
    // 
    // groupBox2
    // 
    resources.ApplyResources(this.groupBox2, "groupBox2");
    this.groupBox2.Controls.Add(this.radioMap);
    this.groupBox2.Controls.Add(this.radioPar);
    this.groupBox2.Name = "groupBox2";
    this.groupBox2.TabStop = false;
    this.groupBox2.Enter += new System.EventHandler(this.groupBox2_Enter);
    // 
    // radioMap
    // 
    resources.ApplyResources(this.radioMap, "radioMap");
    this.radioMap.Name = "radioMap";
    this.radioMap.TabStop = true;
    this.radioMap.UseVisualStyleBackColor = true;
    this.radioMap.CheckedChanged += new System.EventHandler(this.radioMap_CheckedChanged);
    // 
    // radioPar
    // 
    resources.ApplyResources(this.radioPar, "radioPar");
    this.radioPar.Name = "radioPar";
    this.radioPar.TabStop = true;
    this.radioPar.UseVisualStyleBackColor = true;
    this.radioPar.CheckedChanged += new System.EventHandler(this.radioPar_CheckedChanged);
    // 
    // textDefault
    // 
    resources.ApplyResources(this.textDefault, "textDefault");
    this.textDefault.Name = "textDefault";
    this.textDefault.TextChanged += new System.EventHandler(this.textDefault_TextChanged);
    // 
    // label2
    // 
    resources.ApplyResources(this.label2, "label2");
    this.label2.Name = "label2";
    // 
    // label3
    // 
    resources.ApplyResources(this.label3, "label3");
    this.label3.Name = "label3";
    // 
    // textParameterName
    // 
    resources.ApplyResources(this.textParameterName, "textParameterName");
    this.textParameterName.Name = "textParameterName";
    this.textParameterName.ReadOnly = true;
    // 
    // label4
    // 
    resources.ApplyResources(this.label4, "label4");
    this.label4.Name = "label4";
    // 
    // ParameterDlg
    // 
    resources.ApplyResources(this, "$this");
    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
    this.Controls.Add(this.label4);
    this.Controls.Add(this.textParameterName);
    this.Controls.Add(this.label3);
    this.Controls.Add(this.label2);
    this.Controls.Add(this.textDefault);
    this.Controls.Add(this.groupBox2);
    this.Controls.Add(this.butReadPar);
    this.Controls.Add(this.butOK);
    this.Controls.Add(this.butCancel);
    this.Controls.Add(this.dgvPars);
    this.Controls.Add(this.checkOnlyCommon);
    this.Controls.Add(this.checkAnnoPars);
    this.Controls.Add(this.groupBox1);
    this.Controls.Add(this.textCompName);
    this.Controls.Add(this.label1);
    this.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
    this.Name = "ParameterDlg";
    this.Load += new System.EventHandler(this.ParameterDlg_Load);
    this.groupBox1.ResumeLayout(false);
    this.groupBox1.PerformLayout();
    ((System.ComponentModel.ISupportInitialize)(this.dgvPars)).EndInit();
    this.groupBox2.ResumeLayout(false);
    this.groupBox2.PerformLayout();
    this.ResumeLayout(false);
    this.PerformLayout();

    }
}
