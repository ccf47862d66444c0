/*
 * Creates call stack views: Create returns a new CallstackView, text comes from localized strings,
 * and both icon sizes come from one embedded icon resource.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Breakpoints
{
    [TypeGuid("{3060F8FC-A541-4840-A60F-3E4CF3FAB824}")]
    public class CallstackViewFactory : IViewFactory
    {
        /// <summary>
        /// Read once from the attribute above; ViewCallstackCommand passes this GUID to the frame
        /// to open the view.
        /// </summary>
        public static Guid TypeGuid { get; } = ((TypeGuidAttribute)typeof(CallstackViewFactory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;

        public IView Create()
        {
            return new CallstackView();
        }

        public string Description
        {
            get { return Strings.CallstackViewFactoryDescription; }
        }
        public string Name
        {
            get { return Strings.CallstackViewFactoryDescription; }
        }
        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }
        public Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.Breakpoints.Resources.CallstackViewSmall.ico"); }
        }
    }
}
