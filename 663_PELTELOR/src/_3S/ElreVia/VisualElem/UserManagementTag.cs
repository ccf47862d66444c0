/*
 * Persistent tag holding the guid of an owning object, serialized as "OwnerGuid" with duplication
 * by reference. The guid stays Guid.Empty when the parameterless constructor is used.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
	[TypeGuid("{47CD0D52-F43C-4BB2-96DF-1C4FA267BE97}")]
	[StorageVersion("3.5.2.0")]
	public class UserManagementTag : IUserManagementTag
	{

		public UserManagementTag()
		{
		}

		public UserManagementTag(Guid Owner)
		{
			_ownerGuid = Owner;
		}

		#region public members

		[DefaultSerialization("OwnerGuid"), DefaultDuplication(DuplicationMethod.Reference), StorageVersion("3.5.2.0")]
		private Guid _ownerGuid = Guid.Empty;

		public Guid OwnerGuid
		{
			get { return _ownerGuid; }
			set { _ownerGuid = value; }
		}

		#endregion
	}
}
