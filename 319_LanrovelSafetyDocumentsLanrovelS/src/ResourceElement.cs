/*
 * Resource node holding localised text entries and image entries. Each text entry is a
 * LocalizedElement named Entry, and each image entry is built by ImageElement. AddText and
 * AddImage append children, and Strings and Images filter them by exact type. CreateChildElement
 * maps the names Entry and Image back to those types.
 */
using System.Collections.Generic;
using Lanrovel.Safety.Documents.LanrovelSafetyDocument.ParameterGroups;

namespace Lanrovel.Safety.Documents.LanrovelSafetyDocument
{
    public class ResourceElement : ElementBase
    {
        internal const string ElementResource = "Resource";
        private const string ElementEntry = "Entry";
        private const string ElementImage = "Image";

        internal ResourceElement() : base(ElementResource)
        {
        }

         internal ResourceElement(IEnumerable<ElementProperty> propertyList)
             : base(ElementResource, propertyList)
        {
        }

        /// <summary>
        /// Exact type match picks up only LocalizedElement children, which AddText and
        /// CreateChildElement create as Entry nodes.
        /// </summary>
        public IList<LocalizedElement> Strings
        {
            get
            {
                return GetAllElements<LocalizedElement>();
            }
        }

        /// <summary>
        /// Duplicate rids are not checked; each call appends another entry.
        /// </summary>
        public void AddText(string rid, string text)
        {
            AddElement(new LocalizedElement(ElementEntry, rid, text));
        }

        public IList<ImageElement> Images
        {
            get
            {
                return GetAllElements<ImageElement>();
            }
        }

        public ImageElement AddImage(string rid, string fileName, string crc)
        {
            ImageElement element = new ImageElement(rid, fileName, crc);
            AddElement(element);
            return element;
        }

        public override ElementBase CreateChildElement(string name, IEnumerable<ElementProperty> propertyList)
        {
            switch (name)
            {
                case ElementEntry:
                    // Passes the incoming name, which equals Entry in this branch.
                    return new LocalizedElement(name, propertyList);
                case ElementImage:
                    return new ImageElement(propertyList);
            }
            return null;
        }
    }
}
