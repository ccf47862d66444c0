/*
 * Builds input-assistant items for the variables of signatures and groups them under structure
 * nodes. The walker first calls Accept per signature, and when the selector accepts it and the
 * scope yields a node, InsertSignatureItem builds one signature item holding one entry per
 * accepted variable. That item is keyed in _items by project handle plus object GUID and attached
 * to its parent's structuring item; InsertStructuringItem creates any missing ancestors
 * recursively. Root-level items go straight into the result list or under one item per namespace,
 * and both tables persist so siblings share their parents.
 */
using System.Collections;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;
using Common = Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant.VonElreVia.Common;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant.VonElreVia
{
  /// <summary>
  /// Kategorie erstellen die auch strukturierte Views aus shared Objekten berücksichtigt
  /// </summary>
  internal class StructuredVariableCategoriesCollector : VariableCategoriesCollectorBase
  {
    public StructuredVariableCategoriesCollector(ISelector selector, InputAssistantScope iaScope)
      : base(selector, iaScope)
    {
    }

    /// <summary>
    /// Accepts every pre-compile context, so filtering happens only per signature and per variable.
    /// </summary>
    protected override bool Accept(IAPreCompileContext iapcc)
    {
      return true;
    }

    /// <summary>
    /// Einsetzen von SignatureItems
    /// </summary>
    protected override bool Accept(IAPreCompileContext iapcc, ISignature signature, ISignature signParent, string stQualifier)
    {
      // Passing a null variable asks the selector callback about the signature as a whole; with no
      // callback set, every signature passes.
      if (Check(iapcc.PCC, signature, signParent, null))
      {
        ISVNode svNode = _iasScope.GetSVNode(signature, signParent); // Hier ist der _iasScope noch im korrekten Zustand, daher einsetzen der SignatureItems hier erledigen.
        if (svNode != null)
        {
          InsertSignatureItem(iapcc, signature, signParent, svNode, stQualifier);
          // True only when the scope supplies a node for the signature, even if none of its
          // variables end up inserted.
          return true;
        }
      }
      return false;
    }

    private void InsertSignatureItem(IAPreCompileContext iapcc, ISignature signature, ISignature signParent, ISVNode svNode, string stQualifier)
    {
      System.Diagnostics.Debug.Assert(svNode != null);
      System.Diagnostics.Debug.Assert(signature != null);
      System.Diagnostics.Debug.Assert(stQualifier != null);

      IVariable[] variables = signature.All;
      IPreCompileContext pcc = iapcc.PCC;
      // A signature without variables yields no item and creates no structuring parents.
      if ((variables != null) && (variables.Length > 0))
      {
        IntPlusGuid ipgKey = new IntPlusGuid(svNode.ProjectHandle, svNode.ObjectGuid);
        SignatureInputAssistantItem item = new SignatureInputAssistantItem(_iasScope, iapcc, signature, null, signature.OrgName, string.Empty, false);
        int variablesInserted = 0;

        foreach (IVariable var in variables)
        {
          try
          {
            // Each variable is checked on its own, so rejected variables are skipped while the
            // rest are still inserted.
            if (Check(iapcc.PCC, signature, signParent, var))
            {
              string varName = var.OrgName;
              // Variables of the selector's own object get their plain name; otherwise the name is
              // qualified, e.g. qualifier "Lib", signature "GVL", variable "x" gives "Lib.GVL.x",
              // and an empty qualifier gives "GVL.x".
              string sAssignName = (signature.ObjectGuid == this.Selector.objectGuid) ? varName : 
                (stQualifier.Length > 0 ? stQualifier + "." + signature.OrgName + "." + varName : signature.OrgName + "." + varName);
              VariableInputAssistantItem readItem = new VariableInputAssistantItem(iapcc, var, varName,
                  sAssignName, true, signature, Selector, false);

              item.AddItem(readItem);
              variablesInserted++;
            }
          }
          catch
          {
            // Variable könnte gelöscht worden sein
          }
        }

        // Only a signature with at least one accepted variable is stored and linked into the tree,
        // so no empty groups appear.
        if (variablesInserted > 0)
        {
          // Indexer assignment replaces any earlier item stored under the same handle and GUID.
          _items[ipgKey] = item;

          if (svNode.Parent != null)
          {
            IntPlusGuid ipgParent = new IntPlusGuid(svNode.Parent.ProjectHandle, svNode.Parent.ObjectGuid);

            // The Hashtable indexer yields null for a missing key, and that null triggers creation
            // of the parent chain.
            InputAssistantItemBase structItem = _items[ipgParent] as InputAssistantItemBase;
            if (structItem == null)
            {
              // Map existiert nicht
              structItem = InsertStructuringItem(pcc, svNode.Parent);
              System.Diagnostics.Debug.Assert(structItem != null);
            }
            structItem.AddItem(item);
          }
          else
          {
            InsertItemToRoot(pcc, item);
          }
        }
      }
    }

    private InputAssistantItemBase InsertStructuringItem(IPreCompileContext pcc, ISVNode svNode)
    {
      System.Diagnostics.Debug.Assert(svNode != null);

      IntPlusGuid ipg = new IntPlusGuid(svNode.ProjectHandle, svNode.ObjectGuid);
      // No context or scope is passed, so no icon is looked up; the library flag is set when the
      // context has a non-empty LibraryPath.
      StructuringInputAssistantItem item = new StructuringInputAssistantItem(null, null, svNode, !string.IsNullOrEmpty(pcc.LibraryPath));
      // Registered before walking upward so that later siblings and children find this item
      // instead of creating a second one.
      _items[ipg] = item;

      if (svNode.Parent != null)
      {
        IntPlusGuid ipgParent = new IntPlusGuid(svNode.Parent.ProjectHandle, svNode.Parent.ObjectGuid);
        InputAssistantItemBase parentItem = _items[ipgParent] as InputAssistantItemBase;
        if (parentItem == null)
        {
          // Recursion climbs until an ancestor already in _items or the root is reached, so each
          // level is created at most once.
          parentItem = InsertStructuringItem(pcc, svNode.Parent);
          System.Diagnostics.Debug.Assert(parentItem != null);
        }
        parentItem.AddItem(item);
      }
      else
      {
        InsertItemToRoot(pcc, item);
      }
      // The item is returned so the caller can attach the child that triggered its creation.
      return item;
    }

    private void InsertItemToRoot(IPreCompileContext pcc, IInputAssistantItem item)
    {
      System.Diagnostics.Debug.Assert(pcc != null);
      System.Diagnostics.Debug.Assert(item != null);

      // Without a namespace, the item goes straight into the sorted result list.
      if ((pcc.Namespace == null) || (pcc.Namespace.Length == 0))
      {
        AddResult(item);
      }
      else
      {
        // Namespace

        InputAssistantItemBase nsItem = _namespaceItems[pcc.Namespace] as InputAssistantItemBase;
        if (nsItem == null)
        {
          // One namespace item is created per namespace string on first use and reused for every
          // later item in that namespace.
          nsItem = new NamespaceInputAssistantItem(new IAPreCompileContext(pcc, pcc.Namespace, false, ""), "");
          AddResult(nsItem);
          _namespaceItems[pcc.Namespace] = nsItem;

          System.Diagnostics.Debug.Assert(nsItem != null);
        }

        nsItem.AddItem(item);
      }
    }

    /// <summary>
    /// Maps handle-plus-GUID keys to already built items, so repeated Accept calls attach to
    /// existing parents.
    /// </summary>
    Hashtable _items = new Hashtable(); // Wird zum Aufbau des Baumes benötigt
    Hashtable _namespaceItems = new Hashtable();
  }
}
