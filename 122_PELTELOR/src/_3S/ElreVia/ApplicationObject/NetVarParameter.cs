/*
 * Wraps one function-block input that the network-variable library marks as a configurable
 * setting. The input's attributes supply its name, type, default and unique-task-id flag. A value
 * set by the user is held here and falls back to the default, which an OEM customization entry can
 * override.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.ApplicationObject
{
    public class NetVarParameter : INetVarParameter
    {
        public const string NETVARATTR_SETTING = "NetVarSetting";
        public const string NETVARATTR_DEFAULTVALUE = "DefaultValue";
        public const string NETVARATTR_TYPE = "Type";
        public const string NETVARATTR_UNIQUETASKID = "UniqueTaskId";

        public NetVarParameter(ISignature sign, IVariable var)
        {
            _sign = sign;
            _var = var;
        }
 
        #region | private member |
        private readonly ISignature _sign;
        private readonly IVariable _var;
        private string _stValue = string.Empty;
        #endregion

        #region INetVarParameter Member

        public string Name
        {
            get {return _var.GetAttributeValue(NETVARATTR_SETTING);}
        }

        public string Type
        {
            get { return _var.GetAttributeValue(NETVARATTR_TYPE); }
        }

        /// <summary>
        /// An empty stored value means unset, so assigning string.Empty returns the parameter to
        /// its default.
        /// </summary>
        public string Value    
        {
            get {
                if (_stValue != string.Empty)
                    return _stValue;

                return DefaultValue;
            }
            set {_stValue = value;} 
        }

        /// <summary>
        /// A non-empty entry in the "NetVarUDP" OEM customization section, under this parameter's
        /// name, takes precedence. A missing or empty entry falls through to the input's
        /// DefaultValue attribute. The lookup repeats on every read.
        /// </summary>
        public string DefaultValue
        {
            get
            {
                if (APEnvironment.Engine.OEMCustomization.HasValue("NetVarUDP", Name))
                {
                    string stOEMValue = APEnvironment.Engine.OEMCustomization.GetStringValue("NetVarUDP", Name);
                    if (!string.IsNullOrEmpty(stOEMValue))
                        return stOEMValue;
                }
                return _var.GetAttributeValue(NETVARATTR_DEFAULTVALUE);
            }
        }
        public bool IsUniqueTaskId()
        {
            return _var.HasAttribute(NETVARATTR_UNIQUETASKID);
        }

        public string VariableName
        {
            get {return _var.OrgName;}
        }

        public ISignature Signature 
        { 
            get {return _sign;}
        }

        #endregion
    }
}
