/*
 * Prepares string text when the UTF-8 compile option is not set: non-ASCII text is converted to
 * UTF-8 bytes and escaped byte by byte. The option is read by reflection, so options objects
 * without that property count as unset.
 */
using System.Linq;
using System.Reflection;
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;

namespace ELREVIA.OpcUaDataModel.Domain.IecTypeMapping
{
	[TypeGuid("{77777777-b73b-4621-b371-bd2108e97d45}")]
	public sealed class StringEncodingHelper : IStringEncodingHelper
	{
		internal static bool IsAscii(char c) => c <= 128;

		public string EncodeToSingleByteUTF8String(string str)
		{
			if (str.All(IsAscii))
				return str;
			if (IsUTF8CompileOptionSet())
				return str;
			// Printable ASCII bytes other than $ and the single quote are copied. Every other byte
			// becomes $ followed by two lowercase hex digits, e.g. é gives $c3$a9.
			var bytes = Encoding.UTF8.GetBytes(str);
			var sb = new StringBuilder(bytes.Length + 2);
			foreach (var b in bytes)
			{
				if (b <= 127 && !char.IsControl((char)b) && b != '$' && b != '\'')
					sb.Append((char)b);
				else
				{
					sb.Append('$');
					sb.Append(b.ToString("x2"));
				}
			}
			return sb.ToString();
		}

		internal static bool IsUTF8CompileOptionSet()
		{
			var options = APEnvironment.LMServiceProvider.ConfigurationService.CompileOptions;
			const string stUTF8EncodingProperty = "UTF8Encoding";

			const BindingFlags bindingOptions = BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty;
			// A missing property yields false instead of an exception.
			if (!options.GetType().GetProperties(bindingOptions).Any(prop => stUTF8EncodingProperty == prop.Name))
				return false;
			return (bool)options.GetType().InvokeMember(stUTF8EncodingProperty, bindingOptions, null, options, null);
		}

		internal static bool ContainsEscapedCharacter(string s)
		{
			return s.Any(c => '$' == c);
		}
	}
}
