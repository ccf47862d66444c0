namespace Lanrovel.Engineering.StrategyLibrary.Logbook
{
/// <summary>
/// Diagnosis message parameter
/// </summary>
internal class MessageParameter
{
    /// <summary>
    /// Parameterless form leaves Type at its first member, Integer8, and Value null.
    /// </summary>
    public MessageParameter()
    {
    }

    public MessageParameter(ParameterType type, object value)
    {
        this.Type = type;
        this.Value = value;
    }

    /// <summary>
    /// Type enumeration of message parameter
    /// </summary>
    public enum ParameterType
    {
        Integer8,
        Integer16,
        Integer32,
        Unsigned8,
        Unsigned16,
        Unsigned32,
        AsciiString,
        StringReference
    }

    /// <summary>
    /// Type of message parameter
    /// </summary>
    public ParameterType Type { get; set; }

    /// <summary>
    /// Value of message parameter
    /// </summary>
    public object Value { get; set; }

    /// <summary>
    /// Size of message parameter in bytes
    /// </summary>
    public int Size
    {
        // Gives the byte width of the parameter within a message.
        get
        {
            switch (this.Type)
            {
                case ParameterType.Integer8:
                case ParameterType.Unsigned8:
                    return 1;
                case ParameterType.Integer16:
                case ParameterType.Unsigned16:
                    return 2;
                case ParameterType.Integer32:
                case ParameterType.Unsigned32:
                    return 4;
                case ParameterType.AsciiString:
                    // String size is its character count, so Value must be a non-null string here
                    // or the cast throws.
                    return ((string)this.Value).Length;
                case ParameterType.StringReference:
                    // A string reference is a two-byte identifier, not the text itself.
                    return 2;
                default:
                    return 0;
            }
        }
    }

    /// <summary>
    /// Identifies if the parameter is an integer
    /// </summary>
    public bool IsInteger => this.Type == ParameterType.Integer8 ||
                      this.Type == ParameterType.Integer16 ||
                      this.Type == ParameterType.Integer32;

    /// <summary>
    /// Identifies if the parameter is an unsigned integer
    /// </summary>
    public bool IsUnsigned => this.Type == ParameterType.Unsigned8 ||
                       this.Type == ParameterType.Unsigned16 ||
                       this.Type == ParameterType.Unsigned32;
}
}
