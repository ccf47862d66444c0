/*
 * Argument of IPresenterSession.UserPermissionChanged; Permission is settable and defaults to View
 * (0).
 */
using System;

namespace Lanrovel.Motion.Contracts.EditorFacade {
    public class UserPermissionChangedEventArgs : EventArgs {
        public Permission Permission { get; set; }
    }
}
