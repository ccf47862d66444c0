using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.OnlineManager
{
	/// <summary>
	/// Carries the component fields of one runtime notification to the details callback. The dialog
	/// text and info text are not kept here.
	/// </summary>
	public class RuntimeNotificationEventArgs : EventArgs
	{
		string _sCmpName;
		uint _uiCmpId;
		int _iClassID;
		int _iErrorID;
		int _iInfoID;

		public RuntimeNotificationEventArgs(string sCmpName, uint uiCmpId, int iClassID, int iErrorID, int iInfoID)
		{
			this._sCmpName = sCmpName;
			this._uiCmpId = uiCmpId;
			this._iClassID = iClassID;
			this._iErrorID = iErrorID;
			this._iInfoID = iInfoID;
		}

		/// <summary>
		/// Built on each read from the localized format string. The format placeholders must follow
		/// this argument order: component name, component id, class id, error id, info id.
		/// </summary>
		public string Details
		{
			get
			{
				PELTELOR.ElreVia.Utilities.LStringBuilder stbDetails = new PELTELOR.ElreVia.Utilities.LStringBuilder();
				stbDetails.AppendFormat(Strings.RuntimeNotificationDetails, this._sCmpName, this._uiCmpId, this._iClassID, this._iErrorID, this._iInfoID);
				return stbDetails.ToString();
			}
		}
	}
	
	public class RuntimeNotificationHandler : IRuntimeNotificationHandler
	{
		/// <summary>
		/// Handed to the *WithDetails calls as the details callback. It expects e to be the
		/// RuntimeNotificationEventArgs registered with that message.
		/// </summary>
		public void OnRuntimeNotificationDetails(object sender, EventArgs e)
		{
			RuntimeNotificationEventArgs details = e as RuntimeNotificationEventArgs;
			APEnvironment.MessageService.Information(details.Details, "InfoRuntimeNotificationEventArgs");
		}
		/// <summary>
		/// Exception raised during runtime operation
		/// </summary>
		/// <param name="sDialogText">Message text displayed in dialog to user</param>
		/// <param name="sCmpName">Name of the software component (FC, FB) that caused the notification</param>
		/// <param name="uiCmpId">Number of the corresponding function block instance</param>
		/// <param name="iClassID">Class ID of the related function block</param>
		/// <param name="iErrorID">Error ID of the corresponding function block instance</param>
		/// <param name="iInfoID">Additional info value of the corresponding function block instance</param>
		/// <param name="sInfoText">Additional info text</param>
		public void Exception(string sDialogText, string sCmpName, uint uiCmpId,
			int iClassID, int iErrorID, int iInfoID, string sInfoText)
		{
			// An exception is reported exactly like an error, with the same category and the same
			// details view.
			Error(sDialogText, sCmpName, uiCmpId, iClassID, iErrorID, iInfoID, sInfoText);
		}

		/// <summary>
		/// Error raised during runtime operation
		/// </summary>
		/// <param name="sDialogText">Message text displayed in dialog to user</param>
		/// <param name="sCmpName">Name of the software component (FC, FB) that caused the notification</param>
		/// <param name="uiCmpId">Number of the corresponding function block instance</param>
		/// <param name="iClassID">Class ID of the related function block</param>
		/// <param name="iErrorID">Error ID of the corresponding function block instance</param>
		/// <param name="iInfoID">Additional info value of the corresponding function block instance</param>
		/// <param name="sInfoText">Additional info text</param>
		public void Error(string sDialogText, string sCmpName, uint uiCmpId,
						  int iClassID, int iErrorID, int iInfoID, string sInfoText)
		{
			// Fallback order: IMessageService5 shows a details view, and IMessageService3 keeps
			// the structured fields but has no details. The plain service gets only the dialog
			// text, so the component fields are lost there.
			IMessageService5 msgService5 = APEnvironment.Engine.MessageService as IMessageService5;
			if (msgService5 != null)
			{
				// Each message gets its own args instance, so its details view shows its own
				// values.
				RuntimeNotificationEventArgs details = new RuntimeNotificationEventArgs(sCmpName, uiCmpId, iClassID, iErrorID, iInfoID);
				msgService5.ErrorWithDetails(sDialogText, OnRuntimeNotificationDetails, details, "OnlineManager.RuntimeNotification", sCmpName,
					uiCmpId, iClassID, iErrorID, iInfoID, sInfoText);
			}
			else
			{
				IMessageService3 msgService = APEnvironment.Engine.MessageService as IMessageService3;
				if (msgService != null)
					msgService.Error(sDialogText, "OnlineManager.RuntimeNotification", sCmpName,
									 uiCmpId, iClassID, iErrorID, iInfoID, sInfoText);
				else
				    APEnvironment.MessageService.Error(sDialogText, "OnlineManager.RuntimeNotificationError");
			}
		}

		/// <summary>
		/// Warning raised during runtime operation
		/// </summary>
		/// <param name="sDialogText">Message text displayed in dialog to user</param>
		/// <param name="sCmpName">Name of the software component (FC, FB) that caused the notification</param>
		/// <param name="uiCmpId">Number of the corresponding function block instance</param>
		/// <param name="iClassID">Class ID of the related function block</param>
		/// <param name="iErrorID">Error ID of the corresponding function block instance</param>
		/// <param name="iInfoID">Additional info value of the corresponding function block instance</param>
		/// <param name="sInfoText">Additional info text</param>
		public void Warning(string sDialogText, string sCmpName, uint uiCmpId,
							int iClassID, int iErrorID, int iInfoID, string sInfoText)
		{
			// Same fallback chain as Error. Only the key of the plain-service fallback differs per
			// severity.
			IMessageService5 msgService5 = APEnvironment.Engine.MessageService as IMessageService5;
			if (msgService5 != null)
			{
				RuntimeNotificationEventArgs details = new RuntimeNotificationEventArgs(sCmpName, uiCmpId, iClassID, iErrorID, iInfoID);
				msgService5.WarningWithDetails(sDialogText, OnRuntimeNotificationDetails, details, "OnlineManager.RuntimeNotification", sCmpName,
					uiCmpId, iClassID, iErrorID, iInfoID, sInfoText);
			}
			else
			{
				IMessageService3 msgService = APEnvironment.Engine.MessageService as IMessageService3;
				if (msgService != null)
					msgService.Warning(sDialogText, "OnlineManager.RuntimeNotification", sCmpName,
									   uiCmpId, iClassID, iErrorID, iInfoID, sInfoText);
				else
				    APEnvironment.MessageService.Warning(sDialogText, "OnlineManager.RuntimeNotificationWarning");
			}
		}

		/// <summary>
		/// Information from runtime
		/// </summary>
		/// <param name="sDialogText">Message text displayed in dialog to user</param>
		/// <param name="sCmpName">Name of the software component (FC, FB) that caused the notification</param>
		/// <param name="uiCmpId">Number of the corresponding function block instance</param>
		/// <param name="iClassID">Class ID of the related function block</param>
		/// <param name="iErrorID">Error ID of the corresponding function block instance</param>
		/// <param name="iInfoID">Additional info value of the corresponding function block instance</param>
		/// <param name="sInfoText">Additional info text</param>
		public void Information(string sDialogText, string sCmpName, uint uiCmpId,
								int iClassID, int iErrorID, int iInfoID, string sInfoText)
		{
			// Same fallback chain as Error. Only the key of the plain-service fallback differs per
			// severity.
			IMessageService5 msgService5 = APEnvironment.Engine.MessageService as IMessageService5;
			if (msgService5 != null)
			{
				RuntimeNotificationEventArgs details = new RuntimeNotificationEventArgs(sCmpName, uiCmpId, iClassID, iErrorID, iInfoID);
				msgService5.InformationWithDetails(sDialogText, OnRuntimeNotificationDetails, details, "OnlineManager.RuntimeNotification", sCmpName,
					uiCmpId, iClassID, iErrorID, iInfoID, sInfoText);
			}
			else
			{
			    IMessageService3 msgService = APEnvironment.Engine.MessageService as IMessageService3;
				if (msgService != null)
					msgService.Information(sDialogText, "OnlineManager.RuntimeNotification", sCmpName,
										   uiCmpId, iClassID, iErrorID, iInfoID, sInfoText);
				else
				    APEnvironment.MessageService.Information(sDialogText, "OnlineManager.RuntimeNotificationInfo");
			}
		}
	}
}
