using System.Collections.Generic;
using DorsaVo;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Implementations.Device.Description;
using Lanrovel.Model.Device;

namespace Lanrovel.Implementations.Device.Components
{
    /// <summary>
    /// Reads the parameter groups of a device description: the codes and objects a group names.
    /// </summary>
    [Component]
    internal class ParameterDescriptionMediator : IParameterDescriptionMediator
    {
        /// <summary>
        /// The code and object references of the group, in their order; code and object ranges
        /// name no single parameter and are left out.
        /// </summary>
        public ReadOnlyCollection<ParameterId> GetParameterGroupMemberIds(IDeviceDescription deviceDescription, string groupName)
        {
            var result = new List<ParameterId>();
            var lxdDeviceDescription = deviceDescription as LxdDeviceDescription;
            if (lxdDeviceDescription != null)
            {
                if (lxdDeviceDescription.IsPreview)
                {
                    lxdDeviceDescription.ResolvePreview();
                }

                LXDParameterGroup group = lxdDeviceDescription.LxdDevice.ParameterGroupList == null ? null : lxdDeviceDescription.GetParameterGroup(groupName);
                if (group != null)
                {
                    for (int i = 0; i < group.ChildCount; i++)
                    {
                        LXDElement member = group.GetChild(i);
                        if (member is LXDCodeRef codeRef)
                        {
                            result.Add(new CodeId(codeRef.Number, codeRef.SubCode));
                        }
                        else if (member is LXDObjectRef objectRef)
                        {
                            result.Add(new IndexId(objectRef.Index, objectRef.SubIndex));
                        }
                    }
                }
            }

            return new ReadOnlyCollection<ParameterId>(result);
        }
    }
}
