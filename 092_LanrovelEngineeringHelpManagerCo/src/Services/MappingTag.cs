namespace Lanrovel.Engineering.HelpManager.Contracts.Services
{
    public enum MappingTag
    {
        /// <summary>
        /// Tag names used in the help-file mapping data.
        /// </summary>
        CommonModule,
        EncodedType,
        TechApp,
        DeviceLib,
        SoftwareProduct,
        HelpFileName,

        // Tags of the file identification in a help map; the name is the XML element name.
        Product,
        ClassName,
        TechnologicalApplicationId
    }
}
