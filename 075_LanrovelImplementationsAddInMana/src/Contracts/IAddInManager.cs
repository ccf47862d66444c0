/*
 * Service contract for managing add-ins: they can be registered by assembly, by directory path or
 * one at a time, and the manager gathers the control descriptions they offer for a context.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;

namespace Lanrovel.Engineering.AddInManagement.Contracts.Services
{
    /// <summary>
    /// Registers the add-ins, starts and shuts them down and collects their control descriptions.
    /// </summary>
    [Service]
    public interface IAddInManager
    {
        void RegisterAssembly(Assembly assembly);

        /// <summary>
        /// The IAddInManager return type allows registrations to be chained.
        /// </summary>
        IAddInManager RegisterAddIn(IAddIn addIn);

        void RegisterAddInFiles(string addInDirectoryPath);

        void ShutDown();

        event EventHandler<EventArgs> OnBeforeShutDown;

        ICollection<IAddIn> AddIns { get; }

        IAddInControlDescription CreateAddInControlDescription(IAddIn addIn, string addInId, string name, int sortIndex, Image image = null);

        IEnumerable<IAddInControlDescription> GetAddInControlDescriptions(object context);

        TAddInControlType CreateControl<TAddInControlType>() where TAddInControlType : IAddInControl;
    }
}
