// Stand-ins for the IDE platform: the intellisense pop-up the text editors open under the caret (a plain WinForms
// list in a drop-down), and the precompile utilities' library look-up by namespace; only the members the visual element model calls.
// Also: the precompile service's search of signatures by name (handed on to the language model manager) and the constant
// evaluator that names the owning signature (contract only).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
   public delegate void IntelliSenseEventHandler(object sender, IntelliSenseEventArgs e);

   /// <summary>The item chosen when the list closed; null when it was cancelled.</summary>
   public class IntelliSenseEventArgs : EventArgs
   {
      public IntelliSenseEventArgs(IntelliSenseItem selectedItem)
      {
         SelectedItem = selectedItem;
      }

      public IntelliSenseItem SelectedItem { get; private set; }
   }

   /// <summary>A list of intellisense items shown below a position of its owner control.</summary>
   public class IntelliSenseView
   {
      private Control _owner;
      private IntelliSenseItem[] _items = new IntelliSenseItem[0];
      private ListBox _list;
      private ToolStripDropDown _dropDown;

      public event IntelliSenseEventHandler Done;

      /// <summary>The owner control the list opens in, its items, and an image list for their icons (may be null).</summary>
      public void Initialize(Control owner, IntelliSenseItem[] items, ImageList images)
      {
         _owner = owner;
         _items = items ?? new IntelliSenseItem[0];
         _list = new ListBox();
         foreach (IntelliSenseItem item in _items)
            _list.Items.Add(item.MainText);
      }

      /// <summary>Opens the list at a point of the owner (its client coordinates), at most nMaxWidth wide.</summary>
      public void Show(Point point, int nMaxWidth)
      {
         _list.Width = Math.Max(50, nMaxWidth);
         _dropDown = new ToolStripDropDown();
         _dropDown.Items.Add(new ToolStripControlHost(_list));
         _dropDown.Show(_owner, point);
      }

      /// <summary>Selects the first item whose text starts with the typed text (case ignored); bExact asks for the whole text.</summary>
      public void SetSelection(string stText, bool bExact)
      {
         for (int i = 0; i < _items.Length; i++)
         {
            string stItem = _items[i].MainText ?? string.Empty;
            if (bExact ? string.Equals(stItem, stText, StringComparison.OrdinalIgnoreCase)
                       : stItem.StartsWith(stText ?? string.Empty, StringComparison.OrdinalIgnoreCase))
            {
               _list.SelectedIndex = i;
               return;
            }
         }
         _list.SelectedIndex = -1;
      }

      /// <summary>Closes the list; Done tells the selected item, or none when bCancel.</summary>
      public void Close(bool bCancel)
      {
         IntelliSenseItem selected = !bCancel && _list != null && _list.SelectedIndex >= 0 ? _items[_list.SelectedIndex] : null;
         if (_dropDown != null)
         {
            _dropDown.Close();
            _dropDown = null;
         }
         Done?.Invoke(this, new IntelliSenseEventArgs(selected));
      }
   }
}

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
   public static class PreCompileUtilitiesProjectByLibNamespace
   {
      extension(IPreCompileUtilities3 utilities)
      {
         /// <summary>
         /// The library project that a namespace path of the project names (the element model's text list look-up). The
         /// stand-in host loads no library projects, so no namespace names one: null, and the caller stays in its project.
         /// </summary>
         public PELTELOR.ElreVia.Core.IProject GetProjectByLibNamespacePath(int nProjectHandle, string stNamespacePath) => null;
      }
   }
}

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
   /// <summary>
   /// A constant evaluator that also tells the signature owning the evaluated name (an enumeration, a global
   /// constant's list): the table element's array bounds qualify the bound's name with it. The stand-in's
   /// precompile utilities create no evaluator of this kind, so its callers take their fallback.
   /// </summary>
   [PELTELOR.ElreVia.Core.Components.ReleasedInterface]
   public interface IConstantEvaluator2 : IConstantEvaluator
   {
      PELTELOR.ElreVia.Core.LanguageModel.ILiteralValue Evaluate(PELTELOR.ElreVia.Core.LanguageModel.IExpression expression, out PELTELOR.ElreVia.Core.LanguageModel.ISignature owningSignature);
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   public static class PreCompileServiceFindSignatures
   {
      extension(ILMPreCompileService service)
      {
         /// <summary>The signatures of a name as the object in the application sees them (the table element's data type):
         /// handed on to the host's language model manager.</summary>
         public ISignature[] FindSignaturesByName(int nProjectHandle, Guid guidApplication, Guid guidObject, string stName)
            => ((ILanguageModelManager21)PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>())
               .FindSignaturesByName(nProjectHandle, guidApplication, guidObject, stName);
      }

      extension(IPrecompileScope3 scope)
      {
         /// <summary>The signature a name expression names in the global scope (the table element's data type):
         /// the scope's own search of that form.</summary>
         public ISignature FindSignatureGlobal(IExpression nameExpression) => ((IPrecompileScope2)scope).FindSignatureGlobal(nameExpression);
      }
   }
}
