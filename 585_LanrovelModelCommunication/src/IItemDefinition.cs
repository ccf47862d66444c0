/*
 * An item definition known by Id, with an active flag callers can set.
 */
namespace Lanrovel.Model.Communication
{
    public interface IItemDefinition
    {
        string Id { get; }

        bool IsActive { get; set; }
    }
}
