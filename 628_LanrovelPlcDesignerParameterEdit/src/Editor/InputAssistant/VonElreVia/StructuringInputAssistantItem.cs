using System;
using System.Drawing;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant.VonElreVia
{
  /// <summary>
  /// Logik zur Typisierung und Benamung eines Struktur-Blocks.
  /// Item wird angezeigt im Assistenten & bei Tastatur "." -> Intellisense
  /// </summary>
  internal class StructuringInputAssistantItem : InputAssistantItemBase
  {
    /// <summary>
    /// Category headings are never selectable; the setter ignores any value.
    /// </summary>
    public override bool Selectable
    {
      get { return false; } // Kategorie-Bezeichnung kann nicht selektiert werden
      set { }
    }

    /// <summary>
    /// Bezeichnung für die Kategorie
    /// </summary>
    public override string Comment => string.Empty;

    public override string HtmlDocumentation => null;

    /// <summary>
    /// Kurze Beschreibung, angezeigt im Assistent bei Spalte "Type"
    /// </summary>
    public override string Type
    {
      // Only application objects show a type label; every other node, and an item without a node,
      // shows none.
      get
      {
        if (_svNode != null)
        {
          IMetaObjectStub mos = _svNode.GetMetaObjectStub();
          if ((mos != null) && (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType)))
          {
            return s_stApplicationType;
          }
        }
        return null;
      }
    }

    public override Icon Icon => _icon;

    public bool Library => _bLibrary;

    public override string GVLPrefix => null; // Struktur-Block unterstützt kein Prefix

    /// <summary>
    /// svNode is dereferenced in the base call before the null check, so a null node throws
    /// NullReferenceException rather than ArgumentNullException.
    /// </summary>
    public StructuringInputAssistantItem(IAPreCompileContext iapcc, InputAssistantScope assistantScope, ISVNode svNode, bool bLibrary)
      : base(iapcc, svNode.Name, string.Empty, false)
    {
      if (svNode == null)
        throw new ArgumentNullException("svNode");
      _bLibrary = bLibrary;
      // With no scope the icon stays null.
      _icon = assistantScope?.GetIcon(svNode);         // Icon wird anhand SVNode-Objekt bestimmt im Fkt.InputAssistantScope.GetIcon
      _svNode = svNode;
    }

    /// <summary>
    /// This constructor leaves the node null, so AddIntelliSenseItems would throw on it when given
    /// a non-null path.
    /// </summary>
    public StructuringInputAssistantItem(string stFullName, Icon icon, bool bLibrary)
      : base(null, stFullName, string.Empty, false)
    {
      _bLibrary = bLibrary;
      _icon = icon;
    }

    /// <summary>
    /// Eintrag in Intellisense, Text das im Intellisense angezeigt und bei Enter engetragen wird.
    /// </summary>
    public override void AddIntelliSenseItems(string stAccessPath, System.Collections.Generic.Dictionary<string, IInputAssistantItem> items)
    {
      // A null access path adds nothing at all.
      if (stAccessPath != null)
      {
        if (!_svNode.IsFolder)
        {
          // At top level, or after a lone ".", the item offers itself; the first item with a given
          // name wins.
          if ((stAccessPath == string.Empty) || (stAccessPath == "."))
          {
            if (!items.ContainsKey(Name))
              items[Name] = this;

            // Without a context the children are not offered.
            if (_iapcc == null) // Wenn keine PCC, dann nicht fortsetzen
              return;
          }
          else
          {
            // Map-Namensindex
            string[] astCompanents = stAccessPath.Split('.');
            // Case-insensitive match of the first path part strips it, e.g. "Map.Var" becomes
            // "Var" and "Map" becomes "", before the children are asked.
            if (astCompanents[0].ToUpper() == _stName.ToUpper())
            {
              if (astCompanents.Length > 1)
                stAccessPath = stAccessPath.Remove(0, astCompanents[0].Length + 1);
              else
                stAccessPath = stAccessPath.Remove(0, astCompanents[0].Length);
            }
          }
        }

        foreach (IInputAssistantItem2 item in GetItems())
        {
          if (item != null)
            item.AddIntelliSenseItems(stAccessPath, items);
        }
      }
    }

    public override void FillChildren()
    {
    }

    public override bool GetFlag(ItemFlags itemFlag)
    {
      return false;
    }

    private Icon _icon;
    private bool _bLibrary;
    private ISVNode _svNode;

    /// <summary>Type-Eintrag für einen Struktur-Block.</summary>
    private static string s_stApplicationType = "Application";
  }
}
