/*
 * Takes a snapshot of one input-assistant category's items as search nodes. The constructor
 * fetches the items for the given project handle and object GUID. For categories implementing
 * IInputAssistantCategory2, it sets a flag just before the fetch and clears it just after. Nodes
 * stays null when the category returns no items.
 */
using PELTELOR.ElreVia.InputAssistant;
using Common = Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant.VonElreVia.Common;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant.VonElreVia
{
  /// <summary>
  /// Knapp eine Kategorie mit Einträge
  /// </summary>
  internal class TextSearchCategorieNodes
  {
    /// <summary>
    /// Set on the category only for the duration of the item fetch in the constructor.
    /// </summary>
    private const CategoryFlags SearchIndependentOfNamespaceFlag = (CategoryFlags)65536;

    public IInputAssistantCategory Categorie => _category;
    public TextSearchItemNode[] Nodes => _nodes;

    public TextSearchCategorieNodes(IInputAssistantCategory category, int nProjectHandle, System.Guid objectGuid)
    {
      _category = category;
      // Suchen muss unabhängig von irgndwelchen Namespaces gemacht werden.

      if (_category is IInputAssistantCategory2)
        ((IInputAssistantCategory2)category).SetFlag(SearchIndependentOfNamespaceFlag, true);


      IInputAssistantItem[] items = _category.GetItems(false, nProjectHandle, objectGuid);
      if (items != null)
      {
        // Each item is wrapped together with its category so that search results can later be
        // filtered by category.
        _nodes = System.Array.ConvertAll<IInputAssistantItem, TextSearchItemNode>(items,
          item => new TextSearchItemNode(item, category));
      }

      // Cleared again so the flag does not stay set on the category object after the snapshot.
      if (_category is IInputAssistantCategory2)
        ((IInputAssistantCategory2)category).SetFlag(SearchIndependentOfNamespaceFlag, false);
    }

    private IInputAssistantCategory _category;
    private TextSearchItemNode[] _nodes;
  }
}
