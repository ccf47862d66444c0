/*
 * Persists, per device, the pin information of the last boot application created, together with
 * the host, Windows user and project it was made under. The internal constructor takes these from
 * the running environment. CreateSerialisableBootApplicationInfo copies every field verbatim from
 * a SosBootApplicationInfo. SetSosBootApplicationInfo writes stored pin information back into a
 * SosBootApplicationInfo only when device, host, user and project all agree. SafetyOptionHelper
 * keeps these objects in an ArrayList in the options and goes through these paths.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.SafetyOnline.SK1;

namespace PELTELOR.ElreVia.SafetyOnline
{
	[TypeGuid("{D59B5111-93C2-42F2-9A69-C3BAEE5FC80C}")]
	[StorageVersion("3.4.4.70")]
    public class BootApplicationInfo : GenericObject2
	{
		/// <summary>
		/// Fields start with non-null defaults, so an instance made by the parameterless
		/// constructor has empty strings, Guid.Empty and a fresh PinInfo until its properties are
		/// set.
		/// </summary>
		[StorageVersion("3.4.4.70")]
		[DefaultSerialization("_pininfo"), DefaultDuplication(DuplicationMethod.Deep)]
        private PinInfo _pininfo = new PinInfo();
		[StorageVersion("3.4.4.70")]
		[DefaultSerialization("_projectname"), DefaultDuplication(DuplicationMethod.Deep)]
        private string _stProjectName = string.Empty;
		[StorageVersion("3.4.4.70")]
		[DefaultSerialization("_guiddeviceobject"), DefaultDuplication(DuplicationMethod.Deep)]
        private Guid _guidDeviceObject = Guid.Empty;
		[StorageVersion("3.4.4.70")]
		[DefaultSerialization("_hostname"), DefaultDuplication(DuplicationMethod.Deep)]
        private string _stHostName = string.Empty;
		[StorageVersion("3.4.4.70")]
		[DefaultSerialization("_username"), DefaultDuplication(DuplicationMethod.Deep)]
        private string _stUserName = string.Empty;

        /// <summary>
        /// default constructor for serializer
        /// </summary>
        public BootApplicationInfo()
        {
        }

        /// <summary>
        /// construct a Bootapplicationinfo to store in the Options from a given Sosinformation (from PinHandler)
        /// </summary>
        /// <param name="guidApplication">the application guid, the bootapplication in the device is based on</param>
        internal BootApplicationInfo(Guid guidDeviceObject, Guid guidApplication, SosBootApplicationInfo sosInfo)
        {
            // Only pin info and the device guid come from the caller. Host, user and project are
            // taken from the running environment, whatever sosInfo holds for them.
            _pininfo = new PinInfo(guidApplication, SafetyOnline.PinInfo.CreateSerialisablePinInfo(sosInfo.PinInfo));
            _guidDeviceObject = guidDeviceObject;
            _stHostName = Helper.GetUniqueHostID();
            // Upper-casing normalizes the stored name, although the match in
            // SetSosBootApplicationInfo ignores case anyway.
            _stUserName = Helper.GetWindowsUserName().ToUpperInvariant();
            // The primary project's Id is stored here. GetBootApplicationInfoFromOptions later
            // compares it, ignoring case, against the project string its own caller passes.
            _stProjectName = APEnvironment.Engine.Projects.PrimaryProject.Id;
        }

        // PROPERTIES

        public PinInfo PinInfo
        {
            get { return _pininfo; }
            set { _pininfo = value; }
        }

        public string ProjectName
        {
            get { return _stProjectName; }
            set { _stProjectName = value; }
        }

        public Guid DeviceObjectGuid
        {
            get { return _guidDeviceObject; }
            set { _guidDeviceObject = value; }
        }

        public string HostName
        {
            get { return _stHostName; }
            set { _stHostName = value; }
        }

        public string UserName
        {
            get { return _stUserName; }
            set { _stUserName = value; }
        }

        /// <summary>
        /// Unlike the constructor, this copies host, user and project from sosInfo rather than from
        /// the current environment; only the pin info is converted.
        /// </summary>
        internal static BootApplicationInfo CreateSerialisableBootApplicationInfo(SosBootApplicationInfo sosInfo)
        {
            BootApplicationInfo ret = new BootApplicationInfo();
			ret.DeviceObjectGuid = sosInfo.DeviceObjectGuid;
			ret.HostName = sosInfo.HostName;
			ret.PinInfo = SafetyOnline.PinInfo.CreateSerialisablePinInfo(sosInfo.PinInfo);
			ret.ProjectName = sosInfo.ProjectName;
			ret.UserName = sosInfo.UserName;

			return ret;
        }

        /// <summary>
        /// Copies the stored pin information into infoDefault only when all four identity values
        /// match; otherwise infoDefault keeps its own PinInfo. For example, a stored HostName "pc1"
        /// matches a default "PC1", but a differing user name leaves infoDefault unchanged.
        /// </summary>
        internal static void SetSosBootApplicationInfo(SosBootApplicationInfo infoDefault, BootApplicationInfo infoOptions)
        {
            if ((infoDefault.DeviceObjectGuid == infoOptions.DeviceObjectGuid) 
                && (infoDefault.HostName.Equals(infoOptions.HostName, StringComparison.InvariantCultureIgnoreCase))
                && (infoDefault.UserName.Equals(infoOptions.UserName, StringComparison.InvariantCultureIgnoreCase))
                && (infoDefault.ProjectName.Equals(infoOptions.ProjectName, StringComparison.InvariantCultureIgnoreCase)))
            {
                infoDefault.PinInfo = SafetyOnline.PinInfo.CreateSosPinInfo(infoOptions.PinInfo);
            }
        }
	}
}
