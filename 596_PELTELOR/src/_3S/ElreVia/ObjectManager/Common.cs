/*
 * Static helpers for the object manager: detect whether a stream starts with XML, create binary
 * archive readers and shared data storage from the environment, and look up names, delete files
 * and dispose references without letting exceptions escape.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ObjectManager
{
	internal abstract class Common
	{
		/// <summary>
		/// Shared by every call, so at most 256 bytes are inspected.
		/// </summary>
		static readonly byte[] s_smallBuffer = new byte[256];

		public static bool CheckStreamForXml(Stream stream)
		{
			Debug.Assert(stream != null);
			bool bXml = false;
			// Read advances the stream, and nothing here seeks back.
			int n = stream.Read(s_smallBuffer, 0, s_smallBuffer.Length);

			foreach (char ch in Encoding.UTF8.GetChars(s_smallBuffer, 0, n))
			{
				if (!char.IsWhiteSpace(ch))
				{
					bXml = (ch == '<');
					break;
				}
			}
			// UTF-8 decoding of a UTF-16 LE stream with bytes FF FE 3C 00 yields non-whitespace
			// replacement characters first, so bXml is false; the UTF-16 pass then skips the FEFF
			// mark and finds '<'.
			if (!bXml)
			{
				foreach (char ch in Encoding.Unicode.GetChars(s_smallBuffer, 0, n))
				{
					if (!char.IsWhiteSpace(ch) && ch != '\uFFFE' && ch != '\uFEFF')
					// ignore unicode padding in the beginning
					{
						bXml = (ch == '<');
						break;
					}
				}
			}
			return bXml;
		}

		public static ISharedDataStorage CreateSharedDataStorage()
		{
			return APEnvironment.CreateNewBinaryArchiveReader().CreateSharedDataStorage();
		}

		public static IArchiveReader CreateArchiveReader(Stream stream, bool bNewBinary, bool bThrowIfTypeIsMissing)
		{
			IArchiveReader reader = (bNewBinary) ? APEnvironment.CreateNewBinaryArchiveReader() : APEnvironment.CreateBinaryArchiveReader();
			Debug.Assert(reader != null);
			reader.ThrowIfTypeIsMissing = bThrowIfTypeIsMissing;
			reader.Initialize(stream);
			return reader;
		}

		public static string SafeGetFullName(int projectHandle, Guid objectGuid)
		{
			try
			{
				// Guid.Empty gets the fixed text "<root>"; any exception from the lookup yields
				// "?".
				if (objectGuid != Guid.Empty)
				{
					return APEnvironment.ObjectMgr.GetFullName(projectHandle, objectGuid);
				}
				return "<root>";
			}
			catch
			{
				return "?";
			}
		}

		public static void SafeDelete(string path)
		{
			try
			{
				if ( PELTELOR.ElreVia.Utilities.AuthFile.Exists(path) )
				{
					 PELTELOR.ElreVia.Utilities.AuthFile.Delete(path);
				}
			}
			catch
			{
			}
		}

		public static void DisposeAndReset<T>(ref T obj)
			where T : class
		{
			(obj as IDisposable)?.Dispose();
			// Set to null whether or not the object was disposable.
			obj = null;
		}
	}
}
