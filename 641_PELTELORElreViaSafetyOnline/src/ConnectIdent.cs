/*
 * Holds, in serializable form, the identity of a connection to a device object: connection ID,
 * user, project, host ID and node name, keyed by the object's guid. CreateSerialisableConnectIdent
 * fills one from a SosConnectionIdent, and SafetyOptionHelper stores a list of them in the options
 * and reads single fields back by guid.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.SafetyOnline.SK1;

namespace PELTELOR.ElreVia.SafetyOnline
{
	[TypeGuid("{1EF88747-4168-4c81-9A46-06829E1D23B8}")]
	[StorageVersion("3.4.4.70")]
	public class ConnectIdent : GenericObject2
	{
		[StorageVersion("3.4.4.70")]
		[DefaultSerialization("_elreviauser"), DefaultDuplication(DuplicationMethod.Deep)]
		private string _stUser;
		[StorageVersion("3.4.4.70")]
		[DefaultSerialization("_objguid"), DefaultDuplication(DuplicationMethod.Deep)]
		private Guid _guidObject;
		[StorageVersion("3.4.4.70")]
		[DefaultSerialization("_connid"), DefaultDuplication(DuplicationMethod.Deep)]
		private uint _uiConnID;
		[StorageVersion("3.4.4.70")]
		[DefaultSerialization("_projectname"), DefaultDuplication(DuplicationMethod.Deep)]
		private string _stProjectname;
		[StorageVersion("3.4.4.70")]
		[DefaultSerialization("_devicename"), DefaultDuplication(DuplicationMethod.Deep)]
		private string _stNodeName;
		[StorageVersion("3.4.4.70")]
		[DefaultSerialization("_hostid"), DefaultDuplication(DuplicationMethod.Deep)]
		private string _stHostID;

		/// <summary>
		/// Strings stay null and the guid and ID stay zero until the setters run.
		/// </summary>
		public ConnectIdent() : base()
		{
		}

		public string ProjectName
		{
			get { return _stProjectname; }
			set { _stProjectname = value; }
		}
		public string HostID
		{
			get { return _stHostID; }
			set { _stHostID = value; }
		}
		public string User
		{
			get { return _stUser; }
			set { _stUser = value; }
		}
		public uint ConnID
		{
			get { return _uiConnID; }
			set { _uiConnID = value; }
		}
		public Guid ObjGuid
		{
			get { return _guidObject; }
			set { _guidObject = value; }
		}
		public string NodeName
		{
			get { return _stNodeName; }
			set { _stNodeName = value; }
		}
		/// <summary>
		/// A null argument yields an instance with every field at its default: null strings,
		/// Guid.Empty and a connection ID of 0.
		/// </summary>
		internal static ConnectIdent CreateSerialisableConnectIdent(SosConnectionIdent sos)
		{
			ConnectIdent ret = new ConnectIdent();
			if (sos != null)
			{
				ret.User = sos.UserName;
				ret.ProjectName = sos.ProjectName;
				ret.ObjGuid = sos.DeviceObjectGuid;
				// The source's HostName feeds HostID, so both names carry the same value.
				ret.HostID = sos.HostName;
				ret.ConnID = sos.ID;
				ret.NodeName = sos.NodeName;
			}
			return ret;
		}
	}
}
