using System;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using Rtf = Autodesk.Revit;
using ODRevit = Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.Attributes;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using COMServerLib;
using System.Text.RegularExpressions;
using ACADBRXApp;
using Utils = Revit2dwg.Utils;
using ArxType = Autodesk.AutoCAD.DatabaseServices;
using System.Globalization;

namespace RevitToDWG
{
  /// <summary>
  /// Der Hauptteil des Revit add-in. Die Klasse, welche das External application ist.
  /// Diese Klasse steuert alles.
  /// </summary>
  public partial class ReviToDWG_App : IExternalApplication
  {
    ///////////////////////////////////////////////////////////////////////////////////////////////
    ///////////////////////////////////////////////////////////////////////////////////////////////
    ///////////////////////////////////////////////////////////////////////////////////////////////
    #region members
    ///////////////////////////////////////////////////////////////////////////////////////////////
    ///////////////////////////////////////////////////////////////////////////////////////////////
    ///////////////////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Wichtig für die Ausführung der Verarbeitung, Variable muss auf true gesetzt sein.
    /// </summary>
    public static bool bDoPostProcess=false;

    /// <summary>
    /// Aktuelle Kultur.
    /// </summary>
    public static System.Globalization.CultureInfo curCulture=null;
    /// <summary>
    /// Variable um zu wissen, dass Revit Ansichten konvertiert sind. Wird nach Abschluss der DWG Dateien durch den post Prozess gesetzt.
    /// </summary>
    public static bool bLastViewProcessed=false;

    /// <summary>
    /// Variable für Layout (Blätter im Modellbereich).
    /// </summary>
    public static bool bSheetInViewsSet = false;

    /// <summary>
    /// Wird für Komponentspeziefischen Materialien benötigt. Als Indexobekt für einen Regex.Match.
    /// </summary>
    public static int iIndexForMaterialComponent = -1;
    /// <summary>
    /// Für rmat Dateišbertragung.Legt Komponenzahl des Materials fest.
    /// </summary>
    public static int iComponentsUsed=-1;

    /// <summary>
    /// Rückgabe des Revit MainHandles für externen Aufruf eines communicatio child Fenster.
    /// </summary>
    public static WindowHandle _hWndRevit = null;
 
    /// <summary>
    /// Debug log file Text. Debug Information.
    /// </summary>
    public static System.IO.StreamWriter log=null;
    /// <summary>
    /// Erstellt info um AutoCAD Erweitung zu steuern sowie Dateipfade.
    /// </summary>
    public static COMServerLib.ServerWrapper comServer = null;


    /// <summary>
    /// Counter um innheralb 0.1 Sekunde Revit aktivität zu verhindern. Fehler in russischer Version
    /// </summary>
    private static int var1 = 17;

    /// <summary>
    /// Counter um innheralb 0.1 Sekunde Revit aktivität zu verhindern. Fehler in russischer Version
    /// </summary>
    private static int var2 = 17;

    /// <summary>
    /// Statusvariable zum Betimmen von Revit de Status.
    /// </summary>
    public static int iCurStatus = 0;

    /// <summary>
    /// Variable für Postprocess.
    /// </summary>
    public static bool postProcessingComplete=false;

    /// <summary>
    /// Zuletzt verarbeitete DWG Datenbank.
    /// </summary>
    public static Database lastDwgProcessed = null;

    /// <summary>
    /// Ebenen Bedingung für Parameterdefinition.
    /// </summary>
    public static Dictionary<string, string> layersForParameterizedCategories = new Dictionary<string, string>();
    /// <summary>
    /// Identifizierungshilfe für eindeutige Blocknamen. 3.2008
    /// </summary>
    public static bool bAllowUniqueBlockNames = false;

    /// <summary>
    /// Identifizierungshilfe für eindeutige Blocknamen. 3.2008
    /// </summary>
    public static bool bUniqueBlocknamesUsed = false;

    /// <summary>
    /// Identifizierungshilfe für eindeutige Blocknamen. 3.2008
    /// </summary>
    public static bool bMessageConcerningProblemWithUniqueDisplayed = false;
    /// <summary>
    /// Liest Revit Einheitdefinition aus.
    /// </summary>
    public static Units unitsDef=null;
    /// <summary>
    /// Revit Aktuelle Anwendung.
    /// </summary>
    public static UIControlledApplication uiControlledAppObject = null;
    /// <summary>
    /// Version Nummer Revit.
    /// </summary>
    public static string revitVersionNr = "";
    /// <summary>
    /// Für Blockansicht
    /// </summary>
   public static Dictionary<string, List<AttributeDefinition>> dictBlockAttsDefinitions = new Dictionary<string, List<AttributeDefinition>>();
    /// <summary>
    /// Prüfung von Eingaben.
    /// </summary>
    public static InputValidator validator = new InputValidator();

    /// <summary>
    /// Kategorien für Blöcke und Ersetzungen.
    /// </summary>
    public enum CategoryForBlocksAndSubst
    {
      UserDefinedFamilies = 0,
      SystemFamilies = 1,
      Assemblies = 2,
    }
     
     
    #endregion
    ///////////////////////////////////////////////////////////////////////////////////////////////
    ///////////////////////////////////////////////////////////////////////////////////////////////
    ///////////////////////////////////////////////////////////////////////////////////////////////
    #region methods
    ///////////////////////////////////////////////////////////////////////////////////////////////
    ///////////////////////////////////////////////////////////////////////////////////////////////
    ///////////////////////////////////////////////////////////////////////////////////////////////

    public ReviToDWG_App()
    {
    }

    /// <summary>
    /// Himzufügen der Attribute sollte zu Postprozess zustandekommen
    /// Sucht die entsprechenden Blockattribute aus Definition der vorher per Objektbereich eines einfügebasierten Blocks identifiziert wurde. 
    /// Iteration BlockTable des jeweiligen Objektbereichs und anschliessend zuordnung zur dort abgelegten Rohformatattribute. Falls keine vorhanden werden diese aus diese abgelegt. Es erfolgt 
    /// anschliessend eine Hinterlegung der Informationen in dictBlockAttsDefinitions.
    /// </summary>
    /// <param name="bUseAutoCADPos"> Option Objekterfassung AutoCAD Ausgabe hinzufügen zum Datenwerkzeug. </param>
    static void addAttributesFromStdBlock(ObjectId idBlock, List<AttributeReference> attsList,
      Dictionary<string, parAttStruct> parAssignment, ref BlockReference blRef, bool bUseAutoCADPos,
      bool bModifyAttStyle, bool bNotModifyAttLayer, bool bNotAddAllAtts, ArxType.Transaction tr)
    {
     
      //Prüfung ob verstellte Attributpositionen übernommen werden müssen
      if (parAssignment == null)
        return;

      List<string> lTagProtodAtts = new List<string>();
      // durchläuft der Attribute aus der Blockdefinition
      foreach (AttributeReference at in attsList)
      {
        // Informationen in dieser BlockTableRecord abgelegt
        string key = at.Tag;
        //einzelne Attribute zu Liste hinzufügen
        foreach (KeyValuePair<string, parAttStruct> item in parAssignment)
        {
          if (item.Value.attName.CompareTo(key) == 0)
          {
            lTagProtodAtts.Add(key);
            break;
          }

        }
      }    

      List<AttributeDefinition> listAttDefinitions = new List<AttributeDefinition>();
      if (! dictBlockAttsDefinitions.ContainsKey(blRef.Name))
      {
        BlockTableRecord btr = tr.GetObject(idBlock, OpenMode.ForRead) as BlockTableRecord;
        BlockTableRecordEnumerator enumerator = btr.GetEnumerator();
        while (enumerator.MoveNext())
        {
          AttributeDefinition attDef = enumerator.Current.GetObject(OpenMode.ForRead) as AttributeDefinition;
          if (attDef == null)
          {
          }
          else
            listAttDefinitions.Add(attDef);
        }
        dictBlockAttsDefinitions.Add(blRef.Name, listAttDefinitions);
      }
      else
      {
        listAttDefinitions = dictBlockAttsDefinitions[blRef.Name];
      }

      // BlockReference Matrix-Layer
      Matrix3d BlockTransform = blRef.BlockTransform;
      // Iteration über AttributeReferences aus der  Blocktable ID
      foreach (AttributeDefinition ad in listAttDefinitions)
      {
        if (lTagProtodAtts.Contains(ad.Tag))
        {
          AttributeReference attRef = null;
          foreach (AttributeReference at in attsList)
          {
            string key = at.Tag;
            if (key.CompareTo(ad.Tag) == 0)
            {
              attRef = at;
              break;
            }
          }
          // Übergabe der Tabellen-Attribute an die AttributReferences
          if (attRef != null)
          {
            if (bUseAutoCADPos)
            {
              //alte Block Attributreferenz löschen und neue für ursprungs-Position erzeugen.
              AttributeReference attRef_save = new AttributeReference();
              attRef_save.SetAttributeFromBlock(ad, BlockTransform);

              attRef_save.TextString = attRef.TextString;

              blRef.AttributeCollection.AppendAttribute(attRef_save);
              tr.AddNewlyCreatedDBObject(attRef_save, true);
              if (attRef.Database != null)
                attRef.Erase();
            }
            else
            {
              if (bModifyAttStyle)
              {
                //Geaenderter Textstyle
                attRef.TextStyleId = ad.TextStyleId;
              }
              else
              {
                if (!bNotModifyAttLayer)
                  attRef.LayerId = ad.LayerId;
              }
            }
          }
        }
        else
        {

          if (bNotAddAllAtts)
            continue;
          //das Attribut ist nicht in der Tabelle
          AttributeReference attRef_save = new AttributeReference();
          attRef_save.SetAttributeFromBlock(ad, BlockTransform);
          if (!ad.HasFields)
          {
            attRef_save.TextString = "";
          }
          else
          {
            if (!bUseAutoCADPos)
              attRef_save.TextString = ""; // Entfernen der AutoCAD Felder
          }

          blRef.AttributeCollection.AppendAttribute(attRef_save);
          tr.AddNewlyCreatedDBObject(attRef_save, true);
        }
      }
    }

    /// <summary>
    /// Extended Data von AutoCAD Entität werden ausgelesen
    /// </summary>
    static bool getEED_Info(Entity ent, ref ElementId elId, ref BuiltInCategory cat,
      ref BuiltInCategory subCat, ref ElementId typeId)
    {

      ResultBuffer rb = ent.GetXDataForApplication("REVIT");
      TypedValue[] values = null;
      cat = (BuiltInCategory)(-1);
      subCat = (BuiltInCategory)(-1);
      if (rb != null)
      {
        values = rb.AsArray();
      }
      else
      {
        return false; 
      }
      int catInt;
      int typ;
      // Je nach definitionsvorgaben des jeweiligen EPS-Hex-Code innerhalb der Entität
      for (int j = 0; j < values.Length; j++)
      {
        TypedValue item = values[j];
        if (item.TypeCode == (int)DxfCode.ExtendedDataInteger16)
        {
          typ = Convert.ToInt16(item.Value);
          switch (typ)
          {
            case 1:
              item = values[j + 1];//  cell handle
              try
              {
                elId = new ElementId(Convert.ToInt32(item.Value));
              }
              catch
              {
                return false;
              }

              break;
            case 2://  category
              item = values[j + 1];
              try
              {
                catInt = Convert.ToInt32(item.Value);
              }
              catch
              {
                return false;
              }
              cat = (BuiltInCategory)catInt;
              break;
            case 3://  sub category
              item = values[j + 1];
              try
              {
                catInt = Convert.ToInt32(item.Value);
              }
              catch
              {
                return false;
              }
              subCat = (BuiltInCategory)catInt;
              break;
            case 5:// type cell handle
              item = values[j + 1];
              try
              {
                typeId = new ElementId(Convert.ToInt32(item.Value));
              }
              catch
              {
                return false;
              }
              break;
          }
        }
      }
      return true;
    }

    /// <summary>
    /// Daten anhand eines sich fortsetzenden Datenstrings auslesen, bzw. Extended Data liegen auseinandergezogen als 
    /// Array der selben Eigenschaft vor (ExtendedDataInteger16) und müssen herausgefiltert werden
    /// </summary>
    static bool getEED_Info_ext(Entity ent, ref ElementId elId, ref ElementId elIdLink,
      ref BuiltInCategory cat, ref BuiltInCategory subCat, ref ElementId typeId)
    {
      ResultBuffer rb = ent.GetXDataForApplication("REVIT");
      TypedValue[] values = null;
      cat = (BuiltInCategory)(-1);
      subCat = (BuiltInCategory)(-1);
      if (rb != null)
      {
        values = rb.AsArray();
      }
      else
      {
        return false;
      }
      String s;
      String s1;
      String s2;
      int catInt;
      int typ;
      int uu;
      for (int j = 0; j < values.Length; j++)
      {
        TypedValue item = values[j];
        if (item.TypeCode == (int)DxfCode.ExtendedDataInteger16)
        {
          typ = Convert.ToInt16(item.Value);
          switch (typ)
          {
            case 1:
              item = values[j + 1];//  cell handle
              s = item.Value.ToString();
              uu = s.IndexOf('_');
              elIdLink = null;
              if (uu == -1)
              {
                try
                {
                  elId = new ElementId(Convert.ToInt32(item.Value));
                }
                catch
                {
                  return false;
                }
              }
              else
              {
                s1 = s.Substring(0, uu);
                s2 = s.Substring(uu + 1);
                try
                {
                  elId = new ElementId(Convert.ToInt32(s1));
                }
                catch
                {
                  return false;
                }
                try
                {
                  elIdLink = new ElementId(Convert.ToInt32(s2));
                }
                catch
                {
                  return false;
                }
              }
              break;
            case 2://  category
              item = values[j + 1];
              s = item.Value.ToString();
              uu = s.IndexOf('_');
              if (uu == -1)
              {
                try
                {
                  catInt = Convert.ToInt32(item.Value);
                }
                catch
                {
                  return false;
                }
              }
              else
              {
                s1 = s.Substring(0, uu);
                s2 = s.Substring(uu + 1);
                try
                {
                  elId = new ElementId(Convert.ToInt32(s1));
                }
                catch
                {
                  return false;
                }
                try
                {
                  catInt = Convert.ToInt32(s2);
                }
                catch
                {
                  return false;
                }

              }
              cat = (BuiltInCategory)catInt;
              break;
            case 3://  sub category
              item = values[j + 1];
              s = item.Value.ToString();
              uu = s.IndexOf('_');
              if (uu == -1)
              {
                try
                {
                  catInt = Convert.ToInt32(item.Value);
                }
                catch
                {
                  return false;
                }
              }
              else
              {
                s1 = s.Substring(0, uu);
                s2 = s.Substring(uu + 1);
                try
                {
                  elId = new ElementId(Convert.ToInt32(s1));
                }
                catch
                {
                  return false;
                }
                try
                {
                  catInt = Convert.ToInt32(s2);
                }
                catch
                {
                  return false;
                }
              }
              subCat = (BuiltInCategory)catInt;
              break;
            case 5:// type cell handle
              item = values[j + 1];
              s = item.Value.ToString();
              uu = s.IndexOf('_');
              if (uu == -1)
              {
                try
                {
                  typeId = new ElementId(Convert.ToInt32(item.Value));
                }
                catch
                {
                  return false;
                }
              }
              else
              {
                s1 = s.Substring(0, uu);
                s2 = s.Substring(uu + 1);
                try
                {
                  elId = new ElementId(Convert.ToInt32(s1));
                }
                catch
                {
                  return false;
                }
                try
                {
                  typeId = new ElementId(Convert.ToInt32(s2));
                }
                catch
                {
                  return false;
                }

              }
              break;
          }
        }
      }
      return true;
    }


    // Automatische Namensgenerierung von Blöcken, falls der Prototypname nicht berücksichtigt werden soll
    static string getAutomaticNamePrefix(string CatetoryName,
      string FamilyName, string TypeName, string BlockNameFormat, ref bool addExtension)
    {
      string namePrefix = "";
      string del_FamilySep = "_";
      string del_TypeSep = "_";
      string del_Extension = "_";
      bool bShowCategory = true;
      bool bShowFamily = true;
      bool bShowType = true;
      bool bFamIsBlockname = true;
      bool isNumber = true;
      Revit2dwg.Utils.analyseAutoFormatString(ref BlockNameFormat, ref del_FamilySep, ref del_TypeSep, 
        ref del_Extension, ref bShowCategory, ref bShowFamily, ref bShowType, ref addExtension, ref isNumber);

      if (bShowCategory)
        namePrefix = CatetoryName + del_FamilySep;
      else
        namePrefix = "";
      if (bShowFamily)
      {
        if (FamilyName.Length > 0)
          namePrefix += FamilyName;
        //Der Typ und Del wird nur dann angezeigt wenn der Typ nicht leer ist
        if(bFamIsBlockname&&( TypeName.Length > 0)&& bShowType)
          namePrefix = namePrefix + del_TypeSep + TypeName;

      }
      else
      {
        //Der Typ und Del wird nur dann angezeigt wenn der Typ nicht leer ist
        if (bShowType )
        {
          if (TypeName.Length > 0)
            namePrefix += TypeName;
        }
      }
      if (addExtension)
        return namePrefix + del_Extension;
      else
        return namePrefix;
    }
    static bool getUseExtensionDelimiterAndIsNumber(string BlockNameFormat, ref string delString, ref bool isNumber)
    {
      string del_FamilySep = "_";
      string del_TypeSep = "_";
      string del_Extension = "_";
      bool bShowCategory = true;
      bool bShowFamily = true;
      bool bShowType = true;
      bool useExtensionDelimiter = true;
      Utils.analyseAutoFormatString(ref BlockNameFormat, ref del_FamilySep, ref del_TypeSep, 
        ref del_Extension, ref bShowCategory, ref bShowFamily, ref bShowType, ref useExtensionDelimiter,
        ref isNumber);
      delString = del_Extension;
      return useExtensionDelimiter;
    }
    /// <summary>
    /// Prüft die BlockTable nach bereits verwendeten Namen und gibt die höchste Zahl dieses
    /// Namens zurück
    /// </summary>
    static int getHighestNumberBlock(string blockName, BlockTable bt, ArxType.Transaction tr)
    {
      int highNumber = 0;
      string bn, numberPart;
      string sNumbers = "0123456789";
      int lenBN = blockName.Length;

      SymbolTableEnumerator bt_enum = bt.GetEnumerator();
      while (bt_enum.MoveNext())
      {
        ObjectId id = bt_enum.Current;
        BlockTableRecord btr = (BlockTableRecord)tr.GetObject(id, OpenMode.ForRead);
        bn = btr.Name;
        if (bn.Length < blockName.Length)
          continue;
        if (bn.Substring(0, lenBN).ToUpper().CompareTo(blockName.ToUpper()) != 0)
          continue;
        //is rest of chars in blockname a number ?
        numberPart = bn.Substring(lenBN);
        bool isNumber = true;
        foreach (char c in numberPart)
        {
          if (!sNumbers.Contains(c))
          {
            isNumber = false;
            break;
          }
        }
        if (!isNumber || numberPart.Length == 0)
          continue;
        int iVal = Convert.ToInt32(numberPart);
        if (iVal > highNumber)
          highNumber = iVal;
      }

      return highNumber;
    }


    static string getNewBlockName(string blockName, BlockTable bt)
    {
      string baseName = "";
      int nr = 1;
      bool bOK = false;
      while (!bOK && nr<1000)
      {
        string blkName = blockName + "_" + nr.ToString();
        if (!bt.Has(blkName))
          break;
        nr++;
      }
      if(nr==1000)
        baseName="";
      else
        baseName = blockName + "_" + nr.ToString();
      return baseName;
    }

    /// <summary>
    /// Überprüft ob Gruppenlagen Vorfilter mit AutoCAD aus Revit identifziert werden. 
    /// </summary>
    static bool overrideProcessingSymbolAndBlock(Element element, List<postProcessingInfo> ppList,
      Dictionary<string, postProcessingElementsInfo> postProcessingElements, ref string actualKey)
    {
      actualKey = "";
      // Pfüüng is gefiltertes Objekt den definierten Gruppenparametern entspricht. 
      actualKey = PPUtils.checkIfPassesOverridesDef(element, postProcessingElements, ppList);
      return actualKey.Length > 0; ;
    }
#endregion
  }

  class MyHost : HostApplicationServices
  {
    private List<string> mUnresolved = new List<string>();

    public MyHost()
      : base()
    {
      RuntimeSystem.Initialize(this, 1033);
    }

    // Find file and add to list of unresolved files if not found

    private string SearchPath(string fileName)
    {
      // File in current directory?

      if (System.IO.File.Exists(fileName))
        return fileName;

      // File in this assembly's directory?

      string dir = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

      if (System.IO.File.Exists(dir + "\\" + fileName))
        return dir + "\\" + fileName;

      // File in AutoCAD root directory?

      string acadDir = System.Environment.GetEnvironmentVariable("ACAD");
      if (System.IO.File.Exists(acadDir + "\\" + fileName))
        return acadDir + "\\" + fileName;

      // Find in AutoCAD font directory?

      Microsoft.Win32.RegistryKey
        hm = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\Autodesk\\AutoCAD");

      string acadLocation = "";

      if (hm != null)
      {
        string[] versions = hm.GetSubKeyNames();
        hm.Close();

        foreach (string sVersion in versions)
        {
          Microsoft.Win32.RegistryKey
            hm1 = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\Autodesk\\AutoCAD\\" + sVersion);

          if (hm1 != null)
          {
            string[] prods = hm1.GetSubKeyNames();
            hm1.Close();

            foreach (string sProd in prods)
            {
              Microsoft.Win32.RegistryKey
                hm2 = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\Autodesk\\AutoCAD\\" + sVersion + "\\" + sProd);

              if (hm2 != null)
              {
                object
                  o = hm2.GetValue("GlobUPILocation");
                hm2.Close();

                if (o != null)
                {
                  acadLocation = o.ToString();

                  break;
                }
              }
            }

            if (acadLocation.Length > 0)
            {
              break;
            }
          }

          if (acadLocation.Length > 0)
          {
            break;
          }

        }

        if (acadLocation.Length > 0)
        {
          string fontFileName = acadLocation + "\\Fonts\\" + fileName;

          if (System.IO.File.Exists(fontFileName))
            return fontFileName;
        }
      }

      string[] aPath = System.Environment.GetEnvironmentVariable("Path").Split(';');
      foreach (string item in aPath)
      {
        string sPath = System.IO.Path.GetFullPath(item + "\\" + fileName);
        if (File.Exists(sPath))
          return sPath;
      }

      // Find in Windows\Fonts?

      string windowsFontDir = System.Environment.GetEnvironmentVariable("SystemRoot") + "\\Fonts\\";

      if (System.IO.File.Exists(windowsFontDir + fileName))
        return windowsFontDir + fileName;

      string revitFontDir = dir + "\\Fonts\\";
      if (System.IO.File.Exists(revitFontDir + fileName))
        return revitFontDir + fileName;

      bool bAdd = false;
      foreach (string sNotFound in mUnresolved)
      {
        int index = sNotFound.IndexOf('|');
        if (index == -1)
          continue;
        if (sNotFound.Substring(0, index).CompareTo(fileName) == 0)
        {
          bAdd = true;
          break;
        }
      }
      if (!bAdd)
        Utils.MsgFormatString("ERR_FILE_NOT_FOUND", fileName);
      return "";
    }

    #region Overriden HostApplicationServices methods

    public override string FindFile(string fileName, Database database, FindFileHint hint)
    {
      if (!fileName.Contains("."))
      {
        string ext;

        switch (hint)
        {
          case FindFileHint.CompiledShapeFile:
            ext = ".shx";
            break;
          case FindFileHint.TrueTypeFontFile:
            ext = ".ttf";
            break;
          case FindFileHint.PatternFile:
            ext = ".pat";
            break;
          case FindFileHint.ArxApplication:
            ext = ".dbx";
            break;
          case FindFileHint.FontMapFile:
            ext = ".fmp";
            break;
          case FindFileHint.XRefDrawing:
            ext = ".dwg";
            break;
          case FindFileHint.FontFile:
          default:
            ext = "";
            break;
        }

        fileName += ext;
      }
      string final = SearchPath(fileName);
      if (final == "")
        mUnresolved.Add(fileName + "|" + hint.ToString());

      return final;
    }
    
    public override string GetPassword(string dwgName, PasswordOptions options)
    {
      return base.GetPassword(dwgName, options);
    }

    public override string GetRemoteFile(Uri url, bool ignoreCache)
    {
      return base.GetRemoteFile(url, ignoreCache);
    }

    public override Uri GetUrl(string localFile)
    {
      return base.GetUrl(localFile);
    }

    public override bool IsUrl(string filePath)
    {
      bool ret = base.IsUrl(filePath);

      return ret;
    }

    public override void LoadApplication(string appName, ApplicationLoadReasons why, bool printIt, bool asCmd)
    {
      base.LoadApplication(appName, why, printIt, asCmd);
    }

    public override void PutRemoteFile(Uri url, string localFile)
    {
      base.PutRemoteFile(url, localFile);
    }
    #endregion

    #region Overriden HostApplicationServices properties

    public override string AlternateFontName
    {
      get { return "txt.shx"; }
    }

    public override string CompanyName
    {
      get { return "CompanyName"; }
    }

    public override string FontMapFileName
    {
      get { return base.FontMapFileName; }
    }

    public override string LocalRootFolder
    {
      get { return base.LocalRootFolder; }
    }

    public override ModelerFlavor ModelerFlavor
    {
      get
      {
        ModelerFlavor mfla = base.ModelerFlavor;

        return mfla;
      }
    }

    public override string Product
    {
      get { return base.Product; }
    }

    public override string Program
    {
      get { return base.Program; }
    }

    public override string MachineRegistryProductRootKey
    {
      get
      {
        return "Software\\Autodesk\\RTD_RealDWG\\R19.1";
      }
    }

    public override string UserRegistryProductRootKey
    {
      get
      {
        return "Software\\Autodesk\\RTD_RealDWG\\R19.1";
      }
    }

    public override string RoamableRootFolder
    {
      get { return base.RoamableRootFolder; }
    }
    #endregion
  }

  public class postProcessingElementsInfo
  {
    public string CategoryName;
    public int CatIdIntVal;
    public string FamilyName;
    public string typeName;
    public postProcessingElementsInfo(postProcessingElements other)
    {
      CategoryName = other.CategoryName;
      CatIdIntVal = other.CatIdIntVal;
      FamilyName = other.FamilyName;
      typeName = other.typeName;
      CatIdIntVal = other.CatIdIntVal;
    }
  }

  public class postProcessingElements
  {
    public string CategoryName;
    public int CatIdIntVal;
    public string FamilyName;
    public string typeName;
  }

  public class annotationElements : postProcessingElements
  {
    public string BlockName;
    public string BlockPath;
    public Dictionary<string, parAttStruct> parAssignment;
    public ElementId FamilyId;
    public bool bInTemplate;
    public bool bAutoMode;
    public bool bIgnorRevitGraphics;
    public bool bUseAutoCADPos;
    public bool bModifyAttStyle;
    public bool bNotModifyAttLayer;
    public bool bNotAddAllAtts;
    public int iUnusedAttHandling;
    public List<ElementId> elements;
  }

  public class symbolElements : postProcessingElements
  {
    /// <summary>
    /// Ebene aus der Parameterdefinition.
    /// </summary>
    public string Layer;
    /// <summary>
    /// Lagenfarbe.
    /// </summary>
    public int col;
    /// <summary>
    /// Auflistung der Elementen aus diese Kategorie.
    /// </summary>
    public List<ElementId> elements;
  }

  class blockElements : postProcessingElements
  {
    /// <summary>
    /// Blockname aus Definition. 
    /// </summary>
    public string BlockName;
    /// <summary>
    /// Wert für Abfragen TrueFalse-Felder.
    /// </summary>
    public uint iMultiFlag;
    public bool bModifyBlock;
    public bool bAutomaticName;
    public bool bUseFromTemplate;
    public bool bAttsForTags;
    public bool bAttsForPars;
    public bool bUseAttsThisBlock;
    public bool bTransformBlock;
    public bool bAttsFromTagsAutomatic;
    public bool bRedefineBlock;
    public bool bModifyBlockLayersToLayer_0;
    public Point3d offset;
    public Vector3d scaling;
    public double rotAngle;
    public double AttSize;
    public double AttOffs;
    public string AttStye;
    public string BlockNameForAtts;
    public string BlockNameFormat;
    public Dictionary<string, parAttStruct> parAssignment;
    public Dictionary<string, parAttStruct> tagAssignment;
    public List<ElementId> elements;
    /// <summary>
    /// Bit 1(1) gesetzt in iMultiFlag
    /// </summary>
    public bool bGetRedefineBlock()
    {
      int redef = Utils.getMultiFlagValFromBitsDefinition(iMultiFlag, 0, 1);
      return redef == 1;
    }
    /// <summary>
    /// Bit 1(2) gesetzt in iMultiFlag
    /// </summary>
    public bool bGetDontProcess()
    {
      return Utils.getMultiFlagValFromBitsDefinition(iMultiFlag, 1, 1) == 1;
    }
    /// <summary>
    /// Bit 1(4) gesetzt in iMultiFlag
    /// </summary>
    public bool bGetModifyBlockLayersToLayer_0()
    {
      return Utils.getMultiFlagValFromBitsDefinition(iMultiFlag, 2, 1) == 1;
    }
  }

  class ppDictAnnoStruct
  {
    public string keyAnno;
    public List<ObjectId> entsList;
  }

  class ppDictSymbolStruct
  {
    public string keySymbols;
    public List<ObjectId> entsList;
  }
  class ppDictBlocksStruct
  {
    public string keySymbols;
    public ObjectId idBlockForInstance;
    public List<ObjectId> entsList;
  }

  public class parAttStruct
  {
    public string par1;
    public string par2;
    public string del;
    public string attName;
    public parAttStruct(string par1_p, string del_p, string par2_p, string attName_p)
    {
      par1 = par1_p;
      par2 = par2_p;
      del = del_p;
      attName = attName_p;
    }

  }

  public class spaceStruct
  {
    public ObjectId idSpacePoly;
    public ObjectId idSpaceTag;
    public Point3d ptIns;
    public List<ObjectId> idsIslands;

    public spaceStruct(ObjectId idSpacePoly_p, Point3d ptIns_P)
    {
      idSpacePoly = idSpacePoly_p;
      ptIns = ptIns_P;
      idsIslands = new List<ObjectId>();
    }

  }

  public class LayersStruct
  {
    public int nLayers;
    public List<double> layerWidth;
    public List<string> matNames;
    public List<string> layerCodes;

    public LayersStruct(int nLayers_p)
    {
      nLayers = nLayers_p;
      layerWidth = new List<double>();
      matNames = new List<string>();
      layerCodes = new List<string>();

    }
  }

  public class ParameterInfo
  {
    public string stringVal;
    public StorageType storageType;
    public ODRevit.ForgeTypeId parameterType;
    public int builtInIntVal;
    public Guid parameterGuid;
    public double dblVal;
    public double dblValFromString;
    public int intVal;
    public bool boolVal;
  }

  /// <summary>
  /// Kapselt ein Fensterhandle als IWin32Window. 
  /// </summary>
  public class WindowHandle : IWin32Window
  {
    /// <summary>
    /// Fensterhandle.
    /// </summary>
    nint _hwnd;
    /// <summary>
    /// Erzeugt den Wrapper für ein Fensterhandle.
    /// </summary>
    public WindowHandle(nint h)
    {
      #region PATTERN: Assert to validate non-null window handle
#if DEBUG
      System.Diagnostics.Debug.Assert(IntPtr.Zero != h, "expected non-null window handle");
#endif // DEBUG
      #endregion // PATTERN Assert to validate non-null
      _hwnd = h;
    }
    /// <summary>
    /// Handle Zuweisung
    /// </summary>
    public nint Handle
    {
      get { return _hwnd; }
    }
  }

  public class postProcessingInfo
  {
    public postProcessingType ppType;
    public string key;
  }
  /// <summary>
  /// Block Zuweisung für die Nachbearbeitung.
  /// </summary>
  public class ppRevitLinkBlockInfo
  {
    public string blockName;
    public Point3d ptIns;
    public double rotation;
    public BuiltInCategory cat;
    public ElementId id;
    public ObjectId objId;
    public ppRevitLinkBlockInfo(string blockName, Point3d ptIns, double rotation, BuiltInCategory cat, ObjectId objId)
    {
      this.blockName = blockName;
      this.ptIns = ptIns;
      this.rotation = rotation;
      this.cat = cat;
      this.objId = objId;
      this.id = ElementId.InvalidElementId;
    }
  }

}
