using System;
using System.Collections.Generic;
using System.Drawing;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.TextList;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// The input assistant category of one text list, named as the application sees it (with its library's
    /// namespace): its entries by their ids. Written from its caller (the
    /// element model's text list categories, one per text list).
    /// </summary>
    internal sealed class AvailableTextListsInputAssistantCategory : IInputAssistantCategory
    {
        private readonly int _nProjectHandle;
        private readonly Guid _gdTextList;
        private readonly string _stName;

        internal AvailableTextListsInputAssistantCategory(int nProjectHandle, Guid gdTextList, string stName)
        {
            _nProjectHandle = nProjectHandle;
            _gdTextList = gdTextList;
            _stName = stName;
        }

        public string Name
        {
            get { return _stName; }
        }

        public bool EnableStructuredView
        {
            get { return false; }
        }

        /// <summary>The text list's entries (the list's own project, whatever the asking object).</summary>
        public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
        {
            List<IInputAssistantItem> items = new List<IInputAssistantItem>();
            if (!APEnvironment.ObjectMgr.ExistsObject(_nProjectHandle, _gdTextList))
            {
                return items.ToArray();
            }
            ITextListObject textList = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _gdTextList).Object as ITextListObject;
            if (textList != null)
            {
                for (int i = 0; i < textList.Count; i++)
                {
                    ITextListRow row = textList.GetTextListRowAt(i);
                    items.Add(new TextListEntryItem(row.ID));
                }
            }
            return items.ToArray();
        }

        /// <summary>One entry: its id is what is inserted and shown (also a trend variable by its name, 663's trend category).</summary>
        internal sealed class TextListEntryItem : IInputAssistantItem
        {
            private readonly string _stId;

            internal TextListEntryItem(string stId)
            {
                _stId = stId;
            }

            public string Name
            {
                get { return _stId; }
            }

            public string QualifiedName
            {
                get { return _stId; }
            }

            public string Type
            {
                get { return null; }
            }

            public Icon Icon
            {
                get { return null; }
            }

            public bool Selectable
            {
                get { return true; }
            }

            public string HtmlDocumentation
            {
                get { return null; }
            }

            public IInputAssistantItem[] GetItems()
            {
                return null;
            }
        }
    }
}
