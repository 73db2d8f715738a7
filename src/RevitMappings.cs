/*
 * Builds dictionaries that pair a key object with display text for one layer-standard context.
 * getStringsFor picks a filler by context and returns a new dictionary; a context with no case
 * returns an empty one. Keys differ by context: ViewType values, scale denominators as strings,
 * status words, material class names, or integer category ids. Localized labels come from
 * ReviToDWG_App.rm in ReviToDWG_App.curCulture, and the Revit-based lists read the active
 * document.
 */
using Autodesk.Revit.DB;
using RevitCompat;
using System.Collections.Generic;
using System.Linq;

#nullable disable
namespace RevitToDWG
{
  internal class RevitMappings
  {
    public enum doccols { Assigned, RevitType }
    public Dictionary<object, string> getStringsFor(LayerStandard.context what)
    {
      Dictionary<object, string> result = new Dictionary<object, string>();
      switch (what)
      {
        case LayerStandard.context.Material:
          this.getMaterials(ref result);
          break;
        case LayerStandard.context.UserDefinedPerCategory:
        // Both user-defined category contexts get the same category list.
        case LayerStandard.context.UserDefinedPerCategoryAndRepresentation:
          this.getCategories(ref result);
          break;
        case LayerStandard.context.Projection:
          this.getProjections(ref result);
          break;
        case LayerStandard.context.Status:
          this.getStatus(ref result);
          break;
        case LayerStandard.context.Scale:
          this.getScale(ref result);
          break;
      }
      return result;
    }

    private void getProjections(ref Dictionary<object, string> result)
    {
      // Enum.GetValues can list one numeric value under several names, and boxed enums compare by
      // value, so ContainsKey keeps Add from throwing on such a repeat. Only the ten listed view
      // types get an entry.
      foreach (ViewType key in Enumerable.Cast<ViewType>((System.Collections.IEnumerable) System.Enum.GetValues(typeof (ViewType))))
      {
        if (!result.ContainsKey((object) key))
        {
          string str = "";
          if (key == ViewType.Undefined || key == ViewType.FloorPlan || key == ViewType.CeilingPlan || key == ViewType.Elevation || key == ViewType.ThreeD || key == ViewType.DraftingView || key == ViewType.EngineeringPlan || key == ViewType.AreaPlan || key == ViewType.Section || key == ViewType.Detail)
          {
            str = key.ToString();
            // The label resource is named after the enum name, for example "VIEWTYPE_FloorPlan"
            // for FloorPlan.
            result.Add((object) key, ReviToDWG_App.rm.GetString("VIEWTYPE_" + str, ReviToDWG_App.curCulture));
          }
        }
      }
    }

    private void getScale(ref Dictionary<object, string> result)
    {
      // Keys are the scale denominator as text, so "50" maps to "1:50"; "0" maps to the localized
      // custom label.
      result.Add((object) "0", ReviToDWG_App.rm.GetString("CUSTOM", ReviToDWG_App.curCulture));
      result.Add((object) "1", "1:1");
      result.Add((object) "2", "1:2");
      result.Add((object) "5", "1:5");
      result.Add((object) "10", "1:10");
      result.Add((object) "20", "1:20");
      result.Add((object) "50", "1:50");
      result.Add((object) "100", "1:100");
      result.Add((object) "200", "1:200");
      result.Add((object) "500", "1:500");
      result.Add((object) "1000", "1:1000");
      result.Add((object) "2000", "1:2000");
      result.Add((object) "5000", "1:5000");
    }

    private void getStatus(ref Dictionary<object, string> result)
    {
      string[] strArray = new string[4]
      {
        "EXISTING",
        "DEMOLISHED",
        "NEW",
        "TEMPORARY"
      };
      foreach (string str in strArray)
        result.Add((object) str, ReviToDWG_App.rm.GetString("PHASE_" + str, ReviToDWG_App.curCulture));
    }

    private void getMaterials(ref Dictionary<object, string> result)
    {
      foreach (Material material in Enumerable.Cast<Material>((System.Collections.IEnumerable) new FilteredElementCollector(ReviToDWG_App.gCommandData.Application.ActiveUIDocument.Document).OfClass(typeof (Material))))
      {
        // The material class is both key and label, so materials sharing a class give one entry.
        string materialClass = material.MaterialClass;
        if (!result.ContainsKey((object) materialClass))
          result.Add((object) materialClass, materialClass);
      }
    }

    private void getPhases(ref Dictionary<object, string> result)
    {
      ICollection<ElementId> allFilterableCategories = ParameterFilterUtilities.GetAllFilterableCategories();
      FilteredElementCollector elementCollector = new FilteredElementCollector(ReviToDWG_App.gCommandData.Application.ActiveUIDocument.Document);
      // Phase elements of the active document, keyed by the integer from GetInt on the element id
      // and labeled with the phase name.
      FilteredElementIterator elementIterator = elementCollector.OfCategory(BuiltInCategory.OST_Phases).GetElementIterator();
      while (elementIterator.MoveNext())
      {
        Element current = elementIterator.Current;
        string name = current.Name;
        int key = ((Element) current).Id.GetInt();
        if (!result.ContainsKey((object) key))
          result.Add((object) key, name);
      }
    }

    private void getElementTypes(ref Dictionary<object, string> result)
    {
      // Every element type in the active document, keyed by its integer id, with the type name as
      // label; an id already present keeps its first name.
      foreach (ElementType elementType in Enumerable.Cast<ElementType>((System.Collections.IEnumerable) new FilteredElementCollector(ReviToDWG_App.gCommandData.Application.ActiveUIDocument.Document).OfClass(typeof (ElementType))))
      {
        string name = ((Element) elementType).Name;
        int key = ((Element) elementType).Id.GetInt();
        if (!result.ContainsKey((object) key))
          result.Add((object) key, name);
      }
    }

    private void getCategories(ref Dictionary<object, string> result)
    {
      Document document = ReviToDWG_App.gCommandData.Application.ActiveUIDocument.Document;
      Categories categories = document.Settings.Categories;
      System.Collections.IEnumerator enumerator = ((CategoryNameMap) categories).GetEnumerator();
      while (enumerator.MoveNext())
      {
        Category current = (Category) enumerator.Current;
        // Only top-level categories are listed; a category with a parent, a subcategory, is
        // skipped.
        if (current.Parent == null)
        {
          string name = current.Name;
          int key = current.Id.GetInt();
          if (!result.ContainsKey((object) key))
            result.Add((object) key, name);
        }
      }
    }
  }
}
