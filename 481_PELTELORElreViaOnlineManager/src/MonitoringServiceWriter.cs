/*
 * Two writers build one monitoring request (read, write or force) for an online device and then
 * read back the reply to a write or force. MonitoringServiceWriterOld puts everything under one
 * READ_LIST complex tag in the MONITORING group and lets per-type address-info writers encode each
 * address. MonitoringServiceWriterNew uses the MONITORING_2 group and compiles each address into
 * byte code with ByteCmdCreator. For reads it picks a V2 complex list or a flat V1 data tag,
 * depending on the runtime version. Callers first call CreateService, then WriteAppHeader,
 * BeginExpressions, the Add*Expression calls and EndExpressions, and finally fetch the writer with
 * GetServiceWriter. When the request buffer fills up, an EndOfBufferException propagates after the
 * partly added tags are removed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.OnlineManager
{
	internal class MonitoringServiceWriterOld : IMonitoringServiceWriter
	{
		#region Constructors (1) 

		/// <summary>
		/// The runtime version is read only from IOnlineDevice17 devices; any other device keeps
		/// the field initializer's Constants.RTS_VERSION_0000.
		/// </summary>
		public MonitoringServiceWriterOld (IOnlineDevice onlDev, bool bByteSupport)
		{
			Debug.Assert (onlDev != null);

			m_onlDev = onlDev;
			m_sw = null;
			m_tagList = null;
			// Complex monitoring is on only when the device implements IOnlineDevice5 and reports
			// the MonitoringComplex property; when it is on, AddReadExpression skips its
			// IsSupported check.
			m_bComplexMonitoringSupported = onlDev is IOnlineDevice5 && ((IOnlineDevice5)onlDev).HasProperty (TargetProperties.MonitoringComplex);
			m_bByteSupport = bByteSupport;

			if (onlDev is IOnlineDevice17)
				_runtimeSystemVersion = ((IOnlineDevice17)onlDev).RuntimeSystemVersion;
		}

		#endregion Constructors 

		#region Methods (13) 

		// Public Methods (13) 

		public void CreateService (EMonitoringServiceCmd cmd)
		{
			// CreateService must run first, because m_tagList stays null until then and every
			// other method that writes tags dereferences it.
			m_sw = m_onlDev.CreateService (Constants.ServiceGroups.MONITORING, (ushort)TranslateCmd (cmd));
			// In this writer the application header and all expression tags are children of this
			// one complex tag.
			m_tagList = m_sw.AddComplexTag (MonOldGroups.READ_LIST);
		}

		/// <summary>
		/// Unknown command values fail a debug assertion and fall back to a one-time read.
		/// </summary>
		private static MonitoringCommands TranslateCmd (EMonitoringServiceCmd cmd)
		{
			switch (cmd)
			{
				case EMonitoringServiceCmd.ERead:
					return MonitoringCommands.MonitoringListOnce;
				case EMonitoringServiceCmd.EWrite:
					return MonitoringCommands.WriteVariables;
				case EMonitoringServiceCmd.EForce:
					return MonitoringCommands.ForceVariables;
				default:
					Debug.Fail ("Internal error");
					return MonitoringCommands.MonitoringListOnce;
			}
		}

		public void WriteAppHeader (int iSessionId, Guid gdDataId)
		{
			// The header holds the session id as a uint followed by the 16 bytes of the GUID,
			// aligned with Align40.
			IDataNodeWriter idnwHdr = m_tagList.AddDataTag (MOldDataTags.APP_HEADER, ContentAlignment.Align40);
			idnwHdr.Write ((uint)iSessionId);
			idnwHdr.Write (gdDataId.ToByteArray());
		}

		public void BeginExpressions ()
		{
		}

		#region Get for Read (4) 

		public bool AddReadExpression (
			IAddressInfo ai,
			TypeClass paramIgnored,
			ushort usVarId,
			out string stErrorMsg)
		{
			int iSavePos = -1;
			// Ids above 0x7FFF throw instead of returning false, so callers must keep ids within
			// 15 bits.
			if (usVarId > 0x7FFF)
				throw new ArgumentException ("usVarId");

			if (ai == null)
			{
				stErrorMsg = "Unknown address info cannot be monitored";
				return false;
			}

			try
			{
				var aiwriter = AddressInfoWriterCollection.GetAddressInfoWriter (ai);
				if (aiwriter == null)
				{
					stErrorMsg = string.Format ("Unknown type of addressInfo '{0}'", ai.GetType().FullName);
					return false;
				}

				if (m_bComplexMonitoringSupported == false
					&& aiwriter.IsSupported (ai, false) == false)
				{
					stErrorMsg = string.Format ("Cannot monitor the given expression of type '{0}'", ai.GetType().FullName);
					return false;
				}

				IDataNodeWriter idnw = m_tagList.AddDataTag (MOldDataTags.READ_EXP, ContentAlignment.Align40);
				// iSavePos is the index of the READ_EXP tag just added. For example, with three
				// tags already present it is 3, and after an overflow every tag from index 3 on is
				// removed, which leaves the list as it was before this call.
				iSavePos = (int)m_tagList.Count - 1; // tag start
				idnw.Write (usVarId);
				idnw.Write ((ushort)ai.Size);

				// IAddressInfoWriter2 writers also get the runtime version; older writers get the
				// same arguments without it.
				if (aiwriter is IAddressInfoWriter2)
					return ((IAddressInfoWriter2)aiwriter).WriteAddressInfo (m_tagList, _runtimeSystemVersion, m_bByteSupport, ai, usVarId, null, null, out stErrorMsg);
				else
					return aiwriter.WriteAddressInfo (m_tagList, m_bByteSupport, ai, usVarId, null, null, out stErrorMsg);
			}
			catch (EndOfBufferException)
			{
				// If AddDataTag itself overflowed, iSavePos is still -1 and there is nothing to
				// remove before the rethrow.
				if (iSavePos >= 0)
				{
					// remove all tags that were added after iSavePos
					//
					while (m_tagList.Count > iSavePos)
						m_tagList.RemoveAt ((int)m_tagList.Count - 1);
				}
				throw;
			}
		}

		#endregion Get for Read 

		public bool AddWriteExpression (IMonitoringExpression var, out string stErrorMsg)
		{
			// Each failed check returns false with a message; the message names the watch
			// expression only when the variable has one.
			if (var == null || var.VarRef == null || var.VarRef.AddressInfo == null)
			{
				stErrorMsg = "Unknown variable or address info cannot be written";
				return false;
			}
			IAddressInfo ai = var.VarRef.AddressInfo;

			IAddressInfoWriter aiwriter = AddressInfoWriterCollection.GetAddressInfoWriter (ai);
			if (aiwriter == null)
			{
				if (var.VarRef.WatchExpression != null)
					stErrorMsg = string.Format ("Unknown type of addressInfo '{0}' for expression '{1}'", ai.GetType().FullName,
						var.VarRef.WatchExpression.ToString());
				else
					stErrorMsg = "Unknown variable or address info cannot be written";
				return false;
			}

			if (aiwriter.CanWrite == false)
			{
				if (var.VarRef.WatchExpression != null)
					stErrorMsg = string.Format ("AddressInfo of type '{0}' for expression '{1}' cannot be written",
						ai.GetType().FullName,
						var.VarRef.WatchExpression.ToString());
				else
					stErrorMsg = "Unknown variable or address info cannot be written";
				return false;
			}

			// The write path sends the prepared raw value as it is.
			if (var.PreparedRawValue == null)
			{
				stErrorMsg = "Prepared value is either null or not correct.";
				return false;
			}
			int iNecWriteSize = aiwriter.GetNecessaryWriteSize (m_bByteSupport, ai);
			byte[] prv = var.PreparedRawValue;
			// A raw value may be shorter than the size the writer needs but never longer. For
			// example, 2 bytes pass for a 4-byte address, while 8 bytes are rejected.
			if (prv.Length > iNecWriteSize)
			{
				if (var.VarRef.WatchExpression != null)
					stErrorMsg = string.Format ("Size of raw value ({0}) exceeds the size of the address info ({1}) of expression '{2}'",
						prv.Length, iNecWriteSize, var.VarRef.WatchExpression.ToString());
				else
					stErrorMsg = "Size of raw value exceeds the size of the address info.";
				return false;
			}

			if (aiwriter is IAddressInfoWriter2)
				return ((IAddressInfoWriter2)aiwriter).WriteAddressInfo (m_tagList, _runtimeSystemVersion, m_bByteSupport, ai, null, prv, null, out stErrorMsg);
			else
				return aiwriter.WriteAddressInfo (m_tagList, m_bByteSupport, ai, null, prv, null, out stErrorMsg);
		}

		public bool AddForceExpression (IMonitoringExpression var, out string stErrorMsg)
		{
			if (var == null || var.VarRef == null || var.VarRef.AddressInfo == null)
			{
				stErrorMsg = "Unknown variable or address info cannot be forced";
				return false;
			}
			IAddressInfo ai = var.VarRef.AddressInfo;

			IAddressInfoWriter aiwriter = AddressInfoWriterCollection.GetAddressInfoWriter (ai);
			if (aiwriter == null)
			{
				if (var.VarRef.WatchExpression != null)
					stErrorMsg = string.Format ("Unknown type of addressInfo '{0}' for expression '{1}'", ai.GetType().FullName,
						var.VarRef.WatchExpression.ToString());
				else
					stErrorMsg = "Unknown variable or address info cannot be forced";
				return false;
			}

			// && binds tighter than ||, so forcing is refused when the writer cannot force at all,
			// or when an IAddressInfoWriter2 rejects this particular address info for the runtime
			// version.
			if (aiwriter.CanForce == false || aiwriter is IAddressInfoWriter2
					&& ((IAddressInfoWriter2)aiwriter).CanForceSpecificAddressInfo (ai, _runtimeSystemVersion) == false)
			{
				if (var.VarRef.WatchExpression != null)
					stErrorMsg = string.Format ("AddressInfo of type '{0}' for expression '{1}' cannot be forced",
						ai.GetType().FullName,
						var.VarRef.WatchExpression.ToString());
				else
					stErrorMsg = "Unknown variable or address info cannot be forced";
				return false;
			}

			ushort iForceEntryIndex;
			// The force entry index tells the device which action to take: the two unforce
			// constants, or 0xFFFF to force the prepared value.
			if (var.PreparedValue == PreparedValues.Unforce)
				iForceEntryIndex = Constants.LafUnforce;
			else if (var.PreparedValue == PreparedValues.UnforceAndRestore)
				iForceEntryIndex = Constants.LafUnforceAndRestoreOnline;
			else
				iForceEntryIndex = 0xFFFF; // LafForcedValue

			int iNecWriteSize = aiwriter.GetNecessaryWriteSize (m_bByteSupport, ai);
			byte[] prvZero;
			// Unforce requests send a zero-filled buffer of exactly the necessary size, so the
			// size check below always passes for them.
			if (iForceEntryIndex == Constants.LafUnforce 
				|| iForceEntryIndex == Constants.LafUnforceAndRestoreOnline)
				prvZero = new byte[iNecWriteSize];
			else
				prvZero = MonitoringHelper.GetPreparedRawValue (var, true);
			
			if (prvZero.Length > iNecWriteSize)
			{
				if (var.VarRef.WatchExpression != null)
					stErrorMsg = string.Format ("Size of raw value ({0}) exceeds the size of the address info ({1}) of expression '{2}'",
						prvZero.Length, iNecWriteSize, var.VarRef.WatchExpression.ToString());
				else
					stErrorMsg = "Size of raw value exceeds the size of the address info.";
				return false;
			}

			if (aiwriter is IAddressInfoWriter2)
				return ((IAddressInfoWriter2)aiwriter).WriteAddressInfo (m_tagList, _runtimeSystemVersion, m_bByteSupport, ai, null, prvZero, iForceEntryIndex, out stErrorMsg);
			else
				return aiwriter.WriteAddressInfo (m_tagList, m_bByteSupport, ai, null, prvZero, iForceEntryIndex, out stErrorMsg);
		}

		public void EndExpressions ()
		{
		}

		public ITaggedServiceWriter GetServiceWriter ()
		{
			return m_sw;
		}

		/// <summary>
		/// In this writer bWrite is not used; the flow address is always written like a read, with
		/// iId as the id, and any error message is dropped.
		/// </summary>
		public bool EmbedFlowExpression (IComplexNodeWriter cnode, IFlowVarRef flowvarref, int iId, bool bWrite)
		{
			IAddressInfoWriter aiwriter = AddressInfoWriterCollection.GetAddressInfoWriter (flowvarref.AddressInfo);
			if (aiwriter != null)
			{
				string s;
				return aiwriter.WriteAddressInfo (cnode, m_bByteSupport, flowvarref.AddressInfo, iId, null, null, out s);
			}
			return false;
		}

		public MonitoringErrorCode CheckForceWriteReply (IServiceReader reply)
		{
			MonitoringErrorCode meRc = MonitoringErrorCode.OK;
			// Only replies in command group 131 that answer a write or force command are
			// inspected; any other reply yields OK.
			if (reply.Header.CommandGroup == 131)
			{
				if (reply.Header.Command == (ushort)MonitoringCommands.WriteVariables || reply.Header.Command == (ushort)MonitoringCommands.ForceVariables)
				{
					// Tags are read in order and each matching tag overwrites meRc, so the last
					// error tag decides the result.
					foreach (IServiceTagReader r in reply)
					{
						switch (r.TagId)
						{
							case MonOldEntryTags.WRITE_VAR_ERROR:
							{
								if (r.UnreadContentSize > 0)
								{
									// The leading ushort is skipped; only the following cause byte
									// is evaluated.
									r.ReadUShort();
									short cause = r.ReadByte();

									// Meaning of error code in detail differs in intent, so there is 
									// a unified matrix to be set up for deciding when forcing has failed
									switch (cause)
									{
										case Constants.LafForceFailed:
										{
											meRc= MonitoringErrorCode.ForceFailed;
											break;
										}
										// LafOk leaves meRc unchanged, so it does not clear a
										// failure reported by an earlier tag.
										case Constants.LafOk:
										{
											break;
										}
										default:
											meRc = MonitoringErrorCode.Unknown;
											break;
									}
								}
								break;
							}
							case Constants.GeneralReplyErrorTags.ERROR_INFO:
							{
								// The short is sign-extended into the uint before the cast, so a
								// negative value becomes a large error code.
								meRc = (MonitoringErrorCode)(uint)r.ReadShort ();
								break;
							}
						}
					}
				}
			}
			return meRc;
		}

		public void ActivateRecyclingSupport (ISupportRecycledDataTags recycler)
		{
			// old controller doesn't support it anyway
		}

		#endregion Methods 

		#region Fields (4) 

		public enum ECmd
		{
			ERead,
			EWrite,
			EForce
		}

		readonly IOnlineDevice m_onlDev;
		ITaggedServiceWriter m_sw;
		IComplexNodeWriter m_tagList;
		readonly bool m_bComplexMonitoringSupported;
		readonly bool m_bByteSupport;
		/// <summary>
		/// Stays at Constants.RTS_VERSION_0000 unless the constructor finds an IOnlineDevice17.
		/// </summary>
		readonly Version _runtimeSystemVersion = Constants.RTS_VERSION_0000;

		#endregion Fields 
	}

	internal class MonitoringServiceWriterNew : IMonitoringServiceWriter
	{
		#region Constructors (1) 

		/// <summary>
		/// The target byte order is converted once here, and every ByteCmdCreator this writer
		/// creates reuses it.
		/// </summary>
		public MonitoringServiceWriterNew (
			IOnlineDevice onlDev, 
			bool bByteSupport, 
			int iPointerSizeBytes, 
			Version vRuntimIdentification, 
			TargetByteOrder byteOrderTarget,
			bool bNewVFTable)
		{
			Debug.Assert (onlDev != null);

			m_onlDev = onlDev;
			m_sw = null;
			m_bByteSupport = bByteSupport;
			m_iPointerSizeBytes = iPointerSizeBytes;
			m_vRTI = vRuntimIdentification;
			m_byteOrderTarget = MonH.TargetByteOrderToByteOrder (byteOrderTarget);
			m_taglist = null;
			m_bNewVFTable = bNewVFTable;

			bUseReadExpListV2 = m_vRTI >= new Version (3, 5, 12, 0);
		}

		#endregion Constructors 

		#region Methods (13) 

		// Public Methods (13) 

		public void CreateService (EMonitoringServiceCmd cmd)
		{
			// The command is remembered because BeginExpressions chooses the list tag from it.
			m_cmd = cmd;
			m_sw = m_onlDev.CreateService (Constants.ServiceGroups.MONITORING_2, 
				(ushort)TranslateCmd (m_cmd));
		}

		private static Monitoring2Commands TranslateCmd (EMonitoringServiceCmd cmd)
		{
			switch (cmd)
			{
				case EMonitoringServiceCmd.ERead:
					return Monitoring2Commands.Read;
				case EMonitoringServiceCmd.EWrite:
					return Monitoring2Commands.Write;
				case EMonitoringServiceCmd.EForce:
					return Monitoring2Commands.Force;
				default:
					Debug.Fail ("Internal error");
					return Monitoring2Commands.Read;
			}
		}

		public void WriteAppHeader (int iSessionId, Guid gdDataId)
		{
			// Unlike the old writer, the header is a top-level tag of the service rather than a
			// child of a list tag.
			IDataNodeWriter idnwHdr = m_sw.AddDataTag (Mon2Tags.APP_HEADER, ContentAlignment.Align40);
			idnwHdr.Write ((uint)iSessionId);
			idnwHdr.Write (gdDataId.ToByteArray ());
		}

		public void BeginExpressions ()
		{
			// Write and force share a single WRITE_LIST data tag; every other command opens a read
			// list.
			switch (m_cmd)
			{
				case EMonitoringServiceCmd.EWrite:
				case EMonitoringServiceCmd.EForce:
					m_taglist = m_sw.AddDataTag (Mon2Tags.WRITE_LIST, ContentAlignment.Align40);
					return;
			}

			if (bUseReadExpListV2)
				// uses with standard read expression read expression list V2 ("new" rts V3.5.12)
				m_readexp2list = m_sw.AddComplexTag (Mon2Tags.READ_EXP_LIST_2) as IComplexNodeWriter2;
			else
				// ("intermediate" rts, V3.5.12 fix 1)
				m_taglist = m_sw.AddDataTag (Mon2Tags.READ_EXP_LIST, ContentAlignment.Align40);
		}

		/// <summary>
		/// Compiles read byte code without adding anything to the request; returns null and sets
		/// stErrorMsg when compiling fails.
		/// </summary>
		public byte[] CreateReadByteCode (
			IAddressInfo ai,
			out string stErrorMsg)
		{
			// The first constructor argument depends only on whether byte support is enabled; the
			// other arguments are fixed per writer.
			ByteCmdCreator creator2 = new ByteCmdCreator (m_bByteSupport ? 0x08 : 0x10,
				m_iPointerSizeBytes, m_vRTI, m_byteOrderTarget, m_bNewVFTable);
			if (!ByteCode.CreateReadByteCode (creator2, ai, out stErrorMsg))
				return null;
			IList<byte> bc = creator2.ByteCode;
			byte[] bcRetArr = new byte[bc.Count];
			bc.CopyTo (bcRetArr, 0);
			return bcRetArr;
		}

		public bool AddReadExpression (
			IAddressInfo ai,
			TypeClass expResultClass,
			ushort usVarId,
			out string stErrorMsg)
		{
			if (usVarId > Constants.ExpressionVarIdMax)
				throw new ArgumentException ("usVarId");


			ByteCmdCreator creator2 = new ByteCmdCreator (m_bByteSupport ? 0x08 : 0x10, 
				m_iPointerSizeBytes, m_vRTI, m_byteOrderTarget, m_bNewVFTable);
			// Compile errors return false with the creator's message, and nothing is added to any
			// list.
			if (!ByteCode.CreateReadByteCode (creator2, ai, out stErrorMsg))
				return false;

			IList<byte> byteCode = creator2.ByteCode;

			if (bUseReadExpListV2)
				return AddReadExpressionTagged (ai, expResultClass, usVarId, byteCode);
			else
				return AddReadExpression_RTSLEV35120 (ai, usVarId, byteCode);
		}

		/// <summary>
		/// Each expression becomes its own complex child holding five data tags in a fixed order:
		/// var id, byte size, result class, byte-code length, and the byte code padded with zeros.
		/// </summary>
		public bool AddReadExpressionTagged (
			IAddressInfo ai,
			TypeClass expResultClass,
			ushort usVarId,
			IList<byte> byteCode)
		{
			// new in V2: IComplexNodeWriter2  with recycling support
			IComplexNodeWriter2 cnReadexp = m_readexp2list.AddComplexTag (Mon2Tags.READ_EXP_LIST_2_COMPLEX) as IComplexNodeWriter2;
			// The cast with "as" yields null when the child does not support IComplexNodeWriter2,
			// and the expression is then skipped by returning false.
			if (cnReadexp == null)
				return false;
			try
			{
				// With a recycler, each tag first asks for the next previously used tag.
				// AddOrRecycleDataTag reuses it, or creates a new tag when the recycler returns
				// null, and only new tags are handed to the recycler. The five requests must
				// therefore stay in the same order as the tags.
				if (_recycler != null && cnReadexp is IComplexNodeWriterWithRecyclingSupport)
				{
					IComplexNodeWriterWithRecyclingSupport recyclingwriter = cnReadexp as IComplexNodeWriterWithRecyclingSupport;
					IDataNodeWriter taglistza = _recycler.GetNextRecycledTag ();
					IDataNodeWriter tag = recyclingwriter.AddOrRecycleDataTag (taglistza, Mon2Tags.EXP2_VAR_ID, ContentAlignment.Align42);
					tag.Write (usVarId);
					if (taglistza == null)
						_recycler.AddTagForRecycling (tag);

					taglistza = _recycler.GetNextRecycledTag ();
					tag = recyclingwriter.AddOrRecycleDataTag (taglistza, Mon2Tags.EXP2_BC_SIZE, ContentAlignment.Align40);
					// Bit addresses count as one byte; see GetAddressInfoByteSize.
					uint ix = (uint)GetAddressInfoByteSize (ai, m_bByteSupport);
					tag.Write (ix);
					if (taglistza == null)
						_recycler.AddTagForRecycling (tag);

					taglistza = _recycler.GetNextRecycledTag ();
					tag = recyclingwriter.AddOrRecycleDataTag (taglistza, Mon2Tags.EXP2_EXP_RESULT_CLASS, ContentAlignment.Align40);
					tag.Write ((uint)expResultClass);
					if (taglistza == null)
						_recycler.AddTagForRecycling (tag);

					taglistza = _recycler.GetNextRecycledTag ();
					tag = recyclingwriter.AddOrRecycleDataTag (taglistza, Mon2Tags.EXP2_BC_HDR, ContentAlignment.Align42);
					tag.Write ((ushort)byteCode.Count);
					if (taglistza == null)
						_recycler.AddTagForRecycling (tag);

					taglistza = _recycler.GetNextRecycledTag ();
					tag = recyclingwriter.AddOrRecycleDataTag (taglistza, Mon2Tags.EXP2_BC_DATA, ContentAlignment.Align40);
					tag.Write (byteCode.ToArr ());
					tag.AlignWithFillByte (0x00);
					if (taglistza == null)
						_recycler.AddTagForRecycling (tag);
				}
				else
				{
					cnReadexp.AddDataTag (Mon2Tags.EXP2_VAR_ID, ContentAlignment.Align42).Write (usVarId);
					IDataNodeWriter dnwExp2Vecsize = cnReadexp.AddDataTag (Mon2Tags.EXP2_BC_SIZE, ContentAlignment.Align40);
					uint ui = (uint)GetAddressInfoByteSize (ai, m_bByteSupport);
					dnwExp2Vecsize.Write (ui);
					cnReadexp.AddDataTag (Mon2Tags.EXP2_EXP_RESULT_CLASS, ContentAlignment.Align40).Write ((uint)expResultClass);
					cnReadexp.AddDataTag (Mon2Tags.EXP2_BC_HDR, ContentAlignment.Align42).Write ((ushort)byteCode.Count);
					IDataNodeWriter tag = cnReadexp.AddDataTag (Mon2Tags.EXP2_BC_DATA, ContentAlignment.Align40);
					tag.Write (byteCode.ToArr ());
					tag.AlignWithFillByte (0x00);
				}
			}
			catch (EndOfBufferException)
			{
				// cannot add more
				//
				m_readexp2list.RemoveAt ((int)m_readexp2list.Count - 1); // remove cnReadexp
				throw;
			}
			return true;

		}

		public bool AddReadExpression_RTSLEV35120 (
			IAddressInfo ai,
			ushort usVarId,
			IList<byte> byteCode)
		{
			// old read exp without recycling support (3.5.12.0)
			//
			ushort wid = CreateIdWithSize (usVarId, GetAddressInfoByteSize (ai, m_bByteSupport));
			// When the packed id does not exceed ExpressionVarIdMax, the byte size follows as an
			// explicit uint.
			bool bLargeRepSize = wid <= Constants.ExpressionVarIdMax;
			// check space in taglist
			if (4 + byteCode.Count + (bLargeRepSize ? 4 : 0) + 3 > m_taglist.AvailableBytes)
				throw new EndOfBufferException ("");

			m_taglist.Write (wid);
			if (bLargeRepSize)
			{
				m_taglist.Write ((uint)GetAddressInfoByteSize (ai, m_bByteSupport));
			}
			m_taglist.Write ((ushort)byteCode.Count);
			m_taglist.Write (byteCode.ToArr ());
			return true;
		}

		public static int GetAddressInfoByteSize (
			IAddressInfo ai,
			bool bByteSupport)
		{
			// Bit address infos always report one byte, so MonH.GetByteSize is consulted only for
			// other address infos.
			if (ai is PELTELOR.ElreVia.Core.LanguageModel.IBitAddressInfo)
				return 1;

			return MonH.GetByteSize (ai, bByteSupport);
		}

		private bool AddWriteForceAddressInfo (IMonitoringExpression var, bool bForce, out string stErrorMsg)
		{
			// BeginExpressions must have opened the write list, and EndExpressions clears it
			// again, so calls outside that window throw.
			if (m_taglist == null)
				throw new InvalidOperationException ();

			bool bWriteIt = bForce == false;
			// bForceIt is true for a force request whose prepared value is Unforce, and
			// bForceAndRestoreIt for UnforceAndRestore; these are the only cases allowed without a
			// raw value.
			bool bForceIt = bForce && var.PreparedValue == PreparedValues.Unforce;
			bool bForceAndRestoreIt = bForce && var.PreparedValue == PreparedValues.UnforceAndRestore;

			if (bForceIt == false && bForceAndRestoreIt == false && var.PreparedRawValue == null)
				throw new ArgumentException ("Cannot write/force without a prepared value");

			ByteCmdCreator creator2 = new ByteCmdCreator (m_bByteSupport ? 0x08 : 0x10, 
				m_iPointerSizeBytes, m_vRTI, m_byteOrderTarget, m_bNewVFTable);
			// A write compiles write byte code and a force compiles force byte code; a compile
			// failure returns false with that message.
			if (
				(bForce == false && !ByteCode.CreateWriteByteCode (creator2, var.VarRef.AddressInfo, out stErrorMsg))
				||
				(bForce && !ByteCode.CreateForceByteCode (creator2, var.VarRef.AddressInfo, out stErrorMsg))
			) // distinguish write or forcing
				return false;

			IList<byte> byteCode = creator2.ByteCode;
			byte[] abPreparedRawValue = MonitoringHelper.GetPreparedRawValue (var, bForce);
			// The non-short-circuit | is equivalent here. Both unforce cases replace the raw value
			// with zeros sized to the address, for example 4 zero bytes for a 4-byte variable.
			if (bForceIt | bForceAndRestoreIt)
				abPreparedRawValue = new byte[GetAddressInfoByteSize (var.VarRef.AddressInfo, m_bByteSupport)];
			Debug.Assert (abPreparedRawValue != null);

			// check space in taglist
			if (6 + abPreparedRawValue.Length + 2 + byteCode.Count + 3 > m_taglist.AvailableBytes)
				throw new EndOfBufferException ("");

			ushort wMonEntryAction;
			if (bWriteIt)
				wMonEntryAction = 0; // Write (meWrite)
			else if (bForceIt)
				wMonEntryAction = 1; // Unforce (meUnforce)
			else if (bForceAndRestoreIt)
				wMonEntryAction = 2; // UnforceAndRestore (meUnforceAndRestore)
			else
				wMonEntryAction = 3; // Force (meForce)
			// Each entry has the layout: ushort action, uint raw length, raw bytes, ushort
			// byte-code length, byte code.
			m_taglist.Write (wMonEntryAction);	// tag: write/force action

			// not only for writing --> always
			m_taglist.Write ((uint)abPreparedRawValue.Length);
			m_taglist.Write (abPreparedRawValue);

			m_taglist.Write ((ushort)byteCode.Count);
			m_taglist.Write (byteCode.ToArr ());
			stErrorMsg = "";

			return true;
		}

		public bool AddWriteExpression (IMonitoringExpression var, out string stErrorMsg)
		{
			return AddWriteForceAddressInfo (var, false, out stErrorMsg);
		}

		public bool AddForceExpression (IMonitoringExpression var, out string stErrorMsg)
		{
			return AddWriteForceAddressInfo (var, true, out stErrorMsg);
		}

		/// <summary>
		/// The size goes into the top two bits: 1 byte gives code 1, 2 bytes code 2, 4 bytes code
		/// 3, and any other size code 0. For example, size 2 sets 2 &lt;&lt; 14 = 0x8000 above the
		/// masked id.
		/// </summary>
		private static ushort CreateIdWithSize (ushort usVarId, int iSize)
		{
			Debug.Assert (usVarId <= Constants.ExpressionVarIdMax && iSize > 0);
			ushort us;
			switch (iSize)
			{
				case 1:
					us = 1;
					break;
				case 2:
					us = 2;
					break;
				case 4:
					us = 3;
					break;
				default:
					us = 0;
					break;
			}
			return (ushort)((usVarId & Constants.ExpressionVarIdMax) | (us << (16 - 2)));
		}

		public void EndExpressions ()
		{
			// Pads the flat list tag to its alignment with zero bytes; the V2 list pads each
			// byte-code tag as it is written.
			if (m_taglist != null)
				m_taglist.AlignWithFillByte (0x00);
			// _nGen2Objects is static, so every instance adds to the same count whenever its V2
			// read list has reached garbage-collector generation 2.
			if (m_readexp2list != null && GC.GetGeneration (m_readexp2list) == 2)
				_nGen2Objects++;
			// Clearing m_taglist makes later write or force calls throw until BeginExpressions
			// runs again; m_readexp2list is not cleared.
			m_taglist = null;
		}

		/// <summary>
		/// Exposes the shared static counter; the setter lets callers reset it.
		/// </summary>
		internal int Generation2Objects
		{
			get { return _nGen2Objects; }
			set { _nGen2Objects = value; }
		}

		public ITaggedServiceWriter GetServiceWriter ()
		{
			return m_sw;
		}

		public bool EmbedFlowExpression (IComplexNodeWriter cnode, IFlowVarRef flowvarref, int iId, bool bWrite)
		{
			// Compiles write byte code when bWrite is set and read byte code otherwise, then
			// stores it in a BC_LIST tag as a ushort length plus the code, padded with zeros to
			// 4-byte alignment.
			ByteCmdCreator creator = new ByteCmdCreator (m_bByteSupport ? 8 : 16, 
				m_iPointerSizeBytes, m_vRTI, m_byteOrderTarget, m_bNewVFTable);
			string msg;
			if (
				(bWrite && !ByteCode.CreateWriteByteCode (creator, flowvarref.AddressInfo, out msg))
				||
				(!bWrite && !ByteCode.CreateReadByteCode (creator, flowvarref.AddressInfo, out msg))
			)
				return false;
			IList<byte> byteCode = creator.ByteCode;

			IDataNodeWriter bcl = cnode.AddDataTag (Mon2Tags.BC_LIST, new ContentAlignment (4));
			bcl.Write ((ushort)byteCode.Count);
			bcl.Write (byteCode.ToArr ());
			bcl.AlignWithFillByte (0x00);
			return true;
		}

		/// <summary>
		/// Unlike the instance CreateReadByteCode, this static version returns an empty array
		/// rather than null when compiling fails.
		/// </summary>
		public static IList<byte> CreateReadByteCode (IAddressInfo ai, bool bByteSupport,
			int nPointerSizeBytes, Version vRuntimIdentification, TargetByteOrder byteOrderTarget, bool bNewVFTable, out string stErrorMsg)
		{
			ByteCmdCreator creator = new ByteCmdCreator (bByteSupport ? 8 : 16, nPointerSizeBytes, vRuntimIdentification, 
				MonH.TargetByteOrderToByteOrder (byteOrderTarget), bNewVFTable);
			if (!ByteCode.CreateReadByteCode (creator, ai, out stErrorMsg))
				return new byte[0];
			return creator.ByteCode;
		}

		public MonitoringErrorCode CheckForceWriteReply (IServiceReader reply)
		{
			MonitoringErrorCode me = MonitoringErrorCode.OK;
			// Only replies in command group 155 that answer a write or force command are checked;
			// anything else returns OK, and the last matching tag decides the result.
			if (reply.Header.CommandGroup == 155)
			{
				if (reply.Header.Command == (ushort)Monitoring2Commands.Write || reply.Header.Command == (ushort)Monitoring2Commands.Force)
				{
					foreach (IServiceTagReader r in reply)
					{
						switch (r.TagId)
						{
							case Mon2Tags.WRITE_VAR_ERROR:
								{
									// A WRITE_VAR_ERROR tag with fewer than 4 bytes left cannot
									// hold the int code, so it is reported as Unknown.
									if (r.UnreadContentSize < 4)
									{
										me = MonitoringErrorCode.Unknown;
									}
									else
									{
										me = (MonitoringErrorCode)(uint)r.ReadInt ();
									}
									break;
								}
							case Constants.GeneralReplyErrorTags.ERROR_INFO:
								{
									me = (MonitoringErrorCode)(uint)r.ReadShort ();
									break;
								}
						}
					}
				}
			}
			return me;
		}

		public void ActivateRecyclingSupport (ISupportRecycledDataTags recycler)
		{
			// The recycler is used only by AddReadExpressionTagged, and only when the child writer
			// supports recycling.
			_recycler = recycler;
		}

		#endregion Methods 

		#region Fields (8) 

		// Private Fields (8) 

		readonly IOnlineDevice m_onlDev;
		ITaggedServiceWriter m_sw;
		readonly bool m_bByteSupport;
		readonly int m_iPointerSizeBytes;
		readonly bool m_bNewVFTable;

		readonly Version m_vRTI;
		readonly ByteOrder m_byteOrderTarget;

		IDataNodeWriter m_taglist;

		/// <summary>
		/// Set by BeginExpressions only for read commands on runtimes at or above 3.5.12.0.
		/// </summary>
		IComplexNodeWriter2 m_readexp2list; // new in V2 of MON2

		readonly bool bUseReadExpListV2;

		EMonitoringServiceCmd m_cmd;

		/// <summary>
		/// Static, so the count is shared by every MonitoringServiceWriterNew instance.
		/// </summary>
		static int _nGen2Objects = 0;
		ISupportRecycledDataTags _recycler = null;
		#endregion Fields 
	}

}
