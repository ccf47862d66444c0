/*
 * Creates breakpoint views for the host's view system: Create returns a new BreakpointView, name
 * and description come from localized strings, and the icon comes from an embedded resource.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Breakpoints
{
    [TypeGuid("{DF48A931-91FB-4e9e-B733-A80EEE0654BA}")]
    public class BreakpointViewFactory : IViewFactory
    {
        /// <summary>
        /// Read once by reflection from the class's TypeGuid attribute; indexing [0] throws during
        /// type initialization if the attribute is removed.
        /// </summary>
        public static Guid TypeGuid { get; } = ((TypeGuidAttribute)typeof(BreakpointViewFactory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;

        public IView Create()
        {
            return new BreakpointView();
        }

        public string Description
        {
            get { return Strings.BreakpointViewFactoryDescription; }
        }
        public string Name
        {
            get { return Strings.BreakpointViewFactoryName; }
        }
        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }
        public Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.Breakpoints.Resources.BreakpointViewSmall.ico"); }
        }
    }
}
