/*
 * Keeps a zoom factor for each editor object in the option storage, in a child key named by the
 * object's GUID under a fixed sub key of the SUPPORT_FEATURES root. Reads fall back to 1 when no
 * float is stored, writes go straight to the child key, and RemoveObject deletes the object's
 * whole child key.
 */
using System;
using System.Linq;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.IECTextEditor
{

	abstract class OptionsEditorView
	{

		/// <summary>
		/// Name of the sub key in the option storage where the editor view option values are stored
		/// </summary>
		public const string SUB_KEY = @"{32E22E36-9884-4C79-B335-EF295608EBBA}";

		const string ZOOM_FACTOR = "ZoomFactor";
		
		static IOptionKey OptionKey
		{
			get
			{
				return APEnvironment.OptionStorage.GetRootKey(OptionRoot.SUPPORT_FEATURES).CreateSubKey(SUB_KEY);
			}
		}

		static IOptionKey GetOptionKeyObjectGuid(string stGuid)
		{
			return OptionKey.CreateSubKey(stGuid);
		}

		public static float GetZoomFactor(Guid guid)
		{
			string stGuid = guid.ToString();
			float fZoomFactor = 1;
			if (GetOptionKeyObjectGuid(stGuid).HasValue(ZOOM_FACTOR, typeof(float)))
				return (float)GetOptionKeyObjectGuid(stGuid)[ZOOM_FACTOR];

			return fZoomFactor;
		}

		public static void SetZoomFactor(Guid guid, float fZoomFactor)
		{
			GetOptionKeyObjectGuid(guid.ToString())[ZOOM_FACTOR] = fZoomFactor;
		}

		public static void RemoveObject(Guid stGuid)
		{
			OptionKey.DeleteSubKey(stGuid.ToString());
		}

		/// <summary>
		/// Child key names are turned back into GUIDs with Guid.Parse, so a name that is not a GUID
		/// throws FormatException; with no child keys an empty array comes back.
		/// </summary>
		public static Guid[] GetAllEditorViews
		{
			get
			{
				string[] stGuids = OptionKey.SubKeyNames;
				if (stGuids.Any())
				{
					return (stGuids.Select(stGuid => Guid.Parse(stGuid))).ToArray();
				}
				return new Guid[] { };
			}
		}
	}
}
