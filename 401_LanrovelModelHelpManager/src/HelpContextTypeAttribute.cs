/*
 * Attaches a help context category, and optionally an extra name, to a class as read-only metadata
 * that can be set only through the constructors.
 */
using System;

namespace Lanrovel.Model.HelpManager
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class HelpContextTypeAttribute : Attribute
    {
        private readonly HelpTargetContext contextType;
        private readonly string name;

        /// <summary>
        /// With no arguments, ContextType stays at CommonModuleHelp, the enum's zero value, and
        /// Name stays null.
        /// </summary>
        public HelpContextTypeAttribute() { }

        public HelpContextTypeAttribute(HelpTargetContext contextType)
        {
            this.contextType = contextType;
        }

        public HelpContextTypeAttribute(HelpTargetContext contextType, string additionalName)
        {
            this.contextType = contextType;
            this.name = additionalName;
        }

        public HelpTargetContext ContextType => this.contextType;

        public string Name => this.name;
    }
}
