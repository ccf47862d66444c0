/*
 * Turns a list of editor visualization elements into a tree of wrappers, each holding either a
 * created IEC element or a DummyVisualElementIec placeholder, and later flattens that tree.
 * CreateHierarchicalVisualElementInstance and CreateVisualElementIECWrapper call each other to
 * build nested children, giving each wrapper a top-level position or ID and registering every IEC
 * instance with the shared VisualizationData. SetNestedElements then walks the built tree and
 * hands each parent its nested instances and IDs. RetrieveFlatVisualElementArray lists copies of
 * all wrappers, with children before their parents.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisuGenerated.Visualisation;
using PELTELOR.ElreVia.ConvertedIECCode;
using APEnvironment = PELTELOR.ElreVia.VisuGenerated.APEnvironment;

namespace PELTELOR.ElreVia.VisuGenerated.VisualElement
{
    /// <summary>
    /// Wrapper that adds child wrappers to VisualElement; NestedElements stays null for elements
    /// without nested elements.
    /// </summary>
    internal sealed class HierarchicalVisualElement : VisualElement
    {
        private HierarchicalVisualElement[] _nestedElements;

        /// <summary>
        /// 1 is minimum, number of all nested elements is maximum
        /// </summary>
        private Int16 _iSubElementCount = 1;

        internal HierarchicalVisualElement(IVisualElem visualElem)
            : base(visualElem)
        {
        }

        internal Int16 SubElementCount
        {
            get
            {
                return _iSubElementCount;
            }
            set
            {
                _iSubElementCount = value;
            }
        }

        internal HierarchicalVisualElement[] NestedElements
        {
            get
            {
                return _nestedElements;
            }
            set
            {
                _nestedElements = value;
            }
        }

    }

    internal sealed class HierarchicalVisualElementHelper
    {
        /// <summary>
        /// The three fields are fixed by the constructor and shared by every element created
        /// through this helper.
        /// </summary>
        private VisualisationIec _visualisationIec;

        private VisualisationFactoryCreateArguments _createArguments;

        private VisualizationData _visualizationData;

        #region constructor
        internal HierarchicalVisualElementHelper(VisualisationIec visualisationIec, VisualisationFactoryCreateArguments createArguments, VisualizationData visualizationData)
        {
            _visualisationIec = visualisationIec;

            _createArguments = createArguments;

            _visualizationData = visualizationData;
        }

        #endregion

        #region public methods

        /// <summary>
        /// Positions follow a running counter: an element implementing IVisualElem6 resets it to
        /// its own Id, any other element takes the current counter, and the counter then advances
        /// by one. For three elements where only the second is IVisualElem6 with Id 7, the
        /// positions are 0, 7 and 8.
        /// </summary>
        internal HierarchicalVisualElement[] CreateHierarchicalVisualElementArray(IVisualElemList visualElemList)
        {
            Int32 iSize = visualElemList.Count;
            List<HierarchicalVisualElement> visualElements = new List<HierarchicalVisualElement>();
            IVisualElem visualElem;
            Int32 iTopLevelPosition = 0;
            for (Int32 i = 0; i < iSize; i++)
            {
                visualElem = visualElemList.GetVisualElem(i);
                IVisualElem6 visualElem6 = visualElem as IVisualElem6;
                if (visualElem6 != null)
                {
                    iTopLevelPosition = visualElem6.Id;
                }
                // Each top-level element is built together with its whole nested subtree, so the
                // returned array holds only the roots.
                visualElements.Add(CreateHierarchicalVisualElementInstance(visualElem, iTopLevelPosition));
                iTopLevelPosition++;
            }

            return visualElements.ToArray();
        }

        /// <summary>
        /// Create a wrapped instance of the element visualisation.
        /// </summary>
        /// <remarks>
        /// In the context of technological elements elements may not be present.
        /// See <see cref="TechnologicalElement"/> class for additional documentation.
        /// </remarks>
        /// <seealso cref="IVisualElementIECGenericAccess.SetValuesGeneric(System.Collections.Hashtable)"/>
        /// <param name="visualElem">Visualization element of the element visualisation.</param>
        private HierarchicalVisualElement CreateHierarchicalVisualElementInstance(IVisualElem visualElem, int iTopLevelPositionOrID)
        {
            // Both flags stay false when the type is not found in the repository or lacks
            // IVisualElementIdentification5, so creation through the factory is tried in that
            // case.
            bool notUsableInIntegratedVisu = false;
            bool omitConversion = false;
            // Detect whether IVisuElementIec implementation is available
            IVisualElementIdentification5 installedElem = APEnvironment.VisualElementRepository.FindInstalledElement(visualElem.TypeName) as IVisualElementIdentification5;
            if (installedElem != null)
            {
                notUsableInIntegratedVisu = installedElem.HasAttribute("NotUsableInIntegratedVisu");
                omitConversion = installedElem.HasAttribute("ieccodeconversion_omit_conversion");
            }

            IVisualElementIEC elemVisuIec = null;
            // Elements marked as unusable are never passed to the factory and always end up as
            // placeholders.
            if (!notUsableInIntegratedVisu)
            {
                elemVisuIec = _createArguments.ElementObjectFactory.CreateElement(visualElem.TypeName, _createArguments.GlobalContext);
            }

            // Reached both for elements skipped above and for types the factory returns null for.
            // The warning is issued only in the first case, and the placeholder draws its error
            // rectangle only in the second case, where neither attribute is set.
            if (elemVisuIec == null)
            {
                // Include warning in visu message manager
                if (omitConversion || notUsableInIntegratedVisu)
                {
                    IVisualSourcePosition2 position = APEnvironment.CreateVisualSourcePosition();
                    // The position or ID is narrowed to Int16 for the source position of the
                    // warning.
                    position.SetElementNumber((Int16)iTopLevelPositionOrID);
                    position.SetCompilePosition(true);
                    position.SetConfiguredInput(false);
                    _createArguments.VisuMessageManager.AddWarning(string.Format(StringsVisuGenerated.ElementNotSupported_Warning, visualElem.ElementName), position.Position);
                }

                // retrieve rect for initialization of structure IVisuStructSimpleRectangle
                Rectangle surroundingRect = Rectangle.Empty;
                visualElem.GetRect(ref surroundingRect, true, true);

                // Create dummy obect instead
                elemVisuIec = new DummyVisualElementIec(surroundingRect, _createArguments.VisuAssemblyObjectFactory, _createArguments.GlobalContext, !(omitConversion || notUsableInIntegratedVisu));
            }

            // Every instance, placeholders included, is mapped to this helper's visualisation
            // before wrapping.
            _visualizationData.AddMapping(elemVisuIec, _visualisationIec);
            return CreateVisualElementIECWrapper(visualElem, elemVisuIec, iTopLevelPositionOrID);
        }

        private HierarchicalVisualElement CreateVisualElementIECWrapper(IVisualElem visualElem,
          IVisualElementIEC visualElementIEC, int iTopLevelPositionOrID)
        {
            HierarchicalVisualElement visualElement =
                new HierarchicalVisualElement(visualElem)
                {
                    VisualElementIEC = visualElementIEC,
                    TopLevelPosition = iTopLevelPositionOrID
                };

            IVisualElem6 visualElemNested = visualElem as IVisualElem6;
            if (visualElemNested != null && visualElemNested.NestedElements != null && visualElemNested.NestedElements.Length > 0)
            {
                int iCount = visualElemNested.NestedElements.Length;
                HierarchicalVisualElement[] hierarchicalNestedElements = new HierarchicalVisualElement[iCount];
                // Nested children start from the parent's position; a child implementing
                // IVisualElem6 switches to its Id, and a following child without it keeps that
                // last value instead of counting up. With parent position 5 and two plain
                // children, both children get 5.
                int iCurrentTopLevelPositionOrID = iTopLevelPositionOrID;
                for (int i = 0; i < iCount; i++)
                {
                    // in this case have to take the position of nested elements into account
                    IVisualElem6 visualElemNestedChild = visualElemNested.NestedElements[i] as IVisualElem6;
                    if (visualElemNestedChild != null)
                    {
                        iCurrentTopLevelPositionOrID = visualElemNestedChild.Id;
                    }
                    // Recursing through CreateHierarchicalVisualElementInstance gives each child
                    // its own IEC instance or placeholder, its own mapping and its own subtree.
                    hierarchicalNestedElements[i] = CreateHierarchicalVisualElementInstance(visualElemNested.NestedElements[i], iCurrentTopLevelPositionOrID);
                }

                visualElement.NestedElements = hierarchicalNestedElements;
            }

            return visualElement;
        }

        /// <summary>
        /// Customize hierarchical element and all nested elements. This includes calling
        /// <see cref="IVisualElementIECGenericAccess.SetValuesGeneric"/> on
        /// element instances.
        /// </summary>
        private void SetNestedElements(HierarchicalVisualElement hierarchicalVisualElement)
        {
            // Leaves without nested elements are left untouched.
            if (hierarchicalVisualElement.NestedElements != null && hierarchicalVisualElement.NestedElements.Length > 0)
            {
                int iCount = hierarchicalVisualElement.NestedElements.Length;
                IVisualElementIEC[] nestedVisual = new IVisualElementIEC[iCount];
                // Entries for children that do not implement IVisualElem6 keep the default 0; IDs
                // are narrowed to Int16.
                Int16[] topLevelPositionsOrIDs = new Int16[iCount];

                IVisualElem6 visualElem6;
                for (int i = 0; i < iCount; i++)
                {
                    nestedVisual[i] = hierarchicalVisualElement.NestedElements[i].VisualElementIEC;

                    if (hierarchicalVisualElement.NestedElements[i].VisualElem is IVisualElem6)
                    {
                        visualElem6 = (IVisualElem6)hierarchicalVisualElement.NestedElements[i].VisualElem;
                        topLevelPositionsOrIDs[i] = (Int16)visualElem6.Id;
                    }

                    // Children are configured before their parent receives its values, so the
                    // whole subtree is set bottom-up.
                    SetNestedElements(hierarchicalVisualElement.NestedElements[i]);
                }

                // Parents whose instance lacks generic access get no values; a
                // DummyVisualElementIec accepts the call and ignores it.
                if (hierarchicalVisualElement.VisualElementIEC is IVisualElementIECGenericAccess)
                {
                    IVisualElementIECGenericAccess visualElementIECGenericAccess = (IVisualElementIECGenericAccess)hierarchicalVisualElement.VisualElementIEC;
                    Hashtable generics = new Hashtable();
                    // The child instances, their IDs and the child count as Int16 are passed under
                    // three fixed long keys.
                    generics.Add(9223372036854775794L, nestedVisual);
                    generics.Add(9223372036854775796L, topLevelPositionsOrIDs);
                    generics.Add(9223372036854775795L, (Int16)iCount);
                    visualElementIECGenericAccess.SetValuesGeneric(generics);
                }
            }
        }

        /// <summary>
        /// Works on the tree built by CreateHierarchicalVisualElementArray; a null or empty array
        /// does nothing.
        /// </summary>
        internal void SetNestedElements(HierarchicalVisualElement[] hierarchicalVisualElements)
        {
          if (hierarchicalVisualElements != null && hierarchicalVisualElements.Length > 0)
          {
            for (int i = 0; i < hierarchicalVisualElements.Length; i++)
            {
              SetNestedElements(hierarchicalVisualElements[i]);
            }
          }
        }

        /// <summary>
        /// Each element is added after all of its descendants, so a parent P with children A (which
        /// has child A1) and B yields A1, A, B, P.
        /// </summary>
        private void CollectVisualElementInstances(List<VisualElement> visualElements, HierarchicalVisualElement hierarchicalVisualElement)
        {
            // Depth-first traversal
            if (hierarchicalVisualElement.NestedElements != null && hierarchicalVisualElement.NestedElements.Length > 0)
            {
                for (int i = 0; i < hierarchicalVisualElement.NestedElements.Length; i++)
                {
                    // collect recursively nested elements in depth-first order
                    CollectVisualElementInstances(visualElements, hierarchicalVisualElement.NestedElements[i]);
                }
            }

            // even all nested elements in depth-first visualisation have to appear on the top-level in the flat visualisation
            VisualElement element = hierarchicalVisualElement.CreateCopy();
            // CreateCopy yields a plain VisualElement, so the flat entries carry no
            // NestedElements.
            visualElements.Add(element);
        }

        /// <summary>
        /// Null or empty input yields an empty array, never null.
        /// </summary>
        internal VisualElement[] RetrieveFlatVisualElementArray(HierarchicalVisualElement[] hierarchicalVisualElements)
        {
            VisualElement[] visualElements = null;

            List<VisualElement> elements = new List<VisualElement>();
            if (hierarchicalVisualElements != null && hierarchicalVisualElements.Length > 0)
            {
                for (int i = 0; i < hierarchicalVisualElements.Length; i++)
                {
                    CollectVisualElementInstances(elements, hierarchicalVisualElements[i]);
                }

                visualElements = elements.ToArray();
            }

            if (visualElements == null)
            {
                visualElements = new VisualElement[0];
            }
            return visualElements;
        }
        #endregion
    }
}
