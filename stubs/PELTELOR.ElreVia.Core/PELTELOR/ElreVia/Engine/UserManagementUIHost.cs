// Stand-in for the IDE platform's members that the user management dialogs (660) call (the host that
// loads the plug-in parts is not rebuilt): the option editor contract, the operation status callback
// of option editors and the password manager UI contracts.
// Called members only.
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.Core.Options
{
   /// <summary>
   /// A page of the options dialog: created by the host from its type guid.
   /// </summary>
   public interface IOptionEditor
   {
      OptionRoot OptionRoot { get; }
      Icon LargeIcon { get; }
      Icon SmallIcon { get; }
      string Description { get; }
      string Name { get; }
      Control CreateControl();
      bool Save(Control control, ref string stMessage, ref Control failedControl);
   }
}

namespace PELTELOR.ElreVia.Core.Globals
{
   public static class OptionRoots
   {
      extension(OptionRoot)
      {
         /// <summary>
         /// The options of the object management (users, groups and permissions); kept with the user's options.
         /// </summary>
         public static OptionRoot OBJECT_MANAGEMENT_OPTIONS => OptionRoot.User;
      }
   }
}

namespace PELTELOR.ElreVia.Engine
{
   public enum OperationStatus
   {
      Started,
      Finished
   }

   public delegate void OperationStatusCallback(OperationStatus status);

   /// <summary>
   /// An option editor whose saving may take long reports its start and end to the host's options dialog.
   /// </summary>
   public interface IOperationStatusProvider
   {
      void RegisterCallback(OperationStatusCallback callback);
   }
}

namespace PELTELOR.ElreVia.UserManagementUIWin
{
   /// <summary>
   /// A login dialog whose credentials the password manager can fill in or save.
   /// </summary>
   public interface IPasswordManagerUIHost
   {
      Form Dialog { get; }
      Button PasswordManagerButton { get; }
      string UserName { get; set; }
      string Password { get; set; }
      string Subject { get; }
   }

   /// <summary>
   /// Joins a login dialog to the password manager (the class with this interface is created by its type guid).
   /// </summary>
   public interface IPasswordManagerUIHelper
   {
      void InitHost(IPasswordManagerUIHost host);
   }
}

namespace PELTELOR.ElreVia.WorkspaceObject
{
   /// <summary>
   /// The project's workspace object (the object that holds the project's settings).
   /// </summary>
   public partial interface IWorkspaceObject
   {
   }
}
