// The example host (stands in for the CAD host program): loads a model file, starts the add-in,
// shows its ribbon buttons and the views (the chosen one is active), runs a button's command for
// the active view, raises Idling from a timer while no command runs and shuts the add-in down
// when the window closes.
// Usage: RevitHost.exe MODEL.xml
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using View = Autodesk.Revit.DB.View;

static class Program
{
    static bool commandRunning;    // the host raises no Idling while an external command runs

    [STAThread]
    static int Main(string[] args)
    {
        if (args.Length != 1)
        {
            Console.Error.WriteLine("usage: RevitHost MODEL.xml");
            return 2;
        }
        Document doc = ModelFile.Load(args[0]);
        var app = new UIControlledApplication(doc);
        var addin = new RevitToDWG.ReviToDWG_App();
        Report("OnStartup", () => addin.OnStartup(app));

        var form = new Form { Text = doc.Title + " - " + doc.ActiveView?.Name, Width = 640, Height = 200 };
        var bar = new FlowLayoutPanel { Dock = DockStyle.Fill };
        var tips = new ToolTip();
        // The active view, as the host's project browser chooses it.
        var views = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 160 };
        foreach (Element v in new FilteredElementCollector(doc).OfClass(typeof(View))) views.Items.Add(v.Name);
        views.SelectedItem = doc.ActiveView?.Name;
        views.SelectedIndexChanged += (s, e) =>
        {
            app.CreateCommandData().Application.ActiveUIDocument.ActiveView =
                (View)new FilteredElementCollector(doc).OfClass(typeof(View)).ElementAt(views.SelectedIndex);
            form.Text = doc.Title + " - " + doc.ActiveView?.Name;
        };
        bar.Controls.Add(views);
        foreach (RibbonPanel panel in app.Panels)
        {
            bar.Controls.Add(new Label { Text = panel.Name + ":", AutoSize = true, Margin = new Padding(3, 9, 3, 3) });
            foreach (PushButtonData data in panel.Buttons)
            {
                var button = new Button { Text = data.Text, AutoSize = true };
                tips.SetToolTip(button, data.ToolTip);
                button.Click += (s, e) => { commandRunning = true; Report(data.Text, () => RunCommand(data, app)); commandRunning = false; };
                bar.Controls.Add(button);
            }
        }
        form.Controls.Add(bar);

        var idle = new Timer { Interval = 250 };
        idle.Tick += (s, e) => { if (!commandRunning) app.RaiseIdling(); };
        idle.Start();
        form.FormClosed += (s, e) => { idle.Stop(); Report("OnShutdown", () => addin.OnShutdown(app)); };
        Application.Run(form);
        return 0;
    }

    /// <summary>Runs the button's command class from its assembly, as the host does on a click.</summary>
    static Result RunCommand(PushButtonData data, UIControlledApplication app)
    {
        Type type = Assembly.LoadFrom(data.AssemblyName).GetType(data.ClassName, true);
        var command = (IExternalCommand)Activator.CreateInstance(type);
        string message = "";
        Result result = command.Execute(app.CreateCommandData(), ref message, new ElementSet());
        if (result != Result.Succeeded) MessageBox.Show(message, data.Text + ": " + result);
        return result;
    }

    /// <summary>Shows (and writes to the console) what an add-in call throws.</summary>
    static void Report(string what, Func<Result> call)
    {
        try
        {
            call();
        }
        catch (Exception ex)
        {
            Console.Error.WriteLine(what + " failed: " + ex);
            MessageBox.Show(ex.ToString(), what + " failed");
        }
    }
}
