namespace Lanrovel.OpcUaModel.InformationModel.Project
{
    public static class BaseModelConstants
    {
        /// <summary>
        ///     Name of folder containing the main base models like OpcUa and areas.
        /// </summary>
        public const string BaseModelsFolder = "BaseModels";

        /// <summary>
        /// OPC UA base namespace URI; the trailing slash is part of the identifier.
        /// </summary>
        public const string OpcUaBaseModelUrl = "http://opcfoundation.org/UA/";
    }
}
