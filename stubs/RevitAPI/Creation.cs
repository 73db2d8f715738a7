// Stand-in for the CAD host's API: Document.Create, the creation of new elements in the document
// model (rooms), inside a transaction.
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;

namespace Autodesk.Revit.DB
{
    public partial class Document
    {
        public Autodesk.Revit.Creation.Document Create => new Autodesk.Revit.Creation.Document(this);
    }
}

namespace Autodesk.Revit.Creation
{
    public class Document
    {
        readonly Autodesk.Revit.DB.Document doc;
        internal Document(Autodesk.Revit.DB.Document doc) { this.doc = doc; }

        /// <summary>
        /// A room on level at point, with the parameters Level, Name and Number (empty); it shows in
        /// the floor plans of that level.
        /// </summary>
        public Room NewRoom(Level level, UV point)
        {
            // This stub throws Autodesk.Revit.Exceptions.ApplicationException when no transaction
            // is open; the host's own exception for a change made outside a transaction derives
            // from that type.
            if (doc.openTransaction == null)
                throw new Autodesk.Revit.Exceptions.ApplicationException("The document can only be modified inside a transaction.");
            var room = new Room
            {
                doc = doc,
                id = new ElementId(doc.byId.Keys.Max(k => k.value) + 1),
                category = doc.categories.Find((int)BuiltInCategory.OST_Rooms),
                x = point.U,
                y = point.V,
            };
            // The stub gives the room's level parameter BuiltInParameter.INVALID; the host's rooms
            // carry it as ROOM_LEVEL_ID.
            room.parameters.Add(NewParameter(room, "Level", BuiltInParameter.INVALID, StorageType.ElementId, level.Id.ToString()));
            room.parameters.Add(NewParameter(room, "Name", BuiltInParameter.ROOM_NAME, StorageType.String, ""));
            room.parameters.Add(NewParameter(room, "Number", BuiltInParameter.ROOM_NUMBER, StorageType.String, ""));
            doc.elements.Add(room);
            doc.byId.Add(room.id, room);
            foreach (View v in doc.elements.OfType<View>().Where(v => v.ViewType == ViewType.FloorPlan && v.GenLevel?.Id == level.Id))
                v.shown.Add(room.id);
            return room;
        }

        static Parameter NewParameter(Element owner, string name, BuiltInParameter bip, StorageType storage, string value) => new Parameter
        {
            owner = owner,
            definition = new InternalDefinition
            {
                name = name,
                builtIn = bip,
                id = new ElementId((int)bip),
                dataType = new ForgeTypeId(storage == StorageType.String ? "autodesk.spec:spec.string-2.0.0" : ""),
            },
            storage = storage,
            value = value,
        };
    }
}
