namespace PELTELOR.ElreVia.ScriptDriverVisualization.VisualObject
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;

    using PELTELOR.ElreVia.PropertyView;
    using PELTELOR.ElreVia.ScriptEngine;
    using PELTELOR.ElreVia.VisualElem;
    using PELTELOR.ElreVia.VisualObject;

    /// <summary>
    /// <para>
    /// Provides access to properties and methods of certain visual element.
    /// </para>
    /// </summary>
    public class ScriptVisualElement : IScriptVisualElement
    {
        /// <summary>
        /// The base object
        /// </summary>
        private readonly ScriptVisualObject _base;

        /// <summary>
        /// The read only element;
        /// </summary>
        private readonly IVisualElem6 _readOnlyElem;

        /// <summary>
        /// The identifier of the element
        /// </summary>
        private readonly int _id;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScriptVisualElement"/> class.
        /// </summary>
        /// <param name="baseObject">The base object.</param>
        /// <param name="id">The identifier of the element.</param>
        /// <param name="visualElem">The visual element</param>
        internal ScriptVisualElement(ScriptVisualObject baseObject, int id, IVisualElem6 visualElem)
        {
            Debug.Assert(baseObject != null, "baseObject != null");
            _base = baseObject;
            _id = id;
            _readOnlyElem = visualElem;
        }

        /// <summary>
        /// Gets the identifier (read-only).
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public int id
        {
            get { return _id; }
        }

        public IVisualElem6 ReadOnlyElement
        {
            get { return _readOnlyElem; }
        }

        /// <summary>
        /// Sets the specified property in this visual element to <paramref name="value"/>.
        /// </summary>
        /// <param name="property">The name of the property.</param>
        /// <param name="value">The new value.</param>
        /// <exception cref="System.ArgumentException"></exception>
        public void set_property(string property, object value)
        {
            using (var holder = _base.GetModifyable())
            {
                // The element is looked up again by id in the modifiable list, since the cached
                // element may not be the locked one.
                IVisualElem elem = ScriptVisualObjectUtilities.GetElementById(holder.Object.VisualElemList, id);
                if (elem != null)
                {
                    // The owner Guid is set before touching property nodes, which may depend on
                    // it.
                    elem.OwningObjectGuid = holder.Object.MetaObject.ObjectGuid;

                    IPropertyViewNode4 rootNode = (IPropertyViewNode4)elem.GetPropertyRootNode();
                    if (rootNode != null)
                    {
                        IPropertyViewNode4 node = ScriptVisualObjectUtilities.FindChildNodeByPath(property, rootNode);
                        if (node != null)
                        {
                            object valueVariant = value;
                            ArrayList arrValues = new ArrayList();
                            arrValues.Add(valueVariant);
                            var aaryNode = new ArrayList();
                            aaryNode.Add(node);
                            // PropertiesChanged takes parallel arrays of nodes and values; here
                            // both hold exactly one entry.
                            elem.PropertiesChanged(aaryNode.ToArray(), arrValues);
                        }
                        else
                        {
                            throw new System.ArgumentException(string.Format(Strings.PropertyNotFound, property));
                        }
                    }
                }

                // Commit runs even when the element is missing or has no property root, so such
                // calls change nothing silently.
                holder.Commit();
            }
        }

        /// <summary>
        /// Gets the property from this visual element.
        /// </summary>
        /// <param name="property">The name of the property.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentException">
        /// No property <paramref name="property"/> on element <see cref="_id"/> found.
        /// </exception>
        public object get_property(string property)
        {
            IVisualObject holder = _base.GetReadable();
            IVisualElem elem = ScriptVisualObjectUtilities.GetElementById(holder.VisualElemList, id);
            if (elem != null)
            {
                // This writes to an element obtained for reading, without taking a lock.
                elem.OwningObjectGuid = holder.MetaObject.ObjectGuid;
                IPropertyViewNode4 rootNode = (IPropertyViewNode4)elem.GetPropertyRootNode();
                if (rootNode == null)
                {
                    // A missing element or a missing property root both yield null, while an
                    // unknown property name throws.
                    return null;
                }
                IPropertyViewNode4 node = ScriptVisualObjectUtilities.FindChildNodeByPath(property, rootNode);
                if (node == null)
                {
                    throw new System.ArgumentException(string.Format(Strings.PropertyNotFound, property));
                }
                return node.Item.DataObject;
            }
            return null;
        }

        /// <summary>
        /// Adds the input action using given input action event type.
        /// </summary>
        /// <param name="inputAction">The input action.</param>
        /// <param name="inputActionEventType">The input action event type.</param>
        public void add_input_action(IInputAction inputAction, InputActionEventType inputActionEventType)
        {
            using (var holder = _base.GetModifyable())
            {
                IVisualElem elem = ScriptVisualObjectUtilities.GetElementById(holder.Object.VisualElemList, id);
                if (elem != null)
                {
                    IInputConfiguration2 inputConfig = elem.InputConfiguration as IInputConfiguration2;
                    if (inputConfig != null)
                    {
                        elem.OwningObjectGuid = holder.Object.MetaObject.ObjectGuid;
                        List<IInputAction> actions = new List<IInputAction>();
                        string eventName = GetInputActionEventType(inputActionEventType);
                        IInputEvent inputEvent = null;
                        // Existing actions for the event are copied first so the new action is
                        // appended rather than replacing them.
                        foreach (var item in elem.InputConfiguration.InputEvents)
                        {
                            if (item.EventName == eventName)
                            {
                                inputEvent = item;
                                actions.AddRange(inputEvent.Actions);
                                break;
                            }
                        }
                        if (inputEvent == null)
                        {
                            // With no event of that name yet, a placeholder event carrying only
                            // the name is passed to SetInputActions.
                            inputEvent = new MyInputEvent(eventName);
                        }
                        actions.Add(inputAction);
                        inputConfig.SetInputActions(inputEvent, actions);
                        // Commit only happens inside this branch; otherwise Dispose releases the
                        // object unchanged.
                        holder.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Gets the name of the input action event depending on the specified type.
        /// </summary>
        /// <param name="inputActionEventType">Type of the input action event.</param>
        /// <returns>The name of the event.</returns>
        private string GetInputActionEventType(InputActionEventType inputActionEventType)
        {
            switch (inputActionEventType)
            {
                case InputActionEventType.OnMouseClick:
                    return "OnMouseClick";
                case InputActionEventType.OnMouseDown:
                    return "OnMouseDown";
                case InputActionEventType.OnMouseUp:
                    return "OnMouseUp";
                case InputActionEventType.OnMouseMove:
                    return "OnMouseMove";
                case InputActionEventType.OnMouseEnter:
                    return "OnMouseEnter";
                case InputActionEventType.OnMouseLeave:
                    return "OnMouseLeave";
                case InputActionEventType.OnValueChanged:
                    return "OnValueChanged";
                case InputActionEventType.OnDialogClosed:
                    return "OnDialogClosed";
                default:
                    throw new System.ArgumentException(Strings.InputActionEventTypeUnknown);
            }
        }

        /// <summary>
        /// Sets the contained visualizations in a frame element.
        /// </summary>
        /// <param name="visuList"> A collection of frame reference instances.</param>
        public void set_frame_references(System.Collections.Generic.IEnumerable<IScriptVisualFrameReference> visuList)
        {
            // Non-frame elements are ignored without error; the check uses the cached element, not
            // a fresh lookup.
            if (!_readOnlyElem.IsFrame)
            {
                return;
            }
            using (var holder = _base.GetModifyable())
            {
                IVisualElem8 frameElem = ScriptVisualObjectUtilities.GetElementById(holder.Object.VisualElemList, id) as IVisualElem8;

                if (frameElem != null)
                {
                    var info = frameElem.FrameInformation as IVisualFrameInfo5;
                    if (info != null)
                    {
                        // The names are set first, in list order, so that position i in visuList
                        // matches reference index i below.
                        string[] fileNames = visuList.Select(x => x.name).ToArray();
                        info.SetContainedVisualizations(fileNames, holder.Object.MetaObject.ProjectHandle, holder.Object.ApplicationGuid);

                        int iIterator = 0;
                        foreach (var item in visuList)
                        {
                            // Every item must be a ScriptVisualFrameReference; any other
                            // implementation throws InvalidCastException here.
                            Dictionary<string, object> htFrameParameters = ((ScriptVisualFrameReference)item).Parameters;
                            foreach (string strKey in htFrameParameters.Keys)
                            {
                                // For example, parameter "x" on the second reference gives
                                // "m_References.pReferences.[1].x".
                                string strParameter = string.Format("m_References.pReferences.[{0}].{1}", iIterator, strKey);
                                object val = htFrameParameters[strKey];

                                frameElem.GetVisualElemMember(strParameter, true, val).Value = val;
                            }
                            iIterator++;
                        }
                    }
                }
                holder.Commit();
            }
        }
    }
}
