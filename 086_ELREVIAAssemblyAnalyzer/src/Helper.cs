namespace ELREVIA.AssemblyAnalyzer
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Reflection;
	using System.Reflection.Metadata;
	using System.Runtime.Versioning;
	using System.Security.Cryptography;
	using System.Text;
	using System.Text.RegularExpressions;
	using PELTELOR.ElreVia.Utilities;

	/// <summary>
	/// Contains helper methods for assembly analyzer.
	/// </summary>
	internal static class Helper
	{
		/// <summary>
		/// A public key token is 8 bytes taken from the SHA-1 hash of the full key.
		/// </summary>
		private const int NUM_TOKEN_BYTES = 8;

		private static readonly string COMPATIBILITY_INTERFACES_FOLDER = "CompatibilityInterfaces";

		/// <summary>
		/// Captures the text between the first '[' and the next ']', without the brackets. For
		/// example, "[mscorlib]System.Int32" gives "mscorlib".
		/// </summary>
		private static readonly Regex s_AssemblyRegexType = new Regex(@"(?<=\[).+?(?=\])", RegexOptions.Compiled | RegexOptions.Singleline);

		/// <summary>
		/// Matches a bracketed scope beginning with ".module" or ".assembly", up to the next ']'.
		/// </summary>
		private static readonly Regex s_assemblyRegex = new Regex(@"\[(\.module|\.assembly) ?[^\]]+\]", RegexOptions.Compiled | RegexOptions.Singleline);

		/// <summary>
		/// This is greedy: it removes everything from the '[' or '&lt;' right after the generic arity
		/// to the last ']' or '&gt;' in one replace. For example, "A`1[[B]C]" becomes "A`1".
		/// </summary>
		private static Regex s_GenericTypeRegex = new Regex(@"(?<=`\d+)(\[.*\]|<.*>)", RegexOptions.Compiled | RegexOptions.Singleline);

		/// <summary>
		/// Converts a full key to a key token by using SHA1 in the byte array.
		/// </summary>
		/// <param name="fullKey">Full key as byte array.</param>
		/// <returns>Key token as byte array.</returns>
		internal static byte[] GetKeyTokenFromFullKey(this byte[] fullKey)
		{
			// Null or empty input is returned unchanged rather than hashed; ToHexToken later turns
			// both into "null".
			if (fullKey == null || fullKey.Length == 0)
			{
				return fullKey;
			}

			SHA1CryptoServiceProvider provider = new SHA1CryptoServiceProvider();
			var tokenHash = provider.ComputeHash(fullKey);
			var token = new Byte[NUM_TOKEN_BYTES];

			// take least significan 8 bytes
			for (int i = 0; i < NUM_TOKEN_BYTES; i++)
			{
				// Bytes are taken from the end of the hash in reverse order. For a 20-byte SHA-1
				// hash, token[0] is hash byte 19 and token[7] is hash byte 12.
				token[i] = tokenHash[tokenHash.Length - (i + 1)];
			}

			return token;
		}


		/// <summary>
		/// Creates a hex formated string from a byte array.
		/// </summary>
		/// <param name="bytes">Byte array.</param>
		/// <returns>Hex formated string.</returns>
		internal static string ToHexToken(this byte[] bytes)
		{
			if (bytes == null || bytes.Length == 0)
			{
				// "null" matches the PublicKeyToken=null spelling of an assembly display name.
				return "null";
			}

			// BitConverter gives upper-case pairs such as "B7-7A-5C", and removing the dashes
			// gives "B77A5C".
			return BitConverter.ToString(bytes).Replace("-", "");
		}

		/// <summary>
		/// Checks whether an assembly is in the GAC.
		/// </summary>
		/// <param name="assemblyFullName">Full name of the assembly.</param>
		/// <returns>Assembly is in GAC or not.</returns>
		/// <remarks>
		/// Assembly is loaded in the reflection-only context and is not run.
		/// </remarks>
		public static bool IsAssemblyInGAC(string assemblyFullName)
		{
			// Any load failure, including a malformed or unknown name, counts as not in the GAC.
			try
			{
				Assembly asm = Assembly.ReflectionOnlyLoad(assemblyFullName);
				return asm.GlobalAssemblyCache;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Generates all assembly file paths for an assembly that should be checked.
		/// First internally if the private assembly is used,
		/// Second externally if in compatibility interfaces folder is currently in process,
		/// otherwise in given search paths GAC or shared folders.
		/// </summary>
		/// <param name="baseDir">Directory of referenced assembly.</param>
		/// <param name="candidate">Candidate which is completely filled with values from file.</param>
		/// <param name="gacSearchPath">All paths to check in GAC.</param>
		/// <returns>File paths to check.</returns>
		internal static IList<string> CreateProbingPaths(string baseDir, AssemblyName candidate, string[] gacSearchPath)
		{
			var fileName = candidate.Name + ".dll";
			var candidatePath = Path.Combine(candidate.Name, candidate.Version.ToString(), fileName);
			var pkt = candidate.GetPublicKeyToken().ToHexToken().ToLowerInvariant();

			// The capacity is only an estimate; the list grows if more paths are added.
			var files = new List<string>(3 + (string.IsNullOrEmpty(pkt) ? 2 : 5) * (gacSearchPath == null ? 0 : gacSearchPath.Length));

			// List order is probing order: the flat file beside the referencing assembly comes
			// first, then the versioned subfolder.
			files.Add(Path.GetFullPath(Path.Combine(baseDir, fileName)));
			files.Add(Path.GetFullPath(Path.Combine(baseDir, candidatePath)));
			//handle different paths for GAC files depending on the architecture for which it was built
			files.Add(Path.GetFullPath(Path.Combine(baseDir, @"..\..\..\..\GAC Binaries\", candidatePath)));
			files.Add(Path.GetFullPath(Path.Combine(baseDir, @"..\..\..\..\GAC Binaries 64\", candidatePath)));
			// Backslashes are removed before comparing, so a baseDir with a trailing separator
			// still matches.
			if (baseDir.Replace("\\", "").EndsWith(COMPATIBILITY_INTERFACES_FOLDER, StringComparison.OrdinalIgnoreCase))
			{
				files.Add(Path.GetFullPath(Path.Combine(baseDir, @"..\Common\")));
				files.Add(Path.GetFullPath(Path.Combine(baseDir, @"..\Common\", fileName)));
			}
			if (gacSearchPath != null)
			{
				foreach (var path in gacSearchPath)
				{
					// Path.Combine discards earlier parts when a later part is rooted, so an
					// absolute search path replaces baseDir.
					files.Add(Path.GetFullPath(Path.Combine(baseDir, path, fileName)));
					files.Add(Path.GetFullPath(Path.Combine(baseDir, path, candidatePath)));
					if (!string.IsNullOrEmpty(pkt))
					{
						// GAC layout is <name>\<version>__<token>\<name>.dll under the MSIL,
						// 32-bit and 64-bit roots.
						files.Add(Path.GetFullPath(Path.Combine(baseDir, path, @"GAC_MSIL", candidate.Name, candidate.Version.ToString() + "__" + pkt, fileName)));
						files.Add(Path.GetFullPath(Path.Combine(baseDir, path, @"GAC_32", candidate.Name, candidate.Version.ToString() + "__" + pkt, fileName)));
						files.Add(Path.GetFullPath(Path.Combine(baseDir, path, @"GAC_64", candidate.Name, candidate.Version.ToString() + "__" + pkt, fileName)));
					}
				}
			}
			return files;
		}

		internal static bool IsFrameworkKeyToken(AssemblyName assemblyName)
		{
			return InstallerSupport.NetFrameworkService.IsNetFrameworkAssembly(assemblyName);
		}

		/// <summary>
		/// Creates full exception text with its inner exceptions.
		/// </summary>
		/// <param name="ex">Exception.</param>
		/// <returns>Exception text.</returns>
		/// <remarks>
		/// Walks through the inner exceptions to generate the string.
		/// </remarks>
		internal static string GetExceptionText(Exception ex)
		{
			LStringBuilder b = new LStringBuilder();
			string indent = "";
			// Each inner exception level adds "--" to the indent: the outer message, then
			// "--inner", then "----innermost".
			do
			{
				b.Append(indent);
				b.AppendLine(ex.Message);
				// Its own message does not name the failing types; those are listed from
				// LoaderExceptions with "->" at the same level.
				if (ex is ReflectionTypeLoadException typeLoadException)
				{
					foreach (var e in typeLoadException.LoaderExceptions)
					{
						b.Append(indent);
						b.Append("->");
						b.AppendLine(e.Message);
					}
				}

				ex = ex.InnerException;
				indent += "--";
			}
			while (ex != null);
			// TrimEnd drops the trailing line break of the last entry.
			return b.ToString().TrimEnd();
		}
		
		internal static string ConvertTypeToOldStyle(string fullName)
		{
			if (string.IsNullOrEmpty(fullName))
			{
				return fullName;
			}

			// Only a leading bracketed scope is removed, e.g. "[mscorlib]System.Int32" becomes
			// "System.Int32". Later brackets, such as array ranks, are kept.
			if (fullName[0] == '[')
			{
				int endPos = fullName.IndexOf(']');
				if (endPos > 0)
				{
					return fullName.Substring(endPos + 1).TrimStart();
				}
				else
				{ 
					throw new InvalidOperationException("No end bracket for assembly or module found.");
				}
			}
				
			return fullName;
		}

		/// <summary>
		/// Retrieves the assembly name from a type name attribute.
		/// </summary>
		/// <param name="type">Type attribute name which can contain assembly information.</param>
		/// <returns>Assembly name without other information.</returns>
		internal static string GetAssemblyFromType(string type)
		{
			if (string.IsNullOrEmpty(type))
			{
				return type;
			}

			// A name without brackets gives no match, and Value is then the empty string.
			return s_AssemblyRegexType.Match(type).Value;
		}

		/// <summary>
		/// Converts a type or method name to old style type information.
		/// </summary>
		/// <param name="member">Member (Type or Method) name.</param>
		/// <returns>Member info as old style.</returns>
		/// <remarks>
		/// E.g. "[MSCORLIB]System.Char[]" to "System.Char[]"
		/// </remarks>
		internal static string ConvertMemberToOldStyle(string member)
		{
			if (string.IsNullOrEmpty(member))
			{
				return member;
			}

			member = s_assemblyRegex.Replace(member, "");
			// For example, "System.Int32&" becomes "System.Int32 ByRef".
			return member.Replace("&", " ByRef");
		}

		/// <summary>
		/// Removes generic type name attributes.
		/// </summary>
		/// <remarks>
		/// Since some customizer are specified with detailed property names, e.g. 
		/// "[System.Runtime]System.Nullable`1&lt;[CmpCore]_3S.ElreVia.Core.TargetId&gt;".
		/// Without type parameter this string is not unique. It is analyzed as generic type parameter.
		/// </remarks>
		internal static string RemoveGenericArguments(string typeFullName)
		{
			// A name without a backtick is not generic and is returned as is.
			if (string.IsNullOrEmpty(typeFullName) || !typeFullName.Contains('`'))
				return typeFullName;
			return s_GenericTypeRegex.Replace(typeFullName, "");
		}

		/// <summary>
		/// Checks whether a full name is type reference or not.
		/// </summary>
		/// <param name="typeRefName">Type reference name to check.</param>
		/// <returns>Is type reference.</returns>
		internal static bool IsTypeReference(string typeRefName)
		{
			// Names with a leading "[scope]" prefix count as references. A null name throws.
			return typeRefName.StartsWith("[");
		}

		/// <summary>
		/// Checks and returns whether the referenced assembly name should be checked locally (and not in system or GAC).
		/// </summary>
		/// <param name="assemblyInfo">Assembly info.</param>
		/// <param name="referencedAssemblyName">Name of the referenced assembly.</param>
		/// <returns>Referenced assembly should be checked or not.</returns>
		/// <remarks>
		/// When the assembly name has no ending .dll it is added, since the files are declared with their file name.
		/// </remarks>
		internal static bool IsAdditionalFileReference(AssemblyInfo assemblyInfo, string referencedAssemblyName)
		{
			if (assemblyInfo == null)
			{
				throw new ArgumentNullException("assemblyInfo");
			}

			if (string.IsNullOrEmpty(referencedAssemblyName))
			{
				return false;
			}

			// Entries are declared as file names, so "Foo" is compared as "Foo.dll", ignoring
			// case.
			if (!referencedAssemblyName.EndsWith(".dll", StringComparison.InvariantCultureIgnoreCase))
			{
				referencedAssemblyName += ".dll";
			}

			// Reading AdditionalFileReferences creates an empty instance if none existed yet.
			return
				assemblyInfo.AdditionalFileReferences.Entries.Any() &&
				assemblyInfo.AdditionalFileReferences.Entries.Any(
					p =>
					p.FileReferences.Any(
						adfr => adfr.Equals(referencedAssemblyName, StringComparison.InvariantCultureIgnoreCase)));
		}

		internal static string GetAssemblyFullName(MetadataReader reader, AssemblyDefinition assemblyDefinition)
		{
			// For a definition, the blob is the full public key, so it is hashed down to the
			// 8-byte token and lower-cased.
			return GetAssemblyFullName(reader, assemblyDefinition.Name, assemblyDefinition.Version, assemblyDefinition.Culture, assemblyDefinition.PublicKey,
				(bytes) => bytes.GetKeyTokenFromFullKey().ToHexToken().ToLower());
		}

		private static string GetAssemblyFullName(MetadataReader reader, StringHandle nameHandle, Version version, StringHandle cultureHandle, BlobHandle pktHandle, Func<byte[], string> pktFunc)
		{
			var nameString = reader.GetString(nameHandle);
			// A nil culture handle means the assembly is culture-neutral.
			var cultureString = cultureHandle.IsNil ? "neutral" : reader.GetString(cultureHandle);
			var pktString = pktFunc(reader.GetBlobBytes(pktHandle));
			// This covers the reference path, where an empty blob gives an empty string instead of
			// "null".
			if (string.IsNullOrEmpty(pktString))
				pktString = "null";
			return nameString + ", Version=" + version.ToString() + ", Culture=" + cultureString + ", PublicKeyToken=" + pktString;
		}

		internal static string GetAssemblyFullName(MetadataReader reader, AssemblyReference assemblyReference)
		{
			// PublicKeyOrToken is written as is in hex, without hashing.
			return GetAssemblyFullName(reader, assemblyReference.Name, assemblyReference.Version, assemblyReference.Culture, assemblyReference.PublicKeyOrToken, GetPublicKeyToken);
		}

		private static string GetPublicKeyToken(byte[] publicKeyToken)
		{
			string pubKey = string.Empty;
			if (publicKeyToken != null)
			{
				for (int i = 0; i < publicKeyToken.GetLength(0); i++)
				{
					// "x2" gives two lower-case digits per byte, e.g. 0xB7 becomes "b7", matching
					// the lower-cased definition token.
					pubKey += $"{publicKeyToken[i]:x2}";
				}
			}

			return pubKey;
		}
	}
}
