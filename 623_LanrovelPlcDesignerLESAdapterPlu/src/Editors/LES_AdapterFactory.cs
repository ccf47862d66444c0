/*
 * Chooses, creates and orders LES adapter editors for device connectors. GetMatch scores a
 * connector by its custom items, with higher scores for EtherCAT slaves and device modules. Create
 * starts the LES system and then picks an editor: the soft PLC parameter editor, the IO-module
 * editor for backplane-bus modules, the general adapter editor, or a missing-description editor
 * when no device object can be found. SortPages orders a LES device's tab pages by the position
 * each page declares, keeping the first page, and after an IO mapping page the second page as
 * well, in front.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Model.Device;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using Lanrovel.PlcDesigner.LESAdapter.Contracts.DevDescCustomItems;
using Lanrovel.PlcDesigner.LESAdapter.Contracts.SortedLesTabPages;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.DevDescCustomItems;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.LESAdapter;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.SoftPlcParameter;
using Lanrovel.PlcDesigner.Utilities.Contracts;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.Editors
{
  [TypeGuid("{66D2AEF6-3F24-4a46-B90B-DAE3CB23751B}")]
  public class LES_AdapterFactory : 
    IConnectorEditorFactory,
    IEditorLESAdapter,
    IAppearancePageFactory2,
    IAppearancePageFactory
  {
    public static IManagedLibraryManager10 ManagedLibraryManager;

    public IConnectorEditor Create(
      IDeviceObject deviceObject,
      IConnector connector,
      HideParameterDelegate paramFilter)
    {
      // The LES system is initialised before any device lookup below.
      LES_Adapter.Instance.InitLesSystem();
      // Soft PLC parameter nodes get their own editor before any custom item is checked.
      if (APEnvironment.LanrovelParameter.SoftPlcParamDeviceManager.IsSoftPlcParameterDeviceNode(deviceObject))
        return (IConnectorEditor) new LES_SoftPlcParameterEditor(deviceObject, connector, paramFilter);
      bool flag = false;
      // The flag is set when the connector carries a "LES_Adapter_BPB" custom item; it selects the
      // IO-module editor below.
      foreach (ICustomItem customItem in (IEnumerable) connector.CustomItems)
      {
        if (customItem.Name == "LES_Adapter_BPB")
        {
          flag = true;
          break;
        }
      }
      IDevDescCustomItemsLesDevice devDescCustomItems = LES_AdapterFactory.ReadCustomItemsFromDevDesc(connector);
      LesDevice lesDevice = (LesDevice) null;
      object device = (object) null;
      // A plain device is opened together with its device modules. For a device module, the module
      // object and its owning LesDevice are fetched instead.
      if (!devDescCustomItems.IsDeviceModule)
      {
        lesDevice = LES_Adapter.Instance.OpenDeviceWithDeviceModules(connector);
        if (lesDevice != null)
          device = lesDevice.Device;
      }
      else
      {
        ILesDevice lesDevice1;
        device = LES_Adapter.Instance.GetDeviceModule(connector, out lesDevice1);
        // The as cast leaves lesDevice null when the owning device is not a LesDevice.
        lesDevice = lesDevice1 as LesDevice;
      }
      if (device != null)
      {
        // The IO-module editor is used only when the object is an IDeviceModule and the BPB custom
        // item is present; otherwise the general adapter editor is used.
        if (device is IDeviceModule & flag)
          return (IConnectorEditor) new LES_IoModuleParameterConnectorEditor(lesDevice, LES_Adapter.Instance.CreateDeviceToolControls((ILesDevice) lesDevice, device), device, paramFilter);
        return (IConnectorEditor) new LES_AdapterConnectorEditor(lesDevice, LES_Adapter.Instance.CreateDeviceToolControls((ILesDevice) lesDevice, device), device, paramFilter);
      }
      // Reached whenever no device object was found; lesDevice may be null here.
      return (IConnectorEditor) new LES_MissingDeviceDescription(lesDevice, paramFilter);
    }

    public int GetMatch(IDeviceObject deviceObject, IConnector connector)
    {
      foreach (ICustomItem customItem in (IEnumerable) connector.CustomItems)
      {
        // The first matching custom item decides the score: 1000 for an EtherCAT slave or EtherCAT
        // device module, 100 for any other module type. -1 is returned when nothing matches.
        if (customItem.Name == PlugInMain.CustomItemLesAdapter || customItem.Name == "SoftPLCParameter")
          return connector.ModuleType == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatSlave || connector.ModuleType == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatDeviceModule ? 1000 : 100;
        if (customItem.Name == "LES_Adapter_BPB" && deviceObject != null)
        {
          IConnector moduleFromDeviceModule = LES_Adapter.Instance.GetParentLesConnectorFromDeviceModule(connector);
          if (moduleFromDeviceModule != null)
          {
            ILesDevice lesDevice = APEnvironment.LanrovelLesAdapter.GetLesDevice(((IObject) moduleFromDeviceModule.GetDeviceObject()).MetaObject.ObjectGuid);
            // A BPB item scores 100 only when the parent LES connector's device is backplane-bus
            // index based; otherwise the loop goes on to the next item.
            if (lesDevice != null && lesDevice.DevDescCustomItems.BackPlaneBusIndexBased)
              return 100;
          }
        }
      }
      return -1;
    }

    public int ShowEditor(
      int nProjectHandle,
      Guid objectGuid,
      IConnector connector,
      IEditorPage page,
      out bool bShowEditor)
    {
      // Always asks for the editor to be shown and returns -1.
      bShowEditor = true;
      return -1;
    }

    public int SortPages(
      int nProjectHandle,
      Guid objectGuid,
      List<IEditorPage> pages,
      out List<IEditorPage> sortedPages)
    {
      sortedPages = (List<IEditorPage>) null;
      if (!(APEnvironment.LanrovelLesAdapter.GetLesDevice(objectGuid) is LesDevice))
        return -1;
      List<IEditorPage> iEditorPageList1 = new List<IEditorPage>();
      List<IEditorPage> iEditorPageList2 = new List<IEditorPage>();
      List<IEditorPage> iEditorPageList3 = new List<IEditorPage>();
      List<IEditorPage> iEditorPageList4 = new List<IEditorPage>((IEnumerable<IEditorPage>) pages);
      sortedPages = new List<IEditorPage>(pages.Count);
      // With no pages, -1 is returned and sortedPages is an empty list rather than null.
      if (pages.Count == 0)
        return -1;
      sortedPages.Add(pages[0]);
      iEditorPageList4.Remove(pages[0]);
      // For example, pages [IOMappingEditor, A, B] pin both IOMappingEditor and A at the front.
      // With only [IOMappingEditor, A], just the first page is pinned.
      if (pages[0] is IEditorPageAppearance editorPageAppearance && editorPageAppearance.PageIdentifier == "IOMappingEditor" && pages.Count > 2)
      {
        sortedPages.Add(pages[1]);
        iEditorPageList4.Remove(pages[1]);
      }
      // The pinned first pages are visited again here and are skipped, so that no page appears
      // twice in the result.
      foreach (IEditorPage page in pages)
      {
        if (page is ISortedLesTabPages sortedLesTabPages && !sortedPages.Contains(page))
        {
          if (sortedLesTabPages.SortedLesTabPagesSetPosition == SortedLesTabPages.SortedLesTabPagesSetPosition.First)
            iEditorPageList1.Add(page);
          else if (sortedLesTabPages.SortedLesTabPagesSetPosition == SortedLesTabPages.SortedLesTabPagesSetPosition.Last)
            iEditorPageList3.Add(page);
          else if (sortedLesTabPages.SortedLesTabPagesSetPosition == SortedLesTabPages.SortedLesTabPagesSetPosition.Middle)
            iEditorPageList2.Add(page);
          iEditorPageList4.Remove(page);
        }
      }
      // Result order: pinned pages, then First, Middle and Last pages, then pages without a
      // declared position in their original order. For example, [P, X(Last), Y, Z(First)] becomes
      // [P, Z, X, Y].
      sortedPages.AddRange((IEnumerable<IEditorPage>) iEditorPageList1);
      sortedPages.AddRange((IEnumerable<IEditorPage>) iEditorPageList2);
      sortedPages.AddRange((IEnumerable<IEditorPage>) iEditorPageList3);
      sortedPages.AddRange((IEnumerable<IEditorPage>) iEditorPageList4);
      return 1000;
    }

    private static IDevDescCustomItemsLesDevice ReadCustomItemsFromDevDesc(IConnector connector) => APEnvironment.LanrovelLesAdapter.ReadDevDescCustomItemsLesDevice(connector);
  }
}
