// Written from the callers in this part (declared by no part): the caching strategies of the loaded
// information models and the transaction cache a host object opens around a batch of loads.
using System;
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.OpcUaDataModel.Infrastructure.Caching
{
    internal interface ICachingStrategy<TKEY, TVALUE> where TVALUE : class
    {
        void Add(TKEY key, TVALUE value);

        bool TryGetValue(TKEY key, out TVALUE value);
    }
}

namespace ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel.Caching
{
    internal enum CachingStrategy
    {
        WeakReferences,
        Transaction
    }
}

namespace ELREVIA.OpcUaDataModel
{
    /// <summary>While an instance lives, loaded information models stay cached; disposing it returns to weak caching.</summary>
    [ReleasedInterface]
    public interface IInformationModelCache : IDisposable
    {
    }

    /// <summary>The project object that holds a PLC information model bound to an OPC UA information model.</summary>
    [ReleasedInterface]
    public interface IOpcUaDataModelObject
    {
    }
}
