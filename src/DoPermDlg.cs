using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;

namespace RevitToDWG
{
    /// <summary>
    /// Licence button: shows the licence server's dialog and reads the permissions again.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.UsingCommandData)]
    public class DoPermDlg : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements) {
            return ReviToDWG_App.calculateComServerResults(true) ? Result.Succeeded : Result.Failed;
        }
    }
}
