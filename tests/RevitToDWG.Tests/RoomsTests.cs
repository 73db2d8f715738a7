using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using Xunit;
using static RevitToDWG.Tests.TestHost;
using View = Autodesk.Revit.DB.View;

namespace RevitToDWG.Tests
{
    /// <summary>
    /// The Spaces button: rooms from the space polylines and tags of a DWG placed in a floor plan.
    /// </summary>
    public class RoomsTests
    {
        static string Res(string key) => ReviToDWG_App.rm.GetString(key, ReviToDWG_App.GetCulture());

        /// <summary>
        /// Runs the Spaces command in view viewId; the rooms dialog is handed to onDialog from its
        /// own loop (so that message boxes it opens are closed); returns the messages shown.
        /// </summary>
        static List<string> RunSpaces(ExternalCommandData cmd, int viewId, Action<CreateRoomsDlg> onDialog, out Result result, out string message)
        {
            cmd.Application.ActiveUIDocument.ActiveView = (View)Doc.GetElement(new ElementId(viewId));
            List<string> msgs = new List<string>();
            string msg = "";
            Result r = Result.Failed;
            WithDialogs(() => r = new CreateSpaces().Execute(cmd, ref msg, new ElementSet()), f =>
            {
                if (f is CreateRoomsDlg d)
                {
                    // Once its Load is over (Mono's flag "shown_raised") and its message boxes are closed.
                    FieldInfo shown = typeof(Form).GetField("shown_raised", BindingFlags.Instance | BindingFlags.NonPublic);
                    int tries = 0;
                    void Act()
                    {
                        if (tries++ < 400 && ((shown != null && !(bool)shown.GetValue(d))
                            || Application.OpenForms.Cast<Form>().Any(o => o.GetType().Name == "MessageBoxForm" && o.Visible))) { System.Threading.Thread.Sleep(50); d.BeginInvoke((Action)Act); return; }
                        onDialog(d);
                        d.Close();
                    }
                    d.BeginInvoke((Action)Act);
                }
                else { msgs.Add(MsgText(f)); f.Close(); }
            });
            result = r;
            message = msg;
            return msgs;
        }

        static List<string> RoomsIn(int viewId) =>
            new FilteredElementCollector(Doc, new ElementId(viewId)).OfClass(typeof(Room)).Cast<Room>()
                .Select(r => r.get_Parameter(BuiltInParameter.ROOM_NAME)?.AsString() + " " + r.get_Parameter(BuiltInParameter.ROOM_NUMBER)?.AsString()).ToList();

        // On the second plan (a DWG with two space polylines and their tags placed in it) the
        // dialog's OK makes two rooms with the tags' names and numbers, after the default
        // configuration's space layer and its assignment of the room tag attributes.
        [Fact]
        public void CreateStepMakesRoomsFromTagsOfPlacedDwg()
        {
            ExternalCommandData cmd = Start();

            bool okEnabled = false;
            List<string> msgs = RunSpaces(cmd, 12, d => { okEnabled = Get<Button>(d, "butOK").Enabled; Get<Button>(d, "butOK").PerformClick(); }, out Result result, out string message);

            Assert.True(okEnabled, string.Join(" | ", msgs));
            Assert.True(new[] { "Meeting 202", "Office 201" }.SequenceEqual(RoomsIn(12).OrderBy(s => s)), string.Join(" | ", msgs.Concat(RoomsIn(12))));
            Assert.Contains(string.Format(Res("MSG_SPACES_CREATED"), 2), msgs);
            Level level2 = (Level)Doc.GetElement(new ElementId(201));
            Assert.All(new FilteredElementCollector(Doc, new ElementId(12)).OfClass(typeof(Room)),
                r => Assert.Equal(level2.Name, r.ParametersMap.get_Item("Level").AsValueString()));
        }

        // A floor plan without a placed DWG: the dialog says so and its OK stays off.
        [Fact]
        public void PlanWithoutDwgIsRefused()
        {
            ExternalCommandData cmd = Start();
            int roomsBefore = new FilteredElementCollector(Doc).OfClass(typeof(Room)).Count();
            CreateRoomsDlg dlg = null;
            List<string> msgs = RunSpaces(cmd, 10, d => dlg = d, out Result result, out string message);
            Assert.Contains(Res("SP_NO_DWG_ATTACHED"), msgs);
            // Read once the dialog has ended, so its Load has run to the end.
            Assert.False(Get<Button>(dlg, "butOK").Enabled, string.Join(" | ", msgs));
            Assert.Equal(roomsBefore, new FilteredElementCollector(Doc).OfClass(typeof(Room)).Count());
        }

        // A section view: the command refuses before any dialog.
        [Fact]
        public void SectionViewIsRefused()
        {
            ExternalCommandData cmd = Start();
            List<string> msgs = RunSpaces(cmd, 11, d => { }, out Result result, out string message);
            Assert.Equal(Result.Failed, result);
            Assert.Equal(Res("SP_NOT_FLOORPLAN_VIEW"), message);
        }
    }
}
