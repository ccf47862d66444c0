/*
 * An item known by Id and tied to the connection it belongs to.
 */
namespace Lanrovel.Model.Communication
{
    public interface IItem
    {
        string Id { get; }

        IConnection Connection { get; }
    }
}
