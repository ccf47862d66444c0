namespace PELTELOR.ElreVia.ScriptDriverVisualization.VisualObject
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;

    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.ScriptEngine;
    using PELTELOR.ElreVia.VisualElem;
    using PELTELOR.ElreVia.VisualObject;

    /// <summary>
    /// <para>
    /// Provides ability to create new <see cref="IScriptVisualElement"/> in visual object.
    /// </para>
    /// </summary>
    public class ScriptVisualElementList : IScriptVisualElementList, System.Collections.IEnumerable
    {
        /// <summary>
        /// The base object
        /// </summary>
        private readonly ScriptVisualObject _base;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScriptVisualElementList"/> class.
        /// </summary>
        /// <param name="baseObject">The base object.</param>
        internal ScriptVisualElementList(ScriptVisualObject baseObject)
        {
            Debug.Assert(baseObject != null, "baseObject != null");
            _base = baseObject;
        }

        #region Methods

        /// <summary>
        /// Adds a new element of specified type to the visualization and returns an instance of <see cref="IScriptVisualElement"/>.
        /// </summary>
        /// <param name="elementType">Type of the element.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentException">elementType</exception>
        public IScriptVisualElement add_element(VisualElementType elementType)
        {
            // The type name only picks the creator factory; several enum values share one factory
            // and are told apart by the creator Type set below.
            string type = GetElementType(elementType);
            var creator = APEnvironment.CreateVisualElemCreatorFactory().CreateInstance(type);
            using (var holder = _base.GetModifyable())
            {
                string uId = holder.Object.UniqueIdentifier;
                // A creator not of the expected interface keeps its default shape, so the element
                // may differ from the requested type without any error.
                if (elementType == VisualElementType.RoundedRectangle && creator is ISimpleElemCreator)
                {
                    ((ISimpleElemCreator)creator).Type = VisuEnumSimpleType.VISU_ST_ROUNDRECT;
                }
                else if (elementType == VisualElementType.Ellipse && creator is ISimpleElemCreator)
                {
                    ((ISimpleElemCreator)creator).Type = VisuEnumSimpleType.VISU_ST_CIRCLE;
                }
                else if (elementType == VisualElementType.Polyline && creator is IPolygonCreator)
                {
                    ((IPolygonCreator)creator).Type = VisuEnumPolygonType.VISU_PT_POLYLINE;
                }
                else if (elementType == VisualElementType.BezierCurve && creator is IPolygonCreator)
                {
                    ((IPolygonCreator)creator).Type = VisuEnumPolygonType.VISU_PT_POLYBEZIERS;
                }
                // The element is created against the identifier of the modifiable object, which is
                // why the lock is taken before creation.
                var curElement = (IVisualElem6)creator.CreateVisualElement(uId);
                // AddElement assigns the new Id and owner, so Wrap must come after it to capture
                // that Id.
                AddElement(holder, curElement);
                // Commit before returning; if anything above throws, Dispose releases the object
                // without saving.
                holder.Commit();
                return Wrap(curElement);
            }
        }

        /// <summary>
        /// Adds a new element to the visualization, which is a clone of the specified element,
        /// and returns an instance of <see cref="IScriptVisualElement"/>.
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public IScriptVisualElement add_element_copy(IScriptVisualElement element)
        {
            IVisualElem6 curElement;
            IScriptVisualElement returnedElement;
            // A wrapper without an element has nothing to clone and is rejected as an argument
            // error.
            if (element.ReadOnlyElement != null)
            {
                using (var holder = _base.GetModifyable())
                {
                    var uId = holder.Object.UniqueIdentifier;
                    curElement =
                        (IVisualElem6)ScriptVisualObjectUtilities.CloneObject(element.ReadOnlyElement);
                    // The clone would otherwise share the source's identification; a fresh Guid
                    // keeps the two elements distinct.
                    curElement.Identification = System.Guid.NewGuid();
                    // AddElement also replaces the copied Id with a new unique one, so the copy
                    // never collides with its source.
                    AddElement(holder, curElement);
                    holder.Commit();
                    returnedElement = Wrap(curElement);
                }
            }
            else
            {
                throw new System.ArgumentException(Strings.ArgumentElementIsNull);
            }
            return returnedElement;
        }


        /// <summary>
        /// Removes the element specified by its index from the visualization.
        /// </summary>
        /// <param name="index">Zero-based index of the element.</param>
        public void remove_at(int index)
        {
            using (var holder = _base.GetModifyable())
            {
                IVisualElemList list = holder.Object.VisualElemList;
                // An index out of range fails here inside the using block, so the object is
                // released without a commit.
                IVisualElem elem = list[index];
                list.Remove(elem);
                holder.Commit();
            }
        }

        /// <summary>
        /// Removes the element identified by its ID from the visualization.
        /// </summary>
        /// <param name="id">The ID.</param>
        public void remove_id(int id)
        {
            using (var holder = _base.GetModifyable())
            {
                IVisualElemList list = holder.Object.VisualElemList;
                IVisualElem elem = ScriptVisualObjectUtilities.GetElementById(list, id);
                // An unknown id is not an error; the call commits with no change.
                if (elem != null)
                {
                    list.Remove(elem);
                }
                holder.Commit();
            }
        }

        /// <summary>
        /// Removes the specified element from the visualization.
        /// </summary>
        /// <param name="element">The element.</param>
        public void remove(IScriptVisualElement element)
        {
            // Removal goes by id, so a wrapper whose element was already removed or replaced is
            // silently ignored.
            remove_id(element.id);
        }

        /// <summary>
        /// Transforms the <see cref="VisualElementType"/> to the name of the plugin factory.
        /// </summary>
        /// <param name="elementType">Type the of element.</param>
        /// <returns>The name of the factory of the plugin.</returns>
        /// <exception cref="System.ArgumentException">ElementTypeUnknown</exception>
        private string GetElementType(VisualElementType elementType)
        {
            // Each case maps to a plugin factory name; shapes sharing a factory are split later by
            // setting the creator Type.
            switch (elementType)
            {
                case VisualElementType.Rectangle:
                    return "VisuFbElemSimple";
                case VisualElementType.RoundedRectangle:
                    return "VisuFbElemSimple";
                case VisualElementType.Ellipse:
                    return "VisuFbElemSimple";
                case VisualElementType.Polygon:
                    return "VisuFbElemPolygon";
                case VisualElementType.Polyline:
                    return "VisuFbElemPolygon";
                case VisualElementType.BezierCurve:
                    return "VisuFbElemPolygon";
                case VisualElementType.Line:
                    return "VisuFbElemLine";
                case VisualElementType.Button:
                    return "VisuFbElemButton";
                case VisualElementType.Image:
                    return "VisuFbElemImage";
                case VisualElementType.Pie:
                    return "VisuFbElemPie";
                case VisualElementType.Frame:
                    return "VisuFbFrame";
                case VisualElementType.Lamp:
                    return "VisuFbElemLamp";
                case VisualElementType.RotarySwitch:
                    return "VisuFbElemRotarySwitch";
                case VisualElementType.ImageSwitcher:
                    return "VisuFbImageSwitcher";
                case VisualElementType.DipSwitch:
                    return "VisuFbElemDipSwitch";
                case VisualElementType.PushSwitch:
                    return "VisuFbElemPushSwitch";
                case VisualElementType.PushSwitchLed:
                    return "VisuFbElemPushSwitchLed";
                case VisualElementType.RockerSwitch:
                    return "VisuFbElemRockerSwitch";
                case VisualElementType.PowerSwitch:
                    return "VisuFbElemPowerSwitch";
                default:
                    throw new System.ArgumentException(Strings.ElementTypeUnknown);
            }
        }

        /// <summary>
        /// Adds the element to specified holder.
        /// </summary>
        /// <param name="holder">The holder.</param>
        /// <param name="elem">The element</param>
        private void AddElement(Modifyable<IVisualObject> holder, IVisualElem6 elem)
        {
            Debug.Assert(holder != null, "holder != null");
            Debug.Assert(elem != null, "elem != null");
            // Ids come from the owning object's UniqueId, so they are assigned per object and
            // never reused from the source element.
            elem.Id = ((IVisualObject3)holder.Object).UniqueId;
            elem.OwningObjectGuid = holder.Object.MetaObject.ObjectGuid;
            holder.Object.VisualElemList.Add(elem);
        }

        /// <summary>
        /// Wraps the specified visual element into an instance of <see cref="IScriptVisualElement"/>.
        /// </summary>
        /// <param name="visualElem">The visual element.</param>
        /// <returns></returns>
        private IScriptVisualElement Wrap(IVisualElem6 visualElem)
        {
            Debug.Assert(visualElem != null, "visualElem != null");
            // The wrapper stores the id and the element as it is now; later changes go through a
            // fresh lookup by id.
            return new ScriptVisualElement(_base, visualElem.Id, visualElem);
        }

        /// <summary>
        /// Gets the visual element list.
        /// </summary>
        /// <value>
        /// The visual element list.
        /// </value>
        private IVisualElemList VisualElemList
        {
            get
            {
                // Reuse an open modifiable holder if one exists so reads see uncommitted changes;
                // otherwise read the committed state.
                if (_base.HasModifyable)
                {
                    return _base.GetModifyable().Object.VisualElemList;
                }
                return _base.GetReadable().VisualElemList;
            }
        }

        /// <summary>
        /// len(visual_element_list)
        /// </summary>
        /// <returns></returns>
        public int __len__()
        {
            return VisualElemList.Count;
        }

        /// <summary>
        /// <para>
        /// Indexer to determine the wrapped object using its index.
        /// </para>
        /// <para>NOTE: Granted object will not hold a lock on the project.
        /// In order to make changes, use <see cref="add_element"/>, <see cref="add_element_copy"/>, <see cref="remove"/>, <see cref="remove_at"/>, <see cref="remove_id"/>.
        /// </para>
        /// </summary>
        /// <param name="index">The zero based index.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentOutOfRangeException">index is negative</exception>
        /// <exception cref="ArgumentOutOfRangeException">index is out of range</exception>
        public IScriptVisualElement this[int index]
        {
            get
            {
                if (index < 0)
                {
                    throw new System.ArgumentOutOfRangeException("index");
                }
                if (index >= __len__())
                {
                    throw new System.ArgumentOutOfRangeException("index");
                }
                // Both bounds are checked first, so scripts get ArgumentOutOfRangeException rather
                // than a list error.
                return Wrap((IVisualElem6)VisualElemList[index]);
            }
        }

        /// <summary>
        /// <para>
        /// In order to iterate over all elements inside this list use:
        /// <c>for element in visual_element_list: print(element.id)</c>
        /// </para>
        /// <para>NOTE: Granted enumerator will not hold a lock on the project.
        /// In order to make changes, use <see cref="add_element"/>, <see cref="add_element_copy"/>, <see cref="remove"/>, <see cref="remove_at"/>, <see cref="remove_id"/>.
        /// </para>
        /// </summary>
        /// <returns></returns>
        public System.Collections.Generic.IEnumerator<IScriptVisualElement> GetEnumerator()
        {
            int i = 0;
            // The length is re-read each pass, so removals during iteration shorten the loop
            // instead of throwing; an element may be skipped.
            while (i < __len__())
            {
                IVisualElem6 curvisualElement = (IVisualElem6)VisualElemList[i];
                yield return Wrap(curvisualElement);

                i++;
            }
        }

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.
        /// </returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion
    }
}
