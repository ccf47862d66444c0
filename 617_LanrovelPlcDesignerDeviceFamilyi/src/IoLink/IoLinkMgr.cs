/*
 * Reads the IO-Link setup of one terminal on an LES controller. It resolves the controller's
 * device, lists the available IODD leaflets and reads the first leaflet's main file. It then gets
 * the IODD assigned to the terminal and reads that terminal's parameter file through the
 * engineering services. It returns nothing, and any failure is logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Iodd.Abstractions;
using Iodd.Repository;
using Lanrovel.Engineering.IoLink.Contracts.Model;
using Lanrovel.Engineering.IoLink.Contracts.Services;
using Lanrovel.Model.Device;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;

namespace Lanrovel.PlcDesigner.DeviceFamilyi5xx.Plugin.IoLink
{
    class IoLinkMgr
    {
        public static void GetIoLinkTerminalParameter(ILesControllerDevice lesController, int terminal)
        {
            try
            {
                IDevice device = lesController.GetDeviceFromLes();
                // These services come from the engineering SystemManager service locator, not from
                // APEnvironment.
                IIoLinkDeviceDescriptionManager ioLinkDeviceDescriptionManager = Lanrovel.Engineering.SystemManager.GetService<IIoLinkDeviceDescriptionManager>();
                ioLinkDeviceDescriptionManager.GetAllAvailableLeaflets(device, false);
                _ = ioLinkDeviceDescriptionManager.RepositoryLeaflets;
                IList<IoddLeaflet> ioddLeaflets = ioLinkDeviceDescriptionManager.GetAllAvailableLeaflets(device, false);
                // Indexing [0] needs at least one leaflet; with an empty list the index fails, and
                // the catch below logs and rethrows it.
                ioLinkDeviceDescriptionManager.ReadIodd(new FileInfo(ioddLeaflets[0].MainFilePath));
                IoLinkDeviceDescription ioLinkDevice = ioLinkDeviceDescriptionManager.GetAssignedIodd(device, terminal);
                IIoLinkParameterManager ioLinkParameterManager = Lanrovel.Engineering.SystemManager.GetService<IIoLinkParameterManager>();
                IIoLinkParameterFileManager ioLinkParameterFileManager = Lanrovel.Engineering.SystemManager.GetService<IIoLinkParameterFileManager>();
                IoLinkParameterFileData data = ioLinkParameterFileManager.ReadParameterFile(device, terminal, ioLinkDevice);
                // A null file result or null ParameterValues skips the loop, and the ?. chain
                // tolerates null entries and null parameters.
                if (data != null)
                {
                    if (data.ParameterValues != null)
                    {
                        foreach (IoLinkParameterValue value in data.ParameterValues)
                        {
                            IoLinkParameterAddress address = value?.Parameter?.Address;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The exception is printed to the console, then rethrown with its original stack
                // trace, so callers still see the failure.
                Console.WriteLine(e);
                throw;
            }
        }
    }
}
