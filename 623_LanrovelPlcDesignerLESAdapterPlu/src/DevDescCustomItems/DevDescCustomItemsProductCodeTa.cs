/*
 * Holds the parameter IDs and default product code for the product code editor. All of them are
 * fixed at construction. HasTaNumber is derived once from the product code parameter ID.
 */
using Lanrovel.PlcDesigner.LESAdapter.Contracts.DevDescCustomItems;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.DevDescCustomItems
{
    public class DevDescCustomItemsProductCodeTa : IDevDescCustomItemsProductCodeTa
    {
        public bool HasTaNumber { get; private set; }

        public DevDescCustomItemsProductCodeTa(bool showEditor, long parameterIDProductCode, uint defaultProductCode
                                             , long parameterIDName, long parameterIDVersion, long parameterIDDescription
                                             , long parameterIDManufacturer)
        {
            ShowEditor              = showEditor;
            ParameterIdProductCode  = parameterIDProductCode;
            DefaultProductCode      = defaultProductCode;
            ParameterIdName         = parameterIDName;
            ParameterIdVersion      = parameterIDVersion;
            ParameterIdDescription  = parameterIDDescription;
            ParameterIdManufacturer = parameterIDManufacturer;

            // Any negative ID means there is no TA number. For example, an ID of -1 gives false,
            // while 0 or 5 gives true. Setters are private and only the constructor assigns the
            // ID, so HasTaNumber cannot drift out of step with it.
            if (ParameterIdProductCode >= 0)
            {
                HasTaNumber = true;
            }
            else
            {
                HasTaNumber = false;
            }
        }

        #region IDevDescCustomItemsProductCodeTa

        public bool ShowEditor { get; private set; }

        public long ParameterIdProductCode  { get; private set; }
        public long ParameterIdName         { get; private set; }
        public long ParameterIdVersion      { get; private set; }
        public long ParameterIdDescription  { get; private set; }
        public long ParameterIdManufacturer { get; private set; }
        /// <summary>
        /// Unsigned, unlike the signed long parameter IDs, so it cannot carry the negative value
        /// used to mark "absent".
        /// </summary>
        public uint DefaultProductCode      { get; private set; }

        #endregion
    }
}
