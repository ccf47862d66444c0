using System;

using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceIdentification;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.TargetSettings;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    /// <summary>
    /// Base for generators that emit data source compatibility attributes. Both properties return
    /// an empty string outside the compiler window from 3.5.1 up to but excluding 3.5.17, so
    /// inserting them there adds nothing.
    /// </summary>
    internal abstract class OriginalDataSourceTypeGenerator
    {
        #region data server attributes :
        //V3.5 RC0: 
        //Every structure and enum:
        //- must have identifier attribute {attribute 'OriginalDataSourceType' := 'original'} that identifies the item as an original one.
        //Every variable, method, property, action:
        //- must NOT have identifier attribute {attribute 'DataSourceHiddenItem'} for items which are added by the ElreVia system automatically.
        //- should have identifier attribute {attribute 'DataSourceHiddenItem'} for which are NOT added by the ElreVia system automatically.
        //For every FB incl. static FBs:
        //- must have the attribute {attribute 'DataSourceLanguageModelProvider' := 'xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx'} where xxxx is the GUID of the corresponding object.
        #endregion

        protected string CompatibilityOriginalDataserverTypeAttribute
        {
            get
            {
                string attrib = String.Empty;
                // Example: 3.5.16 emits {attribute 'OriginalDataSourceType' := 'original'}, while
                // 3.5.0 and 3.5.17 get the empty string.
                if (CompilerVersions.GE_V35_1 && !CompilerVersions.GE_V35_17)
                    attrib = String.Format("{{attribute '{0}' := 'original'}}", "OriginalDataSourceType");
                return attrib;
            }
        }

        protected string CompatibilityDataserverHiddenItemAttribute
        {
            get
            {
                string attrib = String.Empty;
                // Renders as {attribute 'DataSourceHiddenItem'} inside the same window.
                if (CompilerVersions.GE_V35_1 && !CompilerVersions.GE_V35_17)
                    attrib = String.Format("{{attribute '{0}'}}", "DataSourceHiddenItem");
                return attrib;
            }
        }
    }
}
