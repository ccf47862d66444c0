namespace Lanrovel.Safety.DescriptionManager.Model;

using Lanrovel.Safety.Model;

/// <summary>
/// Container for information about code parameters.
/// </summary>
/// <seealso cref="ICodeParameter" />
internal class CodeParameter : ICodeParameter
{
    /// <summary>
    /// Initializes a new instance of the <see cref="CodeParameter"/> class.
    /// </summary>
    /// <param name="code">Code.</param>
    /// <param name="subCode">Sub code.</param>
    /// <param name="dataLength">Data length.</param>
    public CodeParameter(int code, int subCode, int dataLength)
    {
        // All three values are fixed at construction, because the setters are private.
        this.Code = code;
        this.SubCode = subCode;
        this.DataLength = dataLength;
    }

    /// <summary>
    /// Gets code number.
    /// </summary>
    public int Code { get; private set; }

    /// <summary>
    /// Gets sub code number.
    /// </summary>
    public int SubCode { get; private set; }

    /// <summary>
    /// Gets data length.
    /// </summary>
    public int DataLength { get; private set; }
}
