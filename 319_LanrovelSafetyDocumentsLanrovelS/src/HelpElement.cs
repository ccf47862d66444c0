/*
 * Element named Help whose only data is a topic id kept in the TopicId attribute.
 */
using System.Collections.Generic;

namespace Lanrovel.Safety.Documents.LanrovelSafetyDocument
{
    public class HelpElement : ElementBase
    {
        internal const string ElementHelp = "Help";
        private const string AttributeTopicId = "TopicId";

        internal HelpElement(string topicId) : base(ElementHelp)
        {
            TopicId = topicId;
        }

        internal HelpElement(IEnumerable<ElementProperty> propertyList) : base(ElementHelp, propertyList)
        {
        }

        /// <summary>
        /// Reads null when the element was built from a property list without a TopicId entry.
        /// </summary>
        public string TopicId
        {
            get
            {
                return GetProperty(AttributeTopicId);
            }
            private set
            {
                SetProperty(AttributeTopicId, value);
            }
        }
    }
}
