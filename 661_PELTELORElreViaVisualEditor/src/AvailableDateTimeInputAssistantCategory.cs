/*
 * Offers a fixed list of date and time format tokens in the input assistant. GetItems does not
 * depend on project or object and returns a fresh array built by CollectItems on every call. The
 * IInputAssistantCategory2 members report a flat list marked as sorted, never empty, with no flags
 * set, and SetFlag discards what it is given.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.Utilities;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// Summary description for AvailableDateTimeInputAssistantCategory.
    /// </summary>
    [TypeGuid("{56856847-F700-4D92-9FDC-BEBEFC2FAC0B}")]
    public class AvailableDateTimeInputAssistantCategory : IInputAssistantCategory2
    {
        public AvailableDateTimeInputAssistantCategory()
        {
        }

        #region IInputAssistantCategory implementation

        public bool EnableStructuredView
        {
            get
            {
                return false;
            }
        }

        private string _stName = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CategoryDateTime");
        public string Name
        {
            get
            {
                return _stName;
            }
            set
            {
                _stName = value;
            }
        }

        public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
        {
            IInputAssistantItem[] ret = CollectItems();
            return ret;
        }

        #endregion

        #region IInputAssistantCategory2 Members

        public bool Sorted
        {
            get
            {
                return true;
            }
        }

        public bool GetFlag(CategoryFlags cfFlag)
        {
            return false;
        }

        public bool IsEmpty(int nProjectHandle, Guid objectGuid)
        {
            // The token list is hard-coded, so the category is never empty for any project or
            // object.
            return false;
        }

        /// <summary>
        /// Flags are not stored, so GetFlag keeps returning false for every flag whatever is passed
        /// here.
        /// </summary>
        public void SetFlag(CategoryFlags cfFlags, bool bSetTrue)
        {
        }

        #endregion

        private DateTimeInputAssistantItem[] CollectItems()
        {
            // Creates 26 new items on every call, one per token, in the order written here, so
            // each caller gets its own array and its own item objects. Adding a token means adding
            // one entry to this list.
            ArrayList alItems = new ArrayList() {
                new DateTimeInputAssistantItem("d")
                ,new DateTimeInputAssistantItem("dd")
                ,new DateTimeInputAssistantItem("ddd")
                ,new DateTimeInputAssistantItem("dddd")
                ,new DateTimeInputAssistantItem("ddddd")
                ,new DateTimeInputAssistantItem("M")
                ,new DateTimeInputAssistantItem("MM")
                ,new DateTimeInputAssistantItem("MMM")
                ,new DateTimeInputAssistantItem("MMMM")
                ,new DateTimeInputAssistantItem("jjj")
                ,new DateTimeInputAssistantItem("y")
                ,new DateTimeInputAssistantItem("yy")
                ,new DateTimeInputAssistantItem("yyyy")
                ,new DateTimeInputAssistantItem("h")
                ,new DateTimeInputAssistantItem("hh")
                ,new DateTimeInputAssistantItem("H")
                ,new DateTimeInputAssistantItem("HH")
                ,new DateTimeInputAssistantItem("m")
                ,new DateTimeInputAssistantItem("mm")
                ,new DateTimeInputAssistantItem("s")
                ,new DateTimeInputAssistantItem("ss")
                ,new DateTimeInputAssistantItem("ms")
                ,new DateTimeInputAssistantItem("us")
                ,new DateTimeInputAssistantItem("ns")
                ,new DateTimeInputAssistantItem("t")
                ,new DateTimeInputAssistantItem("tt")};

            // The ArrayList is copied into a typed array, and array covariance lets this
            // DateTimeInputAssistantItem[] be returned where GetItems needs IInputAssistantItem[].
            DateTimeInputAssistantItem[] returnArray = new DateTimeInputAssistantItem[alItems.Count];
            alItems.CopyTo(returnArray);
            return returnArray;
        }
    }
}
