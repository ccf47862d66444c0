/*
 * Describes the command category that every breakpoint command reports as its Category, supplying
 * localized text and a description, with its Guid read from the class's own attribute.
 */
namespace PELTELOR.ElreVia.Breakpoints
{
    using System;

    using PELTELOR.ElreVia.Core.Commands;
    using PELTELOR.ElreVia.Core.Components;

    [TypeGuid("{E35DE37D-BA0A-4096-BD8D-77E39CDF85BC}")]
    public class BreakpointCommandCategory : ICommandCategory
    {
        /// <summary>
        /// Read once by reflection from the TypeGuid attribute above; indexing [0] throws if that
        /// attribute is removed.
        /// </summary>
        public static Guid TypeGuid { get; } = ((TypeGuidAttribute)(typeof(BreakpointCommandCategory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0])).Guid;

        public string Text
        {
            get { return Strings.BreakpointCommandCategoryText; }
        }

        public string Description
        {
            get { return Strings.BreakpointCommandCategoryDescription; }
        }
    }
}
