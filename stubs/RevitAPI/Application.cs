// Stand-in for the CAD host's API: the application objects, ribbon, command interfaces, events and
// exception type; placeholders for namespaces the add-in only imports; and the two WPF image
// holder types the add-in uses for ribbon images.
using System;
using System.Collections.Generic;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI.Events;

namespace Autodesk.Revit.ApplicationServices
{
    public class Application
    {
        internal LanguageType language;
        public LanguageType Language => language;
    }

    public class ControlledApplication
    {
        internal LanguageType language;
        internal string versionNumber;
        public LanguageType Language => language;
        public string VersionNumber => versionNumber;
        public event EventHandler<FileExportedEventArgs> FileExported;
        /// <summary>
        /// Always reports the DWG format and ignores the document argument. Revit raises
        /// FileExported after exports of any format, with Format naming the one actually written.
        /// </summary>
        internal void OnFileExported(Document doc, string path) =>
            FileExported?.Invoke(this, new FileExportedEventArgs(ImportExportFileFormat.DWG, path));
    }
}

namespace Autodesk.Revit.DB.Events
{
    public class FileExportedEventArgs : EventArgs
    {
        internal FileExportedEventArgs(ImportExportFileFormat format, string path) { Format = format; Path = path; }
        public ImportExportFileFormat Format { get; }
        public string Path { get; }
    }
}

namespace Autodesk.Revit.Exceptions
{
    public class ApplicationException : System.Exception
    {
        public ApplicationException(string message) : base(message) { }
    }
}

namespace Autodesk.Revit.UI.Events
{
    public class IdlingEventArgs : EventArgs { }
}

namespace Autodesk.Revit.UI
{
    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);
        Result OnShutdown(UIControlledApplication application);
    }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    /// <summary>
    /// The application as an add-in sees it at start. The example host makes one for a document
    /// (from ModelFile.Load), raises Idling and reads the recorded ribbon panels.
    /// </summary>
    public class UIControlledApplication
    {
        readonly UIApplication uiApp;
        readonly List<RibbonPanel> panels = new List<RibbonPanel>();

        public UIControlledApplication(Document doc)
        {
            ControlledApplication = doc.application;
            uiApp = new UIApplication(new UIDocument(doc), new Application { language = ControlledApplication.Language });
        }

        public ControlledApplication ControlledApplication { get; }
        public event EventHandler<IdlingEventArgs> Idling;

        public RibbonPanel CreateRibbonPanel(string name)
        {
            if (panels.Exists(p => p.Name == name))
                throw new Exceptions.ApplicationException("A ribbon panel named \"" + name + "\" already exists.");
            var panel = new RibbonPanel(name);
            panels.Add(panel);
            return panel;
        }

        // ---- for the example host ----
        public IList<RibbonPanel> Panels => panels;
        public void RaiseIdling() => Idling?.Invoke(uiApp, new IdlingEventArgs());
        /// <summary>Command data for the document's active view, as a button press passes it.</summary>
        public ExternalCommandData CreateCommandData() => new ExternalCommandData(uiApp);
    }

    public class ExternalCommandData
    {
        internal ExternalCommandData(UIApplication app) { Application = app; }
        public UIApplication Application { get; }
    }

    public class UIApplication
    {
        internal UIApplication(UIDocument doc, Application app) { ActiveUIDocument = doc; Application = app; }
        public UIDocument ActiveUIDocument { get; }
        public Application Application { get; }
    }

    public class UIDocument
    {
        public UIDocument(Document doc) { Document = doc; }
        public Document Document { get; }
        public View ActiveView { get => Document.activeView; set => Document.activeView = value; }
        /// <summary>
        /// Does nothing here. In Revit it redraws the active view so that changes made so far show.
        /// </summary>
        public void RefreshActiveView() { }
    }

    public class RibbonPanel
    {
        readonly List<PushButtonData> buttons = new List<PushButtonData>();
        internal RibbonPanel(string name) { Name = name; }
        public string Name { get; }
        /// <summary>The buttons added so far, in order (for the example host).</summary>
        public IList<PushButtonData> Buttons => buttons;

        public RibbonItem AddItem(RibbonItemData data)
        {
            // Only push button data passes this cast; any other item data throws
            // InvalidCastException. Revit's AddItem also takes pulldown, split button, combo box
            // and text box data.
            var d = (PushButtonData)data;
            if (buttons.Exists(b => b.Name == d.Name))
                throw new Exceptions.ApplicationException("A button named \"" + d.Name + "\" already exists in the panel.");
            buttons.Add(d);
            return new PushButton(d);
        }

        /// <summary>
        /// Adds the three buttons in turn to Buttons, with nothing marking them as stacked. Revit
        /// stacks the three items vertically in one slot.
        /// </summary>
        public IList<RibbonItem> AddStackedItems(RibbonItemData item1, RibbonItemData item2, RibbonItemData item3) =>
            new List<RibbonItem> { AddItem(item1), AddItem(item2), AddItem(item3) };
    }

    public abstract class RibbonItemData
    {
        public string ToolTip { get; set; }
    }

    public class PushButtonData : RibbonItemData
    {
        public PushButtonData(string name, string text, string assemblyName, string className)
        {
            Name = name; Text = text; AssemblyName = assemblyName; ClassName = className;
        }
        public string Name { get; }
        public string Text { get; }
        public string AssemblyName { get; }
        public string ClassName { get; }
        public System.Windows.Media.ImageSource Image { get; set; }
    }

    public class RibbonItem
    {
        internal readonly PushButtonData data;
        internal RibbonItem(PushButtonData data) { this.data = data; }
        public string ToolTip { get => data.ToolTip; set => data.ToolTip = value; }
    }

    public class PushButton : RibbonItem
    {
        internal PushButton(PushButtonData data) : base(data) { }
        public System.Windows.Media.ImageSource Image { get => data.Image; set => data.Image = value; }
        public System.Windows.Media.ImageSource LargeImage { get; set; }
    }
}

// Namespaces the add-in imports without using a type from them.
namespace Autodesk.Revit.DB.Architecture
{
    /// <summary>A room (an element of the model file).</summary>
    public class Room : Element { }

    /// <summary>A tag of a room (in the model file: &lt;RoomTag tagged="ROOM-ID" label="..."/&gt;).</summary>
    public class RoomTag : SpatialElementTag
    {
        public Room Room => doc.GetElement(taggedId) as Room;
    }
}
namespace Autodesk.Revit.DB.Structure { public static class StructureNamespacePlaceholder { } }
namespace Autodesk.Revit.DB.Plumbing { public static class PlumbingNamespacePlaceholder { } }
namespace Autodesk.Revit.DB.Electrical { public static class ElectricalNamespacePlaceholder { } }
namespace Autodesk.Revit.DB.ExtensibleStorage { public static class ExtensibleStorageNamespacePlaceholder { } }
namespace Autodesk.Revit.DB.Analysis { public static class AnalysisNamespacePlaceholder { } }
namespace Autodesk.Revit.DB.Visual { public static class VisualNamespacePlaceholder { } }
namespace Autodesk.Windows { public static class WindowsNamespacePlaceholder { } }

// Stand-in for the two WPF image types the add-in names: plain holders of the image's Uri.
namespace System.Windows.Media
{
    public abstract class ImageSource { }
}
namespace System.Windows.Media.Imaging
{
    public class BitmapImage : ImageSource
    {
        /// <summary>
        /// Loads nothing, so a Uri to a missing image raises no error here. WPF's BitmapImage reads
        /// the image and throws when it cannot find it.
        /// </summary>
        public BitmapImage(Uri uriSource) { UriSource = uriSource; }
        public Uri UriSource { get; }
    }
}
