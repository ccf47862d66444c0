/*
 * Contract for checking whether an IEC type and a UA type are compatible, and for looking up a UA
 * type.
 */
namespace Lanrovel.OpcUaModel.Mapping.Contracts
{
    public interface ICompatibleTypeInfoProvider
    {
        bool IsTypeCompatible(string uaDataType, string iecDataType);

        string GetCompatibleUaDataType(string iecType);
    }

    
}
