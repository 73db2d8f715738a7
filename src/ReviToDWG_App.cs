/*
 * Runs as the host's external application: at startup it checks the licensing COM server, picks a
 * UI culture from the host language, loads localized strings, builds a ribbon panel, reads
 * registry and config settings, opens a log and subscribes to the host's file-export event. During
 * an export, ControlledApplication_FileExported records each DWG path with its view id and view
 * type in static collections. The first file of a batch also hooks an Idling handler that, on its
 * second idle tick, unhooks itself and saves lastDwgProcessed if post-processing has not finished.
 * All state is static, so the order of calls in OnStartup matters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using System.Windows.Media.Imaging;

using Microsoft.Win32;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;

using COMServerLib;

using ExtDllInteface_V1_Net80;

using Application = Autodesk.Revit.ApplicationServices.Application;
using XYZ = Autodesk.Revit.DB.XYZ;

namespace RevitToDWG;

[Transaction(TransactionMode.Manual)]
[Regeneration(RegenerationOption.Manual)]
[Journaling(JournalingMode.UsingCommandData)]
public partial class ReviToDWG_App : IExternalApplication
{
   /// <summary>
   /// Path of the most recent DWG reported by FileExported; the Idling handler saves
   /// lastDwgProcessed to this path.
   /// </summary>
   private static string dwgPath;

   /// <summary>
   /// Created in OnStartup before AddCustomPanel, which reads every button label and tooltip from
   /// it with curCulture.
   /// </summary>
   public static ResourceManager rm;

   /// <summary>
   /// OnStartup resets this to an empty string, and setBaseDir calls Equals on it, so setBaseDir
   /// must only run after OnStartup.
   /// </summary>
   static string gBaseDir;
   public static String getBaseDir() { return gBaseDir; }
   /// <summary>
   /// Finds the folder of the executing assembly by cutting its path at the last directory
   /// separator, so a DLL at ...\Addins\Tool.dll gives ...\Addins\images. It sets the shared
   /// imagesPath before the try block, so that assignment stays even on failure. Any exception
   /// while building the definition, such as an image that cannot load, returns null, so callers
   /// must handle null.
   /// </summary>
   public static StartupTools.SoftwareDefinition getSoftwareDefinitionObject()
   {
      var assemblyPath = System.Reflection.Assembly.GetExecutingAssembly().Location;
      var index = assemblyPath.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
      imagesPath = assemblyPath.Substring(0, index) + @"\images";
      try
      {
         var Definition = new StartupTools.SoftwareDefinition
         {
            CurrentVersion = new Version(12, 11),
            DialogImage = new BitmapImage(new Uri(System.IO.Path.Combine(imagesPath, "Enhanced DWG Exporter - Hero Image.png"),
               UriKind.Absolute)),
            DialogIcon = new BitmapImage(new Uri(System.IO.Path.Combine(imagesPath, "REVT.ico"), UriKind.Absolute)),
            WebsiteLink = @"https://www.vendor.example/exporter",
            Host = new StartupTools.HostSoftware { Title = "Revit", Build = "20170907_2315", Language = "ENU", ReleaseVersion = "2018" },
            Title = "Enhanced DWG Exporter"
         };

         return Definition;
      }
      catch
      {
         return null;
      }
   }
   /// <summary>
   /// Writes and persists through registry.SaveBaseDir only when the value changes, so passing the
   /// current value causes no registry write.
   /// </summary>
   public static void setBaseDir(String name)
   {
      if (!gBaseDir.Equals(name))
      {
         gBaseDir = name;
         registry.SaveBaseDir();
      }
   }

   /// <summary>
   /// Maps the host language name to a culture: "German" gives de-DE, "French" gives fr-FR, and any
   /// other name gives en-US. It also sets appPath, imagesPath and helpPath. It must run before
   /// AddCustomPanel, which needs curCulture and imagesPath.
   /// </summary>
   public static void InitializeCulture(UIControlledApplication application)
   {
      String language = application.ControlledApplication.Language.ToString();
      RevitLanguage = language;
      switch (language)
      {
         case "German":
            curCulture = new System.Globalization.CultureInfo("de-DE");
            break;
         case "French":
            curCulture = new System.Globalization.CultureInfo("fr-FR");
            break;
         default:
            curCulture = new System.Globalization.CultureInfo("en-US");
            break;
      }
      String assemblyPath = Assembly.GetExecutingAssembly().Location;
      int index = assemblyPath.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
      appPath = assemblyPath.Substring(0, index);
      imagesPath = appPath + @"\images";
      helpPath = "https://docs.vendor.example/";
      // The help suffix uses the same language test as the culture: German gives DEU, French gives
      // FRA, and anything else gives ENU.
      if (RevitLanguage == "German")
      {
         helpPath += "DEU";
      }
      else if (RevitLanguage == "French")
      {
         helpPath += "FRA";
      }
      else
      {
         helpPath += "ENU";
      }
   }

   /// <summary>
   /// Falls back to the thread's current culture if InitializeCulture has not run yet, and caches
   /// that culture for later calls.
   /// </summary>
   public static System.Globalization.CultureInfo GetCulture()
   {
      if (curCulture == null) curCulture = System.Globalization.CultureInfo.CurrentCulture;
      return curCulture;
   }

   public static ExternalCommandData gCommandData;
   static public ExportDlg ExportDlg = null;

   // For post-processing colors in blocks we need to:
   // 1. Store all views that are exported
   // 2. Their node+category -> list of handles of their entities
   // 3. When a file is exported and calls the ControlledApplication_FileExported callback, lookup all the nodes+categories in the viewID -> node+category -> handles map and find the DBObject for those handles in the just generated file
   // 4. We need to export all non-empty categories in each exported view, and in the ExportContext OnElement() get those elements and store the category -> ElementID -> handle mapping
   public static Dictionary<Category, Dictionary<ElementId, ObjectIdCollection>> PostProcessContent = null;
   /// <summary>
   /// Each entry pairs a view id with the DWG path FileExported reported for it, kept in callback
   /// order.
   /// </summary>
   public static List<Tuple<ElementId, String>> dwgsExported = null;
   /// <summary>
   /// Filled with Dictionary.Add, which throws on a repeated key, so a view can be recorded only
   /// once while this dictionary holds entries.
   /// </summary>
   public static Dictionary<ElementId, ViewType> viewTypesExported = null;
   /// <summary>
   /// Id of the view currently being exported; while it is null, FileExported ignores every event.
   /// </summary>
   public static ElementId viewProcessed = null;
   private static string typeParameterPrefix = "revit_element_type_";
   private static string instanceParameterPrefix = "revit_element_parameter_";

   /// <summary>
   /// Loads the DLL from its full path and returns a new instance of the first class, in GetTypes
   /// order, that implements ExtDLLInterface_V1. The instance is built through
   /// Activator.CreateInstance, which needs a public parameterless constructor. If no class
   /// qualifies, it throws.
   /// </summary>
   private static ExtDLLInterface_V1 LoadAssembly(string assemblyPath)
   {
      var fullPath = System.IO.Path.GetFullPath(assemblyPath);
      var ptrAssembly = Assembly.LoadFile(fullPath);

      foreach (var type in ptrAssembly.GetTypes())
      {
         if (!type.IsClass)
         {
            continue;
         }

         if (type.GetInterfaces().Contains(typeof(ExtDLLInterface_V1)))
         {
            return (ExtDLLInterface_V1)Activator.CreateInstance(type);
         }
      }
      throw new Exception("Invalid DLL, Interface not found!");
   }

   public static List<int> iComponentIndexForLayerSunstitution;
   public static List<String> layerSubstituteionValue;
   public static String layerSpaceSub;
   public static String RevitLanguage;
   public static String revitVersionNumber;
   public static bool bDrawingSheetExporting = false;
   public static double sreeenFactor = 96;
   public static int AcadFileVersion = 0;
   public static double globalRotation = 0.0;
   public static String imagesPath;
   public static String appPath;
   public static String helpPath;
   public static String helpURL;
   public static int iComServerResultFull;
   public static int iComServerResultExport;
   public static CategoryForBlocksAndSubst iCurSettingForCategoriesInBlocksPage = CategoryForBlocksAndSubst.UserDefinedFamilies;
   public static ProgressDisplay DlgProgress = null;
   public static UIControlledApplication m_ctrlApp;
   /// <summary>
   /// Works as a two-step state machine driven by iCurStatus. The first idle tick after
   /// FileExported subscribes this handler only moves the state from 0 to 1. The second tick
   /// unsubscribes the handler and, if postProcessingComplete is still false, reports the error,
   /// closes the progress dialog and tries to save the last processed drawing.
   /// </summary>
   private void m_ctrlApp_Idling(object sender, Autodesk.Revit.UI.Events.IdlingEventArgs e)
   {
      if (log != null) log.WriteLine("Idle Callback passed");
      switch (iCurStatus)
      {
         case 0:
            Autodesk.Revit.UI.UIApplication uiApp = sender as Autodesk.Revit.UI.UIApplication;
            iCurStatus = 1;
            break;
         case 1:
            // The handler removes itself before doing any work, so later idle ticks cannot repeat
            // the save.
            m_ctrlApp.Idling -= new EventHandler<Autodesk.Revit.UI.Events.IdlingEventArgs>(m_ctrlApp_Idling);
            if (!postProcessingComplete)
            {
               Utils.MsgFormatString("ERR_PROCESSING_NOT_COMPLETED", dwgPath);
               if (DlgProgress != null)
               {
                  DlgProgress.Hide();
                  DlgProgress.Dispose();
                  // Cleared after Dispose so that other code finds no progress dialog.
                  DlgProgress = null;
               }
               try
               {
                  // The file format comes from mapping the stored AcadFileVersion; if saving
                  // fails, only a message is shown.
                  lastDwgProcessed.SaveAs(dwgPath, AcadUtils.getFileVersionFromRevitAcadVersion(AcadFileVersion));
               }
               catch { Utils.MsgForm("ERR_SAVE_DRAWING"); }
            }
            break;
      }
   }
   /// <summary>
   /// Creates the COM wrapper once and reuses it on later calls. If creation throws, it shows a
   /// message, sets both results to 0 and returns false. Otherwise it can show the license dialog
   /// and then stores two AppInfo queries in the static results. The queries use revitVersionNr, so
   /// that value must be set first, as OnStartup does.
   /// </summary>
   public static bool calculateComServerResults(bool runPersonDlg = false)
   {
      bool bComServerObjectAvailable = false;
      if (comServer == null)
      {
         try
         {
            comServer = new ServerWrapperClass();
            bComServerObjectAvailable = true;
         }
         catch
         {
            MessageBox.Show("COMServer not found!");
            iComServerResultFull = iComServerResultExport = 0;
         }
      }
      else
      {
         bComServerObjectAvailable = true;
      }
      if (bComServerObjectAvailable)
      {
         if (runPersonDlg) comServer.ShowDia("EDER", "RVT_" + revitVersionNr); //maintain Personal License

         iComServerResultFull = comServer.AppInfo("EDER", "RVT_" + revitVersionNr, 65, 9); //Prüfe Full-Version
         iComServerResultExport = comServer.AppInfo("EDER", "RVT_" + revitVersionNr, 65, 10); //Prüfe Export-Version
      }
      return bComServerObjectAvailable;
   }
   /// <summary>
   /// The order of steps matters. The version number is stored before the license query that uses
   /// it, the culture is set before the resources and the panel are built, and the export
   /// collections are created before FileExported is subscribed, because the handler adds to them.
   /// The method returns Succeeded even when the configuration or the log fails.
   /// </summary>
   public Result OnStartup(UIControlledApplication application)
   {
      gBaseDir = "";
      configManager = new ConfigManager();
      registry = new Registry();
      uiControlledAppObject = application;
      revitVersionNr = application.ControlledApplication.VersionNumber;
      calculateComServerResults(false);
      InitializeCulture(application);

      rm = new ResourceManager("RevitToDWG.WinFormStrings", typeof(ReviToDWG_App).Assembly);
      m_ctrlApp = application;
      AddCustomPanel(m_ctrlApp);
      dwgsExported = new List<Tuple<ElementId, String>>();
      viewTypesExported = new Dictionary<ElementId, ViewType>();
      MyHost myHost = new MyHost();

      // Register exported delegate

      m_ctrlApp.ControlledApplication.FileExported += new EventHandler<FileExportedEventArgs>(ControlledApplication_FileExported);
      bool success = registry.getConfiguration();
      success &= configManager.checkOrCreateConfigDir();
      success &= configManager.readConfigSettings();
      ConfigSettings curSetting = configManager.GetCurSetting();
      String pathLog = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
      pathLog += "\\RTD_Log.txt";
      try
      {
         // The log is opened in overwrite mode, so each session replaces RTD_Log.txt in roaming
         // AppData. If opening fails, log stays null, and every write to it checks for null first.
         log = new System.IO.StreamWriter(pathLog, false);
      }
      catch
      {
         log = null;
      }
      revitVersionNumber = application.ControlledApplication.VersionNumber;

      return Result.Succeeded;
   }

   private void ControlledApplication_FileExported(object sender, FileExportedEventArgs e)
   {
      // viewProcessed is only set while the export dialog exports, so a DWG from the host's own
      // export is left alone.
      if (e.Format != ImportExportFileFormat.DWG || viewProcessed == null) return;
      dwgPath = e.Path;
      if (log != null) log.WriteLine("Export Callback for: " + dwgPath);

      // Only the first file after bLastViewProcessed is set hooks Idling and resets the
      // post-processing state. Clearing the flag keeps later files in the same batch from
      // subscribing the handler again.
      if (bLastViewProcessed == true)
      {
         m_ctrlApp.Idling += new EventHandler<Autodesk.Revit.UI.Events.IdlingEventArgs>(m_ctrlApp_Idling);
         iCurStatus = 0;
         postProcessingComplete = false;
         bLastViewProcessed = false;
      }

      UIApplication uiApp = gCommandData.Application; //uses the ExternalCommandData that's assigned just before Export() is called
      // Looks up the view in the active document of the stored command data, so it depends on
      // gCommandData and viewProcessed having been set by the exporting code.
      Autodesk.Revit.DB.View viewUsed = uiApp.ActiveUIDocument.Document.GetElement(viewProcessed) as Autodesk.Revit.DB.View;
      ViewType viewType = viewUsed.ViewType;
      // This flag is overwritten for each file, so it reflects only the most recently exported
      // view.
      bDrawingSheetExporting = (viewType == ViewType.DrawingSheet);
      viewTypesExported.Add(viewProcessed, viewUsed.ViewType);
      dwgsExported.Add(new Tuple<ElementId, String>(viewProcessed, dwgPath));
   }

   public static Registry registry = null;

   /// <summary>
   /// Closes the log so buffered lines reach the file. ReleaseComObject decrements the COM
   /// wrapper's reference count. The two collect-and-wait passes around clearing the field then
   /// finalize any wrappers that are still left.
   /// </summary>
   public Result OnShutdown(UIControlledApplication application)
   {
      Dispose();
      if (log != null) log.Close();

      if (comServer != null)
      {
         int ICRC = System.Runtime.InteropServices.Marshal.ReleaseComObject(comServer);
         GC.Collect();
         GC.WaitForPendingFinalizers();
         comServer = null;
         GC.Collect();
         GC.WaitForPendingFinalizers();
      }
      return Result.Succeeded;
   }

   public static ConfigManager configManager = null;

   /// <summary>
   /// Creates a ribbon panel named from resources and adds large Export and Spaces buttons, plus a
   /// vertical stack of Help, About and License buttons. Each button names its command class as a
   /// string that the host resolves in this assembly. The icons are read from imagesPath, so
   /// InitializeCulture must run first.
   /// </summary>
   private static void AddCustomPanel(UIControlledApplication application)
   {
      string tabName;
      tabName = rm.GetString("PANEL_NAME_2018", curCulture);
      RibbonPanel panel = application.CreateRibbonPanel(tabName);
      String assemblyPath = Assembly.GetExecutingAssembly().Location;

      // Create the first button (image included)
      PushButtonData buttonDataExport = new PushButtonData(rm.GetString("BUT_DATA_STRING_EXPORT", curCulture), rm.GetString("BUT_EXPORT", curCulture), assemblyPath, "RevitToDWG.MangageConfigs");
      PushButton BTNExport = panel.AddItem(buttonDataExport) as PushButton;
      BTNExport.ToolTip = rm.GetString("TOOL_TIP_EXPORT", curCulture);
      BTNExport.Image = new BitmapImage(new Uri(System.IO.Path.Combine(imagesPath, "dwg-advexp-export.png"), UriKind.Absolute));
      BTNExport.LargeImage = BTNExport.Image;

      PushButtonData buttonDataSpaces = new PushButtonData(rm.GetString("BUT_DATA_STRING_SPACES", curCulture), rm.GetString("BUT_SPACES", curCulture), assemblyPath, "RevitToDWG.CreateSpaces");
      PushButton BTNSpaces = null;
      try
      {
         // If the host rejects this button, the message is shown and its tooltip and images are
         // skipped, so startup continues without it.
         BTNSpaces = panel.AddItem(buttonDataSpaces) as PushButton;
      }
      catch (Autodesk.Revit.Exceptions.ApplicationException excApplication) { System.Windows.Forms.MessageBox.Show(excApplication.Message); }
      if (BTNSpaces != null)
      {
         BTNSpaces.ToolTip = rm.GetString("TOOL_TIP_SPACES", curCulture);
         BTNSpaces.Image = new BitmapImage(new Uri(System.IO.Path.Combine(imagesPath, "dwg-advexp-spaces.png"), UriKind.Absolute));
         BTNSpaces.LargeImage = BTNSpaces.Image;
      }

      PushButtonData buttonDataAbout = new PushButtonData(rm.GetString("BUT_DATA_STRING_ABOUT", curCulture), rm.GetString("BUT_ABOUT", curCulture), assemblyPath, "RevitToDWG.DoAbout");
      buttonDataAbout.Image = new BitmapImage(new Uri(System.IO.Path.Combine(imagesPath, "Icon_R_About_16.png"), UriKind.Absolute));
      buttonDataAbout.ToolTip = rm.GetString("TOOLTIP_ABOUT", curCulture);

      PushButtonData buttonDataHelp = new PushButtonData(rm.GetString("BUT_DATA_STRING_HELP", curCulture), rm.GetString("BUT_HELP", curCulture), assemblyPath, "RevitToDWG.DoHelp");
      buttonDataHelp.Image = new BitmapImage(new Uri(System.IO.Path.Combine(imagesPath, "Icon_R_Help_16.png"), UriKind.Absolute));
      buttonDataHelp.ToolTip = rm.GetString("TOOLTIP_HELP", curCulture);

      PushButtonData buttonDataPerm = new PushButtonData(rm.GetString("BUT_DATA_STRING_LICENSE", curCulture), rm.GetString("BUT_LICENSE", curCulture), assemblyPath, "RevitToDWG.DoPermDlg");
      buttonDataPerm.Image = new BitmapImage(new Uri(System.IO.Path.Combine(imagesPath, "LicenseIcon_small.png"), UriKind.Absolute));
      buttonDataPerm.ToolTip = rm.GetString("TOOLTIP_LICENSE", curCulture);

      System.Collections.Generic.IList<RibbonItem> listRi2 = panel.AddStackedItems(buttonDataHelp, buttonDataAbout, buttonDataPerm);
   }

   public static void Dispose()
   {
   }
}
