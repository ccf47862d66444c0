/*
 * Turns a set of selected layout (display) elements into the ladder model objects they stand for,
 * by resolving each element's path through the implementation object's identification model.
 * Network hits are gathered separately from the other elements. Parallel-branch parts resolve to
 * their ParallelOpen or ParallelClosed element, and operands resolve to the InVariable or
 * OutVariable that contains them. The collected elements are then deduplicated and ordered by the
 * compound selection service, relative to the primary element's network.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ELREVIA.LadderObject;
using PELTELOR.ELREVIA.LadderObject.Identification;
using PELTELOR.ELREVIA.LadderObject.Layout.Elements;
using PELTELOR.ELREVIA.LadderObjectAP;

namespace PELTELOR.ELREVIA.LadderEditor
{
    internal static class CommonLayoutSelectionHelper
    {
		/// <summary>
		/// selectedNetworks is always set, even when the element result is empty because the
		/// primary element has no path or ordering fails.
		/// </summary>
		public static ILadderElement[] GetLadderElementsForLayoutElements
            (IEnumerable<ILayoutElementBase> layoutElements, ILadderImplementationObject implObj, ILayoutElementBase primaryElement, out Network[] selectedNetworks)
        {
            var compondLadderElements = new List<ILadderElement>();
            var networkList = new List<Network>();
            
            foreach (ILayoutElementBase layoutElement in layoutElements)
                GetLadderElementsForLayoutElements_CollectItems(implObj, layoutElement, compondLadderElements, networkList);

            selectedNetworks = networkList.Distinct().ToArray();

            if (primaryElement?.Path == null)
                return Array.Empty<ILadderElement>();

            ILadderElement[] orderedElems;

            try
            {
                // Any exception thrown while ordering is swallowed, and the caller then receives
                // no elements at all.
                orderedElems = APEnvironment.CompoundSelectionData.CreateOrderedCompoundElements(
                    compondLadderElements.Distinct().ToArray(), implObj.IdentificationModel, primaryElement.Path.NetworkId);
            }
            catch
            {
                return Array.Empty<ILadderElement>();
            }

            return orderedElems;
        }

        /// <summary>
        /// Parallel parts are resolved on their own path. Any other path has its part stripped and
        /// is looked up; a Network is recorded as a network, and other objects are added only if
        /// they map to a selectable element.
        /// </summary>
        private static void GetLadderElementsForLayoutElements_CollectItems
            (ILadderImplementationObject implObj, ILayoutElementBase element, List<ILadderElement> itemList, 
                List<Network> networkList)
        {
            ILadderPath path = element.Path;
            
            if (path.Part == LadderPathPart.Parallel)
            {
                ILadderElement parallelLadderElement = TryToGetParallelLadderElement(path, implObj);
                if (parallelLadderElement != null)
                  	itemList.Add(parallelLadderElement);

                return;
            }
            
            ILadderPath partlessPath = path.WithoutPart();
            object obj = implObj.IdentificationModel.GetObject(partlessPath);
            
            if (obj == null)
                return;

            if (obj is Network network)
            {
                networkList.Add(network);
                return;
            }

            ILadderElement element2 = TryToGetSelectableLadderElement(obj, partlessPath, implObj);
            if (element2 != null)
                itemList.Add(element2);
        }

        private static ILadderElement TryToGetSelectableLadderElement(object obj, ILadderPath partlessPath, ILadderImplementationObject implObj)
        {
            if (obj is ILadderElement)
            {
                return (ILadderElement)obj;
            }

            // Selecting an operand selects the surrounding variable box: the parent path is looked
            // up, and only InVariable or OutVariable parents are returned.
            if (obj is Operand)
            {
                var path = partlessPath.GetParent();
                if (path == null)
                    return null;
                
                object parentObj = implObj.IdentificationModel.GetObject(path);

                if (parentObj is InVariable inVariable)
                    return inVariable;

                if (parentObj is OutVariable outVariable)
                    return outVariable;
            }

            return null;
        }

		/// <summary>
		/// Expects the part-stripped path to point to a Sequence inside a parallel branch; the
		/// Sequence's parent must be a ParallelClosed or ParallelOpen, otherwise null is returned.
		/// </summary>
		internal static ILadderElement TryToGetParallelLadderElement(ILadderPath path, ILadderImplementationObject implObj)
        {
            ILadderPath partlessPath = path.WithoutPart();
            
            object parentObj = implObj.IdentificationModel.GetObject(partlessPath);

            if (parentObj is not Sequence)
                return null;

            var grandParentPath = partlessPath.GetParent();
            object grandParentObj = implObj.IdentificationModel.GetObject(grandParentPath);

            if (grandParentObj is ParallelClosed closed)
                return closed;

            if (grandParentObj is ParallelOpen open)
                return open;

            return null;
        }
    }
}
