namespace RevitToDWG {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class WinFormStrings {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal WinFormStrings() {
        }

        /// <summary>
        /// Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("RevitToDWG.WinFormStrings", typeof(WinFormStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        /// Overrides the current thread's CurrentUICulture property for all
        /// resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }


        public static string ALL_TYPES_INVALID {
            get {
                return ResourceManager.GetString("ALL_TYPES_INVALID", resourceCulture);
            }
        }
        public static string ANNO_ASSIGNMENT_MOD {
            get {
                return ResourceManager.GetString("ANNO_ASSIGNMENT_MOD", resourceCulture);
            }
        }
        public static string ANNO_DISABLED {
            get {
                return ResourceManager.GetString("ANNO_DISABLED", resourceCulture);
            }
        }
        public static string APPDATA_NOT_ALLOWED {
            get {
                return ResourceManager.GetString("APPDATA_NOT_ALLOWED", resourceCulture);
            }
        }
        public static string ATT_BLOCK_NOT_IN_TEMPLATE {
            get {
                return ResourceManager.GetString("ATT_BLOCK_NOT_IN_TEMPLATE", resourceCulture);
            }
        }
        public static string ATT_GEO_DATA_INVALID {
            get {
                return ResourceManager.GetString("ATT_GEO_DATA_INVALID", resourceCulture);
            }
        }
        public static string ATTRIBUTE {
            get {
                return ResourceManager.GetString("ATTRIBUTE", resourceCulture);
            }
        }
        public static string ATTS_UNASSIGNED_OPT_0 {
            get {
                return ResourceManager.GetString("ATTS_UNASSIGNED_OPT_0", resourceCulture);
            }
        }
        public static string ATTS_UNASSIGNED_OPT_1 {
            get {
                return ResourceManager.GetString("ATTS_UNASSIGNED_OPT_1", resourceCulture);
            }
        }
        public static string ATTS_UNASSIGNED_OPT_2 {
            get {
                return ResourceManager.GetString("ATTS_UNASSIGNED_OPT_2", resourceCulture);
            }
        }
        public static string ATTS_UNASSIGNED_OPT_3 {
            get {
                return ResourceManager.GetString("ATTS_UNASSIGNED_OPT_3", resourceCulture);
            }
        }
        public static string AUTO_BLOCK_NO_TYPE_USED {
            get {
                return ResourceManager.GetString("AUTO_BLOCK_NO_TYPE_USED", resourceCulture);
            }
        }
        public static string BLNAME_FIX_SETTINGS {
            get {
                return ResourceManager.GetString("BLNAME_FIX_SETTINGS", resourceCulture);
            }
        }
        public static string BLNAME_UNIQUE_TYPES_ONLY {
            get {
                return ResourceManager.GetString("BLNAME_UNIQUE_TYPES_ONLY", resourceCulture);
            }
        }
        public static string BLOCK_EMPTY {
            get {
                return ResourceManager.GetString("BLOCK_EMPTY", resourceCulture);
            }
        }
        public static string BLOCK_UNMOD_NO_ATT_BLOCK {
            get {
                return ResourceManager.GetString("BLOCK_UNMOD_NO_ATT_BLOCK", resourceCulture);
            }
        }
        public static string BLOCKS_DISABLED {
            get {
                return ResourceManager.GetString("BLOCKS_DISABLED", resourceCulture);
            }
        }
        public static string BLOCKS_MISSING_IN_TEMPLATE {
            get {
                return ResourceManager.GetString("BLOCKS_MISSING_IN_TEMPLATE", resourceCulture);
            }
        }
        public static string BOOL_NO {
            get {
                return ResourceManager.GetString("BOOL_NO", resourceCulture);
            }
        }
        public static string BOOL_YES {
            get {
                return ResourceManager.GetString("BOOL_YES", resourceCulture);
            }
        }
        public static string BUT_ABOUT {
            get {
                return ResourceManager.GetString("BUT_ABOUT", resourceCulture);
            }
        }
        public static string BUT_DATA_STRING_ABOUT {
            get {
                return ResourceManager.GetString("BUT_DATA_STRING_ABOUT", resourceCulture);
            }
        }
        public static string BUT_DATA_STRING_EXPORT {
            get {
                return ResourceManager.GetString("BUT_DATA_STRING_EXPORT", resourceCulture);
            }
        }
        public static string BUT_DATA_STRING_HELP {
            get {
                return ResourceManager.GetString("BUT_DATA_STRING_HELP", resourceCulture);
            }
        }
        public static string BUT_DATA_STRING_LICENSE {
            get {
                return ResourceManager.GetString("BUT_DATA_STRING_LICENSE", resourceCulture);
            }
        }
        public static string BUT_DATA_STRING_SPACES {
            get {
                return ResourceManager.GetString("BUT_DATA_STRING_SPACES", resourceCulture);
            }
        }
        public static string BUT_EXPORT {
            get {
                return ResourceManager.GetString("BUT_EXPORT", resourceCulture);
            }
        }
        public static string BUT_HELP {
            get {
                return ResourceManager.GetString("BUT_HELP", resourceCulture);
            }
        }
        public static string BUT_LICENSE {
            get {
                return ResourceManager.GetString("BUT_LICENSE", resourceCulture);
            }
        }
        public static string BUT_SPACES {
            get {
                return ResourceManager.GetString("BUT_SPACES", resourceCulture);
            }
        }
        public static string CANT_CREATE_HKCU {
            get {
                return ResourceManager.GetString("CANT_CREATE_HKCU", resourceCulture);
            }
        }
        public static string CANT_EXPORT_VIEW_TYPE {
            get {
                return ResourceManager.GetString("CANT_EXPORT_VIEW_TYPE", resourceCulture);
            }
        }
        public static string CAT_TYPE_ANAYTICAL {
            get {
                return ResourceManager.GetString("CAT_TYPE_ANAYTICAL", resourceCulture);
            }
        }
        public static string CAT_TYPE_ANNOTATION {
            get {
                return ResourceManager.GetString("CAT_TYPE_ANNOTATION", resourceCulture);
            }
        }
        public static string CAT_TYPE_MODEL {
            get {
                return ResourceManager.GetString("CAT_TYPE_MODEL", resourceCulture);
            }
        }
        public static string CATCH_INFO_MESSAGE {
            get {
                return ResourceManager.GetString("CATCH_INFO_MESSAGE", resourceCulture);
            }
        }
        public static string CATCH_INFO_PARS_FOR_LAYER_COMP {
            get {
                return ResourceManager.GetString("CATCH_INFO_PARS_FOR_LAYER_COMP", resourceCulture);
            }
        }
        public static string CD_ATT_DEF_MISSING {
            get {
                return ResourceManager.GetString("CD_ATT_DEF_MISSING", resourceCulture);
            }
        }
        public static string CD_ATT_NOT_SELECTED {
            get {
                return ResourceManager.GetString("CD_ATT_NOT_SELECTED", resourceCulture);
            }
        }
        public static string CD_COL_ACCURACY {
            get {
                return ResourceManager.GetString("CD_COL_ACCURACY", resourceCulture);
            }
        }
        public static string CD_COL_PAR {
            get {
                return ResourceManager.GetString("CD_COL_PAR", resourceCulture);
            }
        }
        public static string CD_COL_PREFIX {
            get {
                return ResourceManager.GetString("CD_COL_PREFIX", resourceCulture);
            }
        }
        public static string CD_COL_SUFFIX {
            get {
                return ResourceManager.GetString("CD_COL_SUFFIX", resourceCulture);
            }
        }
        public static string CD_COL_SUPPR_ZEROES {
            get {
                return ResourceManager.GetString("CD_COL_SUPPR_ZEROES", resourceCulture);
            }
        }
        public static string CD_COL_UNIT {
            get {
                return ResourceManager.GetString("CD_COL_UNIT", resourceCulture);
            }
        }
        public static string CD_COL_UNIT_SYMBOL {
            get {
                return ResourceManager.GetString("CD_COL_UNIT_SYMBOL", resourceCulture);
            }
        }
        public static string CD_UNITNAME_NOT_FOUND {
            get {
                return ResourceManager.GetString("CD_UNITNAME_NOT_FOUND", resourceCulture);
            }
        }
        public static string CFG_DIR_MISSING {
            get {
                return ResourceManager.GetString("CFG_DIR_MISSING", resourceCulture);
            }
        }
        public static string CHANGES_MADE {
            get {
                return ResourceManager.GetString("CHANGES_MADE", resourceCulture);
            }
        }
        public static string CHECK_AUTO_ANNO_TEXT {
            get {
                return ResourceManager.GetString("CHECK_AUTO_ANNO_TEXT", resourceCulture);
            }
        }
        public static string COLOR_WRONG {
            get {
                return ResourceManager.GetString("COLOR_WRONG", resourceCulture);
            }
        }
        public static string COMMAND_EXCEPTION {
            get {
                return ResourceManager.GetString("COMMAND_EXCEPTION", resourceCulture);
            }
        }
        public static string COMP_AREA_PLINE {
            get {
                return ResourceManager.GetString("COMP_AREA_PLINE", resourceCulture);
            }
        }
        public static string COMP_LEN_UNDEFINED {
            get {
                return ResourceManager.GetString("COMP_LEN_UNDEFINED", resourceCulture);
            }
        }
        public static string COMP_NAME_DUPLICAT {
            get {
                return ResourceManager.GetString("COMP_NAME_DUPLICAT", resourceCulture);
            }
        }
        public static string COMP_NAME_DUPLICATE {
            get {
                return ResourceManager.GetString("COMP_NAME_DUPLICATE", resourceCulture);
            }
        }
        public static string COMP_NAME_EMPTY {
            get {
                return ResourceManager.GetString("COMP_NAME_EMPTY", resourceCulture);
            }
        }
        public static string COMP_SPACE_PLINE {
            get {
                return ResourceManager.GetString("COMP_SPACE_PLINE", resourceCulture);
            }
        }
        public static string CONF_ADD_PROBLEM {
            get {
                return ResourceManager.GetString("CONF_ADD_PROBLEM", resourceCulture);
            }
        }
        public static string CONF_DATA_CHAGED {
            get {
                return ResourceManager.GetString("CONF_DATA_CHAGED", resourceCulture);
            }
        }
        public static string CONFIG_DEL_ERR {
            get {
                return ResourceManager.GetString("CONFIG_DEL_ERR", resourceCulture);
            }
        }
        public static string CONFIG_SETTINGS_NOT_FOUND {
            get {
                return ResourceManager.GetString("CONFIG_SETTINGS_NOT_FOUND", resourceCulture);
            }
        }
        public static string CONTENT_LAYOUT {
            get {
                return ResourceManager.GetString("CONTENT_LAYOUT", resourceCulture);
            }
        }
        public static string CONTENT_MAIN_MODEL {
            get {
                return ResourceManager.GetString("CONTENT_MAIN_MODEL", resourceCulture);
            }
        }
        public static string CONTENT_RVT_LINK {
            get {
                return ResourceManager.GetString("CONTENT_RVT_LINK", resourceCulture);
            }
        }
        public static string CONTENT_RVT_LINK_XREF {
            get {
                return ResourceManager.GetString("CONTENT_RVT_LINK_XREF", resourceCulture);
            }
        }
        public static string CONTEXT_LIST_FOR_FIRST_COMPONENT {
            get {
                return ResourceManager.GetString("CONTEXT_LIST_FOR_FIRST_COMPONENT", resourceCulture);
            }
        }
        public static string CONTEXT_NOT_ALLOW {
            get {
                return ResourceManager.GetString("CONTEXT_NOT_ALLOW", resourceCulture);
            }
        }
        public static string COPY {
            get {
                return ResourceManager.GetString("COPY", resourceCulture);
            }
        }
        public static string COPY_FAILED {
            get {
                return ResourceManager.GetString("COPY_FAILED", resourceCulture);
            }
        }
        public static string COPY_OK {
            get {
                return ResourceManager.GetString("COPY_OK", resourceCulture);
            }
        }
        public static string CREATE_ATT {
            get {
                return ResourceManager.GetString("CREATE_ATT", resourceCulture);
            }
        }
        public static string CREATE_DIR_FAILED {
            get {
                return ResourceManager.GetString("CREATE_DIR_FAILED", resourceCulture);
            }
        }
        public static string CUSTOM {
            get {
                return ResourceManager.GetString("CUSTOM", resourceCulture);
            }
        }
        public static string DEL_CONF_ASK {
            get {
                return ResourceManager.GetString("DEL_CONF_ASK", resourceCulture);
            }
        }
        public static string DELETE_LAYER_ASSIGNMENT_WARNING {
            get {
                return ResourceManager.GetString("DELETE_LAYER_ASSIGNMENT_WARNING", resourceCulture);
            }
        }
        public static string DELETE_LAYERSTD_CONFIRM {
            get {
                return ResourceManager.GetString("DELETE_LAYERSTD_CONFIRM", resourceCulture);
            }
        }
        public static string DELIMITER_MISSING {
            get {
                return ResourceManager.GetString("DELIMITER_MISSING", resourceCulture);
            }
        }
        public static string DELIMITER_MISSING_FIXED_LENGTH {
            get {
                return ResourceManager.GetString("DELIMITER_MISSING_FIXED_LENGTH", resourceCulture);
            }
        }
        public static string DG_ANNO_COL1 {
            get {
                return ResourceManager.GetString("DG_ANNO_COL1", resourceCulture);
            }
        }
        public static string DG_ANNO_COL2 {
            get {
                return ResourceManager.GetString("DG_ANNO_COL2", resourceCulture);
            }
        }
        public static string DG_ANNO_COL3 {
            get {
                return ResourceManager.GetString("DG_ANNO_COL3", resourceCulture);
            }
        }
        public static string DG_ANNO_COL4 {
            get {
                return ResourceManager.GetString("DG_ANNO_COL4", resourceCulture);
            }
        }
        public static string DG_PAR_ASSIGNMENT_COL1 {
            get {
                return ResourceManager.GetString("DG_PAR_ASSIGNMENT_COL1", resourceCulture);
            }
        }
        public static string DG_PAR_ASSIGNMENT_COL2 {
            get {
                return ResourceManager.GetString("DG_PAR_ASSIGNMENT_COL2", resourceCulture);
            }
        }
        public static string DIR_CREATE_PROBLEM {
            get {
                return ResourceManager.GetString("DIR_CREATE_PROBLEM", resourceCulture);
            }
        }
        public static string DIR_EXISTS {
            get {
                return ResourceManager.GetString("DIR_EXISTS", resourceCulture);
            }
        }
        public static string DIR_MISSING_IN_CONFIG {
            get {
                return ResourceManager.GetString("DIR_MISSING_IN_CONFIG", resourceCulture);
            }
        }
        public static string DIR_NO_WRITE_ACCESS {
            get {
                return ResourceManager.GetString("DIR_NO_WRITE_ACCESS", resourceCulture);
            }
        }
        public static string DLG_EXPORT {
            get {
                return ResourceManager.GetString("DLG_EXPORT", resourceCulture);
            }
        }
        public static string DLG_EXPORT_NO_PERM {
            get {
                return ResourceManager.GetString("DLG_EXPORT_NO_PERM", resourceCulture);
            }
        }
        public static string DLG_EXPORT_ONLY {
            get {
                return ResourceManager.GetString("DLG_EXPORT_ONLY", resourceCulture);
            }
        }
        public static string DLG_SPACES {
            get {
                return ResourceManager.GetString("DLG_SPACES", resourceCulture);
            }
        }
        public static string DOLLAR_INVALID_DEL {
            get {
                return ResourceManager.GetString("DOLLAR_INVALID_DEL", resourceCulture);
            }
        }
        public static string DOOR_WIN_DISABLED {
            get {
                return ResourceManager.GetString("DOOR_WIN_DISABLED", resourceCulture);
            }
        }
        public static string DT_BOOLEAN {
            get {
                return ResourceManager.GetString("DT_BOOLEAN", resourceCulture);
            }
        }
        public static string DT_DOUBLE {
            get {
                return ResourceManager.GetString("DT_DOUBLE", resourceCulture);
            }
        }
        public static string DT_ELEMENTREF {
            get {
                return ResourceManager.GetString("DT_ELEMENTREF", resourceCulture);
            }
        }
        public static string DT_ENUMERATION {
            get {
                return ResourceManager.GetString("DT_ENUMERATION", resourceCulture);
            }
        }
        public static string DT_INTEGER {
            get {
                return ResourceManager.GetString("DT_INTEGER", resourceCulture);
            }
        }
        public static string DT_NONE {
            get {
                return ResourceManager.GetString("DT_NONE", resourceCulture);
            }
        }
        public static string DT_STRING {
            get {
                return ResourceManager.GetString("DT_STRING", resourceCulture);
            }
        }
        public static string DWG_DIR_EMPTY {
            get {
                return ResourceManager.GetString("DWG_DIR_EMPTY", resourceCulture);
            }
        }
        public static string DWG_DIR_ERROR {
            get {
                return ResourceManager.GetString("DWG_DIR_ERROR", resourceCulture);
            }
        }
        public static string DWGNAME_DUPLICATE {
            get {
                return ResourceManager.GetString("DWGNAME_DUPLICATE", resourceCulture);
            }
        }
        public static string ELEMENTS_SELECTED {
            get {
                return ResourceManager.GetString("ELEMENTS_SELECTED", resourceCulture);
            }
        }
        public static string EMPTY_EXPORT_SETTING {
            get {
                return ResourceManager.GetString("EMPTY_EXPORT_SETTING", resourceCulture);
            }
        }
        public static string EMPTY_STRING {
            get {
                return ResourceManager.GetString("EMPTY_STRING", resourceCulture);
            }
        }
        public static string ERR_CONFIG_MISSING_KEY {
            get {
                return ResourceManager.GetString("ERR_CONFIG_MISSING_KEY", resourceCulture);
            }
        }
        public static string ERR_CR_SPACE {
            get {
                return ResourceManager.GetString("ERR_CR_SPACE", resourceCulture);
            }
        }
        public static string ERR_CREATE_BLOCK {
            get {
                return ResourceManager.GetString("ERR_CREATE_BLOCK", resourceCulture);
            }
        }
        public static string ERR_DOOR_WIN_CFG {
            get {
                return ResourceManager.GetString("ERR_DOOR_WIN_CFG", resourceCulture);
            }
        }
        public static string ERR_DWG_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERR_DWG_NOT_FOUND", resourceCulture);
            }
        }
        public static string ERR_FILE_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERR_FILE_NOT_FOUND", resourceCulture);
            }
        }
        public static string ERR_INSERT_BLOCK {
            get {
                return ResourceManager.GetString("ERR_INSERT_BLOCK", resourceCulture);
            }
        }
        public static string ERR_LANG_STRINGS {
            get {
                return ResourceManager.GetString("ERR_LANG_STRINGS", resourceCulture);
            }
        }
        public static string ERR_NO_TEMPLATE {
            get {
                return ResourceManager.GetString("ERR_NO_TEMPLATE", resourceCulture);
            }
        }
        public static string ERR_PROC_DWG {
            get {
                return ResourceManager.GetString("ERR_PROC_DWG", resourceCulture);
            }
        }
        public static string ERR_PROCESSING_NOT_COMPLETED {
            get {
                return ResourceManager.GetString("ERR_PROCESSING_NOT_COMPLETED", resourceCulture);
            }
        }
        public static string ERR_READ_BLOCK {
            get {
                return ResourceManager.GetString("ERR_READ_BLOCK", resourceCulture);
            }
        }
        public static string ERR_READ_LAYOUTS {
            get {
                return ResourceManager.GetString("ERR_READ_LAYOUTS", resourceCulture);
            }
        }
        public static string ERR_SAVE_DRAWING {
            get {
                return ResourceManager.GetString("ERR_SAVE_DRAWING", resourceCulture);
            }
        }
        public static string ERR_SHEET {
            get {
                return ResourceManager.GetString("ERR_SHEET", resourceCulture);
            }
        }
        public static string ERROR_COMMIT {
            get {
                return ResourceManager.GetString("ERROR_COMMIT", resourceCulture);
            }
        }
        public static string ERROR_EXT_DLL {
            get {
                return ResourceManager.GetString("ERROR_EXT_DLL", resourceCulture);
            }
        }
        public static string EXP_COMF_SYMB_STATUS_MULTIPLE {
            get {
                return ResourceManager.GetString("EXP_COMF_SYMB_STATUS_MULTIPLE", resourceCulture);
            }
        }
        public static string EXP_COMF_SYMB_STATUS_NO_ATTLIST {
            get {
                return ResourceManager.GetString("EXP_COMF_SYMB_STATUS_NO_ATTLIST", resourceCulture);
            }
        }
        public static string EXP_COMF_SYMB_STATUS_NONE {
            get {
                return ResourceManager.GetString("EXP_COMF_SYMB_STATUS_NONE", resourceCulture);
            }
        }
        public static string EXP_COMF_SYMB_STATUS_NOT_ACTIVE {
            get {
                return ResourceManager.GetString("EXP_COMF_SYMB_STATUS_NOT_ACTIVE", resourceCulture);
            }
        }
        public static string EXP_CONF_MISSING {
            get {
                return ResourceManager.GetString("EXP_CONF_MISSING", resourceCulture);
            }
        }
        public static string EXP_SETTING_MISSING {
            get {
                return ResourceManager.GetString("EXP_SETTING_MISSING", resourceCulture);
            }
        }
        public static string EXP_UNIT_0 {
            get {
                return ResourceManager.GetString("EXP_UNIT_0", resourceCulture);
            }
        }
        public static string EXP_UNIT_1 {
            get {
                return ResourceManager.GetString("EXP_UNIT_1", resourceCulture);
            }
        }
        public static string EXP_UNIT_2 {
            get {
                return ResourceManager.GetString("EXP_UNIT_2", resourceCulture);
            }
        }
        public static string EXP_UNIT_3 {
            get {
                return ResourceManager.GetString("EXP_UNIT_3", resourceCulture);
            }
        }
        public static string EXP_UNIT_4 {
            get {
                return ResourceManager.GetString("EXP_UNIT_4", resourceCulture);
            }
        }
        public static string EXP_UNIT_5 {
            get {
                return ResourceManager.GetString("EXP_UNIT_5", resourceCulture);
            }
        }
        public static string EXPORT_EXCEPTION {
            get {
                return ResourceManager.GetString("EXPORT_EXCEPTION", resourceCulture);
            }
        }
        public static string HAS_TO_CLOSE {
            get {
                return ResourceManager.GetString("HAS_TO_CLOSE", resourceCulture);
            }
        }
        public static string ID_STR_SUPPORT {
            get {
                return ResourceManager.GetString("ID_STR_SUPPORT", resourceCulture);
            }
        }
        public static string INVALID_CHAR {
            get {
                return ResourceManager.GetString("INVALID_CHAR", resourceCulture);
            }
        }
        public static string KONF_NOT_FOUND {
            get {
                return ResourceManager.GetString("KONF_NOT_FOUND", resourceCulture);
            }
        }
        public static string L_ASSIGN_COL_Color {
            get {
                return ResourceManager.GetString("L_ASSIGN_COL_Color", resourceCulture);
            }
        }
        public static string L_ASSIGN_COL_ColorSec {
            get {
                return ResourceManager.GetString("L_ASSIGN_COL_ColorSec", resourceCulture);
            }
        }
        public static string L_ASSIGN_COL_Layer {
            get {
                return ResourceManager.GetString("L_ASSIGN_COL_Layer", resourceCulture);
            }
        }
        public static string L_ASSIGN_COL_LayerSec {
            get {
                return ResourceManager.GetString("L_ASSIGN_COL_LayerSec", resourceCulture);
            }
        }
        public static string L_ASSIGN_COL_SubCategory {
            get {
                return ResourceManager.GetString("L_ASSIGN_COL_SubCategory", resourceCulture);
            }
        }
        public static string L_ASSIGN_COLCategory {
            get {
                return ResourceManager.GetString("L_ASSIGN_COLCategory", resourceCulture);
            }
        }
        public static string L_CONTEXT_OPT_Constant {
            get {
                return ResourceManager.GetString("L_CONTEXT_OPT_Constant", resourceCulture);
            }
        }
        public static string L_CONTEXT_OPT_ElementType {
            get {
                return ResourceManager.GetString("L_CONTEXT_OPT_ElementType", resourceCulture);
            }
        }
        public static string L_CONTEXT_OPT_Material {
            get {
                return ResourceManager.GetString("L_CONTEXT_OPT_Material", resourceCulture);
            }
        }
        public static string L_CONTEXT_OPT_Parameter {
            get {
                return ResourceManager.GetString("L_CONTEXT_OPT_Parameter", resourceCulture);
            }
        }
        public static string L_CONTEXT_OPT_Phase {
            get {
                return ResourceManager.GetString("L_CONTEXT_OPT_Phase", resourceCulture);
            }
        }
        public static string L_CONTEXT_OPT_Projection {
            get {
                return ResourceManager.GetString("L_CONTEXT_OPT_Projection", resourceCulture);
            }
        }
        public static string L_CONTEXT_OPT_Representation {
            get {
                return ResourceManager.GetString("L_CONTEXT_OPT_Representation", resourceCulture);
            }
        }
        public static string L_CONTEXT_OPT_Scale {
            get {
                return ResourceManager.GetString("L_CONTEXT_OPT_Scale", resourceCulture);
            }
        }
        public static string L_CONTEXT_OPT_Status {
            get {
                return ResourceManager.GetString("L_CONTEXT_OPT_Status", resourceCulture);
            }
        }
        public static string L_CONTEXT_OPT_UserDefinedPerCategory {
            get {
                return ResourceManager.GetString("L_CONTEXT_OPT_UserDefinedPerCategory", resourceCulture);
            }
        }
        public static string L_CONTEXT_OPT_UserDefinedPerCategoryAndRepresentation {
            get {
                return ResourceManager.GetString("L_CONTEXT_OPT_UserDefinedPerCategoryAndRepresentation", resourceCulture);
            }
        }
        public static string L_CONTEXT_OPT_UserDefinedPerExport {
            get {
                return ResourceManager.GetString("L_CONTEXT_OPT_UserDefinedPerExport", resourceCulture);
            }
        }
        public static string L_SP_CAT_1 {
            get {
                return ResourceManager.GetString("L_SP_CAT_1", resourceCulture);
            }
        }
        public static string L_SP_CAT_2 {
            get {
                return ResourceManager.GetString("L_SP_CAT_2", resourceCulture);
            }
        }
        public static string L_SP_CAT_3 {
            get {
                return ResourceManager.GetString("L_SP_CAT_3", resourceCulture);
            }
        }
        public static string L_SP_CAT_4 {
            get {
                return ResourceManager.GetString("L_SP_CAT_4", resourceCulture);
            }
        }
        public static string L_STD_COL_AllCategories {
            get {
                return ResourceManager.GetString("L_STD_COL_AllCategories", resourceCulture);
            }
        }
        public static string L_STD_COL_Automatic {
            get {
                return ResourceManager.GetString("L_STD_COL_Automatic", resourceCulture);
            }
        }
        public static string L_STD_COL_CategoriesBtn {
            get {
                return ResourceManager.GetString("L_STD_COL_CategoriesBtn", resourceCulture);
            }
        }
        public static string L_STD_COL_Component {
            get {
                return ResourceManager.GetString("L_STD_COL_Component", resourceCulture);
            }
        }
        public static string L_STD_COL_Context {
            get {
                return ResourceManager.GetString("L_STD_COL_Context", resourceCulture);
            }
        }
        public static string L_STD_COL_Delimiter {
            get {
                return ResourceManager.GetString("L_STD_COL_Delimiter", resourceCulture);
            }
        }
        public static string L_STD_COL_FixedSize {
            get {
                return ResourceManager.GetString("L_STD_COL_FixedSize", resourceCulture);
            }
        }
        public static string L_STD_COL_Length {
            get {
                return ResourceManager.GetString("L_STD_COL_Length", resourceCulture);
            }
        }
        public static string L_STD_COL_MappingBtn {
            get {
                return ResourceManager.GetString("L_STD_COL_MappingBtn", resourceCulture);
            }
        }
        public static string L_STD_COL_Omittable {
            get {
                return ResourceManager.GetString("L_STD_COL_Omittable", resourceCulture);
            }
        }
        public static string L_STD_COL_Optional {
            get {
                return ResourceManager.GetString("L_STD_COL_Optional", resourceCulture);
            }
        }
        public static string L_STD_COL_ParameterBtn {
            get {
                return ResourceManager.GetString("L_STD_COL_ParameterBtn", resourceCulture);
            }
        }
        public static string L_STD_COL_Values {
            get {
                return ResourceManager.GetString("L_STD_COL_Values", resourceCulture);
            }
        }
        public static string L_STD_COL_ValuesBtn {
            get {
                return ResourceManager.GetString("L_STD_COL_ValuesBtn", resourceCulture);
            }
        }
        public static string L_STD_LIST_COL_Context {
            get {
                return ResourceManager.GetString("L_STD_LIST_COL_Context", resourceCulture);
            }
        }
        public static string L_STD_LIST_COL_Desc {
            get {
                return ResourceManager.GetString("L_STD_LIST_COL_Desc", resourceCulture);
            }
        }
        public static string L_STD_LIST_COL_Desc1 {
            get {
                return ResourceManager.GetString("L_STD_LIST_COL_Desc1", resourceCulture);
            }
        }
        public static string L_STD_LIST_COL_Value {
            get {
                return ResourceManager.GetString("L_STD_LIST_COL_Value", resourceCulture);
            }
        }
        public static string L_STD_LIST_COL_Value1 {
            get {
                return ResourceManager.GetString("L_STD_LIST_COL_Value1", resourceCulture);
            }
        }
        public static string L_STD_USE {
            get {
                return ResourceManager.GetString("L_STD_USE", resourceCulture);
            }
        }
        public static string L_STD_VALUE_Any {
            get {
                return ResourceManager.GetString("L_STD_VALUE_Any", resourceCulture);
            }
        }
        public static string L_STD_VALUE_Constant {
            get {
                return ResourceManager.GetString("L_STD_VALUE_Constant", resourceCulture);
            }
        }
        public static string L_STD_VALUE_ContextList {
            get {
                return ResourceManager.GetString("L_STD_VALUE_ContextList", resourceCulture);
            }
        }
        public static string L_STD_VALUE_DependentList {
            get {
                return ResourceManager.GetString("L_STD_VALUE_DependentList", resourceCulture);
            }
        }
        public static string L_STD_VALUE_FixedList {
            get {
                return ResourceManager.GetString("L_STD_VALUE_FixedList", resourceCulture);
            }
        }
        public static string L_STD_VALUE_FixedList_Omittable {
            get {
                return ResourceManager.GetString("L_STD_VALUE_FixedList_Omittable", resourceCulture);
            }
        }
        public static string L_STD_VALUE_LcLetters {
            get {
                return ResourceManager.GetString("L_STD_VALUE_LcLetters", resourceCulture);
            }
        }
        public static string L_STD_VALUE_Letters {
            get {
                return ResourceManager.GetString("L_STD_VALUE_Letters", resourceCulture);
            }
        }
        public static string L_STD_VALUE_List {
            get {
                return ResourceManager.GetString("L_STD_VALUE_List", resourceCulture);
            }
        }
        public static string L_STD_VALUE_MappingTable {
            get {
                return ResourceManager.GetString("L_STD_VALUE_MappingTable", resourceCulture);
            }
        }
        public static string L_STD_VALUE_Numbers {
            get {
                return ResourceManager.GetString("L_STD_VALUE_Numbers", resourceCulture);
            }
        }
        public static string L_STD_VALUE_UcLetters {
            get {
                return ResourceManager.GetString("L_STD_VALUE_UcLetters", resourceCulture);
            }
        }
        public static string L_STD_VALUES {
            get {
                return ResourceManager.GetString("L_STD_VALUES", resourceCulture);
            }
        }
        public static string L_STD_VALUES_AUTOMATIC {
            get {
                return ResourceManager.GetString("L_STD_VALUES_AUTOMATIC", resourceCulture);
            }
        }
        public static string LANG_KEY_MISSING {
            get {
                return ResourceManager.GetString("LANG_KEY_MISSING", resourceCulture);
            }
        }
        public static string LAYER_ASSIGNMENT_CHANGE_OPT1 {
            get {
                return ResourceManager.GetString("LAYER_ASSIGNMENT_CHANGE_OPT1", resourceCulture);
            }
        }
        public static string LAYER_ASSIGNMENT_CHANGE_OPT2 {
            get {
                return ResourceManager.GetString("LAYER_ASSIGNMENT_CHANGE_OPT2", resourceCulture);
            }
        }
        public static string LAYER_ASSIGNMENT_CHANGE_OPT3 {
            get {
                return ResourceManager.GetString("LAYER_ASSIGNMENT_CHANGE_OPT3", resourceCulture);
            }
        }
        public static string LAYER_ASSIGNMENT_COL_PROJECTION {
            get {
                return ResourceManager.GetString("LAYER_ASSIGNMENT_COL_PROJECTION", resourceCulture);
            }
        }
        public static string LAYER_ASSIGNMENT_COL_SECTION {
            get {
                return ResourceManager.GetString("LAYER_ASSIGNMENT_COL_SECTION", resourceCulture);
            }
        }
        public static string LAYER_CONF_ALREADY_EXISTS {
            get {
                return ResourceManager.GetString("LAYER_CONF_ALREADY_EXISTS", resourceCulture);
            }
        }
        public static string LAYER_CONF_RENAME_FAILED {
            get {
                return ResourceManager.GetString("LAYER_CONF_RENAME_FAILED", resourceCulture);
            }
        }
        public static string LAYER_CONF_RENAME_UPDATE_FAILED {
            get {
                return ResourceManager.GetString("LAYER_CONF_RENAME_UPDATE_FAILED", resourceCulture);
            }
        }
        public static string LAYER_FILE_CREATE_PROBLEM {
            get {
                return ResourceManager.GetString("LAYER_FILE_CREATE_PROBLEM", resourceCulture);
            }
        }
        public static string LAYER_RESTORE_ERR {
            get {
                return ResourceManager.GetString("LAYER_RESTORE_ERR", resourceCulture);
            }
        }
        public static string LAYER_RESTORE_ERR_EXPLANATION {
            get {
                return ResourceManager.GetString("LAYER_RESTORE_ERR_EXPLANATION", resourceCulture);
            }
        }
        public static string LAYER_RESTORE_ERR_EXPLANATION_1 {
            get {
                return ResourceManager.GetString("LAYER_RESTORE_ERR_EXPLANATION_1", resourceCulture);
            }
        }
        public static string LAYER_RESTORE_ERR_EXPLANATION_2 {
            get {
                return ResourceManager.GetString("LAYER_RESTORE_ERR_EXPLANATION_2", resourceCulture);
            }
        }
        public static string LAYER_RESTORE_ERR_EXPLANATION_3 {
            get {
                return ResourceManager.GetString("LAYER_RESTORE_ERR_EXPLANATION_3", resourceCulture);
            }
        }
        public static string LAYER_STD_DEFAULT_COPY {
            get {
                return ResourceManager.GetString("LAYER_STD_DEFAULT_COPY", resourceCulture);
            }
        }
        public static string LENGTH_ZERO {
            get {
                return ResourceManager.GetString("LENGTH_ZERO", resourceCulture);
            }
        }
        public static string LIST_EXP_CONFIGS {
            get {
                return ResourceManager.GetString("LIST_EXP_CONFIGS", resourceCulture);
            }
        }
        public static string LST_HAS_CAT_DEP_COMPS {
            get {
                return ResourceManager.GetString("LST_HAS_CAT_DEP_COMPS", resourceCulture);
            }
        }
        public static string LST_NO_NAME {
            get {
                return ResourceManager.GetString("LST_NO_NAME", resourceCulture);
            }
        }
        public static string LST_NONE {
            get {
                return ResourceManager.GetString("LST_NONE", resourceCulture);
            }
        }
        public static string LSTD_COMP_NOT_SAVED {
            get {
                return ResourceManager.GetString("LSTD_COMP_NOT_SAVED", resourceCulture);
            }
        }
        public static string LSTD_NOT_AVAILABLE {
            get {
                return ResourceManager.GetString("LSTD_NOT_AVAILABLE", resourceCulture);
            }
        }
        public static string LSTD_NOT_SAVED {
            get {
                return ResourceManager.GetString("LSTD_NOT_SAVED", resourceCulture);
            }
        }
        public static string MAPPING_COL_0 {
            get {
                return ResourceManager.GetString("MAPPING_COL_0", resourceCulture);
            }
        }
        public static string MAPPING_COL_1 {
            get {
                return ResourceManager.GetString("MAPPING_COL_1", resourceCulture);
            }
        }
        public static string MAPPING_COL_2 {
            get {
                return ResourceManager.GetString("MAPPING_COL_2", resourceCulture);
            }
        }
        public static string MAPPING_COL_3 {
            get {
                return ResourceManager.GetString("MAPPING_COL_3", resourceCulture);
            }
        }
        public static string MAPPING_DLG_ASSIGNED {
            get {
                return ResourceManager.GetString("MAPPING_DLG_ASSIGNED", resourceCulture);
            }
        }
        public static string MAPPING_DLG_REVIT_ELEMENT {
            get {
                return ResourceManager.GetString("MAPPING_DLG_REVIT_ELEMENT", resourceCulture);
            }
        }
        public static string MAT_IN_CONFIG {
            get {
                return ResourceManager.GetString("MAT_IN_CONFIG", resourceCulture);
            }
        }
        public static string MERGE_DWG {
            get {
                return ResourceManager.GetString("MERGE_DWG", resourceCulture);
            }
        }
        public static string MERGE_FAILED {
            get {
                return ResourceManager.GetString("MERGE_FAILED", resourceCulture);
            }
        }
        public static string MSG_ANALYZING {
            get {
                return ResourceManager.GetString("MSG_ANALYZING", resourceCulture);
            }
        }
        public static string MSG_FILE_COL_INVALID {
            get {
                return ResourceManager.GetString("MSG_FILE_COL_INVALID", resourceCulture);
            }
        }
        public static string MSG_FILE_HEADER_MISSING {
            get {
                return ResourceManager.GetString("MSG_FILE_HEADER_MISSING", resourceCulture);
            }
        }
        public static string MSG_FILE_NOT_FOUND {
            get {
                return ResourceManager.GetString("MSG_FILE_NOT_FOUND", resourceCulture);
            }
        }
        public static string MSG_FILE_OPEN_ERROR {
            get {
                return ResourceManager.GetString("MSG_FILE_OPEN_ERROR", resourceCulture);
            }
        }
        public static string MSG_LAYOUT1 {
            get {
                return ResourceManager.GetString("MSG_LAYOUT1", resourceCulture);
            }
        }
        public static string MSG_NO_CONF_DIR {
            get {
                return ResourceManager.GetString("MSG_NO_CONF_DIR", resourceCulture);
            }
        }
        public static string MSG_PROCESS_ANNOTATIONS {
            get {
                return ResourceManager.GetString("MSG_PROCESS_ANNOTATIONS", resourceCulture);
            }
        }
        public static string MSG_PROCESS_BLOCKS {
            get {
                return ResourceManager.GetString("MSG_PROCESS_BLOCKS", resourceCulture);
            }
        }
        public static string MSG_PROCESS_DOOR_WIN {
            get {
                return ResourceManager.GetString("MSG_PROCESS_DOOR_WIN", resourceCulture);
            }
        }
        public static string MSG_PROCESS_SYMBOLS {
            get {
                return ResourceManager.GetString("MSG_PROCESS_SYMBOLS", resourceCulture);
            }
        }
        public static string MSG_PROCESS_WALLS {
            get {
                return ResourceManager.GetString("MSG_PROCESS_WALLS", resourceCulture);
            }
        }
        public static string MSG_SETTING_NOT_FOUND {
            get {
                return ResourceManager.GetString("MSG_SETTING_NOT_FOUND", resourceCulture);
            }
        }
        public static string MSG_SPACES_CREATED {
            get {
                return ResourceManager.GetString("MSG_SPACES_CREATED", resourceCulture);
            }
        }
        public static string MSG_STRUCT_COMP_EMPTY {
            get {
                return ResourceManager.GetString("MSG_STRUCT_COMP_EMPTY", resourceCulture);
            }
        }
        public static string MSG_X {
            get {
                return ResourceManager.GetString("MSG_X", resourceCulture);
            }
        }
        public static string MULTIPLE_PROJECT_PARS {
            get {
                return ResourceManager.GetString("MULTIPLE_PROJECT_PARS", resourceCulture);
            }
        }
        public static string NAME_DOORS {
            get {
                return ResourceManager.GetString("NAME_DOORS", resourceCulture);
            }
        }
        public static string NAME_MODELSPACE {
            get {
                return ResourceManager.GetString("NAME_MODELSPACE", resourceCulture);
            }
        }
        public static string NAME_WINDOWS {
            get {
                return ResourceManager.GetString("NAME_WINDOWS", resourceCulture);
            }
        }
        public static string NEW_CONF_NAME_DUPLICATE {
            get {
                return ResourceManager.GetString("NEW_CONF_NAME_DUPLICATE", resourceCulture);
            }
        }
        public static string NO_ATT_BLOCK {
            get {
                return ResourceManager.GetString("NO_ATT_BLOCK", resourceCulture);
            }
        }
        public static string NO_BLOCK {
            get {
                return ResourceManager.GetString("NO_BLOCK", resourceCulture);
            }
        }
        public static string NO_BLOCK_FOUND {
            get {
                return ResourceManager.GetString("NO_BLOCK_FOUND", resourceCulture);
            }
        }
        public static string NO_BLOCK_INSTANCES {
            get {
                return ResourceManager.GetString("NO_BLOCK_INSTANCES", resourceCulture);
            }
        }
        public static string NO_BLOCK_NAME {
            get {
                return ResourceManager.GetString("NO_BLOCK_NAME", resourceCulture);
            }
        }
        public static string NO_BLOCK_SEL_FOR_ATTS {
            get {
                return ResourceManager.GetString("NO_BLOCK_SEL_FOR_ATTS", resourceCulture);
            }
        }
        public static string NO_BLOCK_SEL_FOR_SUBST {
            get {
                return ResourceManager.GetString("NO_BLOCK_SEL_FOR_SUBST", resourceCulture);
            }
        }
        public static string NO_BLOCK_SUBST {
            get {
                return ResourceManager.GetString("NO_BLOCK_SUBST", resourceCulture);
            }
        }
        public static string NO_BOOLVAL {
            get {
                return ResourceManager.GetString("NO_BOOLVAL", resourceCulture);
            }
        }
        public static string NO_CAT_FAM_PAR_ASSIGNMENT {
            get {
                return ResourceManager.GetString("NO_CAT_FAM_PAR_ASSIGNMENT", resourceCulture);
            }
        }
        public static string NO_CAT_FAM_TAG_ASSIGNMENT {
            get {
                return ResourceManager.GetString("NO_CAT_FAM_TAG_ASSIGNMENT", resourceCulture);
            }
        }
        public static string NO_CATEGORIES_DEFINED {
            get {
                return ResourceManager.GetString("NO_CATEGORIES_DEFINED", resourceCulture);
            }
        }
        public static string NO_CATS_SELECTED {
            get {
                return ResourceManager.GetString("NO_CATS_SELECTED", resourceCulture);
            }
        }
        public static string NO_COL_SPACE {
            get {
                return ResourceManager.GetString("NO_COL_SPACE", resourceCulture);
            }
        }
        public static string NO_COL_SUB {
            get {
                return ResourceManager.GetString("NO_COL_SUB", resourceCulture);
            }
        }
        public static string NO_CONFIG_DIRS {
            get {
                return ResourceManager.GetString("NO_CONFIG_DIRS", resourceCulture);
            }
        }
        public static string NO_CONFIG_LIST {
            get {
                return ResourceManager.GetString("NO_CONFIG_LIST", resourceCulture);
            }
        }
        public static string NO_CONTENT_DEFINED_YET {
            get {
                return ResourceManager.GetString("NO_CONTENT_DEFINED_YET", resourceCulture);
            }
        }
        public static string NO_CONTEXT_OPTION {
            get {
                return ResourceManager.GetString("NO_CONTEXT_OPTION", resourceCulture);
            }
        }
        public static string NO_DOOR_PARS {
            get {
                return ResourceManager.GetString("NO_DOOR_PARS", resourceCulture);
            }
        }
        public static string NO_DOOR_WIN_ASS {
            get {
                return ResourceManager.GetString("NO_DOOR_WIN_ASS", resourceCulture);
            }
        }
        public static string NO_ELEMENT_OF_CAT {
            get {
                return ResourceManager.GetString("NO_ELEMENT_OF_CAT", resourceCulture);
            }
        }
        public static string NO_ELEMENTS_FOUND {
            get {
                return ResourceManager.GetString("NO_ELEMENTS_FOUND", resourceCulture);
            }
        }
        public static string NO_ENTRY_IN_HKLM {
            get {
                return ResourceManager.GetString("NO_ENTRY_IN_HKLM", resourceCulture);
            }
        }
        public static string NO_EXP_SETTING {
            get {
                return ResourceManager.GetString("NO_EXP_SETTING", resourceCulture);
            }
        }
        public static string NO_EXPORT_SETTING {
            get {
                return ResourceManager.GetString("NO_EXPORT_SETTING", resourceCulture);
            }
        }
        public static string NO_EXTDLLS_FOUND {
            get {
                return ResourceManager.GetString("NO_EXTDLLS_FOUND", resourceCulture);
            }
        }
        public static string NO_INSTANCE_FOUND {
            get {
                return ResourceManager.GetString("NO_INSTANCE_FOUND", resourceCulture);
            }
        }
        public static string NO_INSTANCE_FOUND_ELEM_PARS_CATEGORY {
            get {
                return ResourceManager.GetString("NO_INSTANCE_FOUND_ELEM_PARS_CATEGORY", resourceCulture);
            }
        }
        public static string NO_INSTANCE_FOUND_ELEM_PARS_FAMILY {
            get {
                return ResourceManager.GetString("NO_INSTANCE_FOUND_ELEM_PARS_FAMILY", resourceCulture);
            }
        }
        public static string NO_LAYER_SPACE {
            get {
                return ResourceManager.GetString("NO_LAYER_SPACE", resourceCulture);
            }
        }
        public static string NO_LAYER_STANDARD {
            get {
                return ResourceManager.GetString("NO_LAYER_STANDARD", resourceCulture);
            }
        }
        public static string NO_LAYER_SUB {
            get {
                return ResourceManager.GetString("NO_LAYER_SUB", resourceCulture);
            }
        }
        public static string NO_LAYOUT {
            get {
                return ResourceManager.GetString("NO_LAYOUT", resourceCulture);
            }
        }
        public static string NO_MAT_CONTEXT {
            get {
                return ResourceManager.GetString("NO_MAT_CONTEXT", resourceCulture);
            }
        }
        public static string NO_NEW_CONF_NAME {
            get {
                return ResourceManager.GetString("NO_NEW_CONF_NAME", resourceCulture);
            }
        }
        public static string NO_OPTIONS_FOR_OVERRIDE {
            get {
                return ResourceManager.GetString("NO_OPTIONS_FOR_OVERRIDE", resourceCulture);
            }
        }
        public static string NO_PAR_ASSO_ASSIGNMENT {
            get {
                return ResourceManager.GetString("NO_PAR_ASSO_ASSIGNMENT", resourceCulture);
            }
        }
        public static string NO_PARAMETER_DEFINED {
            get {
                return ResourceManager.GetString("NO_PARAMETER_DEFINED", resourceCulture);
            }
        }
        public static string NO_PARAMETER_VALUES_FOUND {
            get {
                return ResourceManager.GetString("NO_PARAMETER_VALUES_FOUND", resourceCulture);
            }
        }
        public static string NO_SPACE_PLINE_LAYER {
            get {
                return ResourceManager.GetString("NO_SPACE_PLINE_LAYER", resourceCulture);
            }
        }
        public static string NO_SPACE_PLINES {
            get {
                return ResourceManager.GetString("NO_SPACE_PLINES", resourceCulture);
            }
        }
        public static string NO_SPACES_FOUND {
            get {
                return ResourceManager.GetString("NO_SPACES_FOUND", resourceCulture);
            }
        }
        public static string NO_SYMB_ASS {
            get {
                return ResourceManager.GetString("NO_SYMB_ASS", resourceCulture);
            }
        }
        public static string NO_TEMPLATE_OR_BLOCKS {
            get {
                return ResourceManager.GetString("NO_TEMPLATE_OR_BLOCKS", resourceCulture);
            }
        }
        public static string NO_TYPES_INVALID {
            get {
                return ResourceManager.GetString("NO_TYPES_INVALID", resourceCulture);
            }
        }
        public static string NO_VALID_FORMAT_FOR_AUTO_NAME {
            get {
                return ResourceManager.GetString("NO_VALID_FORMAT_FOR_AUTO_NAME", resourceCulture);
            }
        }
        public static string NO_VALUE_OPTION {
            get {
                return ResourceManager.GetString("NO_VALUE_OPTION", resourceCulture);
            }
        }
        public static string NO_WALLS_ASSIGNMET {
            get {
                return ResourceManager.GetString("NO_WALLS_ASSIGNMET", resourceCulture);
            }
        }
        public static string NO_WIN_PARS {
            get {
                return ResourceManager.GetString("NO_WIN_PARS", resourceCulture);
            }
        }
        public static string NO_XREFS {
            get {
                return ResourceManager.GetString("NO_XREFS", resourceCulture);
            }
        }
        public static string NOT_SAVED {
            get {
                return ResourceManager.GetString("NOT_SAVED", resourceCulture);
            }
        }
        public static string NOTHING_SELECTED {
            get {
                return ResourceManager.GetString("NOTHING_SELECTED", resourceCulture);
            }
        }
        public static string OMITTABLE_AND_AUTOMATIC {
            get {
                return ResourceManager.GetString("OMITTABLE_AND_AUTOMATIC", resourceCulture);
            }
        }
        public static string OMITTABLE_COMP {
            get {
                return ResourceManager.GetString("OMITTABLE_COMP", resourceCulture);
            }
        }
        public static string OMITTABLE_INVALID {
            get {
                return ResourceManager.GetString("OMITTABLE_INVALID", resourceCulture);
            }
        }
        public static string OPTION_DISABLED {
            get {
                return ResourceManager.GetString("OPTION_DISABLED", resourceCulture);
            }
        }
        public static string OVERLAP_ERR {
            get {
                return ResourceManager.GetString("OVERLAP_ERR", resourceCulture);
            }
        }
        public static string OVERWRITE_CONF_EXP {
            get {
                return ResourceManager.GetString("OVERWRITE_CONF_EXP", resourceCulture);
            }
        }
        public static string OVERWRITE_CONF_IMP {
            get {
                return ResourceManager.GetString("OVERWRITE_CONF_IMP", resourceCulture);
            }
        }
        public static string OVERWRITE_LST_EXP {
            get {
                return ResourceManager.GetString("OVERWRITE_LST_EXP", resourceCulture);
            }
        }
        public static string OVERWRITE_LST_IMP {
            get {
                return ResourceManager.GetString("OVERWRITE_LST_IMP", resourceCulture);
            }
        }
        public static string PANEL_NAME {
            get {
                return ResourceManager.GetString("PANEL_NAME", resourceCulture);
            }
        }
        public static string PANEL_NAME_2018 {
            get {
                return ResourceManager.GetString("PANEL_NAME_2018", resourceCulture);
            }
        }
        public static string PAR_ASS_MOD {
            get {
                return ResourceManager.GetString("PAR_ASS_MOD", resourceCulture);
            }
        }
        public static string PAR_CONTEXT_ALL_CATEGORIES {
            get {
                return ResourceManager.GetString("PAR_CONTEXT_ALL_CATEGORIES", resourceCulture);
            }
        }
        public static string PAR_CONTEXT_BY_CATEGORIY_TYPE {
            get {
                return ResourceManager.GetString("PAR_CONTEXT_BY_CATEGORIY_TYPE", resourceCulture);
            }
        }
        public static string PAR_DOOR_WIN_MOD {
            get {
                return ResourceManager.GetString("PAR_DOOR_WIN_MOD", resourceCulture);
            }
        }
        public static string PAR_NOT_USED_STRING {
            get {
                return ResourceManager.GetString("PAR_NOT_USED_STRING", resourceCulture);
            }
        }
        public static string PAR_TABLE_HEADER_0 {
            get {
                return ResourceManager.GetString("PAR_TABLE_HEADER_0", resourceCulture);
            }
        }
        public static string PAR_TABLE_HEADER_1 {
            get {
                return ResourceManager.GetString("PAR_TABLE_HEADER_1", resourceCulture);
            }
        }
        public static string PAR_TABLE_HEADER_2 {
            get {
                return ResourceManager.GetString("PAR_TABLE_HEADER_2", resourceCulture);
            }
        }
        public static string PAR_TABLE_HEADER_3 {
            get {
                return ResourceManager.GetString("PAR_TABLE_HEADER_3", resourceCulture);
            }
        }
        public static string PAR_TABLE_HEADER_4 {
            get {
                return ResourceManager.GetString("PAR_TABLE_HEADER_4", resourceCulture);
            }
        }
        public static string PAR_TABLE_HEADER_5 {
            get {
                return ResourceManager.GetString("PAR_TABLE_HEADER_5", resourceCulture);
            }
        }
        public static string PAR_TABLE_HEADER_6 {
            get {
                return ResourceManager.GetString("PAR_TABLE_HEADER_6", resourceCulture);
            }
        }
        public static string PARAMETER {
            get {
                return ResourceManager.GetString("PARAMETER", resourceCulture);
            }
        }
        public static string PFOJECT_ONLY {
            get {
                return ResourceManager.GetString("PFOJECT_ONLY", resourceCulture);
            }
        }
        public static string PHASE_DEMOLISHED {
            get {
                return ResourceManager.GetString("PHASE_DEMOLISHED", resourceCulture);
            }
        }
        public static string PHASE_EXISTING {
            get {
                return ResourceManager.GetString("PHASE_EXISTING", resourceCulture);
            }
        }
        public static string PHASE_NEW {
            get {
                return ResourceManager.GetString("PHASE_NEW", resourceCulture);
            }
        }
        public static string PHASE_TEMPORARY {
            get {
                return ResourceManager.GetString("PHASE_TEMPORARY", resourceCulture);
            }
        }
        public static string PREFIX_ANNOTATION {
            get {
                return ResourceManager.GetString("PREFIX_ANNOTATION", resourceCulture);
            }
        }
        public static string PREFIX_INSTANCE {
            get {
                return ResourceManager.GetString("PREFIX_INSTANCE", resourceCulture);
            }
        }
        public static string PREFIX_TYPE {
            get {
                return ResourceManager.GetString("PREFIX_TYPE", resourceCulture);
            }
        }
        public static string PROGRESS_PARAMETRIC_LAYERS {
            get {
                return ResourceManager.GetString("PROGRESS_PARAMETRIC_LAYERS", resourceCulture);
            }
        }
        public static string REMOVE_CONF_PROBLEM {
            get {
                return ResourceManager.GetString("REMOVE_CONF_PROBLEM", resourceCulture);
            }
        }
        public static string RENAME_ERR {
            get {
                return ResourceManager.GetString("RENAME_ERR", resourceCulture);
            }
        }
        public static string RENAME_ERR_DIR_EXISTS {
            get {
                return ResourceManager.GetString("RENAME_ERR_DIR_EXISTS", resourceCulture);
            }
        }
        public static string REVIT_LINKS_XREF_ONLY {
            get {
                return ResourceManager.GetString("REVIT_LINKS_XREF_ONLY", resourceCulture);
            }
        }
        public static string ROOT_NAME_INVALID {
            get {
                return ResourceManager.GetString("ROOT_NAME_INVALID", resourceCulture);
            }
        }
        public static string RTD_CONTAINED_IN_PATH {
            get {
                return ResourceManager.GetString("RTD_CONTAINED_IN_PATH", resourceCulture);
            }
        }
        public static string RTD_SUBDIR_PRESENT {
            get {
                return ResourceManager.GetString("RTD_SUBDIR_PRESENT", resourceCulture);
            }
        }
        public static string RTD_SUBDIR_PRESENT_ERR {
            get {
                return ResourceManager.GetString("RTD_SUBDIR_PRESENT_ERR", resourceCulture);
            }
        }
        public static string SAVE_COMPONENT {
            get {
                return ResourceManager.GetString("SAVE_COMPONENT", resourceCulture);
            }
        }
        public static string SELECT_EMPTY_EXPORT_SETTING {
            get {
                return ResourceManager.GetString("SELECT_EMPTY_EXPORT_SETTING", resourceCulture);
            }
        }
        public static string SELECT_EXP_SETTING {
            get {
                return ResourceManager.GetString("SELECT_EXP_SETTING", resourceCulture);
            }
        }
        public static string SEQUENCE_ERR {
            get {
                return ResourceManager.GetString("SEQUENCE_ERR", resourceCulture);
            }
        }
        public static string SH_PAR_NOT_FOUND {
            get {
                return ResourceManager.GetString("SH_PAR_NOT_FOUND", resourceCulture);
            }
        }
        public static string SHARED_NOT_POSSIBLE {
            get {
                return ResourceManager.GetString("SHARED_NOT_POSSIBLE", resourceCulture);
            }
        }
        public static string SP_NO_ANNOTATION_ASSIGNMENTS_IN_CONFIG {
            get {
                return ResourceManager.GetString("SP_NO_ANNOTATION_ASSIGNMENTS_IN_CONFIG", resourceCulture);
            }
        }
        public static string SP_NO_DWG_ATTACHED {
            get {
                return ResourceManager.GetString("SP_NO_DWG_ATTACHED", resourceCulture);
            }
        }
        public static string SP_NOT_FLOORPLAN_VIEW {
            get {
                return ResourceManager.GetString("SP_NOT_FLOORPLAN_VIEW", resourceCulture);
            }
        }
        public static string SPECIAL_TYPE1 {
            get {
                return ResourceManager.GetString("SPECIAL_TYPE1", resourceCulture);
            }
        }
        public static string SPECIAL_TYPE2 {
            get {
                return ResourceManager.GetString("SPECIAL_TYPE2", resourceCulture);
            }
        }
        public static string SPECIAL_TYPE3 {
            get {
                return ResourceManager.GetString("SPECIAL_TYPE3", resourceCulture);
            }
        }
        public static string SPECIAL_TYPE4 {
            get {
                return ResourceManager.GetString("SPECIAL_TYPE4", resourceCulture);
            }
        }
        public static string STRUCTURAL_COMP_MISSING {
            get {
                return ResourceManager.GetString("STRUCTURAL_COMP_MISSING", resourceCulture);
            }
        }
        public static string SUBST_DISABLED {
            get {
                return ResourceManager.GetString("SUBST_DISABLED", resourceCulture);
            }
        }
        public static string TABLE_MAT_COL0 {
            get {
                return ResourceManager.GetString("TABLE_MAT_COL0", resourceCulture);
            }
        }
        public static string TABLE_MAT_COL1 {
            get {
                return ResourceManager.GetString("TABLE_MAT_COL1", resourceCulture);
            }
        }
        public static string TABLE_WALLS_COL0 {
            get {
                return ResourceManager.GetString("TABLE_WALLS_COL0", resourceCulture);
            }
        }
        public static string TABLE_WALLS_COL1 {
            get {
                return ResourceManager.GetString("TABLE_WALLS_COL1", resourceCulture);
            }
        }
        public static string TEMPLATE_PATH_NOT_FOUND {
            get {
                return ResourceManager.GetString("TEMPLATE_PATH_NOT_FOUND", resourceCulture);
            }
        }
        public static string TEXT_RADIO_VIEW_CURRENT {
            get {
                return ResourceManager.GetString("TEXT_RADIO_VIEW_CURRENT", resourceCulture);
            }
        }
        public static string TEXT_RADIO_VIEW_VIEWS {
            get {
                return ResourceManager.GetString("TEXT_RADIO_VIEW_VIEWS", resourceCulture);
            }
        }
        public static string TEXT_STATUS_ERROR {
            get {
                return ResourceManager.GetString("TEXT_STATUS_ERROR", resourceCulture);
            }
        }
        public static string TEXT_STATUS_OK {
            get {
                return ResourceManager.GetString("TEXT_STATUS_OK", resourceCulture);
            }
        }
        public static string TOOL_TIP_EXPORT {
            get {
                return ResourceManager.GetString("TOOL_TIP_EXPORT", resourceCulture);
            }
        }
        public static string TOOL_TIP_SPACES {
            get {
                return ResourceManager.GetString("TOOL_TIP_SPACES", resourceCulture);
            }
        }
        public static string TOOLTIP_ABOUT {
            get {
                return ResourceManager.GetString("TOOLTIP_ABOUT", resourceCulture);
            }
        }
        public static string TOOLTIP_HELP {
            get {
                return ResourceManager.GetString("TOOLTIP_HELP", resourceCulture);
            }
        }
        public static string TOOLTIP_LICENSE {
            get {
                return ResourceManager.GetString("TOOLTIP_LICENSE", resourceCulture);
            }
        }
        public static string TRANSFORM_DATA_INVALID {
            get {
                return ResourceManager.GetString("TRANSFORM_DATA_INVALID", resourceCulture);
            }
        }
        public static string TREE_BLOCKS_BUTTON_ADD {
            get {
                return ResourceManager.GetString("TREE_BLOCKS_BUTTON_ADD", resourceCulture);
            }
        }
        public static string TREE_BLOCKS_BUTTON_REMOVE {
            get {
                return ResourceManager.GetString("TREE_BLOCKS_BUTTON_REMOVE", resourceCulture);
            }
        }
        public static string TREE_BLOCKS_OPTION_LEVEL_0 {
            get {
                return ResourceManager.GetString("TREE_BLOCKS_OPTION_LEVEL_0", resourceCulture);
            }
        }
        public static string TREE_BLOCKS_OPTION_LEVEL_1 {
            get {
                return ResourceManager.GetString("TREE_BLOCKS_OPTION_LEVEL_1", resourceCulture);
            }
        }
        public static string TREE_BLOCKS_OPTION_LEVEL_2 {
            get {
                return ResourceManager.GetString("TREE_BLOCKS_OPTION_LEVEL_2", resourceCulture);
            }
        }
        public static string UNASSIGNED_ATTRIBUTES {
            get {
                return ResourceManager.GetString("UNASSIGNED_ATTRIBUTES", resourceCulture);
            }
        }
        public static string UNIQUE_BLOCK_NOT_POSSIBLE {
            get {
                return ResourceManager.GetString("UNIQUE_BLOCK_NOT_POSSIBLE", resourceCulture);
            }
        }
        public static string UNIQUE_BLOCK_WARNING {
            get {
                return ResourceManager.GetString("UNIQUE_BLOCK_WARNING", resourceCulture);
            }
        }
        public static string UNIQUE_BLOCKS_NOT_POSSIBLE {
            get {
                return ResourceManager.GetString("UNIQUE_BLOCKS_NOT_POSSIBLE", resourceCulture);
            }
        }
        public static string UPDATE_AVAILABLE_MSG {
            get {
                return ResourceManager.GetString("UPDATE_AVAILABLE_MSG", resourceCulture);
            }
        }
        public static string UPDATE_MESSAGE {
            get {
                return ResourceManager.GetString("UPDATE_MESSAGE", resourceCulture);
            }
        }
        public static string USE_VIEW_NAME {
            get {
                return ResourceManager.GetString("USE_VIEW_NAME", resourceCulture);
            }
        }
        public static string VIEW_NOT_FOUND {
            get {
                return ResourceManager.GetString("VIEW_NOT_FOUND", resourceCulture);
            }
        }
        public static string VIEWTYPE_AreaPlan {
            get {
                return ResourceManager.GetString("VIEWTYPE_AreaPlan", resourceCulture);
            }
        }
        public static string VIEWTYPE_CeilingPlan {
            get {
                return ResourceManager.GetString("VIEWTYPE_CeilingPlan", resourceCulture);
            }
        }
        public static string VIEWTYPE_Detail {
            get {
                return ResourceManager.GetString("VIEWTYPE_Detail", resourceCulture);
            }
        }
        public static string VIEWTYPE_DraftingView {
            get {
                return ResourceManager.GetString("VIEWTYPE_DraftingView", resourceCulture);
            }
        }
        public static string VIEWTYPE_Elevation {
            get {
                return ResourceManager.GetString("VIEWTYPE_Elevation", resourceCulture);
            }
        }
        public static string VIEWTYPE_EngineeringPlan {
            get {
                return ResourceManager.GetString("VIEWTYPE_EngineeringPlan", resourceCulture);
            }
        }
        public static string VIEWTYPE_FloorPlan {
            get {
                return ResourceManager.GetString("VIEWTYPE_FloorPlan", resourceCulture);
            }
        }
        public static string VIEWTYPE_Section {
            get {
                return ResourceManager.GetString("VIEWTYPE_Section", resourceCulture);
            }
        }
        public static string VIEWTYPE_ThreeD {
            get {
                return ResourceManager.GetString("VIEWTYPE_ThreeD", resourceCulture);
            }
        }
        public static string VIEWTYPE_Undefined {
            get {
                return ResourceManager.GetString("VIEWTYPE_Undefined", resourceCulture);
            }
        }
        public static string WALLS_DISABLED {
            get {
                return ResourceManager.GetString("WALLS_DISABLED", resourceCulture);
            }
        }
        public static string WARN_ERASE_PLINES {
            get {
                return ResourceManager.GetString("WARN_ERASE_PLINES", resourceCulture);
            }
        }
        public static string WARNING {
            get {
                return ResourceManager.GetString("WARNING", resourceCulture);
            }
        }
        public static string XREF_CHECKBOX_TEXT_LINE1 {
            get {
                return ResourceManager.GetString("XREF_CHECKBOX_TEXT_LINE1", resourceCulture);
            }
        }
        public static string XREF_CHECKBOX_TEXT_LINE2 {
            get {
                return ResourceManager.GetString("XREF_CHECKBOX_TEXT_LINE2", resourceCulture);
            }
        }
        public static string XREFS_COUNT_VIEW_COUNT_MISMATCH {
            get {
                return ResourceManager.GetString("XREFS_COUNT_VIEW_COUNT_MISMATCH", resourceCulture);
            }
        }
        public static string YESNO_CAPTION {
            get {
                return ResourceManager.GetString("YESNO_CAPTION", resourceCulture);
            }
        }
    }
}
