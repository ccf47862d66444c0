/*
 * Holds a JSON-serializable snapshot of a document's line layout (end offsets, line ids, line
 * count, gap line and gap width) and reads it back from a project's auxiliary file entry. The
 * snapshot carries a hash of the text it describes. A read counts as successful only when that
 * hash matches the current text, so stored line info for different text is rejected.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace PELTELOR.ElreVia.TextDocument
{
	public class JsonLineInfo
	{
		public int [] EndOffsets { get; set; }
		public long [] LineIds { get; set; }
		public int LineCount { get; set; }
		public int GapLine { get; set; }
		public int GapWidth { get; set; }
		public string Hash { get; set; }

		/// <summary>
		/// Returns the Base64 form of the SHA-256 digest of the UTF-8 bytes of the payload, or an
		/// empty string when the payload is null.
		/// </summary>
		internal static string ComputeHash (string payload)
		{
			string hash = string.Empty;
			if (payload != null)
				using (SHA256CryptoServiceProvider cryptoProvider = new SHA256CryptoServiceProvider ()) {
					byte [] buffer = UTF8Encoding.UTF8.GetBytes (payload);
					hash = Convert.ToBase64String(cryptoProvider.ComputeHash (buffer));
				}
			return hash;
		}

		/// <summary>
		/// Returns true only if the entry exists, deserializes to a non-null object and its Hash
		/// equals ComputeHash(textBlob); every exception yields false.
		/// </summary>
		internal static bool TryReadingLineInfoFromStorage (string lineInfoStorage, string textBlob, int projectHandle, out JsonLineInfo jsonLineinfo)
		{
			jsonLineinfo = null;
			if (string.IsNullOrEmpty (lineInfoStorage))
				return false;

			try {
				if (APEnvironment.ObjectMgr.ExistsAuxiliaryFileEntry (projectHandle, lineInfoStorage)) {
					using (MemoryStream stream = new MemoryStream ()) {
						APEnvironment.ObjectMgr.GetAuxiliaryFileEntry (projectHandle, lineInfoStorage, stream);
						stream.Flush ();
						// Rewinds the stream, because GetAuxiliaryFileEntry leaves the position
						// after the written data.
						stream.Position = 0;
						using (StreamReader sr = new StreamReader (stream)) {
							jsonLineinfo = JsonConvert.DeserializeObject<JsonLineInfo> (sr.ReadToEnd ());
							if (jsonLineinfo != null) {
								var msg1 = ComputeHash (textBlob);
								var msg2 = jsonLineinfo.Hash;
								if (msg1 == msg2)
									return true;
							}
						}
					}
				}
			} catch {
				// DONT BOTHER ABOUT ANY EXCEPTION
			}
			return false;
		}		
	}
}
