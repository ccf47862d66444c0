using System;
using System.Collections.Generic;
using Lanrovel.Safety.Documents.LanrovelSafetyDocument.Parameters;

namespace Lanrovel.Safety.Documents.LanrovelSafetyDocument.ParameterGroups
{

    /* Contains the definition of the parameter navigation tree which is handed over to the
     * operator interface. The tree is made up of multiple folders.
     */
    public class ParameterGroupListElement : ElementBase, IParameterGroupParent
    {
        internal const string ElementParameterGroupList = "ParameterGroupList";

        // parameterless constructor needed as generic type in XmlSerializer
        internal ParameterGroupListElement() : base(ElementParameterGroupList)
        {
        }

        internal ParameterGroupListElement(IEnumerable<ElementProperty> propertyList)
            : base(ElementParameterGroupList, propertyList)
        {
        }

        /// <summary>
        /// Only top-level folders; sub-groups are reached through each group's own ParameterGroups.
        /// </summary>
        public IList<ParameterGroupElement> ParameterGroups => GetAllElements<ParameterGroupElement>();

        public ParameterGroupElement AddParameterGroup()
        {
            var pg = new ParameterGroupElement();
            AddElement(pg);
            return pg;
        }

        public override ElementBase CreateChildElement(string name, IEnumerable<ElementProperty> propertyList)
        {
            switch (name)
            {
                case ParameterGroupElement.ElementSafetyParameterGroup:
                    return new ParameterGroupElement(propertyList);

                default:
                    return null;
            }
        }
    }

    // all common stuff needed for ParameterGroupListElement and ParameterGroupElement
    public interface IParameterGroupParent
    {
        /// <summary>
        /// Lets tree-building code add folders the same way at the root and at any depth.
        /// </summary>
        IList<ParameterGroupElement> ParameterGroups { get; }
        ParameterGroupElement AddParameterGroup();
    }

    // Single folder for a grouping of parameters. The user will select this group to
    // display and edit the parameters.
    // Groups can contain parameters and sub-groups (i.e. valid for ParameterGroupListElement and
    // ParameterGroupElement)
    public class ParameterGroupElement : ElementBase, IParameterGroupParent
    {
        internal const string ElementSafetyParameterGroup = "SafetyParameterGroup";
        private const string ElementParameterGroupName = "Name";
        /// <summary>
        /// An empty marker element; its presence alone flags the folder as the "All Parameter"
        /// view.
        /// </summary>
        private const string ElementParameterGroupAll = "All";

        // parameterless constructor needed as generic type in XmlSerializer
        internal ParameterGroupElement() : base(ElementSafetyParameterGroup)
        {
        }

        internal ParameterGroupElement(IEnumerable<ElementProperty> propertyList)
            : base(ElementSafetyParameterGroup, propertyList)
        {
        }

        // Name of the Group (Shall be provided in English, i.e. RID = "en")
        public LocalizedElement GroupName
        {
            get { return GetFirstElement<LocalizedElement>(ElementParameterGroupName); }
        }

        public void AddGroupName(string rid, string text)
        {
            AddElement(new LocalizedElement(ElementParameterGroupName, rid, text));
        }

        // Optional image which is shown in combination with the Group Name.
        public ImageElement Image
        {
            get { return GetFirstElement<ImageElement>(); }
        }

        public ImageElement AddImage(string rid, string fileName, string crc)
        {
            var image = new ImageElement(rid, fileName, crc);
            AddElement(image);
            return image;
        }

        // Optional
        // Contains the link to the help topic details via help topic id.
        public HelpElement Help
        {
            get { return GetFirstElement<HelpElement>(); }
        }

        public HelpElement AddHelp(string topicId)
        {
            var help = new HelpElement(topicId);
            AddElement(help);
            return help;
        }

        // the parameters belonging to this group 
        public IList<SafetyParameterElement> Parameters => GetAllElements<SafetyParameterElement>();

        /// <summary>
        /// Creates a new parameter element inside the group holding only the id, not a link to the
        /// entry in the parameter list.
        /// </summary>
        public SafetyParameterElement AddParameter(string id)
        {
            var param = new SafetyParameterElement(id);
            AddElement(param);
            return param;
        }

        // sub groups
        public IList<ParameterGroupElement> ParameterGroups => GetAllElements<ParameterGroupElement>();

        public ParameterGroupElement AddParameterGroup()
        {
            var pg = new ParameterGroupElement();
            AddElement(pg);
            return pg;
        }

        // indicates folder for "All Parameter" view, i.e. composite of all safety parameters
        public ElementBase AllElement
        {
            // Returns null when the marker is absent, so a null check tells whether this is the
            // "All" folder.
            get { return GetFirstElement<TextElement>(ElementParameterGroupAll); }
        }

        /// <summary>
        /// Repeated calls add more markers; the getter still only looks at the first.
        /// </summary>
        public void AddAllElement()
        {
            AddElement(new TextElement(ElementParameterGroupAll));
        }

        /// <summary>
        /// Groups may nest without a depth limit, since a group child is created as another
        /// ParameterGroupElement.
        /// </summary>
        public override ElementBase CreateChildElement(string name, IEnumerable<ElementProperty> propertyList)
        {
            switch (name)
            {
                case ElementParameterGroupName:
                    return new LocalizedElement(name, propertyList);
                case ImageElement.ElementImage:
                    return new ImageElement(propertyList);
                case HelpElement.ElementHelp:
                    return new HelpElement(propertyList);
                case SafetyParameterElement.ElementSafetyParameter:
                    return new SafetyParameterElement(propertyList);
                // Refers to this class's own element name, which lets a group contain sub-groups.
                case ElementSafetyParameterGroup:
                    return new ParameterGroupElement(propertyList);
                case ElementParameterGroupAll:
                    return new TextElement(ElementParameterGroupAll, propertyList);

                default:
                    return null;
            }
        }
    }

    // Image element with file name and CRC
    public class ImageElement : LocalizedElement
    {
        internal const string ElementImage = "Image";
        private const string AttributeFileName = "Filename";
        private const string AttributeCrc = "CRC";

        /// <summary>
        /// The CRC is stored as given and is not computed or checked against the file here.
        /// </summary>
        internal ImageElement(string rid, string fileName, string crc) : base(ElementImage, rid)
        {
            FileName = fileName;
            Crc = crc;
        }

        internal ImageElement(IEnumerable<ElementProperty> propertyList)
            : base(ElementImage, propertyList)
        {
        }

        public string FileName
        {
            get { return GetProperty(AttributeFileName); }
            private set { SetProperty(AttributeFileName, value); }
        }

        public string Crc
        {
            get { return GetProperty(AttributeCrc); }
            // Unlike FileName, the CRC can be replaced after construction, for example when the
            // image file changes.
            set { SetProperty(AttributeCrc, value); }
        }
    }
}
