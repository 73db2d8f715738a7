using System;
using System.Reflection;

namespace RevitToDWG
{
    /// <summary>
    /// Category settings of one layer standard component: for which categories it is used and,
    /// for a "Parameter" component, the host parameter that gives its value. Kept by the
    /// standard in dict_CategoryInfo_Components under a database id (&lt; 0 while not saved).
    /// </summary>
    public class CategoryInfo_Components
    {
        public string Component = "";
        public bool AllCategories = true;
        public bool DefineByCatUsed;
        public bool DefineByCategoryType;
        public bool Model;
        public bool Annotation;
        public bool Analytical;
        public bool IgnoreIfNotUsed;
        public string ValueIfNotUsed = "";
        public string ParameterName = "";
        public int ParameterBuiltinInt = -1;
        public Guid ParameterGuid = Guid.Empty;
        public bool IsTypeParameter;
        public int ParStorageType;
        public bool IsAnEnumeration;
        public bool UseParameterValue;
        public string DefaultValue = "";
        public bool bModified;

        public CategoryInfo_Components()
        {
        }

        /// <summary>
        /// Copies every setting of other; the bModified flag of this instance stays.
        /// </summary>
        public void setFrom(CategoryInfo_Components other)
        {
            foreach (FieldInfo f in typeof(CategoryInfo_Components).GetFields())
                if (f.Name != "bModified") f.SetValue(this, f.GetValue(other));
        }

        public bool IsEqualToByParameterDef(CategoryInfo_Components other)
        {
            return ParameterName == other.ParameterName && ParameterBuiltinInt == other.ParameterBuiltinInt &&
                ParameterGuid == other.ParameterGuid && IsTypeParameter == other.IsTypeParameter &&
                ParStorageType == other.ParStorageType && IsAnEnumeration == other.IsAnEnumeration &&
                UseParameterValue == other.UseParameterValue && DefaultValue == other.DefaultValue &&
                ValueIfNotUsed == other.ValueIfNotUsed;
        }
    }

    /// <summary>
    /// One category (host BuiltInCategory number) assigned to the component with database id
    /// Component_ID.
    /// </summary>
    public class CategoryInfo_Categories
    {
        public int Component_ID;
        public int Category_ID;
        public bool bToBeDeleted;
    }

    /// <summary>
    /// One row of a parameter mapping: a parameter value or range of the component Component_ID
    /// gives LayerValue. iStorageType: 1 int, 2 double, 3 string, 4 element id, 5 yes/no.
    /// </summary>
    public class CategoryInfo_MappingTableEntry
    {
        public int Component_ID;
        public int iStorageType;
        public string LayerValue = "";
        public int Value_Int_Lower;
        public int Value_Int_Upper;
        public double Value_Double_Lower;
        public double Value_Double_Upper;
        public double Double_Eps;
        public string Value_String = "";
        public bool Value_Boolean;
        public bool bToBeDeleted;
        public bool bModified;

        public CategoryInfo_MappingTableEntry()
        {
        }

        /// <summary>
        /// Int ranges overlap when they share a number; double ranges when they share more than
        /// the tolerance (touching ends do not overlap); other values when they are equal.
        /// </summary>
        public bool OverlapsWith(CategoryInfo_MappingTableEntry other, int storageType)
        {
            switch (storageType)
            {
                case 1:
                    return Value_Int_Lower <= other.Value_Int_Upper && other.Value_Int_Lower <= Value_Int_Upper;
                case 2:
                    double eps = Math.Max(Double_Eps, other.Double_Eps);
                    return Value_Double_Lower < other.Value_Double_Upper - eps && other.Value_Double_Lower < Value_Double_Upper - eps;
                case 5:
                    return Value_Boolean == other.Value_Boolean;
                default:
                    return Value_String == other.Value_String;
            }
        }
    }
}
