/*
 * Persists object type, base type, implemented interfaces, return type and language as user-level
 * options and reads them back with defaults. Each property builds its option key again from
 * APEnvironment.OptionStorage and checks that a value of the expected type is stored before
 * casting. Otherwise it returns a default. MethodOptionsHelper keeps its own language under a
 * separate sub-key and falls back to OptionsHelper.Language.
 */
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.POUObject
{
	internal abstract class OptionsHelper
	{
		private static readonly string OBJECT_TYPE       = "ObjectType";
		private static readonly string FB_EXTENDS        = "FBExtends";
		private static readonly string FB_EXTENDS_TYPE   = "FBExtendsType";
		private static readonly string IMPLEMENTS        = "Implements";
		private static readonly string IMPLEMENTS_TYPES  = "ImplementsTypes";
		private static readonly string RETURN_TYPE       = "ReturnType";
		private static readonly string LANGUAGE          = "Language";
		private static readonly string SUB_KEY           = "{91F4EF55-61BF-4caf-982C-521337499789}";

		public static ObjectType ObjectType
		{
			get 
			{ 
				// Besides the type check, a stored null is also rejected. Either case yields
				// ObjectType.Program.
				return OptionKey.HasValue(OBJECT_TYPE, typeof(ObjectType)) && OptionKey[OBJECT_TYPE] != null
					? (ObjectType)OptionKey[OBJECT_TYPE]
					: ObjectType.Program;
			}

			set { OptionKey[OBJECT_TYPE] = value; }
		}

		public static bool FBExtends
		{
			// The && short-circuits, so the bool cast runs only when a bool is stored. Missing or
			// wrongly typed values read as false.
			get { return OptionKey.HasValue(FB_EXTENDS, typeof(bool)) && (bool)OptionKey[FB_EXTENDS]; }
			set { OptionKey[FB_EXTENDS] = value; }
		}

		public static string FBExtendsType
		{
			get 
			{ 
				return OptionKey.HasValue(FB_EXTENDS_TYPE, typeof(string))
					? (string)OptionKey[FB_EXTENDS_TYPE]
					: string.Empty;
			}

			set { OptionKey[FB_EXTENDS_TYPE] = value; }
		}

		public static bool Implements
		{
			get { return OptionKey.HasValue(IMPLEMENTS, typeof(bool)) && (bool)OptionKey[IMPLEMENTS]; }
			set { OptionKey[IMPLEMENTS] = value; }
		}

		public static string ImplementsTypes
		{
			get 
			{ 
				return OptionKey.HasValue(IMPLEMENTS_TYPES, typeof(string)) 
					? (string)OptionKey[IMPLEMENTS_TYPES]
					: string.Empty;
			}

			set { OptionKey[IMPLEMENTS_TYPES] = value; }
		}
		
		public static string ReturnType
		{
			get 
			{ 
				return OptionKey.HasValue(RETURN_TYPE, typeof(string)) 
					? (string)OptionKey[RETURN_TYPE]
					: string.Empty;
			}

			set { OptionKey[RETURN_TYPE] = value; }
		}

		public static string Language
		{
			get 
			{ 
				return OptionKey.HasValue(LANGUAGE, typeof(string)) 
					? (string)OptionKey[LANGUAGE]
					: string.Empty;
			}

			set { OptionKey[LANGUAGE] = value; }
		}

		private static IOptionKey OptionKey
		{
			get 
			{ 
				// Evaluated on every property access: each get or set calls
				// GetRootKey(OptionRoot.User).CreateSubKey(SUB_KEY) again rather than caching the
				// key.
				return APEnvironment.OptionStorage
									.GetRootKey(OptionRoot.User)
									.CreateSubKey(SUB_KEY);
			}
		}
	}
	
	internal abstract class MethodOptionsHelper
	{
		private static readonly string LANGUAGE          =  "Language";
		private static readonly string SUB_KEY           =  "{18056FEF-E91C-42a2-B529-161882EA752E}";

		public static string Language
		{
			get
			{
				// With no method-specific language stored, the POU language is used, which is
				// string.Empty when unset. For example, if the POU Language is stored and the
				// method key is empty, the method reads the POU value.
				return OptionKey.HasValue(LANGUAGE, typeof(string))
					? (string)OptionKey[LANGUAGE]
					: OptionsHelper.Language;
			}

			set { OptionKey[LANGUAGE] = value; }
		}

		private static IOptionKey OptionKey
		{
			get
			{
				return APEnvironment.OptionStorage
									.GetRootKey(OptionRoot.User)
									.CreateSubKey(SUB_KEY);
			}
		}
	}
}
