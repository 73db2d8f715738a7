namespace RevitToDWG
{
    internal class symbolInfoStruct
    {
        public string Layer, familyName, typeName, catName;

        public string LayerSection;

        public int col;

        public int catId;

        public int rowIndex;

        public int catIdNew;

        public bool bIsFamily;

        public bool bModified;

        public symbolInfoStruct(bool bIsFamily_p, int catId_p, string catName_p, string familyName_p, string typeName_p)
        {
            bIsFamily = bIsFamily_p;
            catId = catId_p;
            catName = catName_p;
            familyName = familyName_p;
            typeName = typeName_p;

            Layer = LayerSection = "";
            rowIndex = -1;
        }

        #region Comperators
        public bool IsEqualTo(symbolInfoStruct info_p)
        {
            if (bIsFamily.CompareTo(info_p.bIsFamily) != 0) return false;
            if (catId != info_p.catId) return false;
            if (catName.CompareTo(info_p.catName) != 0) return false;
            if (familyName.CompareTo(info_p.familyName) != 0) return false;
            if (typeName.CompareTo(info_p.typeName) != 0) return false;
            if (Layer.CompareTo(info_p.Layer) != 0) return false;
            if (col != info_p.col) return false;
            if (catIdNew != info_p.catIdNew) return false;
            return true;
        }
        #endregion

        #region Setter
        public void setFrom(symbolInfoStruct info_p)
        {
            bIsFamily = info_p.bIsFamily;
            catId = info_p.catId;
            catName = info_p.catName;
            familyName = info_p.familyName;
            typeName = info_p.typeName;
            Layer = info_p.Layer;
            col = info_p.col;
            bModified = false;

        }
        #endregion
    }
}
