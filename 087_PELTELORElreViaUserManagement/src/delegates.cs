using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.UserManagement
{
   /// <summary>
   /// Defines the delegate to handle the events Added, Removed and Changed of the IGroupList interface. 
   /// </summary>
   [ReleasedDelegate]
   public delegate void GroupEventHandler(object sender, GroupEventArgs e);

   /// <summary>
   /// Defines the delegate to handle the events Adding, Removing and Changing of the IGroupList2 interface. 
   /// </summary>
   [ReleasedDelegate]
   public delegate void GroupCancelEventHandler(object sender, GroupCancelEventArgs e);
}
