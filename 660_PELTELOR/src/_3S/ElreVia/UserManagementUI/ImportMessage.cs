/*
 * Defines informational messages for the import of users, groups, memberships and permissions into
 * a project. The abstract base records the project handle and, once per message, looks up one
 * workspace object in that project and exposes its Guid. It also fixes the position, offset,
 * length and severity to constants. Each subclass stores its import details and builds Text only
 * when it is read, by formatting a localized resource string with them.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.UserManagement;
using PELTELOR.ElreVia.WorkspaceObject;
using PELTELOR.ElreVia.Core.Objects;

namespace _3S.ElreVia.UserManagementUI
{
    internal abstract class AbstractImportMessage : IMessage
    {
        public abstract string Text { get; }

        protected AbstractImportMessage(int projectHandle)
        {
			ProjectHandle = projectHandle;
            // Takes the meta object stub of each object in the project and keeps those whose
            // ObjectType implements IWorkspaceObject. It then takes the first match's Guid, so the
            // result depends on the order returned by GetAllObjects. With no match, FirstOrDefault
            // leaves ObjectGuid as Guid.Empty.
            ObjectGuid = APEnvironment.ObjectMgr.GetAllObjects (ProjectHandle).Select(objectGuid => APEnvironment.ObjectMgr.GetMetaObjectStub (ProjectHandle, objectGuid)).Where (mos => typeof(IWorkspaceObject).IsAssignableFrom (mos.ObjectType)).Select(mos => mos.ObjectGuid).FirstOrDefault ();
        }

	    public int ProjectHandle { get; private set; }
	    public Guid ObjectGuid { get; private set; }

        public long Position
        {
            // Fixed at -1 for every import message, together with a zero offset and zero length.
            get { return -1; }
        }

        public short PositionOffset
        {
            get { return 0; }
        }

        public short Length
        {
            get { return 0; }
        }

        public Severity Severity
        {
            // Not virtual, so all import messages report Information.
            get { return Severity.Information; }
        }
    }

    internal class ImportUserMessage : AbstractImportMessage
    {
        private string _user;

        public ImportUserMessage (int projectHandle, string user) 
            : base(projectHandle)
        {
            _user = user;
        }

        public override string Text 
        {
            get { return string.Format(Strings.ImportUserMessage, _user); }
        }
    }

    internal class ImportGroupMessage : AbstractImportMessage
    {
        private string _group;

        public ImportGroupMessage(int projectHandle, string group) : base(projectHandle)
		{
            _group = group;
        }

        public override string Text
        {
            get { return string.Format(Strings.ImportGroupMessage, _group); }
        }
    }

    internal class ImportUserMembershipMessage : AbstractImportMessage
    {
        private string _targetGroup;
        private string _user;

        public ImportUserMembershipMessage(int projectHandle, string targetGroup, string user) : base(projectHandle)
        {
            _targetGroup = targetGroup;
            _user = user;
        }

        public override string Text
        {
            // The user fills {0} and the target group fills {1}, the reverse of the constructor's
            // parameter order.
            get { return string.Format(Strings.ImportUserMembershipMessage, _user, _targetGroup); }
        }
    }

    internal class ImportGroupMembershipMessage : AbstractImportMessage
    {
        private string _targetGroup;
        private string _group;

        public ImportGroupMembershipMessage(int projectHandle, string targetGroup, string group) : base(projectHandle)
        {
            _targetGroup = targetGroup;
            _group = group;
        }

        public override string Text
        {
            // As with users, the group fills {0} and the target group fills {1}.
            get { return string.Format(Strings.ImportGroupMembershipMessage, _group, _targetGroup); }
        }
    }

    internal class ImportPermissionMessage : AbstractImportMessage
    {
        private string _target;
        private string _action;
        private string _group;
        private PermissionState _state;

        public ImportPermissionMessage(int projectHandle, string target, string action, string group, PermissionState state) : base(projectHandle)
        {
            _target = target;
            _action = action;
            _group = group;
            _state = state;
        }

        public override string Text
        {
            // Placeholders are state {0}, group {1}, target {2} and action {3}. The
            // PermissionState enum is formatted through its ToString, so its member name appears
            // in the text.
            get { return string.Format(Strings.ImportPermissionMessage, _state, _group, _target, _action); }
        }
    }
}
