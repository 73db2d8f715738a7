/*
 * Revit command that checks a server for a newer version, offers the update dialog if one exists,
 * and then shows the about dialog. If no software definition object is available, nothing is shown
 * and the command returns Failed.
 */
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;



namespace RevitToDWG
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.UsingCommandData)]
    public class DoAbout : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements) {
            StartupTools.SoftwareDefinition sd = ReviToDWG_App.getSoftwareDefinitionObject();
            if (sd != null) {
                StartupTools.StartupToolsConnector ct = new StartupTools.StartupToolsConnector(sd);
                ct.CheckVersionFromServer();
                if (ct.UpdatedVersionAvailable)
                    ct.ShowUpdateDialog();
                ct.ShowAboutDialog();
                return Result.Succeeded;
            }
            return Result.Failed;
        }
    }
}
