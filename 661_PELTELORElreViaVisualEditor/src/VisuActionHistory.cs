/*
 * Undoable edit actions for the visual editor: each class stores just enough (element ids,
 * positions, old and new values, Guids) to replay or reverse one change on the editor's current
 * visual object. Most Undo and Redo methods first call GetModifiableVisualElemList, which asks the
 * editor for a modifiable object and throws when no element list is available, then look elements
 * up again by id, index or Guid instead of trusting a held reference. Several actions rely on Redo
 * having run once before Undo, because Redo records the data Undo needs, such as created group
 * Guids, extracted children or stored positions. Structural changes also keep the tab order,
 * hotkey configuration and web-based editor in step, and many actions finish by refreshing the
 * property view or cached paint commands.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// Abstract base class for all undoable actions in the visu editor.
    /// </summary>
    internal abstract class AbstractVisuAction : IUndoableAction
    {
        /// <summary>
        /// Shared by all derived actions; set once in the constructor and never null afterwards.
        /// </summary>
        protected VisualEditor _editor;
        
        public AbstractVisuAction(VisualEditor editor)
        {
            if(editor == null)
                throw new ArgumentNullException("editor");
            _editor = editor;
        }

        public VisualEditor Editor
        {
            get { return _editor; }
        }
        
        /// <summary>
        /// Return a non-null visual element list if the visu document can be modified, else throw an exception
        /// </summary>
        public IVisualElemList GetModifiableVisualElemList()
        {
            // Called only for its effect of preparing the current object for modification; the
            // element list is read from CurrentVisualObject afterwards.
            _editor.GetObjectToModify();
            IVisualElemList list = _editor.CurrentVisualObject.VisualElemList;
            if(list == null)
                throw new InvalidOperationException("Cannot modify this object.");
            return list;
        }

        #region IUndoableAction Members

        public abstract string Description { get; }

        public abstract object Undo();

        public abstract object Redo();

        /// <summary>
        /// Always refuses, so every visu action stays a separate step in the undo history.
        /// </summary>
        public bool Merge(IUndoableAction action)
        {
            return false;
        }

        #endregion
    }

    
    /// <summary>
    /// Appends a new visu element at the end of the element list.
    /// </summary>
    internal class AddVisualElemAction : AbstractVisuAction
    {
        private IVisualElem _visualElem;
        private int _nPos;
        private readonly bool _elementIsInserted;
        
        public AddVisualElemAction(VisualEditor editor, IVisualElem visualElem, int nPos, bool elementIsInserted = false) : base(editor)
        {
            if(visualElem == null)
                throw new ArgumentNullException("visualElem");
            _visualElem = visualElem;
            _nPos = nPos;
            _elementIsInserted = elementIsInserted;
        }

        #region IUndoableAction Members

        /// <summary>
        /// Undo looks the element up by _nPos rather than using the stored reference, so the
        /// appended element must sit at that index when undone; the reference is refreshed from the
        /// list.
        /// </summary>
        public override object Undo()
        {
            IVisualElemList list = GetModifiableVisualElemList();
            _visualElem = list.GetVisualElem(_nPos);
            // Switched before removal so element ids are not compacted while this element is out
            // of the list.
            _editor.SetUseNonCompactElementId();
            list.Remove(_visualElem);
            // The web-based editor is optional; when it is absent only the element list changes.
            _editor.WebBasedEditorIf?.RemoveElement(_visualElem);
            return _visualElem;
        }

        /// <summary>
        /// Redo always appends with list.Add; _nPos is used only by Undo.
        /// </summary>
        public override object Redo()
        {
            IVisualElemList list = GetModifiableVisualElemList();
            // Only inserted elements are registered with the tab order before being added to the
            // list.
            if (_elementIsInserted)
            {
                _editor.TabOrderManager.GetTabOrder(_visualElem).AddElement(_visualElem as IVisualElem22);
            }
            list.Add(_visualElem);
            _editor.WebBasedEditorIf?.AddElement(_visualElem);
            return _visualElem;
        }

        public override string Description
        {
            get { return string.Empty; }
        }
        #endregion
    }
    
    internal class InsertVisualElemAction : AbstractVisuAction
    {
        private IVisualElem _visualElem;
        private int _nPos;
        private int _nId;

        public InsertVisualElemAction(VisualEditor editor, IVisualElem visualElem, int nPos, int nId) : base(editor)
        {
            if (visualElem == null)
                throw new ArgumentNullException("visualElem");
            _visualElem = visualElem;
            _nPos = nPos;
            _nId = nId;
        }

        #region IUndoableAction Members

        /// <summary>
        /// Reverses an Insert at _nPos by removing whatever element currently occupies that index.
        /// </summary>
        public override object Undo()
        {
            IVisualElemList list = GetModifiableVisualElemList();
            _visualElem = list.GetVisualElem(_nPos);
            _editor.SetUseNonCompactElementId();
            list.Remove(_visualElem);

            return _visualElem;
        }

        public override object Redo()
        {
            IVisualElemList list = GetModifiableVisualElemList();
            // Unlike AddVisualElemAction, the element goes back to its recorded position, not to
            // the end.
            list.Insert(_nPos, _visualElem);
            return _visualElem;
        }

        public override string Description
        {
            get { return string.Empty; }
        }
        #endregion
    }
    
    internal class AddHotkeysAction : AbstractVisuAction
    {
        /// <summary>
        /// Starts as the caller's templates; after each Redo it holds the instances actually added
        /// to the configuration, so Undo removes those by their Id.
        /// </summary>
        private IEnumerable<IHotkeyInput> _hotkeys;
        private int _iElemId;

        public AddHotkeysAction
        (
            VisualEditor editor, 
            IEnumerable<IHotkeyInput> hotkeys,
            int iElementId
        )
            : base(editor)
        {
            if (hotkeys == null)
                throw new ArgumentNullException("hotkeys");
            _hotkeys = hotkeys;
            _iElemId = iElementId;
        }

        public override string Description
        {
            get { return "AddHotkeys"; }
        }

        #region IUndoableAction Members

        public override object Undo()
        {
            // If the current object has no hotkey configuration, both Undo and Redo do nothing and
            // return null.
            _editor.GetObjectToModify();
            var objHotk = _editor.CurrentHotkeysConfiguration;
            if (objHotk != null)
            {
                foreach (var hotkeyInput in _hotkeys)
                {
                    objHotk.RemoveHotkeyInput(hotkeyInput.Id);
                }
                _editor.RaiseHotkeysReload();
            }
            return null;
        }

        public override object Redo()
        {
            _editor.GetObjectToModify();
            var objHotk = _editor.CurrentHotkeysConfiguration;
            if (objHotk != null)
            {
                var hotkDeleted = new List<IHotkeyInput>();
                foreach (var hotkeyInput in _hotkeys)
                {
                    // Clones are added so the stored inputs are not changed by reassigning
                    // ElementId to _iElemId.
                    var copy = (IHotkeyInput)hotkeyInput.Clone();
                    copy.ElementId = _iElemId;
                    hotkDeleted.Add(objHotk.AddHotkeyInput(copy));
                }
                // Swapping in the returned instances lets a later Undo remove exactly what this
                // Redo added, even if AddHotkeyInput returns different objects than it was given.
                _hotkeys = hotkDeleted;
                // Raised after all inputs are processed so listeners reload once per action.
                _editor.RaiseHotkeysReload();
            }
            return null;
        }


        #endregion
    }

    internal class RemoveVisualElemAction : AbstractVisuAction
    {
        private IVisualElem _visualElem;
        private int _nPos;
        private int _nId;
        /// <summary>
        /// Passed to and returned from Utilities.RecursivHotkeyWrite and
        /// Utilities.RecursivHotkeyRead, carrying the element's hotkey data from a Redo to the
        /// following Undo.
        /// </summary>
        private Dictionary<int, ICollection<IHotkeyInput>> _elemsHotkeyDict = new Dictionary<int, ICollection<IHotkeyInput>>();
        
        public RemoveVisualElemAction(VisualEditor editor, IVisualElem visualElem, int nPos, int nId) : base(editor)
        {
            if(visualElem == null)
                throw new ArgumentNullException("visualElem");
            _visualElem = visualElem;
            _nPos = nPos;
            _nId = nId;
        }

        #region IUndoableAction Members

        public override object Undo()
        {
            IVisualElemList list = GetModifiableVisualElemList();
            var objToAdd = _visualElem as IVisualElem6;
            var currentVisuObj = _editor.CurrentVisualObject as IVisualObject3;
            if (objToAdd != null && currentVisuObj != null)
            {
                // The dictionary is read back only when the element is an IVisualElem6 and the
                // current object an IVisualObject3; it is then cleared so a later Redo starts from
                // an empty dictionary.
                _elemsHotkeyDict = Utilities.RecursivHotkeyRead(objToAdd, _editor, _elemsHotkeyDict);
                _elemsHotkeyDict.Clear();
            }
            // The element is attached to the editor before it is reinserted at its former index
            // _nPos.
            _editor.AttachToElement(objToAdd);
            list.Insert(_nPos, objToAdd);
            return objToAdd;
        }

        public override object Redo()
        {
            IVisualElemList list = GetModifiableVisualElemList();
            // Redo looks the element up by _nId, so it also works after an Undo has reinserted the
            // object.
            _visualElem = _editor.FindElementById(_nId);
            _editor.SetUseNonCompactElementId();
            list.Remove(_visualElem);
            _editor.WebBasedEditorIf?.RemoveElement(_visualElem);
            // Runs after removal; the cast assumes the found element implements IVisualElem6.
            _elemsHotkeyDict = Utilities.RecursivHotkeyWrite((IVisualElem6)_visualElem, _editor, _elemsHotkeyDict);
            return _visualElem;
        }

        public override string Description
        {
            get { return string.Empty; }
        }
        #endregion
    }
    
    /// <summary>
    /// Applies changed property values to one visual element.
    /// </summary>
    internal class PropertiesChangedVisualElemAction : AbstractVisuAction
    {
        /// <summary>
        /// Id of the element whose properties change; it is found again on every Undo and Redo.
        /// </summary>
        private int _nId;
        /// <summary>
        /// The node array and both value lists are passed together to PropertiesChanged and are
        /// taken to correspond entry by entry.
        /// </summary>
        private IPropertyViewNode[] _propertyNodes;
        private ArrayList _oldValues;
        private ArrayList _newValues;
        private bool _bUpdate;
        
        public PropertiesChangedVisualElemAction(VisualEditor editor, int nId, IPropertyViewNode[] propertyNodes, ArrayList oldValues, ArrayList newValues, bool bUpdate) : base(editor)
        {
            if(propertyNodes == null)
                throw new ArgumentNullException("propertyNodes");
            if(oldValues == null)
                throw new ArgumentNullException("oldValues");
            if(newValues == null)
                throw new ArgumentNullException("newValues");
            _nId = nId;
            _propertyNodes = propertyNodes;
            _oldValues = oldValues;
            _newValues = newValues;
            _bUpdate = bUpdate;
        }

        #region IUndoableAction Members

        public override object Undo()
        {
            // Called only for its check: it throws when the object cannot be modified, before any
            // property is touched.
            GetModifiableVisualElemList();
            IVisualElem visualElem = _editor.FindElementById(_nId);
            visualElem.PropertiesChanged(_propertyNodes, _oldValues);
            // UpdateChanges runs only when _bUpdate was requested, while the visual refresh below
            // always runs.
            if (_bUpdate)
                visualElem.UpdateChanges();

            visualElem.Update(VisualUpdateFlags.Visual);

            return visualElem;
        }

        public override object Redo()
        {
            GetModifiableVisualElemList();
            IVisualElem visualElem = _editor.FindElementById(_nId);
            visualElem.PropertiesChanged(_propertyNodes, _newValues);
            if (_bUpdate)
                visualElem.UpdateChanges();
			
            visualElem.Update(VisualUpdateFlags.Visual);

            return visualElem;
        }

        #endregion

        public override string Description
        {
            get { return string.Empty; }
        }
    }

    
    /// <summary>
    /// Moves one visual element
    /// </summary>
    internal class MoveVisualElemAction : AbstractVisuAction
    {
        private int _nId;
        private Point _pBeforMove;
        private Point _pAfterMove;
        
        public MoveVisualElemAction(VisualEditor editor, int nId, Point pBeforMove, Point pAfterMove) : base(editor)
        {
            _nId = nId;
            _pBeforMove = pBeforMove;
            _pAfterMove = pAfterMove;
        }

        #region IUndoableAction Members

        public override object Undo()
        {
            GetModifiableVisualElemList();
            IVisualElem visualElem = _editor.FindElementById(_nId);
            // The offset is the difference of the two points: with before (10,20) and after
            // (40,25), Undo shifts by (-30,-5) and Redo by (+30,+5), so the action does not depend
            // on the element's absolute position.
            visualElem.Offset(_pBeforMove.X - _pAfterMove.X, _pBeforMove.Y - _pAfterMove.Y);

            // The element's cached drawing is dropped so it is repainted at its new place.
            _editor.InvalidateCachedPaintCommands(visualElem);

            return visualElem;
        }

        public override object Redo()
        {
            GetModifiableVisualElemList();
            IVisualElem visualElem = _editor.FindElementById(_nId);
            visualElem.Offset(_pAfterMove.X - _pBeforMove.X, _pAfterMove.Y - _pBeforMove.Y);

            _editor.InvalidateCachedPaintCommands(visualElem);

            return visualElem;
        }

        #endregion

        public override string Description
        {
            get { return string.Empty; }
        }
    }

    /// <summary>
    /// Moves one visual element
    /// </summary>
    internal class ModifyVisualElemPositionAction : AbstractVisuAction
    {
        private readonly int _elemId;
        private readonly object _positionInfoBefore;
        private readonly object _positionInfoAfter;
        private readonly string _instanceName;

        public override string Description => string.Format(Strings.ModifyVisualElemPositionAction, _instanceName);

        public ModifyVisualElemPositionAction(VisualEditor editor, int elemId, object positionInfoBefore, object positionInfoAfter) : base(editor)
        {
            _elemId = elemId;
            _positionInfoBefore = positionInfoBefore;
            _positionInfoAfter = positionInfoAfter;
            // The instance name is captured at construction for Description; if the element is not
            // found it becomes an empty string.
            _instanceName = _editor.FindElementById(_elemId)?.InstanceName ?? string.Empty;
        }

        public override object Undo() => CommonUndoRedo(_positionInfoBefore);

        public override object Redo() => CommonUndoRedo(_positionInfoAfter);

        /// <summary>
        /// Only elements implementing IVisualElemUndoRedo can apply the opaque position object; for
        /// any other element nothing changes and null is returned.
        /// </summary>
        private object CommonUndoRedo(object positionInfo)
        {
            var elem = _editor.FindElementById(_elemId) as IVisualElemUndoRedo;
            if (elem != null)
                elem.ApplyPositionInfoObject(positionInfo);
            return elem;
        }
    }

    
    /// <summary>
    /// Moves one visual element
    /// </summary>
    internal class ModifyPointVisualElemAction : AbstractVisuAction
    {
        private int _nId;
        private Point _pBeforMove;
        private Point _pAfterMove;
        private int _nModifyPoint;
        private Point _pElemPoint;
        private ModifyPointAction _modifyPointAction;
        
        private readonly bool _updatePropertyView;

        public ModifyPointVisualElemAction(VisualEditor editor, int nId, Point pBeforMove, Point pAfterMove, int nModifyPoint, Point pElemPoint, ModifyPointAction modifyPointAction, bool bPropertyviewUpdate = false) : base(editor)
        {
            _nId = nId;
            _pBeforMove = pBeforMove;
            _pAfterMove = pAfterMove;
            _nModifyPoint = nModifyPoint;
            _pElemPoint = pElemPoint;
            _modifyPointAction = modifyPointAction;
            _updatePropertyView = bPropertyviewUpdate;
        }

        #region IUndoableAction Members

        public override object Undo()
        {
            GetModifiableVisualElemList();
            IVisualElem visualElem = _editor.FindElementById(_nId);
            // Only the three live resize modes are handled; any other _modifyPointAction value
            // leaves the element unchanged.
            switch (_modifyPointAction)
            {
                case ModifyPointAction.ResizeLive:
                    // A live resize step is reversed as a plain Resize by the negated delta:
                    // before (5,5) and after (12,9) give (-7,-4) here and (+7,+4) in Redo.
                    visualElem.ModifyPoint(_nModifyPoint, _pBeforMove.X - _pAfterMove.X, _pBeforMove.Y - _pAfterMove.Y, _pElemPoint, ModifyPointAction.Resize);
                    break;
                case ModifyPointAction.EndResizeLive:
                    // Undoing the end of a live resize begins it again, and the next case mirrors
                    // this, so the Begin/End pairing stays balanced when steps are undone in
                    // reverse order.
                    visualElem.ModifyPoint(_nModifyPoint, 0, 0, _pElemPoint, ModifyPointAction.BeginResizeLive);
                    break;
                case ModifyPointAction.BeginResizeLive:
                    visualElem.ModifyPoint(_nModifyPoint, 0, 0, _pElemPoint, ModifyPointAction.EndResizeLive);
                    break;
            }

            // Refreshes the property view only when the creator asked for it.
            if (_updatePropertyView)
                _editor.UpdatePropertyView();

            return visualElem;
        }

        public override object Redo()
        {
            GetModifiableVisualElemList();
            IVisualElem visualElem = _editor.FindElementById(_nId);
            switch (_modifyPointAction)
            {
                case ModifyPointAction.ResizeLive:
                    visualElem.ModifyPoint(_nModifyPoint, _pAfterMove.X - _pBeforMove.X, _pAfterMove.Y - _pBeforMove.Y, _pElemPoint, ModifyPointAction.Resize);
                    break;
                case ModifyPointAction.EndResizeLive:
                    // Redo replays the recorded Begin or End marker unchanged, with a zero delta.
                    visualElem.ModifyPoint(_nModifyPoint, 0, 0, _pElemPoint, ModifyPointAction.EndResizeLive);
                    break;
                case ModifyPointAction.BeginResizeLive:
                    visualElem.ModifyPoint(_nModifyPoint, 0, 0, _pElemPoint, ModifyPointAction.BeginResizeLive);
                    break;
            }

            if (_updatePropertyView)
                _editor.UpdatePropertyView();

            return visualElem;
        }

        #endregion

        public override string Description
        {
            get { return string.Empty; }
        }
    }
    
    
    /// <summary>
    /// Changes the text of an element.
    /// </summary>
    internal class ModifyVisualElemTextAction : AbstractVisuAction
    {
        private int _nId;
        private string _stOldText;
        private string _stNewText;

        public ModifyVisualElemTextAction(VisualEditor editor, int nId, string stOldText, string stNewText) : base(editor)
        {
            _nId = nId;
            _stOldText = stOldText;
            _stNewText = stNewText;
        }

        #region IUndoableAction Members

        public override object Undo()
        {
            GetModifiableVisualElemList();
            IVisualElem visualElem = _editor.FindElementById(_nId);
            visualElem.Text = _stOldText;
            // UpdateChanges follows the Text assignment so the new text is taken over by the
            // element.
            visualElem.UpdateChanges();

            return visualElem;
        }

        public override object Redo()
        {
            GetModifiableVisualElemList();
            IVisualElem visualElem = _editor.FindElementById(_nId);
            visualElem.Text = _stNewText;
            visualElem.UpdateChanges();

            return visualElem;
        }

        #endregion

        public override string Description
        {
            get { return string.Empty; }
        }
    }

    /// <summary>
    /// Change our own visu TabIndex ordering.
    /// </summary>
    internal class SetExplicitTabIndexAction : AbstractVisuAction
    {
        private readonly int _nId;
        private readonly int? _newTabOrder;
        private readonly int? _oldTabOrder;
        private readonly bool _wasDefault;
        private readonly bool _setToDefault;

        /// <summary>
        /// The action must be created before the new tab index is applied, because the constructor
        /// reads the current index and default flag as the state Undo restores.
        /// </summary>
        public SetExplicitTabIndexAction(VisualEditor editor, IVisualElem22 visualElem, int? newTabOrder, bool setToDefault = false) : 
            base(editor)
        {
            _nId = visualElem.Id;
            _wasDefault = _editor.TabOrderManager.GetTabOrder(visualElem).GetDefaultSetting(visualElem);
            // The true argument is passed on to GetExistingIndex; the result is nullable, matching
            // the type of the new index.
            _oldTabOrder = _editor.TabOrderManager.GetTabOrder(visualElem).GetExistingIndex(visualElem, true);
            _newTabOrder = newTabOrder;
            _setToDefault = setToDefault;
        }

        public override string Description
        {
            get { return string.Empty; }
        }

        public override object Redo()
        {
            GetModifiableVisualElemList();
            IVisualElem6 visualElem = _editor.FindElementById(_nId) as IVisualElem6;
            // Redo applies the new index and the setToDefault flag; Undo below restores both the
            // old index and whether it was the default.
            _editor.TabOrderManager.GetTabOrder(visualElem).SetElementIndex(visualElem.Id, _newTabOrder, _setToDefault);
            Editor.UpdatePropertyView();
            return visualElem;
        }

        public override object Undo()
        {
            GetModifiableVisualElemList();
            IVisualElem22 visualElem = _editor.FindElementById(_nId) as IVisualElem22;
            _editor.TabOrderManager.GetTabOrder(visualElem).SetElementIndex(visualElem.Id, _oldTabOrder, _wasDefault);
            Editor.UpdatePropertyView();
            // Only Undo drops the element's cached paint commands after changing the tab order.
            _editor.InvalidateCachedPaintCommands(visualElem);
            return visualElem;
        }
    }

    /// <summary>
    /// Group the selected elements (move to new group). 
    /// </summary>
    internal class GroupSelectedElementsAction : AbstractVisuAction
    {
        private Guid[] _elemsToGroup;
        private GroupingHelper.BaseElementLocation[] _elemPositions;
        /// <summary>
        /// Empty until the first Redo records the Guid of the group it creates.
        /// </summary>
        private Guid _gdCreatedGroup;
        private readonly int _nId;

        public GroupSelectedElementsAction(VisualEditor editor, Guid[] selectedIds, int nId) : base(editor)
        {
            if (selectedIds == null)
                throw new ArgumentNullException("selectedIds");
            _elemsToGroup = selectedIds;
            _nId = nId;
        }
        
        public override string Description
        {
            get { return string.Empty; }
        }

        public override object Undo()
        {
            // Requires a prior Redo: it ungroups using the Guid and element locations that Redo
            // stored.
            GroupingHelper.UngroupElements(GetModifiableVisualElemList(), Editor, _gdCreatedGroup, _elemPositions);
            Editor.UpdatePropertyView();
            return null;
        }

        public override object Redo()
        {
            _editor.GetObjectToModify();

            IVisualObject currentVisualObject = Editor.CurrentVisualObject;
            // The element locations before grouping are written to _elemPositions so Undo can put
            // each element back.
            var group = GroupingHelper.GroupElements(currentVisualObject, Editor, _elemsToGroup, null, _nId, out _elemPositions);
            // Later Redos create a new group object but give it the first group's Guid, so Undo
            // and any actions that refer to the group by Guid still find it.
            if (_gdCreatedGroup == Guid.Empty)
                _gdCreatedGroup = group.Identification;
            else
                group.Identification = _gdCreatedGroup;
            
            Editor.UpdatePropertyView();
            return null;
        }
    }


    /// <summary>
    /// Ungroupsselected groups (undo can regroup them)
    /// originally based on ungroup in VisualEditorMenuHandler
    /// </summary>
    internal class UngroupSelectedGroupsAction : AbstractVisuAction
    {
        private readonly Guid[] _groupIds;
        private List<Guid[]> _lstExtractedElements;
        private List<IVisualElem5> _lstFormerGroupElems;

        public UngroupSelectedGroupsAction(VisualEditor editor, IVisualElem[] groups) : base(editor)
        {
            if (groups == null)
                throw new ArgumentNullException("groups");
            // Groups are remembered by Identification only, since the group objects are replaced
            // when Undo regroups.
            _groupIds = new Guid[groups.Length];
            for (int i = 0; i < groups.Length; i++)
            {
                _groupIds[i] = groups[i].Identification;
            }
        }

        public override string Description
        {
            get { return string.Empty; }
        }

        public override object Undo()
        {
            // Undo needs the lists filled by a previous Redo, one entry per group Guid, in the
            // same order as _groupIds.
            Debug.Assert(_lstExtractedElements != null);
            Debug.Assert(_lstFormerGroupElems != null);
            Debug.Assert(_lstExtractedElements.Count == _groupIds.Length);
            Debug.Assert(_lstFormerGroupElems.Count == _lstExtractedElements.Count);

            Editor.GetObjectToModify();

            var currentVisualObject = Editor.CurrentVisualObject;
            for(int i = 0; i < _lstExtractedElements.Count; i++)
            {
                // A null entry means nothing was extracted for that group, so it is not rebuilt.
                if(_lstExtractedElements[i] != null)
                {
                    var extractedElements = _lstExtractedElements[i];
                    var formerGroup = _lstFormerGroupElems[i];

                    var nId = 0;
                    // The rebuilt group keeps the former group's numeric Id when available,
                    // otherwise it gets a fresh id from the editor.
                    if (formerGroup is IVisualElem6 ve6)
                        nId = ve6.Id;
                    else
                        nId = _editor.UniqueId;
                    var newGroup = GroupingHelper.GroupElements(currentVisualObject, Editor, extractedElements, formerGroup, nId);
                    // The original Guid is restored so a later Redo can ungroup this group again.
                    newGroup.Identification = _groupIds[i];
                }
            }

            Editor.UpdatePropertyView();
            return null;
        }

        public override object Redo()
        {
            IVisualElemList vel = GetModifiableVisualElemList();
            Debug.Assert(vel != null);

            _lstExtractedElements = new List<Guid[]>();
            _lstFormerGroupElems = new List<IVisualElem5>();
            foreach (Guid groupId in _groupIds)
            {
                IVisualElem5 formerGroup;
                // Ungrouping each Guid yields its child Guids and the former group element, which
                // are stored at the same index for Undo.
                var childGuids = Ungroup(vel, groupId, out formerGroup);
                _lstExtractedElements.Add(childGuids);
                _lstFormerGroupElems.Add(formerGroup);
            }

            Editor.UpdatePropertyView();
            return null;
        }

        private Guid[] Ungroup(IVisualElemList vel, Guid gdGroupIdent, out IVisualElem5 formerGroup)
        {
            Debug.Assert(vel != null);

            Guid[] childIdentifications;
            GroupingHelper.UngroupElements(vel, Editor, gdGroupIdent, null, out childIdentifications, out formerGroup);
            return childIdentifications;
        }
    }

    /// <summary>
    /// Performes the change in Z-Order of selected elements inside a group 
    /// </summary>
    internal class MoveElementsInGroupAction : AbstractVisuAction
    {
        private Guid[] _elemsToMoveInGroup;
        private bool _bInFront;
        private bool _bByOne;
        /// <summary>
        /// Written back by every MoveElementsInGroup call and passed into the next one.
        /// </summary>
        private int[] _elemPositions;
        private readonly List<IVisualElem5> _lstFormerGroupElems = new List<IVisualElem5>();
        private Guid _gdGroup;

        public MoveElementsInGroupAction(VisualEditor editor, Guid[] selectedIds, Guid gdGroup, bool bInFront, bool bByOne) : base(editor)
        {
            if(selectedIds == null)
                throw new ArgumentNullException("selectedIds");
            _elemsToMoveInGroup = selectedIds;
            _gdGroup = gdGroup;
            _bInFront = bInFront;
            _bByOne = bByOne;
        }

        public override string Description
        {
            get { return string.Empty; }
        }

        public override object Undo()
        {
            // Undo and Redo make the same helper call; the only difference between them is the
            // _elemPositions value the previous call wrote back, which the helper receives.
            GroupingHelper.MoveElementsInGroup(GetModifiableVisualElemList(), Editor, _gdGroup, _elemsToMoveInGroup, _bInFront, _bByOne, _elemPositions, out _elemPositions);
            Editor.UpdatePropertyView();
            return null;
        }

        public override object Redo()
        {
            // GetObjectToModify is also called inside GetModifiableVisualElemList, so Redo
            // prepares the object twice.
            _editor.GetObjectToModify();
            GroupingHelper.MoveElementsInGroup(GetModifiableVisualElemList(), Editor, _gdGroup, _elemsToMoveInGroup, _bInFront, _bByOne, _elemPositions, out _elemPositions);
            Editor.UpdatePropertyView();
            return null;
        }
    }


    /// <summary>
    /// Undoable action for adding visual elements to existing group. 
    /// The elements will become part of the group. Added elements will become the last childs in group.
    /// </summary>
    internal class AddElementsToGroupAction : AbstractVisuAction
    {
        private Guid[] _elemsToAddToGroup;
        private GroupingHelper.BaseElementLocation[] _elemPositions;
        private Guid _gdGroup;
        /// <summary>
        /// Passed to both helper calls to hold the former group placement of moved elements between
        /// Redo and Undo.
        /// </summary>
        private readonly List<GroupingHelper.ElementWithLocation> _lstFormerGroupElems = new List<GroupingHelper.ElementWithLocation>();
        private Dictionary<int, ICollection<IHotkeyInput>> _elemsHotkeyDict = new Dictionary<int, ICollection<IHotkeyInput>>();

        public AddElementsToGroupAction(VisualEditor editor, Guid[] selectedIds, Guid gdGroup) : base(editor)
        {
            if (selectedIds == null)
                throw new ArgumentNullException("selectedIds");
            _elemsToAddToGroup = selectedIds;
            _gdGroup = gdGroup;
        }

        public override string Description
        {
            get { return string.Empty; }
        }

        public override object Undo()
        {
            // The hotkey dictionary is emptied before and after the helper calls, so it only
            // carries data within a single call.
            _elemsHotkeyDict.Clear();
            GroupingHelper.RemoveElementsFromGroup(GetModifiableVisualElemList(), Editor, _gdGroup, _elemsToAddToGroup, _elemPositions, true, out _elemPositions, this._lstFormerGroupElems, _elemsHotkeyDict);
            Editor.UpdatePropertyView();
            return null;
        }

        public override object Redo()
        {
            _editor.GetObjectToModify();
            // Stored locations from an earlier Undo are passed in and the new ones returned
            // through _elemPositions for the next Undo.
            GroupingHelper.AddElementsToGroup(GetModifiableVisualElemList(), Editor, _gdGroup, _elemsToAddToGroup, _elemPositions, true, out _elemPositions, this._lstFormerGroupElems, _elemsHotkeyDict);
            _elemsHotkeyDict.Clear();
            Editor.UpdatePropertyView();
            return null;
        }
    }
}
