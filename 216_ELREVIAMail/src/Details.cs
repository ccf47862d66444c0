/*
 * Reads one XML file describing a mail and passes it to Simple MAPI's MAPISendMail, which opens a
 * compose dialog. The file is deserialized into SendMailData, whose fields fill recipient,
 * subject, body and an optional attachment. Main copies the originator, recipient, attachment and
 * message structures into unmanaged memory, with the message pointing at the other three. A
 * finally block frees them and uninitializes MAPI. The outcome is returned as a process exit code.
 */
using System;
using System.Text;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using PELTELOR.ElreVia.PInvoke;
using System.Runtime.InteropServices;
using System.IO;

namespace ELREVIA.Mail
{
	static class Program
	{
		[STAThread]
		static int Main(string[] args)
		{
			int intMapiSubSystemState = 0;
			bool booMapiInitialized = false;
			IntPtr ptrOriginator = IntPtr.Zero;
			IntPtr ptrRecipient = IntPtr.Zero;
			IntPtr ptrAttachment = IntPtr.Zero;
			IntPtr ptrMessage = IntPtr.Zero;

			Console.WriteLine();
			Console.WriteLine(((AssemblyTitleAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyTitleAttribute), false)).Title);
			Console.WriteLine(((AssemblyCopyrightAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyCopyrightAttribute), false)).Copyright);
			Console.WriteLine();

			// The only argument is the XML file path. Any other count returns 124 before any file
			// or MAPI work.
			if (args.Length != 1)
			{
				Console.WriteLine("Invalid number of arguments");
				return EXITCODE_INVALID_ARGS;
			}

			string path = args[0];
			// Deserialization runs before the try, so an exception from reading or parsing leaves
			// Main without reaching the exit-code paths.
			XmlSerializer xmlSerializer = new XmlSerializer(typeof(SendMailData));
			StreamReader reader = new StreamReader(path);
			XmlReaderSettings readerSettings = new XmlReaderSettings();
			// DTDs are refused and no resolver is set, so the reader does not load external
			// entities.
			readerSettings.DtdProcessing = DtdProcessing.Prohibit;
			readerSettings.XmlResolver = null;
			XmlReader xmlReader = XmlReader.Create(reader, readerSettings);
			SendMailData mailData = (SendMailData) xmlSerializer.Deserialize(xmlReader);
			xmlReader.Close();
			reader.Close();

			try
			{	
				MAPIINIT_0 init = new MAPIINIT_0();
				init.ulVersion = 0;
				init.ulFlags = MAPI_MULTITHREAD_NOTIFICATIONS;
				
				// The init structure is only needed for the MAPIInitialize call, so its unmanaged
				// copy is freed straight afterwards.
				IntPtr ptrInit = Marshal.AllocHGlobal(Marshal.SizeOf(init));
				Marshal.StructureToPtr(init, ptrInit, false);

				intMapiSubSystemState = (int)Mapi32.MAPIInitialize(ptrInit);

				Marshal.FreeHGlobal(ptrInit);
				ptrInit = IntPtr.Zero;
				
				// booMapiInitialized stays false on this path, so finally does not call
				// MAPIUninitialize for a subsystem that never started.
				if (intMapiSubSystemState != 0)
				{
					Console.WriteLine("Could not initialize the MAPI subsystem." +
					                    " (Reason: " + intMapiSubSystemState + ")");
					return EXITCODE_MAPI_SUBSYSTEM;
				}
				booMapiInitialized = true;

				MapiRecipDesc originator = new MapiRecipDesc();
				originator.ulRecipClass = 0;

				ptrOriginator = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(MapiRecipDesc)));
				Marshal.StructureToPtr(originator, ptrOriginator, false);

				MapiRecipDesc recipient = new MapiRecipDesc();
				recipient.ulRecipClass = (uint) Mapi32.RECIPIENT_CLASS.MAPI_TO;
				recipient.lpszName = mailData.Name;
				recipient.lpszAddress = "SMTP:" + mailData.Address;

				ptrRecipient = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(MapiRecipDesc)));
				Marshal.StructureToPtr(recipient, ptrRecipient, false);

				// An attachment is added only when both name and path are non-empty. Otherwise
				// ptrAttachment stays zero, which later sets nFileCount to 0.
				if (!string.IsNullOrEmpty(mailData.AttachmentName) && !string.IsNullOrEmpty(mailData.AttachmentPath))
				{
					MapiFileDesc attachment = new MapiFileDesc();
					// uint.MaxValue is the all-ones value MAPI reads as no placement for the
					// attachment within the body text.
					attachment.nPosition = uint.MaxValue;
					attachment.lpszFileName = mailData.AttachmentName;
					attachment.lpszPathName = GetLongPathName(mailData.AttachmentPath);

					ptrAttachment = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(MapiFileDesc)));
					Marshal.StructureToPtr(attachment, ptrAttachment, false);
				}

				MapiMessage message = new MapiMessage();
				message.lpszSubject = mailData.Subject;
				message.lpszNoteText = mailData.Description;

				// The message stores raw pointers to the other blocks, so those blocks must stay
				// allocated until MAPISendMail returns.
				message.lpOriginator = ptrOriginator;
				message.nRecipCount = 1;
				message.lpRecips = ptrRecipient;
				message.nFileCount = ptrAttachment != IntPtr.Zero ? 1u : 0u;
				message.lpFiles = ptrAttachment;

				ptrMessage = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(MapiMessage)));
				Marshal.StructureToPtr(message, ptrMessage, false);

				// The flags combine to 0x9, allowing a logon prompt and showing the compose
				// dialog, where the user may edit or cancel.
				intMapiSubSystemState = (int)Mapi32.MAPISendMail(0, 0, ptrMessage, MAPI_LOGON_UI | MAPI_DIALOG, 0);
						
				// A cancel in the dialog counts as success and returns 0. Any other nonzero code
				// returns 126.
				if (intMapiSubSystemState != (int)Mapi32.MAPI_E_SUCCESS && 
				    intMapiSubSystemState != (int)Mapi32.MAPI_E_USER_ABORT)
				{
					Console.WriteLine("Could not send the mail using MAPI. (Reason: " + 
					                    intMapiSubSystemState + ")");
					return EXITCODE_ERROR_SEND;
				}
				
				return EXITCODE_SUCCESS;
			}
			finally
			{
				// This runs after every return inside the try. DestroyStructure releases the
				// strings marshalled into each block before FreeHGlobal frees the block, and
				// pointers still at zero are skipped.
				if (ptrAttachment != IntPtr.Zero)
				{
					Marshal.DestroyStructure(ptrAttachment, typeof(MapiFileDesc));
					Marshal.FreeHGlobal(ptrAttachment);
				}
					
				if (ptrRecipient != IntPtr.Zero)
				{
					Marshal.DestroyStructure(ptrRecipient, typeof(MapiRecipDesc));
					Marshal.FreeHGlobal(ptrRecipient);
				}
				
				if (ptrOriginator != IntPtr.Zero)
				{
					Marshal.DestroyStructure(ptrOriginator, typeof(MapiRecipDesc));
					Marshal.FreeHGlobal(ptrOriginator);
				}

				if (ptrMessage != IntPtr.Zero)
				{
					Marshal.DestroyStructure(ptrMessage, typeof(MapiMessage));
					Marshal.FreeHGlobal(ptrMessage);
				}

				if (booMapiInitialized)
				{
					Mapi32.MAPIUninitialize();
				}
			}
		}

		/// <summary>
		/// Expands a short-form path to its long form. The result is whatever the API wrote into
		/// the 1024-character buffer.
		/// </summary>
		private static string GetLongPathName(string stShortPath)
		{
			StringBuilder stringBuilder = new StringBuilder(1024);
			Kernel32.GetLongPathName(stShortPath, stringBuilder, (uint)stringBuilder.Capacity);
			return stringBuilder.ToString();
		}
		
		/// <summary>
		/// These values are returned as the process exit code.
		/// </summary>
		private const int EXITCODE_SUCCESS = 0;
		private const int EXITCODE_INVALID_ARGS = 124;
		private const int EXITCODE_MAPI_SUBSYSTEM = 125;
		private const int EXITCODE_ERROR_SEND = 126;

		private const uint MAPI_MULTITHREAD_NOTIFICATIONS = 0x00000001;
		private const uint MAPI_LOGON_UI = 0x00000001;
		private const uint MAPI_DIALOG = 0x00000008;
	}

	/// <summary>
	/// XmlSerializer needs this public parameterless constructor and public settable properties.
	/// XML elements are matched by property name, and properties missing from the file stay null.
	/// </summary>
	[Serializable]
	public class SendMailData
	{
		public SendMailData()
		{}

		public string Name
		{
			get;
			set;
		}

		public string Address
		{
			get;
			set;
		}

		public string Description
		{
			get;
			set;
		}

		public string Subject
		{
			get;
			set;
		}

		public string AttachmentName
		{
			get;
			set;
		}

		public string AttachmentPath
		{
			get;
			set;
		}
	}
}
