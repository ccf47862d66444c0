using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.InputAssistant;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant.VonElreVia
{
  /// <summary>
  /// An input-assistant item for a signature (program, function block, function, structure, GVL).
  /// The signature collectors create it, give it its icon, documentation and origin, and add its
  /// variables and sub-signatures to it as children.
  /// </summary>
  internal class SignatureInputAssistantItem : InputAssistantItemBase, ISignatureInputAssistantItem
  {
    private readonly ISignature _signature;
    private bool _bSelectable;
    private Icon _icon;
    private string _stDocumentation;

    public SignatureInputAssistantItem(InputAssistantScope assistantScope, IAPreCompileContext iapcc, ISignature signature, ISignature signParent, string stName, string stQualifiedName, bool bSelectable)
      : base(iapcc, stName, stQualifiedName, false)
    {
      _signature = signature ?? throw new ArgumentNullException(nameof(signature));
      _bSelectable = bSelectable;
    }

    public ISignature Signature => _signature;

    public override bool Selectable
    {
      get { return _bSelectable; }
      set { _bSelectable = value; }
    }

    public override string Comment => string.Empty;

    public override string HtmlDocumentation => _stDocumentation;

    public override Icon Icon => _icon;

    /// <summary>The kind of declaration, as the type column shows it.</summary>
    public override string Type => _signature.POUType.ToString();

    public override string GVLPrefix => null;

    public void SetIcon(Icon icon) => _icon = icon;

    public void SetDocumentation(string stDocumentation) => _stDocumentation = stDocumentation;

    /// <summary>
    /// At the top level the item offers itself; a path that starts with its name (any case) is
    /// handed on to its children without that first part.
    /// </summary>
    public override void AddIntelliSenseItems(string stAccessPath, Dictionary<string, IInputAssistantItem> items)
    {
      if (stAccessPath == null)
        return;
      if (stAccessPath == string.Empty || stAccessPath == ".")
      {
        if (!items.ContainsKey(Name))
          items[Name] = this;
        return;
      }
      string[] astComponents = stAccessPath.Split('.');
      if (!string.Equals(astComponents[0], _stName, StringComparison.OrdinalIgnoreCase))
        return;
      string stRest = astComponents.Length > 1 ? stAccessPath.Remove(0, astComponents[0].Length + 1) : string.Empty;
      foreach (IInputAssistantItem2 item in GetItems())
      {
        if (item != null)
          item.AddIntelliSenseItems(stRest, items);
      }
    }

    /// <summary>The collectors add the children when they create the item.</summary>
    public override void FillChildren()
    {
    }

    public override bool GetFlag(ItemFlags itemFlag) => false;
  }
}
