/*
 * Builds and runs the visualization service requests on an online device: registering a client,
 * polling whether registration has finished, fetching paint data and removing the client. Each
 * method writes tagged request nodes, runs the service synchronously and walks the reply tags.
 * Error codes become exceptions, which the connection states turn into error states. Paint data
 * can arrive over several calls, carried in a GetPaintDataContinuation that the caller passes back
 * by ref until a buffer is returned. The byte and call counters are static and shared by all
 * instances.
 */
using System;
using System.Text;
using PELTELOR.ElreVia.Core.Online;
using System.Diagnostics;

namespace PELTELOR.ElreVia.VisualEditor
{
	internal class VisuServiceHandler
	{
		/// <summary>
		/// Service group and service numbers select the request on the target; the tag numbers
		/// below identify request and reply nodes.
		/// </summary>
		private const long ServiceGroupVisu = 4;
		private const int ServiceRegisterClient = 1;
		private const int ServiceRemoveClient = 2;
		private const int ServiceGetClientId = 3;
		private const int ServiceGetPaintData = 4;

		private const int TagRegisterClientAppName = 1;
		private const int TagRemoveClientId = 2;
		private const int TagGetClientIdExternFrom = 3;
		private const int TagGetPaintDataByTags = 132;
		private const int TagEventDescription = 1;
		private const int TagAdditionalEventData = 2;
		private const int TagOptionalInvalidRect = 3;
		private const int TagContinuation = 4;

		private const uint CapabilitySupportVisuDeploy = 0x200000u;
		/// <summary>
		/// Paint data error code that HandleGetPaintDataError reports without a visible message.
		/// </summary>
		private const uint ErrorUnknownExternId = 0xFFFFu;

        private IOnlineDevice m_onlDevice;
		/// <summary>
		/// Static counters shared by every instance; RegisterClient resets them by assignment, and
		/// the other calls add to them.
		/// </summary>
		private static int iRecvBytes;
		private static int iSendBytes;
		private static int iCallCount;

		public VisuServiceHandler(IOnlineDevice dev)
		{
			Debug.Assert(dev != null);
			m_onlDevice = dev;
		}

		public UInt32 RegisterClient(string stApplication, out bool bVisuNotSupported)
		{
			bVisuNotSupported = false;
			ITaggedServiceWriter writer = m_onlDevice.CreateService(ServiceGroupVisu, ServiceRegisterClient);
			IDataNodeWriter dataNode = writer.AddDataTag(TagRegisterClientAppName, ContentAlignment.Align40);
			dataNode.Write(stApplication, Encoding.ASCII);
			// The zero fill aligns the capability flag that follows the variable-length name.
			dataNode.AlignWithFillByte(0);
			dataNode.Write(CapabilitySupportVisuDeploy);
			// make the call
			IServiceReader readerEx = m_onlDevice.ExecuteService(writer);

			iSendBytes = writer.Size;
			iRecvBytes = readerEx.Header.ContentLength;
			iCallCount = 0;

			Debug.Assert(readerEx != null);
			// Only the first reply tag is examined. Tag 0xff7f flags an unsupported visualization
			// and falls through to UInt32.MaxValue; any other tag's uint is returned as the id.
			foreach (IServiceTagReader tag in readerEx)
			{
				if (tag.TagId == 0xff7f)
				{
					bVisuNotSupported = true;
					break;
				}
				return tag.ReadUInt();
			}

			// UInt32.MaxValue lies in the range the offline state treats as a failure code.
			return UInt32.MaxValue; // value not returned!!!
		}

		public void IsRegistered(uint uiExternClientId)
		{
			ITaggedServiceWriter writer = m_onlDevice.CreateService(ServiceGroupVisu, ServiceGetClientId);
			writer.AddDataTag(TagGetClientIdExternFrom, ContentAlignment.Align40).Write(uiExternClientId);
			// execute
			IServiceReader reader = m_onlDevice.ExecuteService(writer);
			iSendBytes += writer.Size;
			iRecvBytes += reader.Header.ContentLength;
			iCallCount++;
			Debug.Assert(reader != null);
			foreach (IServiceTagReader node in reader)
			{
				// Only the low 16 bits are compared, so 0x00010002 is matched as 0x0002; a value
				// that matches no case moves on to the next node.
				switch ((GetClientIdResults)(ushort)node.ReadUInt())
				{
					case GetClientIdResults.Succeeded:
						return; // we are siced
					case GetClientIdResults.NotYetSet:
						throw new ClientRegistrationNotFinishedException();
					case GetClientIdResults.MaxNumOfClients:
						throw new ClientRegistrationFailedException(Strings.RegisterClient_Error_MaxNumOfClients);
					case GetClientIdResults.NoMemory:
						throw new ClientRegistrationFailedException(Strings.RegisterClient_Error_NoMemory);
					case GetClientIdResults.InvalidExternId:
						throw new ClientRegistrationFailedException(Strings.IsRegistered_Error_UnknownExternId);
					case GetClientIdResults.Failed:
						throw new ClientRegistrationFailedException(Strings.IsRegistered_Error_InvalidIecId);
				}
			}
			// Reached when no node carries a known result.
			throw new ClientRegistrationFailedException(Strings.Registration_Error_Unknown);
		}

		public InputCommandBuffer GetPaintData(EventDescription ed, ref GetPaintDataContinuation cont)
		{
			ITaggedServiceWriter writer = m_onlDevice.CreateService(ServiceGroupVisu, ServiceGetPaintData);
			IComplexNodeWriter pdByTagnode = writer.AddComplexTag(TagGetPaintDataByTags);
			// With a pending continuation only its id is sent and ed is not written; otherwise a
			// fresh request carries the event description.
			if (cont != null)
			{ // ask ongoing data send
				ContinueGetPaintData(pdByTagnode, cont);
			}
			else
			{ // fresh request
				StartGetPaintData(pdByTagnode, ed);
			}
			IServiceReader readerEx = m_onlDevice.ExecuteService(writer);
			iSendBytes += writer.Size;
			iRecvBytes += readerEx.Header.ContentLength;
			iCallCount++;

			bool bMoreData = false, bShowError = false;

			Debug.Assert(readerEx != null);
			foreach (IServiceTagReader replyTag in readerEx)
			{
				foreach (IServiceTagReader node in replyTag)
				{
					// Reply nodes are dispatched by tag id. The case named EventDescription
					// carries an error code, and HandleGetPaintDataError throws for every code, so
					// that case ends the call.
					switch ((GetPaintDataTags)node.TagId)
					{
						case GetPaintDataTags.EventDescription:
							uint uError = node.ReadUInt();
							bShowError = true;
							HandleGetPaintDataError(uError);
							break;
						case GetPaintDataTags.AdditionalEventData:
							uint uContentLength = node.ReadUInt();
							uint uResultSize = node.ReadUInt();
							uint uInvalidRect = node.ReadUInt();
							uint cstOtherInfo = node.ReadUInt();
							// A new continuation is built from the four uints read here and
							// replaces the caller's through ref; its last argument is true when
							// the first uint is zero.
							cont = new GetPaintDataContinuation(cstOtherInfo, uInvalidRect, uResultSize, uContentLength == 0);
							break;
						case GetPaintDataTags.Continuation:
							bMoreData = true;
							break;
						case GetPaintDataTags.OptionalInvalidRect:
							Debug.Assert(cont != null);
							// Reads exactly the bytes the continuation still misses and appends
							// them, so a continuation must already exist from this or an earlier
							// reply.
							byte[] data = node.ReadBytes(cont.MissingBytes);
							cont.AddData(data);
							break;
					}
				}
			}
            // request concatenation
			if (bMoreData)
			{
				Debug.Assert(cont != null);
				// A Continuation tag turns the accumulated data into the buffer; cont stays set,
				// and the running state clears it when the result is non-null.
				return new InputCommandBuffer((int)cont.CommandCount, cont.Data, cont.IntelByteOrder);
			}
			else if (!bShowError)
			{
				Debug.Assert(cont != null);
				// No buffer yet: the caller's continuation stays set, so another request follows.
				return null;
			}

			return null;
		}

		public void RemoveClient(UInt32 uiClientId)
		{
			ITaggedServiceWriter writer = m_onlDevice.CreateService(ServiceGroupVisu, ServiceRemoveClient);
			IDataNodeWriter dataNode = writer.AddDataTag(TagRemoveClientId, ContentAlignment.Align40);
			dataNode.Write(uiClientId);
			dataNode.AlignWithFillByte(0);

			iSendBytes += writer.Size;
			// The received size is counted from the reply content here, not from the header length
			// used by the other calls.
			iRecvBytes += m_onlDevice.ExecuteService(writer).GetContent().Length;
			iCallCount ++;
		}

		private void HandleGetPaintDataError(uint uiErrorCode)
		{
			// 0xFFFF becomes GetPaintdataDoNotShowException, which RuntimeConnectionErrorState
			// maps to a hidden error; any other code is formatted into a generic message.
			if (uiErrorCode == ErrorUnknownExternId)
			{
				throw new GetPaintdataDoNotShowException(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GetPaintdata_Error_InvalidIecId"));
			}
			throw new GetPaintdataException(String.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GetPaintdata_ErrorPattern_Unknown"), uiErrorCode));
		}

		private void ContinueGetPaintData (IComplexNodeWriter node, GetPaintDataContinuation cont)
		{
			Debug.Assert(cont != null);
			Debug.Assert(node != null);
			IDataNodeWriter data = node.AddDataTag(TagContinuation, ContentAlignment.Align40);
			data.Write(cont.ContinuationId);
		}

		private void StartGetPaintData (IComplexNodeWriter node, EventDescription ed)
		{
			Debug.Assert(node != null);
			IDataNodeWriter data = node.AddDataTag(TagEventDescription, ContentAlignment.Align40);
			// Four event fields in fixed order: tag, two parameters, then the client id that
			// RuntimeConnectionBase sets from the current state.
			data.Write(ed.dwTag);
			data.Write(ed.dwParam1);
			data.Write(ed.dwParam2);
			data.Write(ed.dwClientId);
			if (ed.addData != null && ed.addData.HasData)
			{
				IDataNodeWriter ad = node.AddDataTag(TagAdditionalEventData, ContentAlignment.Align40);
				ad.Write(ed.addData.Data);
				ad.AlignWithFillByte(0); // "Fill" the tag with zero, so that it starts on a four byte boundary.
			}
			// The rectangle is written as top-left then bottom-right coordinates;
			// RuntimeConnectionBase sets it for invalidation events.
			if (ed.rOptInvalidRect != null)
			{
				IDataNodeWriter ir = node.AddDataTag(TagOptionalInvalidRect, ContentAlignment.Align40);
				ir.Write(ed.rOptInvalidRect.ptTlX);
				ir.Write(ed.rOptInvalidRect.ptTlY);
				ir.Write(ed.rOptInvalidRect.ptBrX);
				ir.Write(ed.rOptInvalidRect.ptBrY);
			}            
		}
	}
}
