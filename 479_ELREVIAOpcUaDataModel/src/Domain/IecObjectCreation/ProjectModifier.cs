/*
 * Places generated IEC objects in the project tree. FindOrCreateRootProjectFolder must run first,
 * because it sets both the root folder used by AddIecObjectToRoot and the information model object
 * named in name-clash messages.
 */
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using ELREVIA.OpcUaDataModel.Infrastructure.Messages;
using System;
using System.Linq;

namespace ELREVIA.OpcUaDataModel.Domain.IecObjectCreation
{
    class ProjectModifier
    {
        IPSNode PSRootNode { get; set; }
        IMetaObject InfoModelMetaObject { get; set; }

        /// <summary>
        /// The folder that takes the generated objects: the one of that name beside the
        /// information model object, created there where there is none.
        /// </summary>
        internal void FindOrCreateRootProjectFolder(IMetaObject infoModelMetaObject)
        {
            InfoModelMetaObject = infoModelMetaObject;
            IPSNode parent = APEnvironment.ObjectMgr.GetProjectStructure(infoModelMetaObject.ProjectHandle)
                .FindNode(infoModelMetaObject.ObjectGuid, true).ParentNode;
            string stFolderName = Strings.GeneratedObjectProjectFolderName;
            // Only a folder node with exactly this name matches. A non-folder node of that name
            // does not, and a new folder is then added beside it.
            PSRootNode = parent.GetNodes().FirstOrDefault(node => node.IsFolder && node.GetName(false) == stFolderName)
                ?? parent.AddNode(Guid.NewGuid(), APEnvironment.CreateFolderObject(), stFolderName, -1);
        }

        internal IPSNode AddIecObjectToRoot(IObject typeObj, string iecNodeName)
        {
            return AddIecObjectTo(PSRootNode, typeObj, iecNodeName);
        }

        /// <summary>
        /// Returns the new node, or null when parent already holds an object of that name. In that
        /// case a message naming iecNodeName and the information model object is stored, and
        /// callers skip building children. Other exceptions from AddNode propagate.
        /// </summary>
        internal IPSNode AddIecObjectTo(IPSNode parent, IObject typeObj, string iecNodeName)
        {
            IPSNode newNode = null;
            try
            {
                newNode = parent.AddNode(Guid.NewGuid(), typeObj, iecNodeName, -1);
            }
            catch (ObjectNameNotUniqueException)
            {
                APEnvironment.MessageStorage.AddMessage(OpcUaInformationModelMessageCategory.Instance, new IecTypeNameNotUniqueMessage(iecNodeName, InfoModelMetaObject.ObjectGuid));
            }
            return newNode;
        }
    }
}
