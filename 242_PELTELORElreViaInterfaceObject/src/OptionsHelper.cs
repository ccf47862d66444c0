/*
 * Stores the wizard's extends choice and type list under a fixed sub key of the user option root.
 * Every property access fetches that sub key again through CreateSubKey.
 */
using System;

namespace PELTELOR.ElreVia.InterfaceObject
{
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Options;

	internal abstract class OptionsHelper
	{
		#region Construction

		protected OptionsHelper ()
		{}

		#endregion

		#region Constants

		static readonly string EXTENDS = "Extends";
		static readonly string EXTENDS_TYPES = "ExtendsTypes";
		static readonly string SUB_KEY = "{E4C51EB8-5FA6-4c51-A492-C57F7815D7D4}";

		#endregion
		
		#region Properties

		public static bool Extends
		{
			// A missing or non-bool value reads as false.
			get { return OptionKey.HasValue(EXTENDS, typeof (bool)) && (bool) OptionKey[EXTENDS]; }
			set { OptionKey[EXTENDS] = value; }
		}

		public static string ExtendsTypes
		{
			// A missing or non-string value reads as an empty string.
			get { return OptionKey.HasValue(EXTENDS_TYPES, typeof (string)) ? (string) OptionKey[EXTENDS_TYPES] : String.Empty; }
			set	{ OptionKey[EXTENDS_TYPES] = value; }
		}

		#endregion

		#region Helpers

		private static IOptionKey OptionKey
		{
			get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(OptionsHelper.SUB_KEY); }
		}

		#endregion
	}
}
