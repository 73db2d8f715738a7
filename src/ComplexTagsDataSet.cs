using System;
using System.Data;

namespace RevitToDWG {
    /// <summary>
    /// The complex tag definitions of a configuration (ComplexTags.xml): table Tags (Id, CatId)
    /// and table TagDefs, one row per part of a tag.
    /// </summary>
    public class ComplexTags : DataSet {
        public ComplexTags() : base("ComplexTags") {
            DataTable tags = Tables.Add("Tags");
            tags.Columns.Add("Id", typeof(int));
            tags.Columns.Add("CatId", typeof(int));
            DataTable defs = Tables.Add("TagDefs");
            defs.Columns.Add("Id", typeof(int));
            defs.Columns.Add("TagId", typeof(int));
            defs.Columns.Add("ParName", typeof(string));
            defs.Columns.Add("Blanks", typeof(int));
            defs.Columns.Add("Prefix", typeof(string));
            defs.Columns.Add("Suffix", typeof(string));
            defs.Columns.Add("Unit", typeof(string));
            defs.Columns.Add("formatModified", typeof(bool));
            defs.Columns.Add("showUnitSymbol", typeof(bool));
            defs.Columns.Add("suppressZeroes", typeof(bool));
            defs.Columns.Add("Accuracy", typeof(double));
        }
    }

    /// <summary>
    /// Display format of a parameter value: unit (ForgeTypeId.TypeId), unit symbol, zero
    /// suppression and accuracy.
    /// </summary>
    public class parameterFormatInfo {
        string unitTypeId;
        bool showUnitSymbol;
        bool suppressZeroes;
        double accuracy;

        public parameterFormatInfo(string unitTypeId, bool showUnitSymbol, bool suppressZeroes, double accuracy) {
            this.unitTypeId = unitTypeId ?? "";
            this.showUnitSymbol = showUnitSymbol;
            this.suppressZeroes = suppressZeroes;
            this.accuracy = accuracy;
        }

        public parameterFormatInfo(ComplexTags_TagDef def)
            : this(def.forgeIdUnitString, def.showUnitSymbol, def.suppressZeroes, def.Accuracy) {
        }

        public bool isEqualTo(parameterFormatInfo other) {
            return unitTypeId == other.unitTypeId && showUnitSymbol == other.showUnitSymbol &&
                suppressZeroes == other.suppressZeroes && Utils.dblEq(accuracy, other.accuracy);
        }

        /// <summary>
        /// True when the format differs from the document's default for the unit type.
        /// </summary>
        public bool isFormatModified(parameterFormatInfo documentDefault) {
            return !isEqualTo(documentDefault);
        }
    }
}
