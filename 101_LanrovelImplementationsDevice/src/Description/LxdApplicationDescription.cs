using System.Collections.Generic;
using System.IO;
using DorsaVo;
using Lanrovel.Model.Device;

namespace Lanrovel.Implementations.Device.Description
{
    /// <summary>
    /// This class wraps a LanrovelXmlDescription-File
    /// to be handled from an assembly independent of the LanrovelXmlDescription-Format.
    /// </summary>
    internal class LxdApplicationDescription : LxdDescription, IApplicationDescription
    {
        public LxdApplicationDescription(
            LXDApplication lxdApplication,
            FileInfo descriptionFile,
            IDictionary<string, string> propertyBag,
            bool suppressResolvePreview = false
        )
            : base(lxdApplication.EnclosingLXD, descriptionFile)
        {
            LxdApplication = lxdApplication;
            PropertyBag = propertyBag;
            // Never null afterwards, so callers can read the bag without a null check.
            if (propertyBag == null) PropertyBag = new Dictionary<string, string> { };
            SuppressResolvePreview = suppressResolvePreview;
        }

        public IDictionary<string, string> PropertyBag { get; }

        public bool SuppressResolvePreview { get; }

        /// <summary>
        /// Access to the lxd description file from which this object is created.
        /// </summary>
        public LXDApplication LxdApplication
        {
            get; private set;
        }

        public override LXDElement RootElement
        {
            get { return LxdApplication; }
        }

        public override void ResolvePreview()
        {
            // When suppressed, Lxd stays the preview version and LxdApplication keeps the element
            // it was built with.
            if (SuppressResolvePreview) return;

            base.ResolvePreview();
            LxdApplication = Lxd.Application;
        }
    }
}
