using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Collections;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.ProjectCompare;


namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// Comparer for visu object
    /// </summary>
    [TypeGuid("{DBED3175-2A2F-4C7C-A13D-36453FE85E05}")]
    public class VisualObjectComparer : IObjectComparer
    {

        #region IObjectComparer Members

        /// <summary>
        /// Can the comparer check objects of the given type?
        /// </summary>
        /// <param name="objectType">type of comparable object</param>
        /// <param name="embeddedObjectTypes">types of objects possibly embedded into the comparable objects (for ex. ImplObject types for default ElreVia POU, ActionObject for POUS, LocalVarListObject for symbolconfiguration etc.)</param>
        /// <returns>true for visual objects without embedded object types, otherwise false</returns>
        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            // Accepts only visual object types. Any non-empty set of embedded types is rejected,
            // while a null array counts as none.
            if (objectType == null)
                return false;
            if (!typeof(IVisualObject).IsAssignableFrom(objectType))
                return false;
            if (embeddedObjectTypes != null && embeddedObjectTypes.Length > 0)
                return false;
            return true;
        }

        /// <summary>
        /// Reports a sure difference only. It returns true when __StaticElementMember or _pstTextId
        /// exists on just one side, or when both values are of the expected type (bool, string) and
        /// unequal. A null value or any other type never counts as a difference here.
        /// </summary>
        private bool DiffersBySimpleCheck(IVisualElem leftElem, IVisualElem rightElem)
        {
            IVisualElemMember staticElementMemberLeft = leftElem.GetVisualElemMember("__StaticElementMember");
            IVisualElemMember staticElementMemberRight = rightElem.GetVisualElemMember("__StaticElementMember");

            if (staticElementMemberLeft == null && staticElementMemberRight != null)
                return true;

            if (staticElementMemberLeft != null && staticElementMemberRight == null)
                return true;

            if (staticElementMemberLeft != null && staticElementMemberRight != null &&
                staticElementMemberLeft.Value != null && staticElementMemberRight.Value != null)
            {
                if (staticElementMemberLeft.Value is bool && staticElementMemberRight.Value is bool && !Object.Equals(staticElementMemberLeft.Value, staticElementMemberRight.Value))
                    return true;
            }




            IVisualElemMember elementTextLeft = leftElem.GetVisualElemMember("_pstTextId");
            IVisualElemMember elementTextRight = rightElem.GetVisualElemMember("_pstTextId");

            if (elementTextLeft == null && elementTextRight != null)
                return true;

            if (elementTextLeft != null && elementTextRight == null)
                return true;

            if (elementTextLeft != null && elementTextRight != null &&
                elementTextLeft.Value != null && elementTextRight.Value != null)
            {
                if (elementTextLeft.Value is string && elementTextRight.Value is string && !Object.Equals(elementTextLeft.Value, elementTextRight.Value))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Checks two objects for equality.
        /// </summary>
        /// <param name="leftObject">object on left side</param>
        /// <param name="rightObject">object on right side</param>
        /// <param name="bIgnoreWhitespace">ignore whitespaces while checking equality of text</param>
        /// <param name="bIgnoreComments">ignore comments while checking equality of text</param>
        /// <param name="bIgnoreProperties">ignore properties while checking equality</param>
        /// <returns>true if objects are considered equal</returns>
        public bool CheckEquality(IObject leftObject, IObject rightObject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
        {
            // Works on clones so that setting PrepareForGenericDiff below never touches the
            // caller's objects. The cast throws if either object does not implement ICloneable.
            IObject leftObj = (IObject)((ICloneable)leftObject).Clone();
            IObject rightObj = (IObject)((ICloneable)rightObject).Clone();
            IGenericObjectComparer goc = APEnvironment.CreateGenericObjectComparer();
            List<int> diffList = new List<int>();
            IDiffGenericComparisonService diffGenericComparisonService;
            // Only when both sides are IVisualObject7 do the fast checks run. Otherwise control
            // falls straight through to the full editor-based comparison.
            if (leftObj is IVisualObject7 && rightObj is IVisualObject7)
            {
                (leftObj as IVisualObject7).PrepareForGenericDiff = true;
                (rightObj as IVisualObject7).PrepareForGenericDiff = true;

                if (goc.CheckEqualityGeneric(leftObj, rightObj, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties))
                    return true;

                // If the above check fails, additional analysis is necessary. The diff viewer tools are thorough (since they consider all possible members), but slow,
                // so they serve as the fallback here after we know that something is different. Checking the VisualElems first is much faster,
                // so the fallback will not be used very often.

                IVisualElemList leftElems = (leftObj as IVisualObject).VisualElemList;
                IVisualElemList rightElems = (rightObj as IVisualObject).VisualElemList;

                // A different element count means the screens differ, and the full comparison is
                // skipped.
                if (leftElems.Count != rightElems.Count)
                {
                    return false;
                }

                // Elements are paired by position, so a reordered but otherwise identical list
                // fails the generic check per element and falls back to the simple check and
                // diffList.
                for (int i = 0; i < leftElems.Count; i++)
                {
                    IVisualElem leftElem = leftElems.GetVisualElem(i);
                    IVisualElem rightElem = rightElems.GetVisualElem(i);

                    // DiffersBySimpleCheck is a fast pre-check for common properties; the generic comparison below
                    // takes care of all other differences.
                    if (!goc.CheckSingleEqualityGeneric(leftElem, rightElem, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties))
                    {
                        // A clear difference in a common member ends the comparison at once.
                        // Elements that fail the generic check but pass this one are recorded in
                        // diffList and left for the full comparison.
                        if (DiffersBySimpleCheck(leftElem, rightElem))
                        {
                            return false;
                        }
                        else
                        {
                            diffList.Add(i);
                        }
                    }

                }

            }

            // Reached when the generic check on the whole object failed and no element pair was
            // found clearly different, or when the objects are not IVisualObject7. Equality is
            // then decided by the full diff.
            diffGenericComparisonService = APEnvironment.CreateDiffGenericComparisonService();

            using (CompoundVisualEditor ed1 = new CompoundVisualEditor())
            {
                using (CompoundVisualEditor ed2 = new CompoundVisualEditor())
                {
                    // The editors load the original objects by project handle and GUID, not the
                    // clones. The right editor gets the left object's project handle and GUID
                    // while the left editor gets -1 and Guid.Empty.
                    ed1.SetObjectDirect(leftObject.MetaObject.ProjectHandle, leftObject.MetaObject.ObjectGuid, true, -1, Guid.Empty);
                    ed2.SetObjectDirect(rightObject.MetaObject.ProjectHandle, rightObject.MetaObject.ObjectGuid, false, leftObject.MetaObject.ProjectHandle, leftObject.MetaObject.ObjectGuid);

                    VisualDiffContentProvider diffContentProvider = new VisualDiffContentProvider(leftObject.MetaObject, rightObject.MetaObject, ed1, ed2, null, true);


                    IDiffGenericComparisonResult result = null;

                    result = diffGenericComparisonService.Compare(diffContentProvider, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties);

                    // Called after Compare and before the editors are disposed at the end of the
                    // using blocks.
                    diffContentProvider.InvalidateChangedObjects(false);

                    // Equal only when the diff finds no insertions, deletions or modifications.
                    // For example, a result of 0, 0 and 1 returns false.
                    return (result.Insertions == 0) && (result.Deletions == 0) && (result.Modifications == 0);
                }
            }


        }
        #endregion

    }



}
