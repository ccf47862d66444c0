/*
 * Wraps a numeric file handle; zero means no handle (IsEmpty), and ToString prints it as
 * f-<value>.
 */
namespace Lanrovel.Communication.Ld2.Service.Driver.Contracts.Files
{
    public readonly struct FileHandle
    {
        public FileHandle(uint value)
        {
            Value = value;
        }

        public bool IsEmpty => Value == 0;

        public uint Value { get; }

        public override string ToString() => $"f-{Value}";
    }
}
