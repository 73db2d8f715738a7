/*
 * Revit command that accepts only a project document whose active view is a floor plan, then
 * checks for a software update and opens the room creation dialog. The command runs in manual
 * transaction mode and keeps the current application and document in fields. Any exception is
 * reported to the user, and the command still returns Succeeded.
 */
using System;
using System.Text;

using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;

namespace RevitToDWG
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.UsingCommandData)]
    public class CreateSpaces : IExternalCommand
    {
        /// <summary>
        /// Read from the application class when the command object is created, and used for the
        /// localized failure messages below.
        /// </summary>
        System.Resources.ResourceManager rm = ReviToDWG_App.rm;
        System.Globalization.CultureInfo curCulture = ReviToDWG_App.GetCulture();

        //
        // Current command data
        //
        UIDocument doc;
        Autodesk.Revit.DB.Document dbDoc; 
        UIApplication uiApp;
        Autodesk.Revit.ApplicationServices.Application app;
        Transaction m_transaction;


        public Result Execute(ExternalCommandData commandData,
                              ref string message, ElementSet elements)
        {
            try
            {
                // get current data
                uiApp = commandData.Application;
                app = uiApp.Application;

                doc = uiApp.ActiveUIDocument;
                dbDoc = doc.Document;
                // Family documents are rejected before the view check, and the message goes back
                // to Revit together with Failed.
                if (doc.Document.IsFamilyDocument)
                {
                    message = rm.GetString("PFOJECT_ONLY", curCulture);
                    return Autodesk.Revit.UI.Result.Failed;
                }

                View view = doc.ActiveView;
                // Only the FloorPlan view type passes; other plan views such as ceiling plans fail
                // here.
                if (view.ViewType != ViewType.FloorPlan)
                {
                    message = rm.GetString("SP_NOT_FLOORPLAN_VIEW", curCulture);
                    return Autodesk.Revit.UI.Result.Failed;
                }

                CreateRoomsDlg dlg = new CreateRoomsDlg();
                
                // Set in a static field before the dialog opens, so during the dialog it holds
                // this invocation's command data.
                ReviToDWG_App.gCommandData = commandData;
                // Look for software updates:
                StartupTools.SoftwareDefinition sd = ReviToDWG_App.getSoftwareDefinitionObject();
                // The update check runs only when a software definition exists, and any update
                // dialog comes before the rooms dialog.
                if (sd != null)
                {
                    StartupTools.StartupToolsConnector ct = new StartupTools.StartupToolsConnector(sd);
                    ct.CheckVersionFromServer();
                    if (ct.UpdatedVersionAvailable)
                        ct.ShowUpdateDialog();
                }
                dlg.ShowDialog();
            }
            catch(Exception ex)
            {
                // Errors from the checks or the dialog are shown as a formatted message instead of
                // filling message, so Revit sees success.
                Utils.MsgFormatString("COMMAND_EXCEPTION", ex.Message);
            }
            return Autodesk.Revit.UI.Result.Succeeded;
        }

    }
}
