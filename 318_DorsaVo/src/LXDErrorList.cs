using System;
using System.Collections.Generic;

namespace DorsaVo
{
    /// <summary>
    /// A class representing the LXD element .\ErrorList
    /// </summary>
    public class LXDErrorList : LXDElement
    {
        #region LXDErrorList: Consts

        /// <summary>
        /// Element name 'ErrorList' of XML document
        /// </summary>
        public const String LXD_ERRORLIST = "ErrorList";

        #endregion

        #region LXDErrorList: Methods

        /// <summary>
        /// This method evaluates if an element of type 'typeOfChild' is allowed to be a child element of this element.
        /// Errors and logbook target groups are allowed as child elements.
        /// </summary>
        /// <param name="typeOfChild">The child type to create derivative of LXDElement for</param>
        /// <returns>True, if that type is allowed as child element, otherwise False</returns>
        protected override bool IsAllowedChildType(System.Type typeOfChild)
        {
            // The exact types are compared, so subclasses of these types are refused by
            // CreateChild<T>.
            if ((typeOfChild == typeof(LXDError)) ||
                (typeOfChild == typeof(ErrorManagement.LXDLogbookTargetGroups)))
            {
                return (true);
            }
            return (false);
        }
        #endregion

        #region LXDErrorList: Constructors

        /// <summary>
        /// Constructor of LXDErrorList. Creates a new instance of LXDErrorList.
        /// </summary>
        /// <param name="parentLXDElement">The parent LXD element or null</param>
        public LXDErrorList(LXDElement parentLXDElement)
            : base(parentLXDElement)
        {
            _elementName = LXD_ERRORLIST;
        }
        #endregion

        /// <summary>
        /// Adds an error to this errorlist. If the error number already exists, it is not added.
        /// </summary>
        /// <param name="lxdError">The error to be added</param>
        public void AddError(LXDError lxdError)
        {
            bool errorNumberExists = false;

            // Children are checked by number only, so two errors without a Number attribute (both
            // -1) count as duplicates.
            foreach (LXDElement errorItem in _childList)
            {
                LXDError error = errorItem as LXDError;

                // an element may be a different child type than LXDError
                if ((error != null) && (error.Number == lxdError.Number))
                {
                    errorNumberExists = true;
                    break;
                }
            }

            if (!errorNumberExists)
            {   // add element to childs
                // The error is appended directly and not through the constructor; its Parent stays
                // whatever element it was built with, and an error built with this list as parent
                // is already in the list, so it is found as a duplicate and not added again.
                _childList.Add(lxdError);
            }
        }

        /// <summary>
        /// Creates the new instance of the LXD element with given element name.
        /// </summary>
        /// <param name="childElementName">The element name of the child lxd element to create</param>
        internal override LXDElement CreateChild(String childElementName)
        {
            LXDElement lxdChild;

            switch (childElementName)
            {
                // LXDOrigin children are created from XML here, even though IsAllowedChildType
                // refuses them for CreateChild<T>.
                case LXDError.LXD_ERROR:
                    lxdChild = new LXDError(this);
                    break;
                case LXDOrigin.LXD_ORIGIN:
                    lxdChild = new LXDOrigin(this);
                    break;
                // LogbookTargetGroups is matched by a literal string because no constant is used
                // for it here.
                case "LogbookTargetGroups":
                    lxdChild = new ErrorManagement.LXDLogbookTargetGroups(this);
                    break;
                default:
                    lxdChild = base.CreateChild(childElementName);
                    break;
            }
            return (lxdChild);
        }

        #region LXDErrorList: Sort

        /// <summary>
        /// Sorts the child element list of this LXDErrorList object. Errors are sorted by their number and origins are sorted by their ID attribute.
        /// </summary>
        public void SortChildElements()
        {
            LXDErrorListChildElementComparer comparer = new LXDErrorListChildElementComparer();
            // List.Sort is not stable, so elements that compare as 0 (other types, and equal
            // numbers) may change order.
            _childList.Sort(comparer);
        }

        /// <summary>
        /// Sorts the child element list of this LXDErrorList object using the given comparer object.
        /// </summary>
        /// <param name="comparer">The comparer object that should be used to sort the child lxd elements</param>
        public void SortChildElements(IComparer<LXDElement> comparer)
        {
            _childList.Sort(comparer);
        }

        #region LXDErrorListChildElementComparer

        /// <summary>
        /// A comparer that compares LXDError objects by their Number value and LXDOrigin objects by their ID value.
        /// </summary>
        internal class LXDErrorListChildElementComparer : IComparer<LXDElement>
        {
            /// <summary>
            /// Compares two LXDElements. If both elements are LXDError objects or LXDOrigin objects, they are sorted by their individual "number" value.
            /// </summary>
            /// <param name="x">The first object to compare</param>
            /// <param name="y">The second object to compare</param>
            /// <returns>A signed number indicating the relative values of x and y.</returns>
            public int Compare(LXDElement x, LXDElement y)
            {
                // An error sorts before an origin:
                // all errors appear first in the document
                if (x is LXDError)
                {
                    if (y is LXDError)  // both elements are error elements
                    {
                        LXDError xError = x as LXDError;
                        LXDError yError = y as LXDError;

                        // if both elements have error numbers
                        if ((xError.Number >= 0) && (yError.Number >= 0))
                        {
                            // Number is -1 when the attribute is missing, so any error without a
                            // number is sorted by RID against every other error.
                            return (xError.Number.CompareTo(yError.Number));
                        }
                        else
                        {
                            // sort by RID otherwise
                            return (String.Compare(xError.RID, yError.RID, StringComparison.Ordinal));
                        }
                    }
                    else if (y is LXDOrigin)    // Error before Origin
                    {
                        return (-1);
                    }
                    else
                    {
                        // Elements of another type sort after errors and origins, which keeps
                        // the order transitive.
                        return (-1);
                    }
                }
                else if (x is LXDOrigin)    // element x is an LXDOrigin
                {
                    if (y is LXDError)          // Origin after Error
                    {
                        return (1);
                    }
                    else if (y is LXDOrigin)    // both elements are origin elements
                    {
                        LXDOrigin xOrigin = x as LXDOrigin;
                        LXDOrigin yOrigin = y as LXDOrigin;

                        // Ordinal comparison puts a null ID before any other ID.
                        return (String.Compare(xOrigin.ID, yOrigin.ID, StringComparison.Ordinal));
                    }
                    else
                    {
                        return (-1);
                    }
                }
                else
                {   // element x is another type: it sorts after errors and origins
                    return (((y is LXDError) || (y is LXDOrigin)) ? 1 : 0);
                }
            }
        }
        #endregion

        #endregion

        #region LXDErrorList: Properties

        /// <summary>
        /// Returns a list of all LXDError objects of this LXDErrorList object that are initialized at this moment.
        /// </summary>
        public ICollection<LXDError> Errors
        {
            get
            {
                // A new list is built on each call, so adding to it does not change the document.
                List<LXDError> errors = new List<LXDError>(_childList.Count);    // preallocate list size with size of child list

                foreach (LXDElement lxdElement in _childList)
                {
                    LXDError error = lxdElement as LXDError;
                    if (error != null)
                    {
                        errors.Add(error);
                    }
                }

                return (errors);
            }
        }

        /// <summary>
        /// Returns a list of all LXDOrigin objects of this LXDErrorList object that are initialized at this moment.
        /// </summary>
        public ICollection<LXDOrigin> Origins
        {
            get
            {
                List<LXDOrigin> origins = new List<LXDOrigin>(_childList.Count);    // preallocate list size with size of child list

                foreach (LXDElement lxdElement in _childList)
                {
                    LXDOrigin origin = lxdElement as LXDOrigin;
                    if (origin != null)
                    {
                        origins.Add(origin);
                    }
                }

                return (origins);
            }
        }

        /// <summary>
        /// Returns the first LXDLogbookTargetGroups child element of this LXDErrorList object or null, if there is none.
        /// </summary>
        public ErrorManagement.LXDLogbookTargetGroups LogbookTargetGroups
        {
            get
            {
                foreach (LXDElement lxdElement in _childList)
                {
                    ErrorManagement.LXDLogbookTargetGroups logbookTargetGroups = lxdElement as ErrorManagement.LXDLogbookTargetGroups;
                    if (logbookTargetGroups != null)
                    {
                        return (logbookTargetGroups);
                    }
                }

                return (null);
            }
        }

        #endregion
    }
}
