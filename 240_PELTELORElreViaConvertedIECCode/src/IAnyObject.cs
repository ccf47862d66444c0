namespace PELTELOR.ElreVia.ConvertedIECCode
{
    /// <summary>
    /// A converted IEC value of type ANY (a pointer to any object); the generated visualization's client data (170)
    /// returns its paint buffer and drawing context as one. In no part; written from its callers, which only pass it on.
    /// </summary>
    public interface IAnyObject
    {
    }
}
