/*
 * Plain data holders for complex tags: a tag pairs its own id with a category id, and a tag
 * definition is one formatted parameter entry that belongs to a tag through tagId.
 * ComplexDefsUtils fills these from the XML tables into dictionaries keyed by id, hands callers
 * copies made with clone or new tags, and writes the fields back to the tables on save.
 */
namespace RevitToDWG {
    public class ComplexTags_Tag {
        public int id;
        public int CatId;
    }

    public class ComplexTags_TagDef {
        public int id;
        public int tagId;
        public int Blanks;
        public string ParName;
        public string Prefix;
        public string Suffix;
        public string forgeIdUnitString;
        public bool formatModified;
        public bool showUnitSymbol;
        public bool suppressZeroes;
        public double Accuracy;

        /// <summary>
        /// The argument order differs from the field order (ParName comes before Blanks, and
        /// Accuracy before SuppressZero), so positional callers must follow this signature, not the
        /// field list.
        /// </summary>
        public ComplexTags_TagDef(int id, int tagId, string ParName, int Blanks, string Prefix, string Suffix, string forgeIdUnitString, bool formatModified, bool showUnitSymbol, double Accuracy, bool SuppressZero) {
            this.id = id;
            this.tagId = tagId;
            this.Blanks = Blanks;
            this.Accuracy = Accuracy;
            this.ParName = ParName;
            this.Prefix = Prefix;
            this.Suffix = Suffix;
            this.forgeIdUnitString = forgeIdUnitString;
            this.formatModified = formatModified;
            this.showUnitSymbol = showUnitSymbol;
            suppressZeroes = SuppressZero; 
        }
        /// <summary>
        /// The id and tagId of -1 mark a definition not yet placed in the dictionary; strings start
        /// empty rather than null, so the CompareTo calls in isEqualTo can run on a fresh instance.
        /// </summary>
        public ComplexTags_TagDef() {
            id = -1;
            tagId = -1;
            Blanks = 0;
            Accuracy = 1;
            ParName = "";
            Prefix = "";
            Suffix = "";
            forgeIdUnitString = "";
            formatModified = false;
            showUnitSymbol = false;
            suppressZeroes = false;
        }

        /// <summary>
        /// Copies from the argument, not from this, and ignores the receiver's own fields, which is
        /// why getTagDef calls it on a throwaway new instance.
        /// </summary>
        public ComplexTags_TagDef clone(ComplexTags_TagDef other) {
            ComplexTags_TagDef res = new ComplexTags_TagDef();
            res.id = other.id;
            res.tagId = other.tagId;
            res.Blanks = other.Blanks;
            res.Accuracy = other.Accuracy;
            res.ParName = other.ParName;
            res.Prefix = other.Prefix;
            res.Suffix = other.Suffix;
            res.forgeIdUnitString = other.forgeIdUnitString;
            res.formatModified = other.formatModified;
            res.showUnitSymbol = other.showUnitSymbol;
            res.suppressZeroes = other.suppressZeroes;
            return res;
        }

        /// <summary>
        /// Compares every field except id, so two definitions that differ only in their position
        /// still count as equal; Accuracy is compared exactly, and CompareTo throws if this side's
        /// string is null.
        /// </summary>
        public bool isEqualTo(ComplexTags_TagDef other) {
            bool res =
                tagId == other.tagId
                && Blanks == other.Blanks
                && Accuracy == other.Accuracy
                && ParName.CompareTo(other.ParName) == 0
                && Prefix.CompareTo(other.Prefix) == 0
                && Suffix.CompareTo(other.Suffix) == 0
                && forgeIdUnitString.CompareTo(other.forgeIdUnitString) == 0
                && formatModified == other.formatModified
                && showUnitSymbol == other.showUnitSymbol
                && suppressZeroes == other.suppressZeroes;
            return res;
        }
    }
}
