/*
 * On load, the dialog lists the import instances in the active view and keeps them in a list
 * parallel to the ListBox, so the selected index picks the instance. On OK, createRooms first
 * resolves the tag block and attribute names from the configuration's CSV files. It then reads the
 * DWG into a separate AutoCAD database and collects closed polylines on the space layer plus tag
 * references with their attribute values. Each polyline is paired with the first tag inside it,
 * and all rooms are created in one Revit transaction at the tag points mapped through the instance
 * transform. Every stage that finds nothing usable shows its own message and returns -1, which
 * keeps the dialog open.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Acad = Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Form = System.Windows.Forms.Form;
using Control = System.Windows.Forms.Control;
using Point = System.Drawing.Point;
using View = Autodesk.Revit.DB.View;

namespace RevitToDWG
{
    /// <summary>
    /// Spaces button: choose a DWG placed in the active floor plan to create rooms from its space
    /// polylines. The command data comes from ReviToDWG_App.gCommandData (set by CreateSpaces
    /// before ShowDialog).
    /// OK reads the DWG and creates one room on the plan's level for each closed polyline on the
    /// configuration's space layer (getLayerSpace, '?' standing for any character) that holds a
    /// space tag: a block reference of the block that the configuration's annotation assignments
    /// give the Room Tags category, whose attributes assigned to the parameters Name and Number
    /// (ANNO_&lt;category&gt;.csv) give the room's name and number.
    /// </summary>
    public class CreateRoomsDlg : Form
    {
        private Label labelDwg;
        private ListBox listDwgs;
        private Button butOK;
        private Button butCancel;
        /// <summary>
        /// Parallel to listDwgs.Items: index i in both refers to the same import instance.
        /// </summary>
        private List<ImportInstance> dwgs = new List<ImportInstance>();

        public CreateRoomsDlg()
        {
            InitializeComponent();
        }

        private void CreateRoomsDlg_Load(object sender, EventArgs e)
        {
            Document dbDoc = ReviToDWG_App.gCommandData.Application.ActiveUIDocument.Document;
            View view = dbDoc.ActiveView;
            // A collector given a view id only returns elements visible in that view, so DWGs
            // placed only elsewhere are not offered.
            FilteredElementCollector collector = new FilteredElementCollector(dbDoc, view.Id);
            collector.OfClass(typeof(ImportInstance));
            foreach (Element dwg in collector)
            {
                dwgs.Add((ImportInstance)dwg);
                listDwgs.Items.Add(dwg.Name);
            }
            // With nothing to choose, OK is disabled, so createRooms never runs with SelectedIndex
            // -1.
            if (listDwgs.Items.Count == 0)
            {
                Utils.MsgForm("SP_NO_DWG_ATTACHED");
                butOK.Enabled = false;
            }
            else listDwgs.SelectedIndex = 0;
        }

        private void butOK_Click(object sender, EventArgs e)
        {
            int count = createRooms();
            // A refusal has shown its message; the dialog stays open.
            if (count < 0) return;
            Utils.MsgFormatString("MSG_SPACES_CREATED", count.ToString());
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Creates the rooms; the number made, or -1 after a message when nothing can be made.
        /// </summary>
        private int createRooms()
        {
            Document dbDoc = ReviToDWG_App.gCommandData.Application.ActiveUIDocument.Document;
            ImportInstance dwg = dwgs[listDwgs.SelectedIndex];
            string blockName, nameAtt, numberAtt;
            // The tag lookup runs before the DWG is opened, so a configuration without Room Tags
            // assignments is refused without reading any file.
            if (!getTagAssignments(dbDoc, out blockName, out nameAtt, out numberAtt))
            {
                Utils.MsgForm("SP_NO_ANNOTATION_ASSIGNMENTS_IN_CONFIG");
                return -1;
            }
            ConfigSettings cs = ReviToDWG_App.configManager.GetCurSetting();
            // Regex.Escape turns '?' into '\?', which is then replaced by '.', so each '?' matches
            // exactly one character. The anchors require the whole layer name to match, ignoring
            // case. For example, 'A-SP??' matches 'a-sp01' but not 'A-SP1' or 'A-SP001'.
            Regex layerSpace = new Regex("^" + Regex.Escape(cs.getLayerSpace()).Replace("\\?", ".") + "$", RegexOptions.IgnoreCase);

            List<List<Point2d>> plines = new List<List<Point2d>>();
            List<Tuple<Point3d, string, string>> tags = new List<Tuple<Point3d, string, string>>();
            // A database with no default drawing contents and no document, used only to read the
            // file.
            using (Acad.Database db = new Acad.Database(false, true))
            {
                try
                {
                    // Opened read-only while allowing others to share the file. Code page
                    // conversion is allowed and the password is empty.
                    db.ReadDwgFile(ModelPathUtils.ConvertModelPathToUserVisiblePath(dwg.GetExternalFileReference().GetAbsolutePath()),
                        Acad.FileOpenMode.OpenForReadAndAllShare, true, "");
                }
                catch (Autodesk.AutoCAD.Runtime.Exception)
                {
                    Utils.MsgForm("MSG_FILE_OPEN_ERROR");
                    return -1;
                }
                using (Acad.Transaction tr = db.TransactionManager.StartTransaction())
                {
                    Acad.LayerTable lt = (Acad.LayerTable)tr.GetObject(db.LayerTableId, Acad.OpenMode.ForRead);
                    bool layerFound = false;
                    // The layer table is checked first, so a drawing without a matching layer gets
                    // a different message from one whose layer holds no closed polylines.
                    foreach (Acad.ObjectId id in lt)
                        if (layerSpace.IsMatch(((Acad.LayerTableRecord)tr.GetObject(id, Acad.OpenMode.ForRead)).Name)) layerFound = true;
                    if (!layerFound)
                    {
                        Utils.MsgForm("NO_SPACE_PLINE_LAYER");
                        return -1;
                    }
                    Acad.BlockTable bt = (Acad.BlockTable)tr.GetObject(db.BlockTableId, Acad.OpenMode.ForRead);
                    Acad.BlockTableRecord ms = (Acad.BlockTableRecord)tr.GetObject(bt[Acad.BlockTableRecord.ModelSpace], Acad.OpenMode.ForRead);
                    // Only model space is scanned. Entities nested in blocks or placed in paper
                    // space are not found.
                    foreach (Acad.ObjectId id in ms)
                    {
                        Acad.Entity ent = tr.GetObject(id, Acad.OpenMode.ForRead) as Acad.Entity;
                        // Acad.Polyline is the lightweight polyline, so 2D and 3D polyline
                        // entities do not count as spaces.
                        if (ent is Acad.Polyline pl && pl.Closed && layerSpace.IsMatch(pl.Layer))
                        {
                            List<Point2d> pts = new List<Point2d>();
                            // Only vertex positions are kept. Arc segments are treated as straight
                            // edges by isInside.
                            for (int i = 0; i < pl.NumberOfVertices; i++) pts.Add(pl.GetPoint2dAt(i));
                            plines.Add(pts);
                        }
                        else if (ent is Acad.BlockReference br && string.Equals(br.Name, blockName, StringComparison.OrdinalIgnoreCase))
                        {
                            // A missing attribute leaves an empty string, which is then set as the
                            // room's name or number.
                            string name = "", number = "";
                            foreach (Acad.ObjectId attId in br.AttributeCollection)
                            {
                                Acad.AttributeReference att = (Acad.AttributeReference)tr.GetObject(attId, Acad.OpenMode.ForRead);
                                if (string.Equals(att.Tag, nameAtt, StringComparison.OrdinalIgnoreCase)) name = att.TextString;
                                if (string.Equals(att.Tag, numberAtt, StringComparison.OrdinalIgnoreCase)) number = att.TextString;
                            }
                            // Position is the block insertion point in DWG coordinates. Its Z is
                            // dropped when the room point is built.
                            tags.Add(Tuple.Create(br.Position, name, number));
                        }
                    }
                    tr.Commit();
                }
            }
            if (plines.Count == 0)
            {
                Utils.MsgForm("NO_SPACE_PLINES");
                return -1;
            }
            // A space is a polyline with a tag inside; the room is placed at the tag.
            List<Tuple<Point3d, string, string>> spaces = new List<Tuple<Point3d, string, string>>();
            foreach (List<Point2d> pts in plines)
            {
                // The first tag found inside a polyline is used and any other tags in it are
                // ignored. A tag lying inside two polylines is used for both.
                Tuple<Point3d, string, string> tag = tags.FirstOrDefault(t => isInside(pts, t.Item1));
                if (tag != null) spaces.Add(tag);
            }
            if (spaces.Count == 0)
            {
                Utils.MsgForm("NO_SPACES_FOUND");
                return -1;
            }

            // Rooms are placed on the level the active plan view is generated from.
            Level level = dbDoc.ActiveView.GenLevel;
            // Maps DWG coordinates into the model using the instance's placement. Only the
            // resulting X and Y become the room's UV point.
            Transform placement = dwg.GetTotalTransform();
            int count = 0;
            using (Transaction t = new Transaction(dbDoc, ReviToDWG_App.rm.GetString("DLG_SPACES", ReviToDWG_App.GetCulture())))
            {
                t.Start();
                foreach (Tuple<Point3d, string, string> space in spaces)
                {
                    // Each room is tried on its own. A failure shows ERR_CR_SPACE and the loop
                    // goes on, and the commit keeps the rooms already made, which are the ones
                    // counted.
                    try
                    {
                        XYZ at = placement.OfPoint(new XYZ(space.Item1.X, space.Item1.Y, 0));
                        Room room = dbDoc.Create.NewRoom(level, new UV(at.X, at.Y));
                        room.get_Parameter(BuiltInParameter.ROOM_NAME).Set(space.Item2);
                        room.get_Parameter(BuiltInParameter.ROOM_NUMBER).Set(space.Item3);
                        count++;
                    }
                    catch (Exception)
                    {
                        Utils.MsgForm("ERR_CR_SPACE");
                    }
                }
                t.Commit();
            }
            return count;
        }

        /// <summary>
        /// From the current configuration: the block of the Room Tags category
        /// (Annotation_Assignments.csv) and the attributes assigned to its parameters Name and
        /// Number (ANNO_&lt;category name&gt;.csv, parameter names with their prefix).
        /// </summary>
        private static bool getTagAssignments(Document dbDoc, out string blockName, out string nameAtt, out string numberAtt)
        {
            blockName = nameAtt = numberAtt = null;
            string dir = ReviToDWG_App.configManager.getCurConfigDir();
            Category tagCat = dbDoc.Settings.Categories.get_Item(BuiltInCategory.OST_RoomTags);
            DataTable dt;
            // Ends with false when there is no Room Tags category or the assignments file cannot
            // be read. The out values then stay null.
            if (tagCat == null || !Utils.CreateTableFromCSV(dir + "Annotation_Assignments.csv", out dt)) return false;
            // The Category cell is compared as a BuiltInCategory number, so it must hold the
            // integer id. Text that is not a number makes Convert.ToInt32 throw.
            DataRow row = dt.Rows.Cast<DataRow>().FirstOrDefault(r => Convert.ToInt32(r["Category"]) == (int)BuiltInCategory.OST_RoomTags);
            // The per-category file is named after tagCat.Name, the category name Revit reports.
            if (row == null || !File.Exists(dir + "ANNO_" + tagCat.Name + ".csv") || !Utils.CreateTableFromCSV(dir + "ANNO_" + tagCat.Name + ".csv", out dt)) return false;
            blockName = row["Block"].ToString();
            foreach (DataRow r in dt.Rows)
            {
                string par = r["Parameter"].ToString();
                // Each non-empty resource prefix found at the start of the entry is removed in
                // turn, so the remainder can be compared with 'Name' and 'Number'. A missing
                // resource counts as an empty prefix and is skipped.
                foreach (string key in new[] { "PREFIX_INSTANCE", "PREFIX_TYPE", "PREFIX_ANNOTATION" })
                {
                    string prefix = ReviToDWG_App.rm.GetString(key, ReviToDWG_App.GetCulture()) ?? "";
                    if (prefix.Length > 0 && par.StartsWith(prefix)) par = par.Substring(prefix.Length);
                }
                // The comparison is exact and case-sensitive. If several rows map Name (or
                // Number), the last one wins.
                if (par == "Name") nameAtt = r["Attribute"].ToString();
                if (par == "Number") numberAtt = r["Attribute"].ToString();
            }
            // blockName cannot be null here, because ToString on DBNull gives "". An empty Block
            // cell therefore fails through the Length check.
            return blockName.Length > 0 && nameAtt != null && numberAtt != null;
        }

        /// <summary>Whether p lies inside the polygon pts (crossings of a ray to the right).</summary>
        private static bool isInside(List<Point2d> pts, Point3d p)
        {
            bool inside = false;
            // Even-odd rule: for each edge from j to i that straddles the horizontal line through
            // p, the crossing X is interpolated and toggles inside when it lies right of p. For
            // the square (0,0),(2,0),(2,2),(0,2) and p=(1,1), only the edges at X=0 and X=2
            // straddle. The crossing at X=2 counts and the one at X=0 does not, so the result is
            // inside. The straddle test also rules out a zero Y difference in the division.
            for (int i = 0, j = pts.Count - 1; i < pts.Count; j = i++)
                if ((pts[i].Y > p.Y) != (pts[j].Y > p.Y)
                    && p.X < (pts[j].X - pts[i].X) * (p.Y - pts[i].Y) / (pts[j].Y - pts[i].Y) + pts[i].X)
                    inside = !inside;
            return inside;
        }

        /// <summary>
        /// butCancel closes through its DialogResult, but butOK has none. The dialog only closes on
        /// OK when butOK_Click sets the result after rooms were made.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager rm = ReviToDWG_App.rm;
            System.Globalization.CultureInfo culture = ReviToDWG_App.GetCulture();
            labelDwg = new Label { Text = "DWG", Location = new Point(12, 12), Size = new Size(300, 18) };
            listDwgs = new ListBox { Location = new Point(12, 32), Size = new Size(300, 120) };
            butOK = new Button { Text = "OK", Location = new Point(156, 160), Size = new Size(75, 23) };
            butOK.Click += butOK_Click;
            butCancel = new Button { Text = "Cancel", Location = new Point(237, 160), Size = new Size(75, 23), DialogResult = DialogResult.Cancel };
            Controls.AddRange(new Control[] { labelDwg, listDwgs, butOK, butCancel });
            Text = rm.GetString("DLG_SPACES", culture);
            ClientSize = new Size(324, 195);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            AcceptButton = butOK;
            CancelButton = butCancel;
            Load += CreateRoomsDlg_Load;
        }
    }
}
