/*
 * Gives the navigator the double-axis icon for a device whose grouping parameter the handler
 * finds. It returns null for any other object, so devices that are not grouped and objects that
 * are not devices get no mark.
 */
using System.Drawing;
using Lanrovel.PlcDesigner.Essential.Contracts;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace Lanrovel.PlcDesigner.DeviceFamilyi7xx.Plugin.DoubleAxis
{
    /// <summary>
    /// Marks the axes that are grouped to a double axis in the navigator.
    /// </summary>
    internal class IconForNavigatorControl : IIconForNavigatorControl
    {
        private readonly CommandDoubleAxisHandler _handler = new CommandDoubleAxisHandler();

        public Icon[] GetIcons(IMetaObjectStub metaObject)
        {
            // The stub's type is checked first, so objects that are not devices are never read.
            if(!typeof(IDeviceObject).IsAssignableFrom(metaObject.ObjectType))
                return null;

            IDeviceObject deviceObject = APEnvironment.ObjectMgr.GetObjectToRead(metaObject.ProjectHandle, metaObject.ObjectGuid)?.Object as IDeviceObject;
            if(deviceObject == null || _handler.ReturnGroupingParameterValuesOrNull(deviceObject) == null)
                return null;

            return new Icon[] { DoubleAxisResources.DoubleAxisIcon };
        }
    }
}
