/*
 * Base for the alarm enum generators. It holds the helper-FB context from which subclasses read
 * the alarm object and common attributes, and provides the version-gated attribute that ties a
 * generated enum to its input-assistant provider.
 */
using System;

using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration;


namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    internal abstract class AbstractEnumGenerator
    {
        protected readonly HelperFBsContextBase _context;

        protected AbstractEnumGenerator(HelperFBsContextBase context)
        {
            System.Diagnostics.Debug.Assert(context != null, "context != null");
            _context = context;
        }

        protected string FullyQualifiedApplicationName
        {
            get
            {
                IMetaObjectStub deviceMetaObject = APEnvironment.ObjectMgrUtilities.FindOwningObject(_context.Object.MetaObject.ProjectHandle, _context.Object.MetaObject.ObjectGuid, typeof(IDeviceObject));
                IMetaObjectStub appMetaObject = APEnvironment.ObjectMgrUtilities.FindOwningObject(_context.Object.MetaObject.ProjectHandle, _context.Object.MetaObject.ObjectGuid, typeof(IApplicationObject));

                // Joins the owning device and application names, e.g. device PLC1 and application
                // App give "PLC1_App".
                return String.Format("{0}_{1}", deviceMetaObject.Name, appMetaObject.Name);
            }
        }

        protected string GetEnumIdentifyingAttribute(string stImplementingClassGuid)
        {
            string stAttribute = string.Empty;
            // Below compiler V3.5.3 the attribute is empty; otherwise it names a provider type by
            // GUID, which the callers set to the TypeGuid of the matching input-assistant provider
            // class.
            if (CompilerVersions.GE_V35_3)
            {
                stAttribute = string.Format("{{attribute '{0}' := '{1}'}}", "generated_intellisense_item", stImplementingClassGuid);
            }
            return stAttribute;
        }

    }
}
