/*
 * Attribute that tags a class with a help target context and, optionally, an extra name. Both
 * values are fixed by the constructor and only read back through the two properties.
 */
using System;

namespace Lanrovel.Engineering.HelpManager.Contracts.Model
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class HelpContextTypeAttribute : Attribute
    {
        private readonly HelpTargetContext contextType;
        private readonly string name;

        /// <summary>
        /// Without arguments, ContextType stays 0, which is CommonModuleHelp, and Name stays null.
        /// </summary>
        public HelpContextTypeAttribute() { }

        public HelpContextTypeAttribute(HelpTargetContext contextType)
        {
            this.contextType = contextType;
        }

        /// <summary>
        /// used for LanrovelProductTypeNames
        /// </summary>
        public HelpContextTypeAttribute(HelpTargetContext contextType, string additionalName)
        {
            this.contextType = contextType;
            name             = additionalName;
        }

        public HelpTargetContext ContextType { get { return contextType; } }

        public string Name { get { return name; } }
    }
}
