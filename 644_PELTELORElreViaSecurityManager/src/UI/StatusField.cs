/*
 * A 24-pixel owner-drawn status bar field showing a security icon, in colour when the current user
 * signed in with a certificate that has a private key and grey otherwise. The constructor stores
 * the instance in the static Singleton and works out the initial state and the visibility, which
 * is true only when the certificate provider is the default one. UpdateState, reachable through
 * Singleton, changes the state and raises NeedsRedraw until the next Draw clears it. Reading
 * DoubleClickCommand opens the security screen as a side effect and returns null.
 */
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using _3S.ElreVia.SecurityManager;

namespace PELTELOR.ElreVia.SecurityManager.UI
{
    [TypeGuid("{73C99F4C-2602-4FED-8C77-56E104F2553D}")]
    public class StatusField : IOwnerDrawnStatusField, IStatusField
    {
        /// <summary>
        /// Holds the most recently constructed instance; each new StatusField overwrites it.
        /// </summary>
        internal static StatusField Singleton;
        bool _bUserAuthenticated;
        bool _bNeedsRedraw;
        readonly bool _bVisible;

        public StatusField()
        {
            Singleton = this;
            if (SecurityManager.Singleton.X509CertificateProvider is DefaultX509CertificateProvider)
            {
                _bVisible = true;
            }
            try
            {
                // The user counts as authenticated only if they are an X509User with a signature
                // thumbprint and the provider returns a secured-login certificate with a private
                // key; any exception leaves the flag false, giving the grey icon.
                if (SecurityManager.Singleton.CurrentUser is X509User && !string.IsNullOrEmpty(SecurityManager.Singleton.CurrentUser2.SignatureThumbprint))
                {
                    System.Security.Cryptography.X509Certificates.X509Certificate2 cert = SecurityManager.Singleton.X509CertificateProvider.GetCertForThumbprint(Core.Security.X509UseCase.SecuredLogin, SecurityManager.Singleton.CurrentUser2.SignatureThumbprint);
                    if (cert != null && cert.HasPrivateKey)
                    {
                        _bUserAuthenticated = true;
                    }
                }
            }
            catch
            {
                // swallow, not so important
            }
        }

		public ICommand DoubleClickCommand
		{
            // Tries the standard command when the command manager supports ICommandManager2,
            // ignoring its errors; otherwise opens the view through the frame if one exists, and
            // otherwise does nothing.
            get
            {
                ICommandManager2 cmdMgr = APEnvironment.Engine.CommandManager as ICommandManager2;
                if (cmdMgr != null)
                {
                    try
                    {
                        cmdMgr.ExecuteStandardCommand(SecurityViewFactory.SECURITY_SCREEN_CMD, false);
                    }
                    catch
                    {
                        // swallow
                    }
                }
                else if (APEnvironment.Engine.Frame != null)
                {
                    APEnvironment.Engine.Frame.OpenView(SecurityViewFactory.SECURITY_SCREEN_FACTORY, null);
                }
				return null;
            }
		}

		public System.Drawing.Color BackColor
		{
			get { return Color.Transparent; }
		}

		public System.Drawing.Color ForeColor
		{
			get { return Color.Transparent; }
		}

		public bool Visible
		{
			get { return _bVisible; }
		}

		public int Width
		{
			get { return 24; }
		}

		public void Draw(Graphics g, Rectangle rect)
		{
            if (_bUserAuthenticated)
            { 
			  // Draws the 16x16 icon at the top-left of rect without scaling; the rest of the
			  // 24-pixel width stays empty.
			  g.DrawIconUnstretched(UIHelper.ICON_SECURITY_SCREEN, new Rectangle(rect.X, rect.Y, 16, 16));
            }
            else
            {
              g.DrawIconUnstretched(UIHelper.ICON_SECURITY_SCREEN_GREY, new Rectangle(rect.X, rect.Y, 16, 16));
            }
            // Cleared after drawing so NeedsRedraw is true only between an UpdateState call and
            // the next Draw.
            _bNeedsRedraw = false;
		}

        #region IOwnerDrawnStatusField Members

        public bool NeedsRedraw
        {
            get { return _bNeedsRedraw; }
        }

        #endregion

        internal void UpdateState(bool bUserAuthenticated)
        {
            _bUserAuthenticated = bUserAuthenticated;
            _bNeedsRedraw = true;
        }
    }
}
