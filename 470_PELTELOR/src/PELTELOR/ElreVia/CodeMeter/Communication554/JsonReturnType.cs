namespace PELTELOR.ElreVia.CodeMeter.Communication554
{
    /// <summary>
    /// Result of a request to the license gateway
    /// </summary>
    public enum JsonReturnType
    {
        /// <summary>
        /// Numeric values match the public WibuLcGatewayApi enum of the same name.
        /// </summary>
        Ok = 0,
        ClientError = 1,
        TemporarilyUnreachable = 2,
        ServerError = 3,
        ServerNotFound = 4,
        ServerFormatError = 5,
        UnknownError = 6
    }
}
