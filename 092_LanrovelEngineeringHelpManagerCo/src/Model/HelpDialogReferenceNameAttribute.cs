/*
 * Attribute that attaches one name to a class; only the constructor sets it, and the parameterless
 * form leaves Name null.
 */
using System;

namespace Lanrovel.Engineering.HelpManager.Contracts.Model
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class HelpDialogReferenceNameAttribute : Attribute
    {
        private readonly string name;

        public HelpDialogReferenceNameAttribute() { }

        public HelpDialogReferenceNameAttribute(string name)
        {
            this.name = name;
        }

        public string Name { get { return name; } }
    }
}
