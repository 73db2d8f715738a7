/*
 * Revit command that opens the help file at the application's configured path with the system's
 * shell handler, and returns Succeeded. On Unix the file is handed to xdg-open instead.
 */
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;
using System.Diagnostics;
using System.IO;


namespace RevitToDWG
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.UsingCommandData)]
    public class DoHelp : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements) {
            string helpPath = ReviToDWG_App.helpPath;
            // FileName is set again below, and Arguments carries the bare file name. With shell
            // execute and the OPEN verb, the file's registered handler opens it.
            ProcessStartInfo info = new ProcessStartInfo(helpPath);
            info.Arguments = System.IO.Path.GetFileName(helpPath);
            info.UseShellExecute = true;
            info.FileName = helpPath;
            info.Verb = "OPEN";
            // Mono's shell execute does not hand an address on to the desktop's launcher: name it.
            if (System.Environment.OSVersion.Platform == System.PlatformID.Unix) { info.FileName = "xdg-open"; info.Arguments = helpPath; }
            // No catch is present, so a failed start, such as a missing file or no handler, throws
            // out of Execute.
            System.Diagnostics.Process.Start(info);
            return Result.Succeeded;
        }
    }
}
