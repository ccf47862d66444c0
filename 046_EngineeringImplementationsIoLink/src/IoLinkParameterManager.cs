/*
 * Builds IO-Link parameter objects from a device description's variable collection and its process
 * data, and caches them per device identifier so later lookups return the same objects. The
 * variable-collection path fills two caches in one pass, one keyed by parameter address and one
 * keyed by variable id and then sub-index. The single-parameter lookups and the same-index query
 * fill those caches on demand and then read from them. Process data in and out share one static
 * builder that caches every process data entry of a device and then picks the active one. Release
 * drops all four caches for one identifier, so a changed description is rebuilt only after it has
 * been released.
 */
#nullable disable

using Iodd.Abstractions;
using Lanrovel.Engineering;
using Lanrovel.Engineering.IoLink.Contracts.Model;
using Lanrovel.Engineering.IoLink.Contracts.Services;
using Microsoft.Practices.Unity;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Engineering.Implementations.IoLink
{



[Lanrovel.Engineering.ComponentAttribute()]
internal class IoLinkParameterManager : Lanrovel.Engineering.IoLink.Contracts.Services.IIoLinkParameterManager, Lanrovel.Engineering.IComponent
{
    
    /// <summary>
    /// Set in StartUp; every call site uses the null-conditional operator, so the service methods
    /// also work when StartUp has not run.
    /// </summary>
    private Lanrovel.Engineering.ITracing tracing;

    /// <summary>
    /// Device identifier to (index, sub-index) address to parameter. It is filled together with
    /// parametersByVariableName, and a present entry is how the lookups tell that a device's
    /// variable collection is already built.
    /// </summary>
    private readonly System.Collections.Generic.Dictionary<Iodd.Abstractions.IoddIdentifier, System.Collections.Generic.Dictionary<Lanrovel.Engineering.IoLink.Contracts.Model.IoLinkParameterAddress, Lanrovel.Engineering.IoLink.Contracts.Model.IoLinkParameter>> parametersByAddress = new System.Collections.Generic.Dictionary<Iodd.Abstractions.IoddIdentifier, System.Collections.Generic.Dictionary<Lanrovel.Engineering.IoLink.Contracts.Model.IoLinkParameterAddress, Lanrovel.Engineering.IoLink.Contracts.Model.IoLinkParameter>>();

    /// <summary>
    /// Device identifier to variable id to sub-index to parameter. It holds the same parameter
    /// objects as parametersByAddress, so both views agree.
    /// </summary>
    private readonly System.Collections.Generic.Dictionary<Iodd.Abstractions.IoddIdentifier, System.Collections.Generic.Dictionary<System.String, System.Collections.Generic.Dictionary<System.Byte, Lanrovel.Engineering.IoLink.Contracts.Model.IoLinkParameter>>> parametersByVariableName = new System.Collections.Generic.Dictionary<Iodd.Abstractions.IoddIdentifier, System.Collections.Generic.Dictionary<System.String, System.Collections.Generic.Dictionary<System.Byte, Lanrovel.Engineering.IoLink.Contracts.Model.IoLinkParameter>>>();

    /// <summary>
    /// Device identifier to process data id to sub-index to parameter, built once per device for
    /// every process data entry, not only the active one.
    /// </summary>
    private readonly System.Collections.Generic.Dictionary<Iodd.Abstractions.IoddIdentifier, System.Collections.Generic.Dictionary<System.String, System.Collections.Generic.Dictionary<System.Byte, Lanrovel.Engineering.IoLink.Contracts.Model.IoLinkParameter>>> processDataInParameters = new System.Collections.Generic.Dictionary<Iodd.Abstractions.IoddIdentifier, System.Collections.Generic.Dictionary<System.String, System.Collections.Generic.Dictionary<System.Byte, Lanrovel.Engineering.IoLink.Contracts.Model.IoLinkParameter>>>();

    /// <summary>
    /// Same layout as processDataInParameters, built from the process-data-out descriptions.
    /// </summary>
    private readonly System.Collections.Generic.Dictionary<Iodd.Abstractions.IoddIdentifier, System.Collections.Generic.Dictionary<System.String, System.Collections.Generic.Dictionary<System.Byte, Lanrovel.Engineering.IoLink.Contracts.Model.IoLinkParameter>>> processDataOutParameters = new System.Collections.Generic.Dictionary<Iodd.Abstractions.IoddIdentifier, System.Collections.Generic.Dictionary<System.String, System.Collections.Generic.Dictionary<System.Byte, Lanrovel.Engineering.IoLink.Contracts.Model.IoLinkParameter>>>();
    
    private Lanrovel.Engineering.IoLink.Contracts.Services.IIoLinkDeviceDescriptionManager ioLinkDeviceDescriptionManager;
    
    [Microsoft.Practices.Unity.DependencyAttribute()]
    public Lanrovel.Engineering.IoLink.Contracts.Services.IIoLinkDeviceDescriptionManager IoLinkDeviceDescriptionManager
    {
        // If the field is still unset, the getter requests service injection on this instance and
        // then returns whatever the field holds.
        get
        {
            if ((null == this.ioLinkDeviceDescriptionManager))
            {
                Lanrovel.Engineering.SystemManager.InjectServices(this);
            }
            return this.ioLinkDeviceDescriptionManager;
        }
        set
        {
            this.ioLinkDeviceDescriptionManager = value;
        }
    }

    #region Delegate methods for implementation of Lanrovel.Engineering.IComponent
    /// <summary>
    /// Injection runs only when SystemManager is initialized, but tracing is fetched in either
    /// case.
    /// </summary>
    public void StartUp()
    {
        if (Lanrovel.Engineering.SystemManager.IsInitialized)
        {
            Lanrovel.Engineering.SystemManager.InjectServices(this);
        }
        tracing = Lanrovel.Engineering.SystemManager.GetTracing(this);
    }
    #endregion

    /// <summary>
    /// On a cache hit this returns the live value collection of the cached dictionary, not a copy.
    /// </summary>
    public IEnumerable<IoLinkParameter> GetParametersDerivedFromVariableCollection(IoLinkDeviceDescription ioLinkDeviceDescription)
    {
        tracing?.EnterService(ioLinkDeviceDescription);
        // The null-conditional check rejects both a null description and a description whose
        // Identifier is null.
        if ((null == ioLinkDeviceDescription?.Identifier))
        {
            throw new ArgumentNullException(nameof(ioLinkDeviceDescription));
        }
        if (this.parametersByAddress.TryGetValue(ioLinkDeviceDescription.Identifier, out Dictionary<IoLinkParameterAddress, IoLinkParameter> result))
        {
            tracing?.LeaveService(result.Values);
            return result.Values;
        }
        Dictionary<IoLinkParameterAddress, IoLinkParameter> result2 = new Dictionary<IoLinkParameterAddress, IoLinkParameter>();
        Dictionary<string, Dictionary<byte, IoLinkParameter>> parametersByIndex = new Dictionary<string, Dictionary<byte, IoLinkParameter>>();
        ICollection<VariableDescription> variableDescriptions = ioLinkDeviceDescription.GetVariableDescriptions(IoLinkDeviceDescriptionManager.Standards).Values;
        // An empty description returns an empty collection without caching anything, so the next
        // call builds it again.
        if (variableDescriptions.Count == 0)
        {
            tracing?.LeaveService(result2);
            return result2.Values;
        }
        foreach (VariableDescription variable in variableDescriptions)
        {
            // Variables without an item list produce no parameters and get no entry in
            // parametersByIndex.
            if (variable.VariableItemDescriptionList != null)
            {
                Dictionary<byte, IoLinkParameter> parameterDictionary = new Dictionary<byte, IoLinkParameter>();
                // The indexer assignment lets a later variable with the same id replace the
                // earlier sub-index map, while result2.Add below throws if two items share an
                // address.
                parametersByIndex[variable.Id] = parameterDictionary;
                foreach (VariableItemDescription variableItem in variable.VariableItemDescriptionList)
                {
                    IoLinkParameterAddress ioLinkParameterAddress = new IoLinkParameterAddress(variable.Index, variableItem.SubIndex);
                    IoLinkParameter value = new IoLinkParameter(ioLinkParameterAddress, variableItem);
                    result2.Add(ioLinkParameterAddress, value);
                    parameterDictionary.Add(variableItem.SubIndex, value);
                }
            }
        }
        // Both caches are added only after every variable has been processed, so an exception
        // partway through leaves neither cache holding a partial result.
        this.parametersByAddress.Add(ioLinkDeviceDescription.Identifier, result2);
        this.parametersByVariableName.Add(ioLinkDeviceDescription.Identifier, parametersByIndex);
        return result2.Values;
    }

    public IDictionary<byte, IoLinkParameter> GetParametersDerivedFromProcessDataIn(IoLinkDeviceDescription ioLinkDeviceDescription, string idOfActiveProcessData)
    {
        tracing?.EnterService(ioLinkDeviceDescription, idOfActiveProcessData);
        if ((null == ioLinkDeviceDescription?.Identifier))
        {
            throw new ArgumentNullException(nameof(ioLinkDeviceDescription));
        }
        IDictionary<string, VariableDescription> processDataInVariableDescriptions = ioLinkDeviceDescription.GetProcessDataInVariableDescriptions();
        // The identifier is passed separately because the shared builder keys its cache by it.
        // Passing processDataInParameters selects which cache is filled.
        IDictionary<byte, IoLinkParameter> processDataParameters = GetProcessDataParameters(ioLinkDeviceDescription.Identifier, idOfActiveProcessData, processDataInVariableDescriptions, processDataInParameters);
        tracing?.LeaveService(processDataParameters);
        return processDataParameters;
    }

    public IDictionary<byte, IoLinkParameter> GetParametersDerivedFromProcessDataOut(IoLinkDeviceDescription ioLinkDeviceDescription, string idOfActiveProcessData)
    {
        tracing?.EnterService(ioLinkDeviceDescription, idOfActiveProcessData);
        if ((null == ioLinkDeviceDescription?.Identifier))
        {
            throw new ArgumentNullException(nameof(ioLinkDeviceDescription));
        }
        IDictionary<string, VariableDescription> processDataOutVariableDescriptions = ioLinkDeviceDescription.GetProcessDataOutVariableDescriptions();
        IDictionary<byte, IoLinkParameter> processDataParameters = GetProcessDataParameters(ioLinkDeviceDescription.Identifier, idOfActiveProcessData, processDataOutVariableDescriptions, processDataOutParameters);
        tracing?.LeaveService(processDataParameters);
        return processDataParameters;
    }

    public IoLinkParameter GetParameterDerivedFromVariableCollection(IoLinkDeviceDescription ioLinkDeviceDescription, IoLinkParameterAddress ioLinkParameterAddress)
    {
        tracing?.EnterService(ioLinkDeviceDescription, ioLinkParameterAddress);
        if ((null == ioLinkDeviceDescription?.Identifier))
        {
            throw new System.ArgumentNullException(nameof(ioLinkDeviceDescription));
        }
        if ((null == ioLinkParameterAddress))
        {
            throw new System.ArgumentNullException(nameof(ioLinkParameterAddress));
        }
        // Fills the cache on first use. If the description has no variables, nothing is cached,
        // the TryGetValue below fails, and null is returned.
        if ((false == this.parametersByAddress.ContainsKey(ioLinkDeviceDescription.Identifier)))
        {
            this.GetParametersDerivedFromVariableCollection(ioLinkDeviceDescription);
        }
        IoLinkParameter result = null;
        if (this.parametersByAddress.TryGetValue(ioLinkDeviceDescription.Identifier, out Dictionary<IoLinkParameterAddress, IoLinkParameter> ioLinkParameterByAddress))
        {
            if (ioLinkParameterByAddress.TryGetValue(ioLinkParameterAddress, out IoLinkParameter ioLinkParameter))
            {
                result = ioLinkParameter;
            }
        }
        tracing?.LeaveService(result);
        return result;
    }

    public IoLinkParameter GetParameterDerivedFromVariableCollection(IoLinkDeviceDescription ioLinkDeviceDescription, string variableId, byte? subIndex = null)
    {
        tracing?.EnterService(ioLinkDeviceDescription, variableId, subIndex);
        if ((null == ioLinkDeviceDescription?.Identifier))
        {
            throw new System.ArgumentNullException(nameof(ioLinkDeviceDescription));
        }
        if (variableId == null)
        {
            throw new ArgumentNullException(nameof(variableId));
        }
        if ((false == this.parametersByAddress.ContainsKey(ioLinkDeviceDescription.Identifier)))
        {
            this.GetParametersDerivedFromVariableCollection(ioLinkDeviceDescription);
        }
        IoLinkParameter result = null;
        // A missing sub-index means sub-index 0. For example, variableId "A" with subIndex null
        // returns the item stored under "A" at sub-index 0, or null if no such item exists.
        byte subIndexValue = subIndex ?? default(byte);
        if (this.parametersByVariableName.TryGetValue(ioLinkDeviceDescription.Identifier, out Dictionary<string, Dictionary<byte, IoLinkParameter>> ioLinkParameterByVariableName))
        {
            if (ioLinkParameterByVariableName.TryGetValue(variableId, out Dictionary<byte, IoLinkParameter> ioLinkParameterBySubIndex))
            {
                if (ioLinkParameterBySubIndex.TryGetValue(subIndexValue, out IoLinkParameter ioLinkParameter))
                {
                    result = ioLinkParameter;
                }
            }
        }
        tracing?.LeaveService(result);
        return result;
    }

    /// <summary>
    /// A null identifier is a no-op. Otherwise all four caches lose that device, and the next
    /// lookup rebuilds from whatever description it is given.
    /// </summary>
    public void Release(IoddIdentifier identifier)
    {
        tracing?.EnterService(identifier);
        if ((null != identifier))
        {
            if (this.parametersByAddress.ContainsKey(identifier))
            {
                this.parametersByAddress.Remove(identifier);
            }
            if (this.parametersByVariableName.ContainsKey(identifier))
            {
                this.parametersByVariableName.Remove(identifier);
            }
            if (this.processDataInParameters.ContainsKey(identifier))
            {
                this.processDataInParameters.Remove(identifier);
            }
            if (this.processDataOutParameters.ContainsKey(identifier))
            {
                this.processDataOutParameters.Remove(identifier);
            }
        }
        tracing?.LeaveService();
    }

    public SortedDictionary<byte, IoLinkParameter> GetAllParametersWithSameIndex(IoLinkDeviceDescription ioLinkDeviceDescription, ushort index)
    {
        tracing?.EnterService(ioLinkDeviceDescription, index);
        // SortedDictionary orders the result by sub-index. For example, items at index 60 with
        // sub-indices 3, 1 and 2 come back in the order 1, 2, 3.
        SortedDictionary<byte, IoLinkParameter> ioLinkParameters = new SortedDictionary<byte, IoLinkParameter>();
        // Null checking is left to the callee, which throws ArgumentNullException for a missing
        // description or identifier.
        IEnumerable<IoLinkParameter> allIoLinkParameters = this.GetParametersDerivedFromVariableCollection(ioLinkDeviceDescription);
        if (allIoLinkParameters != null)
        {
            foreach (IoLinkParameter parameter in allIoLinkParameters)
            {
                if (parameter.Address.Index == index)
                {
                    // Add would throw if two parameters with this index shared a sub-index. The
                    // address cache keeps addresses unique, so that does not happen here.
                    ioLinkParameters.Add(parameter.Address.SubIndex, parameter);
                }
            }
        }
        tracing?.LeaveService(ioLinkParameters);
        return ioLinkParameters;
    }

    /// <summary>
    /// The caller chooses which cache dictionary this reads and writes, so process data in and out
    /// share the building logic but keep separate caches.
    /// </summary>
    private static IDictionary<byte, IoLinkParameter> GetProcessDataParameters(IoddIdentifier identifier, string idOfActiveProcessData, IDictionary<string, VariableDescription> variableDescriptions, Dictionary<IoddIdentifier, Dictionary<string, Dictionary<byte, IoLinkParameter>>> allProcessDataParameters)
    {
        if ((false == allProcessDataParameters.ContainsKey(identifier)))
        {
            Dictionary<string, Dictionary<byte, IoLinkParameter>> processData = new Dictionary<string, Dictionary<byte, IoLinkParameter>>();
            // A null description map still caches an empty entry for the device, so later calls do
            // not try to rebuild it.
            if (variableDescriptions != null)
            {
                foreach (string id in variableDescriptions.Keys)
                {
                    VariableDescription variableDescription = variableDescriptions[id];
                    if (null != variableDescription)
                    {
                        Dictionary<byte, IoLinkParameter> variableItemDictionary = new Dictionary<byte, IoLinkParameter>();
                        if (variableDescription.VariableItemDescriptionList != null)
                        {
                            foreach (VariableItemDescription variableItem in variableDescription.VariableItemDescriptionList)
                            {
                                IoLinkParameter processDataInVariable = new IoLinkParameter(new IoLinkParameterAddress(variableDescription.Index, variableItem.SubIndex), variableItem);
                                variableItemDictionary.Add(variableItem.SubIndex, processDataInVariable);
                            }
                        }
                        // A variable without items is still registered under its id, with an empty
                        // sub-index map.
                        processData.Add(id, variableItemDictionary);
                    }
                }
            }
            allProcessDataParameters.Add(identifier, processData);
        }
        Dictionary<byte, IoLinkParameter> result = null;
        if (allProcessDataParameters.TryGetValue(identifier, out Dictionary<string, Dictionary<byte, IoLinkParameter>> idOfActiveProcessDataDictionary))
        {
            // An unknown id leaves result null.
            if (null != idOfActiveProcessData)
            {
                idOfActiveProcessDataDictionary.TryGetValue(idOfActiveProcessData, out result);
            }
            else
            {
                // With no active id, the first entry in dictionary enumeration order is used. An
                // empty map yields the default pair, whose Value is null.
                result = idOfActiveProcessDataDictionary.FirstOrDefault().Value;
            }
        }
        return result;
    }
}
}
