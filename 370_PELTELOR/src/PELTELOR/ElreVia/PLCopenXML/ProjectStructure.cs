using System;
using System.Collections.Generic;
using System.Xml;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PLCopenXML
{
#if DEBUG
    class ProjectStructure
#else
    internal class ProjectStructure
#endif
    {
        public ProjectStructure(XmlElement element)
        {
            foreach (XmlElement e in element.ChildNodes)
            {
                if (e.Name == "Folder" || e.Name == "Object")
                {
                    ProjectStructureNode pn = new ProjectStructureNode(e);
                    if (!String.IsNullOrEmpty(pn.Name))
                        _rootNodes.Add(pn);
                }
            }
        }

        public IEnumerable<ProjectStructureNode> RootNodes { get { return _rootNodes; } }

        private LList<ProjectStructureNode> _rootNodes = new LList<ProjectStructureNode>();
    }

#if DEBUG
    class ProjectStructureNode
#else
    internal class ProjectStructureNode
#endif
    {
        public ProjectStructureNode(XmlElement element)
        {
            if (element.HasAttribute("Name"))
                _stName = element.GetAttribute("Name");
            if (element.HasAttribute("ObjectId"))
                _objectId = element.GetAttribute("ObjectId");
            if (element.Name == "Folder")
                _bIsFolder = true;

            foreach (XmlElement e in element.ChildNodes)
            {
                if (e.Name == "Documentation")
                {
                    foreach (XmlNode node in e.ChildNodes)
                    {
                        if (node is XmlElement)
                            _stDocumentation = (node as XmlElement).InnerText;
                    }
                }
                else if (e.Name == "Folder" || e.Name == "Object")
                {
                    ProjectStructureNode pn = new ProjectStructureNode(e);
                    if (!String.IsNullOrEmpty(pn.Name))
                        _childNodes.Add(pn);
                }
            }
        }

        public string Name { get { return _stName; } }
        public string ObjectId { get { return _objectId; } }
        public string Documentation { get { return _stDocumentation; } }
        public bool IsFolder { get { return _bIsFolder; } }
        public IEnumerable<ProjectStructureNode> ChildNodes { get { return _childNodes; } }

        private string _stName;
        private string _objectId;
        private bool _bIsFolder;
        private string _stDocumentation;
        private LList<ProjectStructureNode> _childNodes =
                new LList<ProjectStructureNode>();
    }
}
