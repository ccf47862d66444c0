namespace Lanrovel.Communication.Ld2.Service.Contracts.Handles;

/// <summary>
/// Names the CLR type that an <see cref="ItemDataType"/> code stands for.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class ItemDataTypeAttribute : Attribute
{
    public ItemDataTypeAttribute(Type type)
    {
        Type = type;
    }

    public Type Type { get; }
}
