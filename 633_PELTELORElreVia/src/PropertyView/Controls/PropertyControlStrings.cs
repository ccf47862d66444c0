// The strings of the property view, read from PropertyControlStrings.resx beside this file (the designer file of that
// resource was not part of the first commit; written from the names its callers read).
namespace PELTELOR.ElreVia.PropertyView.Controls
{
    using System.Globalization;
    using System.Resources;

    internal static class PropertyControlStrings
    {
        private static ResourceManager s_resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (s_resourceManager == null)
                    s_resourceManager = new ResourceManager("PELTELOR.ElreVia.PropertyView.Controls.PropertyControlStrings", typeof(PropertyControlStrings).Assembly);
                return s_resourceManager;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string PropertyControl_Show_AllCategories
        {
            get { return ResourceManager.GetString("PropertyControl_Show_AllCategories", Culture); }
        }

        internal static string DropDown_StyleValue
        {
            get { return ResourceManager.GetString("DropDown_StyleValue", Culture); }
        }

        internal static string ElementAttributeError
        {
            get { return ResourceManager.GetString("ElementAttributeError", Culture); }
        }

        internal static string InvalidInput_OutOfRange_Err
        {
            get { return ResourceManager.GetString("InvalidInput_OutOfRange_Err", Culture); }
        }

        internal static string Range32Cell_OutOfRangeException_Text
        {
            get { return ResourceManager.GetString("Range32Cell_OutOfRangeException_Text", Culture); }
        }
    }
}
