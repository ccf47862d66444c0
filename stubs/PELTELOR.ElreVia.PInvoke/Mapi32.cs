// Stand-in for the Simple MAPI calls of mapi32.dll (no mail client here): MAPISendMail hands the
// message on to an SMTP server through System.Net.Mail. The server is a setting of the calling
// program's configuration file: appSettings "MapiSmtpServer" (host, default localhost),
// "MapiSmtpPort" (default 25) and "MapiSenderAddress" (the sender, as no mail client fills it in).
using System;
using System.Configuration;
using System.IO;
using System.Net.Mail;
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.PInvoke
{
   /// <summary>
   /// The structs mirror the native Simple MAPI layouts so a caller can marshal a message into
   /// memory, which MAPISendMail reads back with Marshal.PtrToStructure and sends by SMTP.
   /// </summary>
   [StructLayout(LayoutKind.Sequential)]
   public struct MAPIINIT_0
   {
      public uint ulVersion;
      public uint ulFlags;
   }

   [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
   public struct MapiRecipDesc
   {
      public uint ulReserved;
      public uint ulRecipClass;
      public string lpszName;
      public string lpszAddress;
      public uint ulEIDSize;
      public IntPtr lpEntryID;
   }

   [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
   public struct MapiFileDesc
   {
      public uint ulReserved;
      public uint flFlags;
      public uint nPosition;
      public string lpszPathName;
      public string lpszFileName;
      public IntPtr lpFileType;
   }

   [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
   public struct MapiMessage
   {
      public uint ulReserved;
      public string lpszSubject;
      public string lpszNoteText;
      public string lpszMessageType;
      public string lpszDateReceived;
      public string lpszConversationID;
      public uint flFlags;
      public IntPtr lpOriginator;
      public uint nRecipCount;
      public IntPtr lpRecips;
      public uint nFileCount;
      public IntPtr lpFiles;
   }

   public static class Mapi32
   {
      public const uint MAPI_E_SUCCESS = 0;
      public const uint MAPI_E_USER_ABORT = 1;
      public const uint MAPI_E_FAILURE = 2;
      public const uint MAPI_E_ATTACHMENT_NOT_FOUND = 11;

      public enum RECIPIENT_CLASS : uint
      {
         MAPI_ORIG = 0,
         MAPI_TO = 1,
         MAPI_CC = 2,
         MAPI_BCC = 3
      }

      public static uint MAPIInitialize(IntPtr lpMapiInit)
      {
         // Returns success without setting anything up, unlike the real call, which initializes
         // the MAPI subsystem.
         return MAPI_E_SUCCESS;
      }

      /// <summary>
      /// Empty here; the real call releases what MAPIInitialize set up.
      /// </summary>
      public static void MAPIUninitialize()
      {
      }

      /// <summary>
      /// Sends the message at once (there is no mail form to show, so the dialog flag is not used).
      /// </summary>
      public static uint MAPISendMail(uint lhSession, uint ulUIParam, IntPtr lpMessage, uint flFlags, uint ulReserved)
      {
         // The session handle and parent window value are ignored, as no logon session exists
         // here.
         MapiMessage message = (MapiMessage)Marshal.PtrToStructure(lpMessage, typeof(MapiMessage));
         using (MailMessage mail = new MailMessage())
         {
            mail.From = new MailAddress(ConfigurationManager.AppSettings["MapiSenderAddress"] ?? Environment.UserName + "@" + Environment.MachineName);
            mail.Subject = message.lpszSubject ?? string.Empty;
            mail.Body = message.lpszNoteText ?? string.Empty;
            int nSize = Marshal.SizeOf(typeof(MapiRecipDesc));
            for (int i = 0; i < message.nRecipCount; i++)
            {
               MapiRecipDesc recip = (MapiRecipDesc)Marshal.PtrToStructure(new IntPtr(message.lpRecips.ToInt64() + i * nSize), typeof(MapiRecipDesc));
               string stAddress = recip.lpszAddress ?? recip.lpszName;
               if (stAddress.StartsWith("SMTP:", StringComparison.OrdinalIgnoreCase))
               {
                  stAddress = stAddress.Substring(5);
               }
               MailAddress address = new MailAddress(stAddress, recip.lpszName);
               if (recip.ulRecipClass == (uint)RECIPIENT_CLASS.MAPI_CC)
                  mail.CC.Add(address);
               else if (recip.ulRecipClass == (uint)RECIPIENT_CLASS.MAPI_BCC)
                  mail.Bcc.Add(address);
               else
                  mail.To.Add(address);
            }
            nSize = Marshal.SizeOf(typeof(MapiFileDesc));
            for (int i = 0; i < message.nFileCount; i++)
            {
               MapiFileDesc file = (MapiFileDesc)Marshal.PtrToStructure(new IntPtr(message.lpFiles.ToInt64() + i * nSize), typeof(MapiFileDesc));
               if (!File.Exists(file.lpszPathName))
               {
                  return MAPI_E_ATTACHMENT_NOT_FOUND;
               }
               mail.Attachments.Add(new Attachment(new MemoryStream(File.ReadAllBytes(file.lpszPathName)), file.lpszFileName ?? Path.GetFileName(file.lpszPathName)));
            }
            try
            {
               using (SmtpClient client = new SmtpClient(ConfigurationManager.AppSettings["MapiSmtpServer"] ?? "localhost", int.Parse(ConfigurationManager.AppSettings["MapiSmtpPort"] ?? "25")))
               {
                  client.Send(mail);
               }
            }
            catch (SmtpException)
            {
               return MAPI_E_FAILURE;
            }
         }
         return MAPI_E_SUCCESS;
      }
   }
}
