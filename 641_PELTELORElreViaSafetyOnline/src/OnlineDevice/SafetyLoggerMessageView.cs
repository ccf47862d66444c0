using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.SafetyOnline.SK1;

namespace PELTELOR.ElreVia.SafetyOnline.OnlineDevice
{
	/// <summary>
	/// Reads new entries synchronously from the selected loggers and shows those flagged for
	/// message view together in one dialog.
	/// </summary>
	internal class SafetyLoggerMessageView
	{
		private SafetyOnlineDevice _sonldev;
		private bool _bDevLogger;
		private bool _bAppLogger;

		internal SafetyLoggerMessageView(SafetyOnlineDevice sonldev, bool bDevLogger, bool bAppLogger)
		{
			_sonldev = sonldev;
			_bDevLogger = bDevLogger;
			_bAppLogger = bAppLogger;
		}


		#region ViewLoggerMessages()
		/// <summary>
		/// The handles are read positions and are only written back when at least one entry was
		/// read. This happens even if none of those entries is shown. Application entries are read
		/// before device entries.
		/// </summary>
		internal void ViewLoggerMessages(ref uint uiDevLogHandle, ref uint uiAppLogHandle)
		{
			uint uiTempDevLogHandle = uiDevLogHandle;
			uint uiTempAppLogHandle = uiAppLogHandle;
			List<LoggerEntry> lTempLogEntries = new List<LoggerEntry>();

			if (_bAppLogger)
			{
				ReadLogEntries(ref uiTempAppLogHandle, SafetyLoggerHelper.AppLoggerId, lTempLogEntries);
			}
			if (_bDevLogger)
			{
				ReadLogEntries(ref uiTempDevLogHandle, SafetyLoggerHelper.DevLoggerId, lTempLogEntries);
			}

			if (lTempLogEntries.Count != 0)
			{
				ViewLogEntries(lTempLogEntries);

				if (_bAppLogger)
				{
					uiAppLogHandle = uiTempAppLogHandle;
				}
				if (_bDevLogger)
				{
					uiDevLogHandle = uiTempDevLogHandle;
				}
			}
		}

		/// <summary>
		/// Reads a single page. On a frame error or an exception the handle is left unchanged and
		/// nothing is reported.
		/// </summary>
		private void ReadLogEntries(ref uint uiLogHandle, int iLoggerId, List<LoggerEntry> lLogEntries)
		{
			try
			{
				SosSrtsReply rep = null;
				SrtsFrameError srtsFrameError = SrtsFrameError.PROTOCOL_ID_INVALID;
				DeviceService srv = new DeviceService(_sonldev);
				srv.GetLoggerEntriesRequest(uiLogHandle, iLoggerId);
				srv.SyncExecute(out rep, out srtsFrameError);
				if (rep == null || 0 != (uint)srtsFrameError)
				{
					return;
				}

				uint ulHandle = 0;
				srv.ParseGetLogEntries(rep, lLogEntries, out ulHandle);
				uiLogHandle = ulHandle;
			}
			catch (Exception ex)
			{
				Debug.WriteLine(ex.Message + " " + ex.StackTrace);
			}

		}

		/// <summary>
		/// Builds one text for all shown entries. The dialog severity is the highest seen, and the
		/// count is shown alongside.
		/// </summary>
		private void ViewLogEntries(List<LoggerEntry> lLogEntries)
		{
			string stFormat = string.Empty;
			Severity messageSeverity = Severity.Information;
			uint uiNeedSHowMessageIndicator = 0;

			for (int i = 0; i < lLogEntries.Count; i++)
			{
				if (lLogEntries[i].MessageVisible)
				{
					string stComponent = SafetyLoggerHelper.GetSWComponent(_sonldev, lLogEntries[i].CmpID);
					if (stComponent == null || stComponent == string.Empty)
					{
						stComponent = "Component ID " + lLogEntries[i].CmpID.ToString();
					}

					Severity msgSeverity = ConvertLog2CoreSeverity(lLogEntries[i].GetSeverity());
					if (stFormat != string.Empty)
					{
						stFormat += "\r\n";
					}
					// Header line "<severity> <CmpID>.<InfoID>" in decimal, for example CmpID 17
					// and InfoID 4660 give "... 17.4660".
					stFormat += GetSeverityText(msgSeverity) + " " + lLogEntries[i].CmpID.ToString() + "." + lLogEntries[i].InfoID.ToString();
					stFormat += "\r\n" + GetTranslatedLoggerText(stComponent, lLogEntries[i].InfoID, lLogEntries[i].Info);

					//if displayed message type = fatal error or error => messageSeverity = ERROR
					if (msgSeverity == Severity.FatalError || msgSeverity == Severity.Error)
					{
						messageSeverity = Severity.Error;
					}
					else
					{
						// Error is sticky. A warning only raises the severity from Information.
						if (messageSeverity != Severity.Error)
						{
							//if displayed message type = warning => messageSeverity = WARNING
							if (msgSeverity == Severity.Warning)
							{
								messageSeverity = Severity.Warning;
							}
							else
							{
								if (messageSeverity != Severity.Error && messageSeverity != Severity.Warning)
								{
									messageSeverity = Severity.Information;
								}                               
							}
						}
					}
					// Counts only the entries that were added to the text.
					uiNeedSHowMessageIndicator++;
				}
			}

			if (stFormat != string.Empty )
			{
				string stDeviceName = _sonldev.GetNodeName(false);
				// When an override message service is set, it receives the text, prefixed with the
				// count, instead of the modal dialog.
				if (StaticSafetyMessageService.OverrideMessageServiceObject != null && StaticSafetyMessageService.OverrideMessageServiceObject != null)
				{
					StaticSafetyMessageService.ShowMessage(stDeviceName,  uiNeedSHowMessageIndicator.ToString() + " " + stFormat, "SafetyLogger_ShowLogEntry", messageSeverity, false, PromptChoice.OK, PromptResult.OK);
				}
				else
				{
					bool bIsConstTest= false;
					if(SrtsTestHelper.DataManipulationManager != null && SrtsTestHelper.DataManipulationManager.ModulTestObject != null)
					{
                        bIsConstTest= true;
					}

					LoggerMessageForm msgForm = new LoggerMessageForm(stDeviceName, uiNeedSHowMessageIndicator, stFormat, messageSeverity, bIsConstTest);
					// Modal over the main frame, so this blocks until the user closes it.
					msgForm.ShowDialog(SosHelper.FrameForm);
				}
			}
		}

		/// <summary>
		/// Combined with LoggerEntry's mapping, runtime WARNING ends up as Warning, ERROR as Error
		/// and EXCEPTION as FatalError.
		/// </summary>
		private Severity ConvertLog2CoreSeverity(PELTELOR.ElreVia.Core.Online.LogSeverity logseverity)
		{
			Severity coreSeverity;
			switch (logseverity)
			{
				case PELTELOR.ElreVia.Core.Online.LogSeverity.Debug:
					coreSeverity = Severity.Information;
					break;
				case PELTELOR.ElreVia.Core.Online.LogSeverity.Error:
					coreSeverity = Severity.Warning;
					break;
				case PELTELOR.ElreVia.Core.Online.LogSeverity.Fatal:
					coreSeverity = Severity.Error;
					break;
				case PELTELOR.ElreVia.Core.Online.LogSeverity.Exception:
					coreSeverity = Severity.FatalError;
					break;
				default:
					coreSeverity = Severity.Application;
					break;
			}

			return coreSeverity;
		}

		private string GetSeverityText(Severity severity)
		{
			string stSeverity = string.Empty;
			switch (severity)
			{
				case Severity.FatalError:
					stSeverity = Strings.SeverityFatalError;
					break;
				case Severity.Error:
					stSeverity = Strings.SeverityError;
					break;
				case Severity.Warning:
					stSeverity = Strings.SeverityWarning;
					break;
				case Severity.Application:
				case Severity.Information:
					stSeverity = Strings.SeverityInformation;
					break;
				default:
					stSeverity = "Undefined";
					Debug.Assert(false, "Unhandled enum value of severity: " + severity.ToString());
					break;
			}

			return stSeverity;
		}

		private string GetTranslatedLoggerText(string stComponentName, uint uiInfoID, string stDefaultText)
		{
			string stLoggerText = string.Empty;

			PELTELOR.ElreVia.DeviceObject.IDeviceObject7 deviceObject = CommHelper.GetDeviceObject(_sonldev.DeviceObjectGuid);
			PELTELOR.ElreVia.DeviceObject.IStringTable2 stringTable = null;
			// True when ResolveString found the id. False selects the raw text path and adds the
			// prefix below.
			bool bStringIDNotFound = false;

			// get stringTable
			if (deviceObject != null)
				stringTable = deviceObject.StringTable;

			if (stringTable != null)
			{
				try
				{
					//get the stringtable's namespace
					// RTSLog_ + componentname
					string stNamespace = "RTSLog_" + stComponentName;


					//get the string id
					// ID_ + hex(value) with min 8 chars aligned and filled with 0 chars
					bStringIDNotFound = stringTable.ResolveString(stNamespace, "ID_" + uiInfoID.ToString("X").PadLeft(8, '0'), string.Empty, out stLoggerText);
				}
				catch
				{
					// A lookup that throws is treated as not found.
					bStringIDNotFound = false;
				}
			}

			//check if stLoggerText contains any variables for details
			ReplaceVariables(ref stLoggerText, stDefaultText, !bStringIDNotFound);


			//if the stLoggertextID is not existing, add the component name to the return string for better details for the devloper
			if (!bStringIDNotFound)
			{
				// Unresolved texts name the component so the source stays identifiable.
				stLoggerText = "Unidentified error message from " + stComponentName + ":\r\n" + stLoggerText;
			}

			return stLoggerText;
		}

		/// <summary>
		/// stDefaultText is the entry's Info as an XML fragment. Any parse failure falls back to
		/// that raw text.
		/// </summary>
		private void ReplaceVariables(ref string stValue, string stDefaultText, bool bUseDefaultText)
		{
			try
			{
				// An empty translation also takes the raw text path.
				if (!bUseDefaultText && stValue != string.Empty)
				{
					// Create a new XmlDocument with the the predefined string in the Resource File
					XmlDocument xDoc = new XmlDocument();
                    // Wrapping in a root element lets a fragment with several elements or loose
                    // text parse as one document.
                    xDoc.LoadXml("<root>" + stDefaultText + "</root>");

					//check the logger string, if there are some variables found within the default string
					XmlElement xRoot = xDoc.FirstChild as XmlElement;
					string stTail = string.Empty;
					foreach (XmlNode xNode in xRoot.ChildNodes)
					{
						if (xNode is XmlElement)
						{
							// every element in the element list of the root element is an own varibale because xml doesnt support
							// format strings directly
							// e.g. 
							//	"LoggerText<bla1>Var1<bla2>Var2" ==> is now in xml format "<root>LoggerText<bla1>Var1<bla2>Var2<Root>"
							//	root.firstChild ==> returns LoggerText
							//	root.firstChild.NextSibling ==> retruns Var1
							//	and so on...

							// create a regular expression for the variables 
							Regex regVar = new Regex("{" + xNode.Name + "}", RegexOptions.IgnoreCase);

							// if the variable is found in the original - the logger defined - string, directly
							// replace it with the variable string
							if (regVar.IsMatch(stValue))
							{
								// if there is no variable value empty use "" as display formar
								if (string.IsNullOrEmpty(xNode.InnerText))
								{
									// An empty variable is shown as two quotes, so "Value {p1}"
									// with <p1/> becomes Value "".
									stValue = regVar.Replace(stValue, "\"\"", 1);
								}
								else
								{
									// Only the first occurrence of each placeholder is replaced,
									// and the name match ignores case.
									stValue = regVar.Replace(stValue, xNode.InnerText, 1);
								}
							}
							else
							{
								// check if there are some label value pairs defined in the xml text
								// e.g	test1 <Label1>var1</Label1>: <Label2>var2</Label2>  ==> where is no test without "test1"
								stTail += xNode.OuterXml;
							}
						}
                    }

					// if there are some additional pairs in the string -> add them to the logger string
					if (!string.IsNullOrEmpty(stTail))
					{
						// Elements without a matching placeholder are appended as raw XML after a
						// space.
						stValue = stValue + " " + stTail;
					}
					}
				else
				{
					// the fault logger entry is not found within the logger, or missing variable format -> use default 
					// ansi hex string instead
					XmlDocument xDoc = new XmlDocument();
					xDoc.LoadXml("<root>" + stDefaultText + "</root>");
					XmlElement xRoot = xDoc.FirstChild as XmlElement;
					// InnerText joins all text and drops the tags, so "Text<a>1</a>" becomes
					// "Text1".
					stValue = xRoot.InnerText;
                }
			}
			catch
			{
				stValue = stDefaultText;
			}
		}
                

		#endregion
	}
}
