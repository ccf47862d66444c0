/*
 * Works out which visualization style applies to a project object. An empty guid, or an object
 * with no parent, falls back to the pool/library style chosen by options. Otherwise the style name
 * is read from the visual manager found for the object's parent and looked up in the repository.
 * Whenever a style name is known but not installed, that name is returned through the out
 * parameter alongside a null style. The cached overload goes through one static StylesCache shared
 * by all instances. The default style name is the highest installed version of a built-in or
 * OEM-configured name/vendor pair.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics; //for debug

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.VisualObject;


namespace PELTELOR.ElreVia.VisualStyles
{
	/// <summary>
	/// Expose informationen about styles.
	/// </summary>
	/// <example>
	/// <code>
	/// IVisualizationStyle VisuStyle = ((IExtStyleUtilities)APEnvironment.MetaObjectServices.GetService(typeof(IExtStyleUtilities))).DeriveStyle(
	///     nProjectHandle,
	///     gdUserObject,
	///     out StyleNotFound);
	/// </code>
	/// </example>
	[TypeGuid("{7E7C31CB-C794-49bf-9B2C-A600D0E832E8}")]
	public class StyleUtilities : IStyleUtilities3, IStyleUtilities2, IStyleUtilities //IStyleUtilities2 is need for extendability
	{
		#region static members sections

		/// <summary>
		/// Shared by every instance; it subscribes to environment events when the class is first
		/// initialized and stays subscribed.
		/// </summary>
		private static readonly StylesCache s_cache = new StylesCache();

		#endregion
		#region IStyleUtilities2 Members

		/// <summary>
		/// Returns null with a null out value when no visual manager is found or its settings carry
		/// no style name.
		/// </summary>
		public IVisualizationStyle DeriveStyle(int nProjectHandle, Guid gdObject, out string stStyleNotInstalled)
		{
			if (gdObject == Guid.Empty)
				return DerivePoolOrLibStyle(nProjectHandle, out stStyleNotInstalled);

			IMetaObjectStub objStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdObject);

			// Top-level objects are treated like library objects and use the pool/library style
			// rules.
			if (objStub.ParentObjectGuid == Guid.Empty)
				return DerivePoolOrLibStyle(nProjectHandle, out stStyleNotInstalled);

			// Guid.Empty from this lookup means no visual manager applies.
			Guid visuMgr = PELTELOR.ElreVia.VisualStyles.Utilities.FindVisualManager(nProjectHandle, objStub.ParentObjectGuid);
			if (visuMgr != Guid.Empty)
			{
				return StyleFromVisuMgr(nProjectHandle, visuMgr, out stStyleNotInstalled);
			}

			stStyleNotInstalled = null;
			return null;
		}

		public string GetDefaultStyleDisplayName()
		{
			// Both device-dependent overloads ignore their argument and return the same name.
			return this.GetDefaultStyleDisplayNameDeviceDependent((IMetaObject)null);
		}

		public IVisualizationStyle FindNewestInstalledStyle(string stName, string stCompany)
		{
			if (stName == null)
				throw new System.ArgumentNullException("stName");
			if (stCompany == null)
				throw new System.ArgumentNullException("stCompany");

			IVisualizationStyleIdentification foundStyle = null;
			// Keeps the candidate with the highest Version; on a tie the first one seen stays.
			foreach (IVisualizationStyleIdentification candidateStyle in PELTELOR.ElreVia.VisualStyles.Repository.Singleton.GetAllStyles(stCompany, stName, null))
			{
				if (foundStyle == null || candidateStyle.Version > foundStyle.Version)
				{
					foundStyle = candidateStyle;
				}
			}
			if (foundStyle != null)
			{
				// Returns the full style for the newest identification, or null when nothing is
				// installed under that company and name.
				return PELTELOR.ElreVia.VisualStyles.Repository.Singleton.FindStyle(foundStyle);
			}
			return null; //not found
		}

		public ICollection<IVisualizationStyleEntry> FilterStyleEntries(IVisualizationStyle style, VisualizationStyleEntryType typeToFilterFor)
		{
			if (style == null)
				throw new System.ArgumentNullException("style");
			List<IVisualizationStyleEntry> retval = new List<IVisualizationStyleEntry>();
			foreach (IVisualizationStyleEntry ivse in style.StyleEntries)
			{
				if (ivse.Type == typeToFilterFor)
					retval.Add(ivse);
			}
			return retval;
		}


		#endregion
		#region IStyleUtilities3 Members

		/// <summary>
		/// The cached path memoizes per project handle and object guid until StylesCache
		/// invalidates; the uncached path derives afresh every time.
		/// </summary>
		public IVisualizationStyle DeriveStyle(int nProjectHandleContext, Guid gdObjectContext, bool cached, out string stStyleNotInstalled)
		{
			if (cached)
				return s_cache.GetStyle(nProjectHandleContext, gdObjectContext, out stStyleNotInstalled);
			else
				return DeriveStyle(nProjectHandleContext, gdObjectContext, out stStyleNotInstalled);
		}

		public string GetDefaultStyleDisplayNameDeviceDependent(IMetaObject metaObject)
		{
			return this.prvGetDefaultStyleName();
		}

		public string GetDefaultStyleDisplayNameDeviceDependent(bool bGradientSupported)
		{
			return this.prvGetDefaultStyleName();
		}

		private string prvGetDefaultStyleName()
		{
			string stStyle = "Flat style";
			string stCompany = "ELREVIA";
			// The OEM pair is used only when both vendor and name are configured; a single value
			// is ignored.
			if (APEnvironment.Engine.OEMCustomization.HasValue("Visualization", "VisuManagerDefaultStyleVendor")
				&& APEnvironment.Engine.OEMCustomization.HasValue("Visualization", "VisuManagerDefaultStyleName"))
			{
				stStyle = APEnvironment.Engine.OEMCustomization.GetStringValue("Visualization", "VisuManagerDefaultStyleName");
				stCompany = APEnvironment.Engine.OEMCustomization.GetStringValue("Visualization", "VisuManagerDefaultStyleVendor");
			}

			IVisualizationStyleIdentification foundStyle = null;
			foreach (IVisualizationStyleIdentification candidateStyle in Repository.Singleton.GetAllStyles(stCompany, stStyle, null))
			{
				if (foundStyle == null || candidateStyle.Version > foundStyle.Version)
				{
					foundStyle = candidateStyle;
				}
			}
			// Null when no installed style matches the chosen name and vendor.
			if (foundStyle == null)
				return null;

			return foundStyle.DisplayName;
		}

		#endregion
		#region methods section

		private static IVisualizationStyle StyleFromVisuMgr(int nProjectHandle, Guid gdVisuMgr, out string stStyleNotFound)
		{
			stStyleNotFound = null;
			string stStyle = StyleNameFromVisuManager(nProjectHandle, gdVisuMgr);
			// The not-found name is reported only when a name was read but the repository has no
			// such style.
			if (stStyle != null)
			{
				IVisualizationStyle foundStyle = Repository.Singleton.FindStyle(stStyle);
				if (foundStyle == null)
					stStyleNotFound = stStyle;
				return foundStyle;
			}
			return null;
		}

		private static string StyleNameFromVisuManager(int nProjectHandle, Guid gdVisuMgr)
		{
			// The object read is cast directly, so anything that is not a visual manager throws
			// here; settings that lack IVisualManagerViewSettings5 give null.
			IVisualManagerObject visManObject = (IVisualManagerObject)APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, gdVisuMgr).Object;
			IVisualManagerViewSettings5 viewSettings = visManObject.ViewSettings as IVisualManagerViewSettings5;
			if (viewSettings != null)
			{
				return viewSettings.VisualizationStyle;
			}
			return null;
		}

		private static IVisualizationStyle DerivePoolOrLibStyle(int nProjectHandle, out string stStyleNotInstalled)
		{
			string stExplicitStyle = null;
			POULibStyleUsage usage = OptionsHelper.POULibStyleUsage;
			// Usage values other than Explicit and Automatic leave the name null, which yields no
			// style and no not-installed name.
			switch (usage)
			{
				case POULibStyleUsage.Explicit:
					stExplicitStyle = OptionsHelper.POULibStyleUsageExplicit;
					break;
				case POULibStyleUsage.Automatic:
					// Automatic mode uses the style the project's visual managers agree on,
					// otherwise the configured fallback name.
					stExplicitStyle = DeriveStyleFromProjectVisuManagers(nProjectHandle);
					if (stExplicitStyle == null)
					{
						stExplicitStyle = OptionsHelper.POULibStyleUsageAutoFallback;
					}
					break;
			}
			if (stExplicitStyle == null)
			{
				stStyleNotInstalled = null;
				return null;
			}
			IVisualizationStyle style = Repository.Singleton.FindStyle(stExplicitStyle);
			// A name that is set but not installed is passed back to the caller.
			stStyleNotInstalled = style == null ? stExplicitStyle : null;
			return style;
		}
		private static string DeriveStyleFromProjectVisuManagers(int nProjectHandle)
		{
			// Scans every object in the project to collect all visual managers.
			List<IMetaObjectStub> relevantVisuMgrObjects = new List<IMetaObjectStub>();
			foreach (Guid g in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
			{
				IMetaObjectStub metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, g);
				if (typeof(IVisualManagerObject).IsAssignableFrom(metaObject.ObjectType))
				{
					relevantVisuMgrObjects.Add(metaObject);
				}
			}
			if (relevantVisuMgrObjects.Count == 0)
				return null;
			// With exactly one manager its name is returned as is, even if it is null.
			if (relevantVisuMgrObjects.Count == 1)
				return StyleNameFromVisuManager(nProjectHandle, relevantVisuMgrObjects[0].ObjectGuid);

			// Managers without a style name are skipped, and any two differing names give null.
			// For example "A", null, "A" gives "A", while "A", "B" gives null.
			string styleNameCandidate = null;
			foreach (IMetaObjectStub metaObject in relevantVisuMgrObjects)
			{
				string styleName = StyleNameFromVisuManager(metaObject.ProjectHandle, metaObject.ObjectGuid);
				if (styleName != null)
				{
					if (styleNameCandidate == null)
						styleNameCandidate = styleName;
					else if (styleNameCandidate != styleName)
						return null;					
				}
			}
			return styleNameCandidate; 
		}

		// Styles of older versions still carry the former company name; they are
		// mapped to the current one, since cached styles are not reloaded.
		internal static string GetCompanyCompatible(IVisualizationStyleIdentification ident)
		{
			// A null identification gives an empty string instead of throwing.
			if (ident == null)
				return string.Empty;

			if (ident.Company.ToLower() == "3s-smart software solutions gmbh" && ident.Version < new Version(4, 9, 0, 0))
				return ("ELREVIA".ToUpper());

			return ident.Company;
		}	

		#endregion
	}
}
