using System;

using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;

namespace RevitToDWG
{
    /// <summary>
    /// Export button: opens the export dialog. The dialog itself decides from the licence results
    /// what may be done (title, OK and configuration buttons).
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.UsingCommandData)]
    public class MangageConfigs : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // The export dialog and the FileExported handler read the command data from here.
            ReviToDWG_App.gCommandData = commandData;
            // The host's main window owns the dialog; ExportDlg_Load resets the handle.
            ReviToDWG_App._hWndRevit = new WindowHandle(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle);
            try
            {
                ExportDlg dlg = new ExportDlg();
                dlg.ShowDialog(ReviToDWG_App._hWndRevit);
            }
            catch (Exception ex)
            {
                Utils.MsgFormatString("COMMAND_EXCEPTION", ex.Message);
            }
            return Result.Succeeded;
        }
    }
}
