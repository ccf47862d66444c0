using System.Collections.Generic;
using System.Collections.ObjectModel;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Gui.ComboTreeBox.ComboTreeBox;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.DeviceIPC.Contracts
{
   /// <summary>
   /// A motion diagnostic or setting control (declared by no part; written from the motion settings
   /// pages of 433 and 458, which create it through <see cref="IMotionControlInfo.GetControl"/>).
   /// </summary>
   public interface IMotionControl
   {
      /// <summary>Binds the control to the page that hosts it, the axis indexes and the menu node it shows.</summary>
      void Initialize(IMotionControlHandler handler, Collection<int> indexList, IMotionMenuDescription menuDescription);

      /// <summary>The control starts talking to the device (its page is in front).</summary>
      void StartCommunication();

      /// <summary>The control stops talking to the device (its page went to the back).</summary>
      void StopCommunication();
   }

   /// <summary>
   /// The page that hosts motion controls: its device, the parameters behind it and its menu navigation.
   /// </summary>
   public interface IMotionControlHandler
   {
      IDevice Device { get; set; }

      IIndexParameterManager IndexParameterManager { get; set; }

      /// <summary>Selects the node of the menu description below the tree node (null: from the roots).</summary>
      ComboTreeNode SetSelectedNode(ComboTreeNode treeNode, IMotionMenuDescription menuNode);
   }

   /// <summary>
   /// The motion settings page of a device add-in (433, 458); no caller in the tree uses it through this interface.
   /// </summary>
   public interface IMotionSettingsControl
   {
   }

   /// <summary>
   /// A node of the motion menu: its name, axis indexes, child menus and controls and the dialogs it shows.
   /// </summary>
   public interface IMotionMenuDescription
   {
      string NodeName { get; }

      string NodeId { get; }

      List<string> Index { get; }

      IMotionControlInfo ControlInfoSettings { get; set; }

      IMotionControlInfo ControlInfoDiagnose { get; }

      bool HasDiagnoseDialog { get; }

      bool HasSettingsDialog { get; }

      ComboTreeNode ParentNode { get; set; }

      IEnumerable<IMotionMenuDescription> SubMenus { get; }

      int SubMenuCount { get; }

      IEnumerable<IMotionMenuDescription> ControlList { get; }

      int ControlListCount { get; }
   }
}
