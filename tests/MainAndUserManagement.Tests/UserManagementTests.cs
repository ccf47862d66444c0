/*
 * Checks the message of a refused permission: the permission's action name comes before its target
 * name, and a null user and a null project show as placeholders.
 */
using System;
using PELTELOR.ElreVia.UserManagement;
using Xunit;

namespace MainAndUserManagement.Tests
{
    public class UserManagementTests
    {
        [Fact]
        public void PermissionErrorNamesTheActionTheTargetAndWhoWasRefused()
        {
            var ex = new PermissionNotGrantedException(new Permission(), null, null);
            Assert.Equal("No permission for \"Modify Device\" (user: \"(nobody)\", project: \"(none)\").", ex.Message);
        }

        /// <summary>
        /// A permission double; only its two names affect the message.
        /// </summary>
        class Permission : IPermission
        {
            public Guid Id => Guid.Empty;
            public string TargetName => "Device";
            public string ActionName => "Modify";
            public bool Editable => false;
        }
    }
}
