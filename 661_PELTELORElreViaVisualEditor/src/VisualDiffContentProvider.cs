/*
 * Builds the left and right diff trees for a visualization object and writes accepted differences
 * back into the left object. The constructor stores project handles and object guids, wires child
 * snippet providers for hotkeys, hierarchical properties, visual object properties and input
 * actions, and registers critical node attributes. When binaryCompare is set, it marks elements
 * whose serialized bytes match on both sides so that they are left out of the element list. It
 * then matches the Frame, TabControl and Reference elements of both sides and runs an init pass
 * over the element lists. GetLeftTree and GetRightTree build the full trees, the Accept methods
 * record choices in a shared modifications table, and Finish applies them to a freshly reloaded
 * left object, stores it and disposes both editors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.UndoManager;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor {
  /// <summary>
  /// Diff content provider for one visualization. All tree nodes it creates receive this instance
  /// as their owner, and those nodes read the shared lookup tables (critical attributes, matched
  /// frame nodes, used properties) through the internal members below.
  /// </summary>
  internal class VisualDiffContentProvider : IDiffGenericContentProvider, IDiffGenericContentProviderBlockAccept, ITraceMgrPacketDiffGenericContentProvider2 {

    #region Constructor

    /// <summary>
    /// Steps run in a fixed order. Sub-providers get their Parent before Initialize.
    /// preFilterElements must fill _identicalElems before GetTree so that AddVisuElementListNode
    /// can skip those ids. binaryCompare assumes edRight is not null, because preFilterElements
    /// reads the right editor's visual object.
    /// </summary>
    internal VisualDiffContentProvider(IMetaObject leftMetaObj, IMetaObject rightMetaObj, CompoundVisualEditor edLeft, CompoundVisualEditor edRight, List<int> elementsToCheck, bool binaryCompare) {

      _nLeftProjectHandle = leftMetaObj.ProjectHandle;
      _leftObjectGuid = leftMetaObj.ObjectGuid;
      // With no right meta object, the right side is marked by handle -1 and Guid.Empty.
      if (rightMetaObj == null) {
        _nRightProjectHandle = -1;
        _rightObjectGuid = Guid.Empty;
      }
      else {
        _nRightProjectHandle = rightMetaObj.ProjectHandle;
        _rightObjectGuid = rightMetaObj.ObjectGuid;
      }
      this._elementsToCheck = elementsToCheck;


      _hotkeysDiff = new Hotkeys.HotkeysDiffContentProvider();
      _hotkeysDiff.Parent = this;      
      _hotkeysDiff.Initialize(new VisualObjectHotkeyConfigurationProvider());

      _hierarchicalPropertiesDiff = new HierarchicalPropertiesEditor.HierarchicalPropertiesDiffContentProvider();
      _hierarchicalPropertiesDiff.Parent = this;
      _hierarchicalPropertiesDiff.Initialize(new PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor.HierarchicalPropertiesProviderFromObject()) ;
      
      _visualObjectPropertiesDiff = new VisualPropertiesDiffContentProvider();
      _visualObjectPropertiesDiff.Parent = this;

      List<string> guids = new List<string>();
      guids.Add("C8EF9CDB-E204-4382-AAAD-687D97488A83");//attribut aENI
      guids.Add("7CC6AC06-A9C0-4224-AA73-90DF22A85D18");//attribut aVariant
      // Each attribute name maps to the values that make a node critical. HasCriticalNodeAttribute
      // compares these values ignoring case.
      _criticalNodeAttributes.Add("ComplexPropertyChangeListener", guids);
      guids = new List<string>();
      guids.Add("true");
      // A node whose VisualDiffCriticalChange attribute equals "true" in any casing counts as
      // critical.
      _criticalNodeAttributes.Add("VisualDiffCriticalChange", guids);
      //the following values on attribute can't distinct the «magic» property and a property which allways be showen. 
      //but the real parent who listen the changed property can get the changed combine attribute with these properties
      guids = new List<string>();
      guids.Add("");
      _criticalNodeAttributes.Add("TableColumns", guids);
      
      _inputActionsFromVisuElementDiffSnippetProvider = APEnvironment.CreateInputActionsFromVisuElementDiffSnippetProvider();
      _inputActionsFromVisuElementDiffSnippetProvider.Parent = this;
      
      _edLeft = edLeft;
      _edRight = edRight;

      //Reduce the element to compare by eliminate all same elemnts
      if (binaryCompare)
        preFilterElements();

      // Fills _htLeftIdNodes and _htRightIdNodes. When edRight is null, both dictionaries are
      // returned empty.
      GetFrameAndTabControl(_nLeftProjectHandle, _leftObjectGuid, _edLeft, _nRightProjectHandle, _rightObjectGuid, _edRight, out _htLeftIdNodes, out _htRightIdNodes);
      // Init pass: with bInit true, GetTree only creates nodes for the unfiltered elements and
      // returns null, so the result is discarded. The full trees are built later by GetLeftTree
      // and GetRightTree.
      GetTree(_edLeft,true,true);
      if (edRight != null) {
        GetTree(_edRight, true, false);
      }

      // The table is created after the init passes above, so node creation during those passes
      // receives a null modifications table.
      _modifications = APEnvironment.CreateDiffModificationsTable();
    }

    /// <summary>
    /// Collects into _identicalElems every left element whose id also exists on the right with the
    /// same serialized bytes. Left elements with no right counterpart are removed after the
    /// right pass, so they stay visible in the element list.
    /// </summary>
    private void preFilterElements() {
      IVisualObject leftVo = ((VisualEditor)_edLeft.VisualEditor).CurrentVisualObject;
      IVisualObject rightVo = ((VisualEditor)_edRight.VisualEditor).CurrentVisualObject;
      IFlatVisualElementList leftFlatList = APEnvironment.CreateFlatVisualElementWrapper();
      IFlatVisualElementList rightFlatList = APEnvironment.CreateFlatVisualElementWrapper();
      leftFlatList.Initialize(leftVo.VisualElemList);
      rightFlatList.Initialize(rightVo.VisualElemList);

      // Dictionary.Add throws if two elements in the flat left list share an Id.
      foreach (IVisualElem leftElem in leftFlatList) {
        _identicalElems.Add(((IVisualElem6)leftElem).Id, leftElem);
      }
      HashSet<int> rightIds = new HashSet<int>();
      foreach (IVisualElem rightElem in rightFlatList) {
        IVisualElem6 elem6 = rightElem as IVisualElem6;
        rightIds.Add(elem6.Id);
        // Drops an id as soon as its right element serializes to different bytes than the left
        // one.
        if (_identicalElems.ContainsKey(elem6.Id) && !binaryEqual(rightElem, _identicalElems[elem6.Id])) {
          _identicalElems.Remove(elem6.Id);
        }
      }
      // ToList snapshots the keys so the dictionary can be modified while looping. Example: left
      // ids {1,2,3}, right ids {2,3,4}, with id 3 differing. After the right pass {1,2} remain,
      // and this loop removes 1, leaving {2}.
      foreach (int id in _identicalElems.Keys.Where(k => !rightIds.Contains(k)).ToList()) {
        _identicalElems.Remove(id);
      }
    }

    /// <summary>
    /// Serializes obj with the binary archive writer (UTF-8 strings) into a chunked memory stream
    /// and returns its contents as one array.
    /// </summary>
    private byte[] serializeObj(IArchivable obj) {
      using (ChunkedMemoryStream chunkedStream = new ChunkedMemoryStream()) {
        IArchiveWriter writer = APEnvironment.CreateBinaryArchiveWriter();
        writer.Initialize(chunkedStream, Encoding.UTF8);
        writer.Save(obj);
        return chunkedStream.ToArray();
      }
    }

    /// <summary>
    /// Equality here means identical serialized bytes. The length check returns false early before
    /// the byte-by-byte SequenceEqual.
    /// </summary>
    private bool binaryEqual(IArchivable left, IArchivable right) {
      byte[] leftBytes = serializeObj(left);
      byte[] rightBytes = serializeObj(right);
      if (leftBytes.Length != rightBytes.Length) {
        return false;
      }
      return leftBytes.SequenceEqual(rightBytes);
    }

    #endregion

    #region IDiffGenericContentProvider members

    ///<remarks>
    /// It is assumed and must be guaranteed that the hierarchical order of VisualElem ids is consecutive.
    ///</remarks>
    private void GetFrameAndTabControl(int _nLeftProjectHandle, Guid _leftObjectGuid, CompoundVisualEditor _edLeft, int _nRightProjectHandle, Guid _rightObjectGuid, CompoundVisualEditor _edRight, out Dictionary<int, IVisualizationNode[]> htLeftIdNodes, out Dictionary<int, IVisualizationNode[]> htRightIdNodes) {
      // Without a right editor there is nothing to match, so both outputs are empty.
      if (_edRight == null) {
        htLeftIdNodes = new Dictionary<int, IVisualizationNode[]>();
        htRightIdNodes = new Dictionary<int, IVisualizationNode[]>();
        return;
      }
      IMetaObject leftMetaObject = _edLeft.GetObjectToRead();
      IVisualObject leftVo = ((VisualEditor)_edLeft.VisualEditor).CurrentVisualObject;
      IVisualObject rightVo = ((VisualEditor)_edRight.VisualEditor).CurrentVisualObject;
      Debug.Assert(leftVo != null, "vo != null");
      (_edLeft.VisualEditor as VisualEditor).AssignToElementsForReading(leftVo);
      IVisualElemList visualElementList = leftVo.VisualElemList;
      IVisualElemList rightelemList = rightVo.VisualElemList;
      //Filter all TabControls and Frames out
      Dictionary<int, IVisualElem6> htLeftIdElem = FindFrameAndTabControl(visualElementList);
      Dictionary<int, IVisualElem6> htRighttIdElem = FindFrameAndTabControl(rightelemList);
      //Remove all non-matching keys
      List<int> keysToRemove = new List<int>();
      // The two loops leave both dictionaries holding exactly the intersection of ids. Removal is
      // deferred to keysToRemove because a dictionary cannot be changed while it is being
      // enumerated.
      foreach (int key in htLeftIdElem.Keys) {
        if (!htRighttIdElem.ContainsKey(key)) {
          keysToRemove.Add(key);
        }
      }
      foreach (int k in keysToRemove) {
        htLeftIdElem.Remove(k);
      }
      keysToRemove.Clear();
      foreach (int key in htRighttIdElem.Keys) {
        if (!htLeftIdElem.ContainsKey(key)) {
          keysToRemove.Add(key);
        }
      }
      foreach (int k in keysToRemove) {
        htRighttIdElem.Remove(k);
      }
      keysToRemove.Clear();
      htLeftIdNodes = FindAllVisualizationNodes(htLeftIdElem);
      htRightIdNodes = FindAllVisualizationNodes(htRighttIdElem);
      //Remove all Typenodes which are unequal.
      foreach (KeyValuePair<int, IVisualizationNode[]> idNodePair in htLeftIdNodes) {
        if (!htRightIdNodes.ContainsKey(idNodePair.Key)) {
          keysToRemove.Add(idNodePair.Key);
          continue;
        }
        if (idNodePair.Value.Count() != htRightIdNodes[idNodePair.Key].Count()) {
          keysToRemove.Add(idNodePair.Key);
          continue;
        }
        IVisualizationNode[] leftNodes = idNodePair.Value;
        IVisualizationNode[] rightNodes = htRightIdNodes[idNodePair.Key];
        //Mark diff in node count
        for (int i = 0; i < leftNodes.Count(); i++) {
          if (leftNodes[i].ChildCount != rightNodes[i].ChildCount) {
            keysToRemove.Add(idNodePair.Key);
            break;
          }
        }
      }
      // The id is removed from both sides; Remove on an absent key does nothing.
      foreach (int k in keysToRemove) {
        htLeftIdNodes.Remove(k);
        htRightIdNodes.Remove(k);
      }
    }

    /// <summary>
    /// For each element, collects all visualization nodes of its description tree's type nodes,
    /// keyed by element id.
    /// </summary>
    private Dictionary<int, IVisualizationNode[]> FindAllVisualizationNodes(Dictionary<int, IVisualElem6> htLeftIdElem) {
      Dictionary<int, IVisualizationNode[]> res = new Dictionary<int, IVisualizationNode[]>();
      foreach (IVisualElem6 elem in htLeftIdElem.Values) {
        res.Add(elem.Id, UpdateFrameUtils.FindAllVisualizationNodes(elem.DescriptionTree.TypeNodes));
      }
      return res;
    }

    /// <summary>
    /// Skips entries that are not IVisualElem6 or whose type is not installed. Add throws if two
    /// matching elements share an Id.
    /// </summary>
    private Dictionary<int, IVisualElem6> FindFrameAndTabControl(IVisualElemList list) {
      Dictionary<int, IVisualElem6> htTableControlId = new Dictionary<int, IVisualElem6>();
      for (int i = 0; i < list.Count; i++) {
        IVisualElem6 ve6 = list.GetVisualElem(i) as IVisualElem6;
        if (ve6 == null || !Utilities.IsElementInstalled(ve6.TypeName)) {
          continue;
        }
        if (ve6.ElementName == "TabControl" || ve6.ElementName == "Frame" || ve6.ElementName == "Reference") {
          htTableControlId.Add(ve6.Id, ve6);
        }
      }
      return htTableControlId;
    }

    #endregion

    #region Member variables
    /// <summary>
    /// Attribute names checked on PropertyValueNode instances: the template attribute is used to
    /// find related nodes in AcceptBlock, and the selection-node attribute decides between single
    /// and block accept.
    /// </summary>
    internal static readonly string ATTRIBUTE_COLUMN_TEMPLATE = "ColumnTemplate";
    internal static readonly string ATTRIBUTE_COLUMN_TEMPLATE_SELECTION_NODE = "TemplateSelectionNode";
    protected readonly int _nLeftProjectHandle;
    protected readonly int _nRightProjectHandle;
    protected readonly Guid _leftObjectGuid;
    protected readonly Guid _rightObjectGuid;
    protected IDiffGenericViewer _parentViewer;
    private CompoundVisualEditor _edLeft;
    private CompoundVisualEditor _edRight;
    private List<int> _elementsToCheck;
    /// <summary>
    /// Attribute name to accepted values. Filled in the constructor and read by
    /// HasCriticalNodeAttribute.
    /// </summary>
    protected Dictionary<string, List<string>> _criticalNodeAttributes = new Dictionary<string, List<string>>();
    /// <summary>
    /// Cache keyed by property name. AddElementProperty keeps the first value stored for a key and
    /// ignores later ones.
    /// </summary>
    protected Hashtable _htUsedElementProperties = new Hashtable();
    protected Dictionary<int, IVisualizationNode[]> _htLeftIdNodes;
    protected Dictionary<int, IVisualizationNode[]> _htRightIdNodes;

    private IHotkeysDiffSnippetProvider _hotkeysDiff;
    private readonly IHierarchicalPropertiesDiffSnippetProvider _hierarchicalPropertiesDiff;
    private readonly IDiffGenericSnippetProvider _visualObjectPropertiesDiff;
    
    protected readonly IDiffGenericModificationsTable _modifications;
    /// <summary>
    /// Right-side nodes picked up by AcceptBlock outside the selection's own subtree. The flag
    /// toggles on each acceptance, and Finish applies only the nodes whose flag is true.
    /// </summary>
    protected Dictionary<IDiffGenericNode, bool> _additionalAcceptedNodes = new Dictionary<IDiffGenericNode, bool>();
    /// <summary>
    /// Ids of elements identical on both sides. These are omitted from the element list nodes.
    /// </summary>
    protected Dictionary<int, IVisualElem> _identicalElems = new Dictionary<int, IVisualElem>();
    protected List<IDiffVisualElemSnippetProvider> _additionalSnippetProviders = new List<IDiffVisualElemSnippetProvider>();
    /// <summary>
    /// Set through InterfaceListNodeCalled. While it is false, Finish applies the left interface
    /// node's list changes itself.
    /// </summary>
    protected bool _bInterfaceListNodeCalled;
    protected InterfaceListNode _leftInterfaceListNode;
    protected IDiffGenericSnippetProvider _inputActionsFromVisuElementDiffSnippetProvider; 

    #endregion

    /// <summary>
    /// Registered providers are consulted in insertion order by IsDirty, Finish and both GetPacket
    /// overloads.
    /// </summary>
    internal void AddAdditionalSnippetProvider(IDiffVisualElemSnippetProvider provider) {
      _additionalSnippetProviders.Add(provider);
    }

    #region Profile Helper Properties

    /// <summary>
    /// Re-creates the provider if the field is null. An instance created here gets no Parent.
    /// </summary>
    internal IDiffGenericSnippetProvider InputActionsFromVisuElementDiffSnippetProvider {
      get {
        if (_inputActionsFromVisuElementDiffSnippetProvider == null) {
          _inputActionsFromVisuElementDiffSnippetProvider = APEnvironment.CreateInputActionsFromVisuElementDiffSnippetProvider();
        }
        return _inputActionsFromVisuElementDiffSnippetProvider;
      }
    }


    /// <summary>
    /// Returns true when any registered attribute is present and its value equals one of that
    /// attribute's registered values, ignoring case. Example: VisualDiffCriticalChange="True" gives
    /// true.
    /// </summary>
    internal bool HasCriticalNodeAttribute(ITypeNodeAttributes attributes) {
      foreach (string attr in _criticalNodeAttributes.Keys) {
        if (attributes.HasAttribute(attr)) {
          foreach (string val in _criticalNodeAttributes[attr])
            if (String.Equals(attributes.GetAttributeValue(attr), val, StringComparison.OrdinalIgnoreCase))
              return true;
        }
      }

      return false;
    }

    internal bool HasElementProperty(string stElementProperty) {
      return _htUsedElementProperties.ContainsKey(stElementProperty);
    }

    /// <summary>
    /// Hashtable indexer: yields null for a key that was never added.
    /// </summary>
    internal object GetElementProperty(string stElementProperty) {
      return _htUsedElementProperties[stElementProperty];
    }

    internal void AddElementProperty(string stElementProperty, object value) {
      if (!_htUsedElementProperties.ContainsKey(stElementProperty)) {
        _htUsedElementProperties.Add(stElementProperty, value);
      }
    }

    internal bool InterfaceListNodeCalled {
      get {
        return _bInterfaceListNodeCalled;
      }
      set {
        _bInterfaceListNodeCalled = value;
      }
    }

    internal CompoundVisualEditor EdLeft {
      get {
        return _edLeft;
      }
    }

    internal CompoundVisualEditor EdRight {
      get {
        return _edRight;
      }
    }

    internal Dictionary<int, IVisualizationNode[]> HtLeftIdNodes {
      get {
        return _htLeftIdNodes;
      }
    }

    internal Dictionary<int, IVisualizationNode[]> HtRightIdNodes {
      get {
        return _htRightIdNodes;
      }
    }
    #endregion

    #region IDiffGenericContentProvider Members

    /// <summary>
    /// GetParentNode relies on this viewer being set, so a null assignment is rejected.
    /// </summary>
    public IDiffGenericViewer ParentViewer {
      get {
        return _parentViewer;
      }
      set {
        if (value == null) {
          throw new ArgumentNullException("ContainingViewer");
        }
        _parentViewer = value;
      }
    }
    /// <summary>Initializes a (sub)tree representing the left version content.</summary>
    public IDiffGenericNode GetLeftTree() {
      return GetTree(_edLeft,false,true);
    }

    /// <summary>Initializes a (sub)tree representing the right version content.</summary>
    public IDiffGenericNode GetRightTree() {
      return GetTree(_edRight,false, false);
    }

   
    /// <summary>
    /// Each setting node carries a delegate that writes the chosen value into the object being
    /// modified. The named color node is added only when the background implements
    /// IBackgroundSettings2.
    /// </summary>
    private IDiffGenericNode GetBackgroundNode(IVisualElemList3 elemList) {
      IBackgroundSettings background = elemList.Background;
      IBackgroundSettings2 background2 = background as IBackgroundSettings2;
      CategoryDiffNode categoryNode = new CategoryDiffNode(this, Strings.VisualBackground_Name, Icons.BackgroundIconSmall);
      categoryNode.AddChild(new SettingDiffNode(this, _modifications, Strings.Diff_UseBackgroundColor, background.UseBackgroundColor, delegate(IVisualObject voModify, object value) {
        ((IVisualElemList3)voModify.VisualElemList).Background.UseBackgroundColor = (bool)value;
      }));
      categoryNode.AddChild(new SettingDiffNode(this, _modifications, Strings.Diff_BackgroundColor, background.BackgroundColor, delegate(IVisualObject voModify, object value) {
        ((IVisualElemList3)voModify.VisualElemList).Background.BackgroundColor = (int)value;
      }));
      if (background2 != null) {
        NamedColorBackgroundValueNode backgroundValueNode = new NamedColorBackgroundValueNode(this, _modifications,background2.NamedBackgroundColor);
        categoryNode.AddChild(new SettingDiffNode(this, Strings.Diff_NamedBackgroundColor, backgroundValueNode));
      }
      return categoryNode;
    }

    /// <summary>
    /// Offers the size algorithm version as a mapped value, where 0, 1 and 2 map to the three
    /// display strings. The setter writes the chosen int back through IVisualObject8.
    /// </summary>
    private void AddGeneralNode(SentinelCategoryDiffNode category, IVisualObject vo) {
      CategoryDiffNode categoryNode = new CategoryDiffNode(this, Strings.CategoryGeneral,null);
      IVisualObject8 vo8 = (IVisualObject8)vo;
      if (vo8!=null) {       
        MappedValueDiffNode defaultAffirmation = new MappedValueDiffNode(this, _modifications, vo8.VisuSizeAlgorithmVersion,delegate(IVisualObject voModify, object value) {
            ((IVisualObject8)voModify).VisuSizeAlgorithmVersion = (int)value;
         },new Dictionary<object, string>(){{0, Strings.SizeAlgorithm_Org},{1,Strings.SizeAlgorithm_RespectingLineWidths},{2,Strings.SizeAlgorithm_RespectingScrollbarlocation}});
        categoryNode.AddChild(new SettingDiffNode(this,Strings.NodeVisuVersion, defaultAffirmation));
      }  
      category.AddChild(categoryNode);
    }

    /// <summary>
    /// One InterfaceValueNode per line, split on '\n' only. With CRLF text, each line keeps its
    /// trailing '\r'. Empty interface text still yields one empty line node.
    /// </summary>
    private InterfaceListNode GetInterfaceNode(IVisualObject vo) {
      InterfaceListNode listNode = new InterfaceListNode(this,Strings.Diff_Interface,APEnvironment.Engine.ResourceManager.GetIcon(typeof(Icons),"PELTELOR.ElreVia.VisualEditor.Resources.ShowInterfaceEditorSmall.ico"));
      string[] lines = vo.Interface.Text.Split(new char[] { '\n' });
      for (int i = 0; i < lines.Length; i++) {
        listNode.AddChild(new InterfaceValueNode(this,_modifications, lines[i]));
      }
      return listNode;
    }

    /// <summary>
    /// A null vo4 or missing hotkey configuration yields an empty category. Otherwise the
    /// sub-provider's list becomes the base list, so list operations reach it, and its children are
    /// shown under this wrapper.
    /// </summary>
    private ListCategoryNodeWrapper GetHotKeysNode(IVisualObject4 vo4) {
      IHotkeysConfiguration hotkeysConfiguration = vo4 == null ? null : vo4.Hotkeys;
      ListCategoryNodeWrapper hotkeysNode = new ListCategoryNodeWrapper(this,Strings.Diff_Hotkeys, APEnvironment.Engine.ResourceManager.GetIcon(typeof(Icons), "PELTELOR.ElreVia.VisualEditor.Resources.ShowHotkeysEditorSmall.ico"));
      if (hotkeysConfiguration != null) {
        IDiffGenericNode subTree = _hotkeysDiff.GetTree(vo4, null);
        Debug.Assert(subTree != null, "subTree != null");
        IDiffGenericListNode listNode = subTree as IDiffGenericListNode;
        Debug.Assert(listNode != null, "listNode != null");
        hotkeysNode.SetBaseList(listNode);
        foreach (IDiffGenericNode node in subTree.ChildNodes) {
          hotkeysNode.AddChild(node);
        }
      }
      return hotkeysNode;
    }
    /// <summary>
    /// Same pattern as GetHotKeysNode for hierarchical properties. An object that is not
    /// IVisualObject9 gives an empty category.
    /// </summary>
    private ListCategoryNodeWrapper GetHierarchicalPropertiesNode(IVisualObject vo) {
      IVisualObject9 vo9 = vo as IVisualObject9;
      ListCategoryNodeWrapper hierarchicalPropertiesNode = new ListCategoryNodeWrapper(this,Strings.Diff_FrameInterface, APEnvironment.Engine.ResourceManager.GetIcon(typeof(Icons), "PELTELOR.ElreVia.VisualEditor.Resources.ShowInterfaceEditorSmall.ico"));
      if (vo9 != null) {
        IDiffGenericNode subTree = _hierarchicalPropertiesDiff.GetTree(vo9, null);
        Guard.NotNull(subTree, "subTree");
        IDiffGenericListNode listNode = subTree as IDiffGenericListNode;
        Guard.NotNull(listNode, "listNode");
        hierarchicalPropertiesNode.SetBaseList(listNode);
        foreach (IDiffGenericNode node in subTree.ChildNodes) {
          hierarchicalPropertiesNode.AddChild(node);
        }
      }
      return hierarchicalPropertiesNode;
    }

    /// <summary>
    /// The context passes the meta object to the visual properties sub-provider. Its tree is
    /// returned unchanged.
    /// </summary>
    private IDiffGenericNode GetVisualPropertiesNode(IVisualObject vo, IMetaObject mo) {
      VisualPropertyGenericSnippetContext context = new VisualPropertyGenericSnippetContext();
      context.MetaObject = mo;
      IDiffGenericNode subTree = _visualObjectPropertiesDiff.GetTree(vo, context);
      return subTree;
    }

    /// <summary>
    /// Forces the visual element lists of both editors to redraw. With bDispose, the editors are
    /// disposed as well, so this provider cannot read from them afterwards.
    /// </summary>
    internal void InvalidateChangedObjects(bool bDispose) {
      if (_edLeft != null) {
        ((VisualEditor)_edLeft.VisualEditor).CurrentVisualObject.VisualElemList.Update(VisualUpdateFlags.Invalidate);
        if (bDispose) {
          _edLeft.Dispose();
        }
      }
      if (_edRight != null) {
        ((VisualEditor)_edRight.VisualEditor).CurrentVisualObject.VisualElemList.Update(VisualUpdateFlags.Invalidate);
        if (bDispose) {
          _edRight.Dispose();
        }
      }
    }

    /// <summary>
    /// _elementsToCheck holds list positions, not element ids, and null means every position.
    /// Example: positions {0,2} over three elements with element 2's id in _identicalElems adds a
    /// node only for element 0.
    /// </summary>
    private void AddVisuElementListNode(IVisualElemList elemList, VisualElemListDiffNode visualElemList, IVisualObject vo, Hashtable htImages, bool bInit, bool bLeft) {
      for (int i = 0; i < elemList.Count; i++) {
        if (_elementsToCheck == null || _elementsToCheck.Contains(i)) {
          if (!_identicalElems.ContainsKey(((IVisualElem6)elemList.GetVisualElem(i)).Id)) {
            visualElemList.AddChild(VisualDiffUtilities.CreateNodeForElem(this, _modifications, vo, elemList.GetVisualElem(i), htImages, bInit, bLeft));
          }
        }
      }
    }

    /// <summary>
    /// In init mode, returns null after creating element nodes. Otherwise it builds root →
    /// visualization category, whose children are, in order: general, background, interface,
    /// element list, hotkeys, hierarchical properties and visual properties.
    /// </summary>
    private IDiffGenericNode GetTree(CompoundVisualEditor editor, bool bInit, bool bLeft) {
      IMetaObject mo = editor.GetObjectToRead();
      IVisualObject vo = ((VisualEditor)editor.VisualEditor).CurrentVisualObject;
      IVisualObject4 vo4 = vo as IVisualObject4;
      IVisualObject9 vo9 = vo as IVisualObject9;
      Debug.Assert(vo != null, "vo != null");
      (editor.VisualEditor as VisualEditor).AssignToElementsForReading(vo);
      Hashtable htImages = (editor.VisualEditor as VisualEditor).ImageHashtable;

      VisualElemListDiffNode visualElemList = new VisualElemListDiffNode(this, null, Strings.Diff_VisualElementList, APEnvironment.Engine.ResourceManager.GetIcon(typeof(Icons), "PELTELOR.ElreVia.VisualEditor.Resources.ShowVisualElemListSmall.ico"));

      if (bInit) {
        IVisualElemList elemList = vo.VisualElemList;
        AddVisuElementListNode(elemList, visualElemList, vo, htImages, bInit, bLeft);
        return null;
      }
      else {
        SentinelDiffNode root = new SentinelDiffNode(this);
        SentinelCategoryDiffNode visuNode = new SentinelCategoryDiffNode(this,mo.Name, Icons.VisuIconSmall);
        AddGeneralNode(visuNode, vo);
        IVisualElemList3 elemList = (IVisualElemList3)vo.VisualElemList;
        visuNode.AddChild(GetBackgroundNode(elemList));
        InterfaceListNode interfaceListNode = GetInterfaceNode(vo);
        visuNode.AddChild(interfaceListNode);
        if (bLeft) {
          // Only the left interface node is kept, because Finish applies list changes to the left
          // object.
          _leftInterfaceListNode = interfaceListNode;
        }
        AddVisuElementListNode(elemList, visualElemList, vo, htImages, bInit, bLeft);
        visuNode.AddChild(visualElemList);
        visuNode.AddChild(GetHotKeysNode(vo4));
        visuNode.AddChild(GetHierarchicalPropertiesNode(vo9));
        // vo9 is null when the object does not implement IVisualObject9, and it is passed as is.
        visuNode.AddChild(GetVisualPropertiesNode(vo9, mo));
        root.AddChild(visuNode);
        return root;
      }
    }

    #region Selection and Accept Helper Methods

    /// <summary>
    /// Insertion needs a left parent list to receive the node. Allowed for element nodes, interface
    /// lines, and members of an input action list whose right parent is
    /// VisualInputActionListDiffNode.
    /// </summary>
    private bool CanInsert(IDiffGenericNode node) {
      Debug.Assert(node != null, "node != null");
      IDiffGenericNodePair parent = GetParentNode(node);
      if (parent == null || parent.Left == null) {
        return false;
      }
      else {
        return node is VisualElemDiffNode || node is InterfaceValueNode || (parent != null && parent.Right is VisualInputActionListDiffNode);
      }
    }

    /// <summary>
    /// Deletion is allowed for element nodes, interface lines, and members of a left-side input
    /// action list.
    /// </summary>
    private bool CanDelete(IDiffGenericNode node) {
      Debug.Assert(node != null, "node != null");
      IDiffGenericNodePair parent = GetParentNode(node);      
      return node is VisualElemDiffNode || node is InterfaceValueNode || (parent != null && parent.Left is VisualInputActionListDiffNode);
    }

    /// <summary>
    /// Left null means the node exists only on the right (insert); Right null means it exists only
    /// on the left (delete). Otherwise the pair must be one of the listed kinds to allow a single
    /// value accept.
    /// </summary>
    public bool CanAcceptSingle(IDiffGenericNodePair selection) {
      if (selection == null) {
        throw new ArgumentNullException("selection");
      }
      if (selection.Left == null) {
        return CanInsert(selection.Right);
      }
      else if (selection.Right == null) {
        return CanDelete(selection.Left);
      }
      else if (selection.Left is PropertyValueNode && selection.Right is PropertyValueNode
                 || selection.Left is ValueDiffNode && selection.Right is ValueDiffNode
                 || selection.Left is DynamicArrayDiffNode && selection.Right is DynamicArrayDiffNode
                 || selection.Left is NamedColorBackgroundValueNode && selection.Right is NamedColorBackgroundValueNode
                 || selection.Left is SentinelCategoryDiffNode && selection.Right is SentinelCategoryDiffNode
                 || selection.Left is FrameParameterDiffNode && selection.Right is FrameParameterDiffNode) {//second check is needed for compare between actual and offline visualization-> no blue arrow.
        var parentNode = GetParentNode(selection.Left);
        // Walks up the left-side ancestors until a CriticalPropertiesDiffNode is found or the
        // chain ends. Values under a critical node are accepted only as a whole.
        while (parentNode != null && parentNode.Left != null && !(parentNode.Left is CriticalPropertiesDiffNode)) {
          parentNode = GetParentNode(parentNode.Left);
        }
        if (parentNode != null && parentNode.Left is CriticalPropertiesDiffNode) {
          return false;
        }
        // Column template selection nodes go through CanAcceptBlock and AcceptBlock instead.
        if (selection.Left is PropertyValueNode && ((PropertyValueNode)selection.Left).HasAttribute(ATTRIBUTE_COLUMN_TEMPLATE_SELECTION_NODE)) {
          return false;
        }
        return true;
      }
      else if (selection.Left is InterfaceValueNode && selection.Right is InterfaceValueNode || selection.Left is CriticalPropertiesDiffNode && selection.Right is CriticalPropertiesDiffNode) {
        return true;
      }
      return selection.Left is VisualPropertyDiffNode && selection.Right is VisualPropertyDiffNode;
    }

    /// <summary>
    /// Null-safe: a null node gives a null pair without asking the viewer.
    /// </summary>
    private IDiffGenericNodePair GetParentNode(IDiffGenericNode node) {
      if (node == null) {
        return (null);
      }
      return (ParentViewer.GetParentNode(node));
    }

    /// <summary>
    /// Records insertion of the right-only member into the matching left list. The node must be a
    /// list member, and its parent pair must have a left list node.
    /// </summary>
    private void Insert(IDiffGenericNode nodeToInsert) {
      Debug.Assert(nodeToInsert != null, "nodeToInsert != null");
      IDiffGenericListMemberNode listMemberNode = nodeToInsert as IDiffGenericListMemberNode;
      Debug.Assert(listMemberNode != null, "listMemberNode != null");

      IDiffGenericNodePair parent = GetParentNode(nodeToInsert);
      Debug.Assert(parent != null && parent.Left != null, "parent != null && parent.Left != null");

      IDiffGenericListNode listNode = parent.Left as IDiffGenericListNode;
      Debug.Assert(listNode != null, "listNode != null");
      _modifications.AcceptInsertionToList(listNode, listMemberNode);
    }

    /// <summary>
    /// Mirror of Insert: records removal of the left-only member from its left list.
    /// </summary>
    private void Delete(IDiffGenericNode nodeToDelete) {
      Debug.Assert(nodeToDelete != null, "nodeToDelete != null");
      IDiffGenericListMemberNode listMemberNode = nodeToDelete as IDiffGenericListMemberNode;
      Debug.Assert(listMemberNode != null, "listMemberNode != null");

      IDiffGenericNodePair parent = GetParentNode(nodeToDelete);
      Debug.Assert(parent != null && parent.Left != null, "parent != null && parent.Left != null");

      IDiffGenericListNode listNode = parent.Left as IDiffGenericListNode;
      Debug.Assert(listNode != null, "listNode != null");
      _modifications.AcceptDeletionFromList(listNode, listMemberNode);
    }

    #endregion

    /// <summary>
    /// Dispatches on which side is missing, in the same way as CanAcceptSingle, and records the
    /// choice in the modifications table. Always reports success.
    /// </summary>
    public bool AcceptSingle(IDiffGenericNodePair selection) {

      if (selection == null) {
        throw new ArgumentNullException("selection");
      }
      if (selection.Left == null) {
        Insert(selection.Right);
      }
      else if (selection.Right == null) {
        Delete(selection.Left);
      }
      else {
        _modifications.AcceptValueModification(selection);
      }
      return true;
    }


    /// <summary>
    /// True only for PropertyValueNode pairs whose left node carries the selection-node attribute,
    /// which are exactly the pairs CanAcceptSingle refuses.
    /// </summary>
    public bool CanAcceptBlock(IDiffGenericNodePair selection) {
      if (selection == null) {
        throw new ArgumentNullException("selection");
      }
      bool bCanAccept = false;
      // only if property is a table column template
      if (selection.Left is PropertyValueNode && selection.Right is PropertyValueNode) {
        if (((PropertyValueNode)selection.Left).HasAttribute(ATTRIBUTE_COLUMN_TEMPLATE_SELECTION_NODE)) {
          bCanAccept = true;
        }
      }

      return bCanAccept;
    }

    /// <summary>
    /// Records the selection's value, then scans every node pair carrying the column template
    /// attribute. A pair whose parent is the selection's grandparent is accepted too: on the left
    /// it is accepted directly, and a match only on the right adds it as an extra node for Finish.
    /// Returns each accepted pair with true.
    /// </summary>
    public IEnumerable<KeyValuePair<IDiffGenericNodePair, bool>> AcceptBlock(IDiffGenericNodePair selection) {
      Dictionary<IDiffGenericNodePair, bool> acceptedNodes = new Dictionary<IDiffGenericNodePair, bool>();

      _modifications.AcceptValueModification(selection);
      if (selection.Left is PropertyValueNode && selection.Right is PropertyValueNode) {
        acceptedNodes.Add(selection, true);
        IEnumerable<IDiffGenericNodePair> nodesWithTemplateAttribute = ParentViewer.FindNodes(ATTRIBUTE_COLUMN_TEMPLATE);
        foreach (IDiffGenericNodePair subTree in nodesWithTemplateAttribute) {
          
          IDiffGenericNodePair selectedNodeParentPairLeft = GetParentNode(subTree.Left);
          IDiffGenericNodePair selectedNodeParentPairRight = GetParentNode(subTree.Right);

          bool bAdd = false;
          bool bIsAdditionalNode = true;

          /*ok, this is really nasty but the structure sometimes requires this!*/

          if (selectedNodeParentPairLeft != null) {

            IDiffGenericNodePair dgnpLeftNodeGrandParent = GetParentNode(selection.Left);
            // Two parent steps give the grandparent of the selected left node.
            dgnpLeftNodeGrandParent = GetParentNode(dgnpLeftNodeGrandParent.Left);

            if (selectedNodeParentPairLeft.Left == dgnpLeftNodeGrandParent.Left) {
              bAdd = true;
              bIsAdditionalNode = false;
            }


          }
          if (selectedNodeParentPairRight != null) {

            IDiffGenericNodePair dgnpLeftNodeGrandParent = GetParentNode(selection.Right);
            dgnpLeftNodeGrandParent = GetParentNode(dgnpLeftNodeGrandParent.Right);

            if (selectedNodeParentPairRight.Right == dgnpLeftNodeGrandParent.Right) {
              bAdd = true;
            }
          }



          if (bAdd) {
            acceptedNodes.Add(subTree, true);
            if (bIsAdditionalNode) {
              bool value;
              if (_additionalAcceptedNodes.TryGetValue(subTree.Right, out value)) {
                // Accepting the same extra node again flips its flag, so an even number of
                // acceptances cancels it.
                _additionalAcceptedNodes[subTree.Right] = !value;
              }
              else {
                _additionalAcceptedNodes.Add(subTree.Right, true);
              }
            }
          }
        }
      }
      return acceptedNodes;
    }

    /// <summary>Determines whether this content provider is modified.</summary>
    /// <returns>True if the content provider is modified, false otherwise.</returns>
    public bool IsDirty() {
      bool bHasModified = false;
      foreach (IDiffVisualElemSnippetProvider provider in _additionalSnippetProviders) {
        // Short-circuit: once one provider reports dirty, the remaining providers are not asked.
        bHasModified = bHasModified || provider.IsDirty();
      }
      return bHasModified || _modifications.IsDirty() || _hotkeysDiff.IsDirty() || _inputActionsFromVisuElementDiffSnippetProvider.IsDirty() || _hierarchicalPropertiesDiff.IsDirty();
    }

    /// <summary>Finish the diff operation by either aborting the opertion or accepting the modifications made to the 
    /// right version and storing the result.</summary>
    /// <param name="commit">True if the modification made to the right version shall be taken over, false otherwise.</param>
    public void Finish(IObject obj, bool commit) {
      // we don't need it for VisualEditor diff
    }


    /// <summary>
    /// Without commit or changes, only invalidates and disposes. Otherwise it reloads the left
    /// object in a new editor and applies, in order: the table, the extra accepted nodes, hotkeys,
    /// input actions, the added providers, hierarchical properties and the interface list. It then
    /// stores the object and disposes both editors.
    /// </summary>
    public void Finish(bool commit) {
      if (!commit || !IsDirty()) {
        InvalidateChangedObjects(true);
        return;
      }

      IMetaObject mo = null;
      try {
        // first we need a new _edLeft editor for _modifications command
        _edLeft = new CompoundVisualEditor();
        _edLeft.SetObject(_nLeftProjectHandle, _leftObjectGuid);
        _edLeft.Reload();
        // The object must be obtained for modification so that the assigned changes can be stored
        // by SetObject below.
        mo = _edLeft.GetObjectToModify();
        IVisualObject vo = mo.Object as IVisualObject;
        Debug.Assert(vo != null, "visualObject != null");
        // show information
        if (vo is IElementIdsAutomaticallyCorrected && ((IElementIdsAutomaticallyCorrected)vo).ElementIdsAutomaticallyCorrected) {
          APEnvironment.MessageStorage.AddMessage(VisualMessageCategory.Singleton, new VisualMessage(Severity.Info, String.Format(Strings.VisuAutomaticIdCorrection, mo.Name), mo.ObjectGuid, mo.ProjectHandle));
        }
        _modifications.AssignModifications(vo);
        if (_additionalAcceptedNodes.Count > 0) {
          // Iterating Keys, TryGetValue always succeeds, so only nodes with a true flag are
          // applied.
          foreach (IDiffGenericNode node in _additionalAcceptedNodes.Keys) {
            bool value;
            if (_additionalAcceptedNodes.TryGetValue(node, out value)) {
              if (value)
                VisualDiffUtilities.AssignModifications(node, vo, false);
            }
          }
        }
        _hotkeysDiff.Finish(vo, commit);
        _inputActionsFromVisuElementDiffSnippetProvider.Finish(vo, commit);

        foreach (IDiffVisualElemSnippetProvider provider in _additionalSnippetProviders) {
          provider.Finish(mo.Object, commit);
        }
        _hierarchicalPropertiesDiff.Finish(vo, commit);
        if (!_bInterfaceListNodeCalled && _leftInterfaceListNode != null) {
          _leftInterfaceListNode.InsertAndDeleteFromList(vo, null, null);
        }
      }
      finally {
        // mo stays null if an exception occurred before GetObjectToModify returned. In that case
        // nothing is stored, but the editors are still disposed.
        if (mo != null) {
          APEnvironment.ObjectMgr.SetObject(mo, commit, this);
        }
        InvalidateChangedObjects(true);
      }
    }

    #endregion

    /// <summary>
    /// Returns the packet of the first added provider that implements the VisualElem trace packet
    /// interface, or null if none does.
    /// </summary>
    public ITraceMgrPacket GetPacket(IObject modifiableObject) {
      foreach (IDiffVisualElemSnippetProvider provider in _additionalSnippetProviders) {
        if (provider is PELTELOR.ElreVia.VisualElem.ITraceMgrPacketDiffGenericContentProvider)
          return ((PELTELOR.ElreVia.VisualElem.ITraceMgrPacketDiffGenericContentProvider)provider).GetPacket(modifiableObject);
      }
      return null;
    }

    /// <summary>
    /// A negative element id falls back to the object-level overload. Otherwise, the first added
    /// provider that implements the per-element interface supplies the packet, and null is returned
    /// if none does.
    /// </summary>
    public ITraceMgrPacket GetPacket(IObject modifiableObject, int iElemID) {
      if (0 > iElemID)
        return GetPacket(modifiableObject);
      foreach (IDiffVisualElemSnippetProvider provider in _additionalSnippetProviders) {
        ITraceMgrPacketDiffGenericContentProvider2 iElemProvider = provider as ITraceMgrPacketDiffGenericContentProvider2;
        if (null != iElemProvider)
          return iElemProvider.GetPacket(modifiableObject, iElemID);
      }
      return null;
    }
  }
}
