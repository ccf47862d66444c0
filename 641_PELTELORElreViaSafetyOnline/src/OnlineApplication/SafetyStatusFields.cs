/*
 * Three customizations of standard text status fields, each tied to one original field by GUID,
 * that take over text, color, width and visibility for the active application. The first two act
 * only while the active safety application is online, the third while a safety application is
 * active. When that check fails, the original field's values pass through. Each looks up the
 * SafetyOnlineApplication of the primary project's active application, and a null lookup falls
 * back to original or empty values. SafetyAppStatusField carries state between calls, because
 * GetWidth uses a flag set by the last GetText.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Online;
using PELTELOR.ElreVia.SafetyOnline.OnlineDevice;
using PELTELOR.ElreVia.SafetyOnline.SK1;

namespace PELTELOR.ElreVia.SafetyOnline.OnlineApplication
{
    [TypeGuid("{119BC0EC-C159-4311-9E66-1DA6E0281A65}")]
    public class SafetyAppStatusField : ICustomizedTextStatusField
    {
        /// <summary>
        /// Extra width while the waiting-for-confirmation text is shown; an original width of 100
        /// becomes 244.
        /// </summary>
        private const int ADDITIONAL_WIDTH = 144;
        /// <summary>
        /// Written by GetText and read by GetWidth. When the app is not online, GetText returns
        /// before resetting it, so it keeps its last value.
        /// </summary>
        private bool _increaseWidth = false;
        /// <summary>
        /// GUID of the standard application status field this class customizes.
        /// </summary>
        private Guid _guidAppStatusField = new Guid("{0D56E415-C96C-4c71-AFFA-D1CC10779A87}");

        #region Constructor

        public SafetyAppStatusField()
        {
        }

        #endregion

        #region ICustomizedStatusField Members

        /// <summary>
        /// Replaces the text with the uppercased exit text when the application is aborted, or with
        /// the uppercased waiting text when it awaits confirmation. Any other state keeps the
        /// original text.
        /// </summary>
        public string GetText(ITextStatusField originalStatusField)
        {
            if (CommHelper.CheckIfActiveSafetyAppIsOnline() == false)
            {
                return originalStatusField.Text;
            }

            // Cleared on every online call, so only the waiting state widens the field.
            _increaseWidth = false;
            string text = originalStatusField.Text;

            // Check the state of the SafetyApp
            Guid appGuid = APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;
            SafetyOnlineApplication safetyStatusOnlineApp = CommHelper.GetSafetyStatusOnlineApp(appGuid);

            if (safetyStatusOnlineApp != null)
            {
                if (safetyStatusOnlineApp.SafetyOnlineAppState == SrtsOnlineApplicationState.ABORTED)
                {
                    text = ResourcesSK1.AppStateExit.ToUpper();
                }
                else if (safetyStatusOnlineApp.SafetyOnlineAppState == SrtsOnlineApplicationState.WAITING_FOR_CONFIRMATION)
                {
                    _increaseWidth = true;
                    text = Strings.WaitingForConfirmation.ToUpper();
                }
            }

            return text;
        }

        #endregion

        #region IHasOriginalStatusFieldGuid Members

        public Guid OriginalStatusFieldGuid
        {
            get { return _guidAppStatusField; }
        }

        #endregion

        #region ICustomizedTextStatusField Members

        public Color GetForeColor(IStatusField originalStatusField)
        {
            return originalStatusField.ForeColor;
        }

        /// <summary>
        /// Only an aborted online application turns the field red; every other case keeps the
        /// original color.
        /// </summary>
        public Color GetBackColor(IStatusField originalStatusField)
        {
            if (CommHelper.CheckIfActiveSafetyAppIsOnline() == false)
            {
                return originalStatusField.BackColor;
            }

            Color backColor = originalStatusField.BackColor;

            // If the application is aborted -> set the color
            Guid deviceOrAppObjectGuid = APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;
            SafetyOnlineApplication safetyStatusOnlineApp = CommHelper.GetSafetyStatusOnlineApp(deviceOrAppObjectGuid);

            if ((safetyStatusOnlineApp != null) && (safetyStatusOnlineApp.SafetyOnlineAppState == SrtsOnlineApplicationState.ABORTED))
            {
                backColor = Color.Red;
            }

            return backColor;
        }

        /// <summary>
        /// Depends on GetText having run first for the current state.
        /// </summary>
        public int GetWidth(IStatusField originalStatusField)
        {
            if (_increaseWidth)
            {
                // Set the width depending on the length of the new safety text
                return originalStatusField.Width + ADDITIONAL_WIDTH;
            }

            // Set the width of the original safety text
            return originalStatusField.Width;
        }

        /// <summary>
        /// Hides the field for INVALID or NOTLOADED states. Any other state shows it, and so does a
        /// null application lookup.
        /// </summary>
        public bool IsVisible(IStatusField originalStatusField)
        {
            if (CommHelper.CheckIfActiveSafetyAppIsOnline() == false)
            {
                return originalStatusField.Visible;
            }

            Guid appGuid = APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;
            SafetyOnlineApplication safetyStatusOnlineApp = CommHelper.GetSafetyStatusOnlineApp(appGuid);

            if (safetyStatusOnlineApp != null)
            {
                // NOLOAD OR INVALID -> do not show the safety state
                if (safetyStatusOnlineApp.SafetyOnlineAppState == SrtsOnlineApplicationState.INVALID ||
                       safetyStatusOnlineApp.SafetyOnlineAppState == SrtsOnlineApplicationState.NOTLOADED)
                {
                    return false;
                }
            }

            return true;
        }

        public ICommand GetDoubleClickCommand(IStatusField originalStatusField)
        {
            return originalStatusField.DoubleClickCommand;
        }

        #endregion
    }

    /// <summary>
    /// Customizes the operating status field, showing the safety application's operating mode and
    /// coloring it by safety state.
    /// </summary>
    [TypeGuid("{37B3F412-2A5D-4bc1-9A8C-D82F6EF7C499}")]
    public class SafetyOperatingStatusField : ICustomizedTextStatusField
    {
        private Guid _guidOperatingStatusField = new Guid("{79848691-21E2-4031-B4E3-336445711BC9}");

        #region Constructor

        public SafetyOperatingStatusField()
        {
        }

        #endregion

        #region ICustomizedStatusField Members

        /// <summary>
        /// Returns OperatingModeInfo while online, or an empty string when no application object is
        /// found.
        /// </summary>
        public string GetText(ITextStatusField originalStatusField)
        {
            if (CommHelper.CheckIfActiveSafetyAppIsOnline() == false)
            {
                return originalStatusField.Text;
            }

            // Check the state of the SafetyApp
            Guid appGuid = APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;
            SafetyOnlineApplication safetyStatusOnlineApp = CommHelper.GetSafetyStatusOnlineApp(appGuid);

            if (safetyStatusOnlineApp != null)
            {
                return safetyStatusOnlineApp.OperatingModeInfo;
            }
            else  
            {
                return string.Empty;
            }
        }

        #endregion

        #region IHasOriginalStatusFieldGuid Members

        public Guid OriginalStatusFieldGuid
        {
            get { return _guidOperatingStatusField; }
        }

        #endregion

        #region ICustomizedTextStatusField Members

        public Color GetForeColor(IStatusField originalStatusField)
        {
            return originalStatusField.ForeColor;
        }

        /// <summary>
        /// Starts from the unsafe color and checks cases in order. Tele mode gives transparent,
        /// then non-debug mode gives the safe color, then debug mode with an IDLE device gives
        /// transparent. Example: debug mode, not tele, device not IDLE keeps the unsafe color.
        /// </summary>
        public Color GetBackColor(IStatusField originalStatusField)
        {
            if (CommHelper.CheckIfActiveSafetyAppIsOnline() == false)
            {
                return originalStatusField.BackColor;
            }

            // Check the state of the SafetyApp
            Guid appGuid = APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;
            SafetyOnlineApplication safetyStatusOnlineApp = CommHelper.GetSafetyStatusOnlineApp(appGuid);

            if (safetyStatusOnlineApp == null)
            {
                // No application available
                return originalStatusField.BackColor;
            }

            Color backColor = APEnvironment.SafetyColors.Colors.SafetyColorOnlineDeviceStateUnsafe;

            if (safetyStatusOnlineApp.IsTeleMode == true)
            {
                // Tele mode is not considered
                backColor = Color.Transparent;
            }
            else if (safetyStatusOnlineApp.IsDebugMode == false)
            {
                // Startup mode is also safe
                backColor = APEnvironment.SafetyColors.Colors.SafetyColorOnlineDeviceStateSafe;
            }
            else if (safetyStatusOnlineApp.SafetyOnlineDeviceState == SrtsOnlineDeviceState.IDLE)
            {
                // IDLE mode is nor OK, but safe
                backColor = Color.Transparent;
            }

            return backColor;
        }

        public int GetWidth(IStatusField originalStatusField)
        {
            return originalStatusField.Width;
        }

        /// <summary>
        /// While online, the field is shown whatever the application state.
        /// </summary>
        public bool IsVisible(IStatusField originalStatusField)
        {
            if (CommHelper.CheckIfActiveSafetyAppIsOnline() == false)
            {
                return originalStatusField.Visible;
            }

            // Always visible
            return true;
        }

        public ICommand GetDoubleClickCommand(IStatusField originalStatusField)
        {
            return originalStatusField.DoubleClickCommand;
        }

        #endregion
    }

    /// <summary>
    /// Customizes the code status field to show a flow-control marker. It is gated on a safety
    /// application being active, not on it being online.
    /// </summary>
    [TypeGuid("{575C4FED-3C15-4100-8CE9-740EE72DAED8}")]
    public class SafetyCodeStatusField : ICustomizedTextStatusField
    {
        private Guid _guidCodeStatusField = new Guid("{D065F7D0-98D8-4c38-81E7-A0D7A6EB93DC}");

        #region Constructor

        public SafetyCodeStatusField()
        {
        }

        #endregion

        #region ICustomizedStatusField Members

        /// <summary>
        /// Shows the flow-control text only when the found application has flow control enabled;
        /// otherwise the text is empty.
        /// </summary>
        public string GetText(ITextStatusField originalStatusField)
        {
            if (CommHelper.CheckIfSafetyAppIsActive() == false)
            {
                return originalStatusField.Text;
            }

            // Check the state of the SafetyApp
            Guid appGuid = APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;
            SafetyOnlineApplication safetyStatusOnlineApp = CommHelper.GetSafetyStatusOnlineApp(appGuid);

            if (safetyStatusOnlineApp != null)
            {
                if (safetyStatusOnlineApp.FlowControlEnabled)
                {
                    return Strings.OnlineStatus_FlowControl;
                }
                else
                {
                    return string.Empty;
                }
            }
            else
            {
                return string.Empty;
            } 
        }

        #endregion

        #region IHasOriginalStatusFieldGuid Members

        public Guid OriginalStatusFieldGuid
        {
            get { return _guidCodeStatusField; }
        }

        #endregion

        #region ICustomizedTextStatusField Members

        public Color GetForeColor(IStatusField originalStatusField)
        {
            return originalStatusField.ForeColor;
        }

        /// <summary>
        /// Colors, width and the double-click command are always taken from the original field.
        /// </summary>
        public Color GetBackColor(IStatusField originalStatusField)
        {
            return originalStatusField.BackColor;
        }

        public int GetWidth(IStatusField originalStatusField)
        {
            return originalStatusField.Width;
        }

        /// <summary>
        /// Shown whenever a safety application is active, even when the text is empty.
        /// </summary>
        public bool IsVisible(IStatusField originalStatusField)
        {
            if (CommHelper.CheckIfSafetyAppIsActive() == false)
            {
                return originalStatusField.Visible;
            }

            // Always visible
            return true;

        }

        public ICommand GetDoubleClickCommand(IStatusField originalStatusField)
        {
            return originalStatusField.DoubleClickCommand;
        }

        #endregion

    }
}
