/*
 * Writes a trace packet configuration to a text file as "key; value" lines and keeps the path of
 * the last export in the user option storage. Export writes the header fields first, then trigger
 * settings (only when a trigger variable is set), then condition, sampling and flag values, and
 * finally one numbered block per variable. GetVarInfo resolves each variable expression against
 * the application to get its type class and byte size, which fill the Class and Size keys. Address
 * flags, areas and offsets are written as fixed values.
 */
using System;
using System.IO;
using System.Globalization;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualElem.Trace
{
    
internal sealed class TraceConfigExporter
{
		private static readonly string TRACE_EXPORT_FILE = "LastTraceExportFile";
		/// <summary>
		/// Sub-key under the user option root; OptionKey passes it to CreateSubKey on every access.
		/// </summary>
		private static readonly string SUB_KEY = "{383142CA-45D0-473F-8A6B-4281C0C9C20C}";

		/// <summary>
		/// For an empty name, or an expression that resolves to no type, the result is Bool with
		/// size 0; a resolved class outside the switch keeps its class with size 0. For example,
		/// INT gives 2 and LREAL gives 8 bytes.
		/// </summary>
		private void GetVarInfo(string stVariable, IMetaObjectStub mosAppl, out PELTELOR.ElreVia.Core.LanguageModel.TypeClass typeClass, out uint uiVarSize)
		{
			typeClass = TypeClass.Bool;
			uiVarSize = 0;
			if (!string.IsNullOrEmpty(stVariable))
			{
				// mosAppl is dereferenced only when a name is given.
				PELTELOR.ElreVia.LanguageModelUtilities.IIECExprInfo iecExprInfo = APEnvironment.TypeHelper.GetIECExprInfo(stVariable, mosAppl.ObjectGuid);
				if (iecExprInfo != null && iecExprInfo.Type != null)
				{
					typeClass = iecExprInfo.Type.Class;
					switch (typeClass)
					{
						case TypeClass.Bool:    
						case TypeClass.Byte: 
						case TypeClass.SInt: 
						case TypeClass.USInt: 
							uiVarSize = 1;
							break;
						case TypeClass.Word:   
						case TypeClass.Int: 
						case TypeClass.UInt: 
							uiVarSize = 2;
							break;
						case TypeClass.DWord: 
						case TypeClass.DInt: 
						case TypeClass.UDInt: 
						case TypeClass.Real: 
						case TypeClass.Time: 
						case TypeClass.Date: 
						case TypeClass.DateAndTime: 
						case TypeClass.TimeOfDay: 
							uiVarSize = 4;
							break;
						case TypeClass.LWord: 
						case TypeClass.LInt: 
						case TypeClass.ULInt: 
						case TypeClass.LReal: 
						case TypeClass.LTime: 
						case TypeClass.LDate: 
						case TypeClass.LDateAndTime: 
						case TypeClass.LTimeOfDay: 
							uiVarSize = 8;
							break;
						default:
							break;
					}
				}
			}
		}

		/// <summary>
		/// Returns false only when opening the file or creating the writer throws; after that it
		/// writes everything and returns true.
		/// </summary>
		internal bool Export(ITraceMgrPacket traceMgrPacket, string stFilePath, IMetaObjectStub mosAppl)
		{
			AuthFileStream fileStream = null;
			StreamWriter streamWriter = null;
			try
			{
				fileStream = AuthFile.OpenWrite(stFilePath);
				streamWriter = new StreamWriter(fileStream);
			}
			catch
			{
				return false;
			}
			// Shared by the trigger, the condition and every variable; each GetVarInfo call
			// overwrites both values.
			PELTELOR.ElreVia.Core.LanguageModel.TypeClass typeClass = TypeClass.Void;
			uint uiVarSize = 0;

			// Header row first, then one CRLF-terminated pair per line; the version and
			// application data GUID are constant text.
			streamWriter.Write("[key]; [value]\r\n");
			streamWriter.Write("Version; 0x03050600\r\n");
			streamWriter.Write(string.Format("Name; {0}\r\n", traceMgrPacket.PacketName));
			streamWriter.Write(string.Format("ApplicationName; {0}\r\n", mosAppl.Name));
			streamWriter.Write("ApplicationDataGuid; 00000000-00000000-00000000-00000000\r\n");
			streamWriter.Write(string.Format("IecTaskName; {0}\r\n", traceMgrPacket.TaskName));
			streamWriter.Write(string.Format("Comment; {0}\r\n", traceMgrPacket.Comment));

			// Without a trigger variable only Trigger.Flags 0 is written, and every other Trigger
			// key is omitted.
			if (string.IsNullOrEmpty(traceMgrPacket.TriggerVariable))
			{
				streamWriter.Write(string.Format("Trigger.Flags; {0}\r\n", 0));
			}
			else
			{
				TriggerFlags flags = TriggerFlags.Defined;
				// For example, 10 post-trigger samples give Defined | UpdatesAfterTrigger, while 0
				// gives Defined alone.
				if (0 < traceMgrPacket.PostTriggerSamples)
				{
					flags |= TriggerFlags.UpdatesAfterTrigger;
				}
				streamWriter.Write(string.Format("Trigger.Flags; {0}\r\n", (uint)flags));
				streamWriter.Write(string.Format("Trigger.Edge; {0}\r\n", (int)traceMgrPacket.TriggerEdge));
				streamWriter.Write("Trigger.Position; 0\r\n");
				streamWriter.Write(string.Format("Trigger.UpdatesAfterTrigger; {0}\r\n", traceMgrPacket.PostTriggerSamples));
				streamWriter.Write(string.Format("Trigger.Variable.Name; {0}\r\n", traceMgrPacket.TriggerVariable));
				streamWriter.Write("Trigger.Variable.AddrFlags; 0x00000021\r\n");
				streamWriter.Write("Trigger.Variable.Area; 0\r\n");
				streamWriter.Write("Trigger.Variable.Offset; 0x00000000\r\n");
				GetVarInfo(traceMgrPacket.TriggerVariable, mosAppl, out typeClass, out uiVarSize);
				streamWriter.Write(string.Format("Trigger.Variable.Class; {0}\r\n", (uint)typeClass));
				streamWriter.Write(string.Format("Trigger.Variable.Size; {0}\r\n", uiVarSize));
				streamWriter.Write(string.Format("Trigger.Level; {0}\r\n", traceMgrPacket.TriggerLevel));
			}
			streamWriter.Write(string.Format("Condition.Name; {0}\r\n", traceMgrPacket.Condition));

			// Looked up even when the condition is empty, which yields class Bool and size 0.
			GetVarInfo(traceMgrPacket.Condition, mosAppl, out typeClass, out uiVarSize);
			streamWriter.Write(string.Format("Condition.AddrFlags; 0x00000000\r\n"));
			streamWriter.Write(string.Format("Condition.Class; {0}\r\n", (uint)typeClass));
			streamWriter.Write(string.Format("Condition.Size; {0}\r\n", uiVarSize));
			streamWriter.Write(string.Format("EveryNCycles; {0}\r\n", traceMgrPacket.EveryNCycles));
			streamWriter.Write(string.Format("BufferEntries; {0}\r\n", traceMgrPacket.BufferEntries));

			// A packet without the Kept flag is exported with NoBufferOverflow added; a kept
			// packet's flags are written unchanged.
			PacketFlags flags2 = traceMgrPacket.PacketFlags;
            if ((flags2 & PacketFlags.Kept) == 0) {
                flags2 |= PacketFlags.NoBufferOverflow;
			}
			streamWriter.Write(string.Format("Flags; {0}\r\n", (int)flags2));

            ITraceMgrVariable[] pVariables = traceMgrPacket.Variables;
			if (pVariables != null)
			{
				// Keys are prefixed with the zero-based index, e.g. "0.Variable" and "1.Variable",
				// and each block ends with an empty Data entry.
				for (int i = 0; i < pVariables.Length; i++)
				{
					GetVarInfo(pVariables[i].VariableName, mosAppl, out typeClass, out uiVarSize);
					streamWriter.Write(string.Format("{0}.Variable; {1}\r\n", i, pVariables[i].VariableName));
					streamWriter.Write(string.Format("{0}.Address.AddrFlags; 0x00000021\r\n", i));
					streamWriter.Write(string.Format("{0}.Address.Area; 0\r\n", i));
					streamWriter.Write(string.Format("{0}.Address.Offset; 0x00000000\r\n", i));
					streamWriter.Write(string.Format("{0}.Class; {1}\r\n", i, (uint)typeClass));
					streamWriter.Write(string.Format("{0}.Size; {1}\r\n", i, uiVarSize));
					streamWriter.Write(string.Format("{0}.GraphColor; {1}\r\n", i, (uint)pVariables[i].GraphColor));
					streamWriter.Write(string.Format("{0}.GraphType; {1}\r\n", i, (uint)pVariables[i].GraphType));
					streamWriter.Write(string.Format("{0}.MinWarningColor; {1}\r\n", i, (uint)pVariables[i].MinColor));
					streamWriter.Write(string.Format("{0}.MaxWarningColor; {1}\r\n", i, (uint)pVariables[i].MaxColor));
					// The invariant culture keeps the number format of the limits independent of
					// the user's culture settings.
					streamWriter.Write(string.Format("{0}.CriticalLowerLimit; {1}\r\n", i, pVariables[i].MinWarningArea.ToString(CultureInfo.InvariantCulture)));
					streamWriter.Write(string.Format("{0}.CriticalUpperLimit; {1}\r\n", i, pVariables[i].MaxWarningArea.ToString(CultureInfo.InvariantCulture)));
					// Booleans become 1 or 0.
					streamWriter.Write(string.Format("{0}.ActivateMinWarning; {1}\r\n", i, Convert.ToUInt16(pVariables[i].ActivateMinWarning)));
					streamWriter.Write(string.Format("{0}.ActivateMaxWarning; {1}\r\n", i, Convert.ToUInt16(pVariables[i].ActivateMaxWarning)));
					streamWriter.Write(string.Format("{0}.YAxis; 0\r\n", i));
					streamWriter.Write(string.Format("{0}.Data;\r\n", i));
				}
			}
			streamWriter.Flush();
			streamWriter.Close();
			fileStream.Close();
			return true;
		}

		/// <summary>
		/// Empty until a string value has been stored; the setter writes the given value under the
		/// same key.
		/// </summary>
		internal static string LastTraceExportFilePath
		{
			get
			{
				if (OptionKey.HasValue(TRACE_EXPORT_FILE, typeof(string)))
				{
					return (string)OptionKey[TRACE_EXPORT_FILE];
				}
				return string.Empty;
			}
			set
			{
				OptionKey[TRACE_EXPORT_FILE] = value;
			}
		}

		/// <summary>
		/// Resolved again from the user root on every access, so each get and set goes through
		/// CreateSubKey.
		/// </summary>
		private static IOptionKey OptionKey => APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(SUB_KEY);
		}
}
