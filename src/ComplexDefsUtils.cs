using System;
using System.IO;
using System.Collections.Generic;
using System.Data;

namespace RevitToDWG {
    // Utility class to process content of complex tags definition file
    public static class ComplexDefsUtils {
        /// <summary>
        /// Highest tag id seen while loading; with ids read in row order this ends as the last
        /// row's id, not necessarily the maximum.
        /// </summary>
        static private int nTags;
        static private int nTagDefs;

        private static ComplexTags complexTags = new ComplexTags();
        private static DataTable tags;
        private static DataTable tagDefs;
        private static SortedDictionary<int, ComplexTags_Tag> dict_Tags = new SortedDictionary<int, ComplexTags_Tag>();
        private static SortedDictionary<int, ComplexTags_TagDef> dict_TagDefs = new SortedDictionary<int, ComplexTags_TagDef>();
        private static int currentCategory = -1;
        private static bool bIsInit = false;
        private static string configPath = "";

        private static string typeParameterPrefix;
        private static string instanceParameterPrefix;

        private static bool bModified = false;
        /// <summary>
        /// Returns false only when the config directory is missing; a missing XML file is created
        /// empty so the tables exist for the next save.
        /// </summary>
        private static bool loadDict(string configPathPar) {
            configPath = configPathPar;
            if (!Directory.Exists(configPath))
                return false;
            string path = configPath + @"\ComplexTags.xml";
            // Clearing first means a reload replaces all rows instead of merging with data already
            // held in the DataSet.
            complexTags.Clear();
            if (File.Exists(path)) {
                complexTags.ReadXml(path);
            } else {
                complexTags.WriteXml(path);
            }
            tags = complexTags.Tables["Tags"];
            tagDefs = complexTags.Tables["TagDefs"];

            /*
			 * Create dictionary with tags
			 */
            dict_Tags.Clear();
            nTags = 0;
            foreach (DataRow tagRow in tags.Rows) {
                ComplexTags_Tag newTag = new ComplexTags_Tag();
                newTag.CatId = Convert.ToInt32(tagRow["CatId"]);
                int tagId = Convert.ToInt32(tagRow["Id"]);
                nTags = tagId;
                newTag.id = tagId;
                // Add throws on a duplicate Id in the file, which aborts the whole load since this
                // loop has no catch.
                dict_Tags.Add(tagId, newTag);
            }

            /*
			 * Create dictionary with tag definitions
			 */
            dict_TagDefs.Clear();
            nTagDefs = 0;
            foreach (DataRow tagRow in tagDefs.Rows) {
                ComplexTags_TagDef newDef = new ComplexTags_TagDef();
                // A tag definition row with a missing or unconvertible field is skipped on its
                // own, so the rest of the file still loads; a duplicate Id is also dropped here.
                try {
                    newDef.ParName = tagRow["ParName"].ToString();
                    newDef.Blanks = Convert.ToInt32(tagRow["Blanks"]);
                    newDef.Prefix = tagRow["Prefix"].ToString();
                    newDef.Suffix = tagRow["Suffix"].ToString();
                    newDef.forgeIdUnitString = tagRow["Unit"].ToString();
                    newDef.formatModified = Convert.ToBoolean(tagRow["formatModified"]);
                    newDef.showUnitSymbol = Convert.ToBoolean(tagRow["showUnitSymbol"]);
                    newDef.suppressZeroes = Convert.ToBoolean(tagRow["suppressZeroes"]);
                    newDef.Accuracy = Convert.ToDouble(tagRow["Accuracy"]);
                    int defId = Convert.ToInt32(tagRow["Id"]);
                    int tagId = Convert.ToInt32(tagRow["TagId"]);
                    nTagDefs = defId;
                    newDef.id = defId;
                    newDef.tagId = tagId;
                    dict_TagDefs.Add(defId, newDef);
                } catch {
                    // ignore errors
                }
            }
            // The file stores the internal "T"/"I" prefixes; in memory the names carry the culture
            // prefixes.
            translateParameterNames(false);
            return true;
        }

		/*
         * loads data into the dictionaries
		 * 
		 * --> configPath
		 *     path to config directory containing configuration file
		 * <-- 
		 *     true - data loaded and read
		 *     false - error occured
		 */
		public static bool initComplexDefsData(string configPath, System.Resources.ResourceManager rm, System.Globalization.CultureInfo curCulture) {
            // Only the first call loads; later calls return true even if that first load failed,
            // until resetComplexDefsData is called.
            if (bIsInit)
                return true;
			bIsInit = true;
            // These prefixes must be set before loadDict, because loadDict translates parameter
            // names with them.
            typeParameterPrefix = rm.GetString("PREFIX_TYPE", curCulture);
            instanceParameterPrefix = rm.GetString("PREFIX_INSTANCE", curCulture);
            return loadDict(configPath);
        }

        /*
         * reset flag to enable dicts to be reloaded
         * 
		 */
        public static void resetComplexDefsData() {
            // Only clears the flag; the dictionaries keep their content until the next
            // initComplexDefsData reloads them.
            bIsInit = false;
        }

        /*
         * Get a tag by its id
         * 
         * --> tagId
         * <-- tag 
		 *     or null
		 *     
         */
        public static ComplexTags_Tag getTag(int tagId) {
            if (dict_Tags.ContainsKey(tagId))
                return dict_Tags[tagId];
            else
                return null;
        }

        /*
         * add a new tag for a category
		 * 
         * --> catId
		 *     category id
         * <-- the new tag
         */
        public static ComplexTags_Tag AddTag(int catId) {
            ComplexTags_Tag res = null;
            currentCategory = catId;
            res = new ComplexTags_Tag();
            res.CatId = catId;
            bool found = false;
            int maxId = getMaxNumberInTags();
            // search for free slot within number range
            for (int i = 1; i <= maxId; i++) {
                if (!dict_Tags.ContainsKey(i)) {
                    found = true;
                    res.id = i;
                    break;
                }
            }
            if (!found) {
                maxId++;
                res.id = maxId;
            }
            dict_Tags.Add(res.id, res);
            bModified = true;
            return res;
        }

        /*
		 * remove a tag 
         * 
         * --> tagId
         *     tag id
         * --> catId
		 *     category id for check		 
         */
        public static void RemoveTag(int tagId, int catId) {
            ComplexTags_Tag tag = null;

            if (dict_Tags.ContainsKey(tagId))
                tag = dict_Tags[tagId];
            else
                return;
            // A tag id belonging to another category is left untouched, so a caller cannot remove
            // a tag outside the category it shows.
            if (tag.CatId != catId)
                return;

            removeTagDefById(tagId);
            // Only the id fields are renumbered; the dictionary keys keep their gaps.
            renumberTagDefs();

            dict_Tags.Remove(tag.id);
            bModified = true;
        }

        /*
         * Get a list of tag definitions by tagId
         * 
         * --> tagId
         * <-- list of tag definitions for tag tagId, if no tag exists, list will be empty
         */
        public static List<ComplexTags_TagDef> getTagDef(int tagId) {
            List<ComplexTags_TagDef> newList = new List<ComplexTags_TagDef>();
            if (!dict_Tags.ContainsKey(tagId))
                return newList;

            foreach (KeyValuePair<int, ComplexTags_TagDef> tagDefPair in dict_TagDefs) {
                ComplexTags_TagDef tagDef = tagDefPair.Value;
                if (tagDef.tagId != tagId)
                    continue;
                ComplexTags_TagDef newTagDef = new ComplexTags_TagDef();
                // Copies are returned, so edits in a form do not change the stored definitions
                // until updateTagDef is called.
                newList.Add(newTagDef.clone(tagDef));
            }
            return newList;
        }

        /*
         * Get a list of tags for a given category
		 * 
         * --> catId
		 *     category id
		 * <-- list of tags
         */
        public static List<ComplexTags_Tag> getTags(int catId) {
            List<ComplexTags_Tag> tagList = new List<ComplexTags_Tag>();
			foreach (KeyValuePair<int, ComplexTags_Tag> tagPair in dict_Tags) {
                ComplexTags_Tag tag = tagPair.Value;
                if (tag.CatId != catId)
                    continue;
                // Returns copies holding only id and category; changing them has no effect on the
                // stored tags.
                ComplexTags_Tag newTag = new ComplexTags_Tag();
                newTag.id = tag.id;
                newTag.CatId = catId;
                tagList.Add(newTag);
            }
            return tagList;
        }

        public static bool getModified() {
            return bModified;
        }

        /*
         * Update the list of definitions like in the form
         * 
         * --> tagId
		 *     tag id
		 * --> list of definitions
		 *     new list of tag definitions
		 *     
         */
        public static void updateTagDef(int tagId, List<ComplexTags_TagDef> defList) {
            // Replaces the whole definition list of the tag; an empty list removes all its
            // definitions.
            removeTagDefById(tagId);
            // New keys start above the current maximum, so they sort after all existing
            // definitions and keep the order of defList, e.g. max key 7 gives keys 8, 9, 10.
            int newId = getMaxNumberInTagDefs() + 1;
            foreach (ComplexTags_TagDef newDef in defList) {
                // The passed objects are stored directly, not copied, so later changes by the
                // caller affect the stored data.
                dict_TagDefs.Add(newId, newDef);
                newId++;
            }
            renumberTagDefs();
            bModified = true;
        }

        /* 
         * Save data from dictionaries to tables and then to xml
         * 
         */
        public static void saveDict() {
            // tags is only set by a successful load, so nothing is written before initialization.
            if (tags == null)
                return;

            tags.Clear();
            DataRow db1Row;
            foreach (KeyValuePair<int, ComplexTags_Tag> tagPair in dict_Tags) {
                ComplexTags_Tag tag = tagPair.Value;
                db1Row = tags.NewRow();
                db1Row["CatId"] = tag.CatId;
                db1Row["Id"] = tagPair.Key;
                tags.Rows.Add(db1Row);
            }
            tagDefs.Clear();
            // Names go to the internal prefixes for writing and are turned back afterwards; the
            // in-memory data must end in culture form again.
            translateParameterNames(true);
            foreach (KeyValuePair<int, ComplexTags_TagDef> tagDefPair in dict_TagDefs) {
                ComplexTags_TagDef tagDef = tagDefPair.Value;
                db1Row = tagDefs.NewRow();
                db1Row["ParName"] = tagDef.ParName;
                db1Row["Blanks"] = tagDef.Blanks;
                db1Row["Prefix"] = tagDef.Prefix;
                db1Row["Suffix"] = tagDef.Suffix;
                db1Row["Unit"] = tagDef.forgeIdUnitString;
                db1Row["formatModified"] = tagDef.formatModified;
                db1Row["showUnitSymbol"] = tagDef.showUnitSymbol;
                db1Row["suppressZeroes"] = tagDef.suppressZeroes;
                db1Row["Accuracy"] = tagDef.Accuracy;
                db1Row["Id"] = tagDef.id;
                db1Row["TagId"] = tagDef.tagId;
                tagDefs.Rows.Add(db1Row);
            }
            string path = configPath + @"\ComplexTags.xml";
            try {
                complexTags.WriteXml(path);
            } finally {
                translateParameterNames(false);
            }
            bModified = false;
        }

        /*
         * Renumber keys in tag definition dictionary
         * Avoid gaps in keys!
         */
        private static void renumberTagDefs() {
            // Ids follow key order from 1 upward, e.g. keys 2, 5, 9 get ids 1, 2, 3.
            int newId = 1;
            foreach (KeyValuePair<int, ComplexTags_TagDef> tagDefPair in dict_TagDefs) {
                tagDefPair.Value.id = newId;
                newId++;
            }
        }

        private static void removeTagDefById(int tagId) {
            // Keys are collected first because removing from a SortedDictionary while enumerating
            // it throws.
            List<int> keyList = new List<int>();
            foreach (KeyValuePair<int, ComplexTags_TagDef> tagDefPair in dict_TagDefs) {
                ComplexTags_TagDef tagDef = tagDefPair.Value;
                if (tagDef.tagId == tagId) {
                    keyList.Add(tagDefPair.Key);
                }
            }
            foreach (int key in keyList) {
                dict_TagDefs.Remove(key);
            }
        }

        /*
         * get max number of key in Tags dict
         * 
         * <-- max number of keys in Tags dict 
         */
        private static int getMaxNumberInTags() {
            int res = 0;
            foreach (KeyValuePair<int, ComplexTags_Tag> tagPair in dict_Tags) {
                if (tagPair.Key > res)
                    res = tagPair.Key;
            }
            return res;
        }

        private static int getMaxNumberInTagDefs() {
            int res = 0;
            foreach (KeyValuePair<int, ComplexTags_TagDef> tagPair in dict_TagDefs) {
                if (tagPair.Key > res)
                    res = tagPair.Key;
            }
            return res;
        }

        /*
         * Parameter prefix depends on culture!
         * English definitions files contain "T_" or "I_" as prefix.
         * These are translated to selected culture prefixes.
		 * 
		 * --> parName
		 *     original parameter name
		 * --> toInternal
		 *     true  - translate to internal (English)
		 *     false - translate to external (current culture) 
		 * <--
		 *     translated parameter name
         */
        public static string translateParameterPrefix(string parName, bool toInternal) {
            // Null or empty names are returned unchanged so Substring is never called on them.
            if (string.IsNullOrEmpty(parName))
                return parName;
            string res = parName;
            string parChar = parName.Substring(0, 1);
            if (toInternal) {
                // Any name without the instance prefix is treated as a type parameter, so the
                // name always ends with "I" or "T" as its first character. The culture prefixes
                // may be longer than one character ("I:"), so their length is cut off.
                if (parName.StartsWith(instanceParameterPrefix))
                    res = "I" + parName.Substring(instanceParameterPrefix.Length);
                else
                    res = "T" + parName.Substring(parName.StartsWith(typeParameterPrefix) ? typeParameterPrefix.Length : 1);
            } else {
                if (parChar == "I")
                    res = instanceParameterPrefix + parName.Substring(1, parName.Length-1);
                else
                    res = typeParameterPrefix + parName.Substring(1, parName.Length-1);
            }
            return res;
        }

        private static void translateParameterNames(bool toInternal) {
            foreach (KeyValuePair<int,ComplexTags_TagDef> defPair in dict_TagDefs) {
                ComplexTags_TagDef tagDef = defPair.Value;
                tagDef.ParName = translateParameterPrefix(tagDef.ParName, toInternal);
            }
        }
    }
}
