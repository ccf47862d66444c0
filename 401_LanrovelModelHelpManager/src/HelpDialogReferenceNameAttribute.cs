/*
 * Tags a class with a single read-only name string supplied at construction.
 */
using System;

namespace Lanrovel.Model.HelpManager
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class HelpDialogReferenceNameAttribute : Attribute
    {
        private readonly string name;

        /// <summary>
        /// Without an argument, Name returns null.
        /// </summary>
        public HelpDialogReferenceNameAttribute() { }

        public HelpDialogReferenceNameAttribute(string name)
        {
            this.name = name;
        }

        public string Name => this.name;
    }
}
