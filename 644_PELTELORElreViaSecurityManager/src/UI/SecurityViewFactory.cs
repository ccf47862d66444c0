using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using System.Drawing;

namespace PELTELOR.ElreVia.SecurityManager.UI
{
    ///<summary>
    ///Creates a <see cref="SecurityScreen"/>
    ///</summary>
    [TypeGuid("{EFAFC78B-53E0-4528-9B19-3838D7D427CC}")]
    public class SecurityViewFactory : IViewFactory
    {
        #region IViewFactory Members

        ///<summary>
        ///Unique fixed identifier for this viewfactory.
        ///</summary>
        internal static readonly Guid SECURITY_SCREEN_FACTORY = new Guid("{EFAFC78B-53E0-4528-9B19-3838D7D427CC}");

        ///<summary>
        ///Identifier for the command that activates the security screen.
        ///</summary>
        internal static readonly Guid SECURITY_SCREEN_CMD = new Guid("{F3812737-3D28-455F-81E0-F85FCD212ABA}");

        ///<summary>
        ///See <see cref="IViewFactory.Create()"/>
        ///</summary>
        public IView Create()
        {
            // Each call builds a new SecurityScreen; no instance is cached or shared between
            // callers.
            return new SecurityScreen();
        }

        ///<summary>
        ///See <see cref="IViewFactory.Description"/>
        ///</summary>
        public string Description
        {
            // Name and description come from resources, so they follow the UI culture.
            get { return Resources.SecurityScreenDescription; }
        }

        ///<summary>
        ///See <see cref="IViewFactory.LargeIcon"/>
        ///</summary>
        public Icon LargeIcon
        {
            // The large and small icon properties return the same icon object, so they cannot be
            // told apart by size here.
            get { return UIHelper.ICON_SECURITY_SCREEN; }
        }

        ///<summary>
        ///See <see cref="IViewFactory.Name"/>
        ///</summary>
        public string Name
        {
            get { return Resources.SecurityScreenName; }
        }

        ///<summary>
        ///See <see cref="IViewFactory.SmallIcon"/>
        ///</summary>
        public Icon SmallIcon
        {
            get { return UIHelper.ICON_SECURITY_SCREEN; }
        }

        #endregion
    }
}
