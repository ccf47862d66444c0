/*
 * Shared base of the description contracts: a settable name and a preview flag.
 */
namespace Lanrovel.Model.Device
{
    public interface IDescription
    {
        string Name { get; set; }

        bool IsPreview { get; }
    }
}
