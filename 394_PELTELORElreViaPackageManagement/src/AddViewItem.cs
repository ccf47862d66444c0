using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using System;
using System.Xml;
using System.Diagnostics;

namespace PELTELOR.ElreVia.PackageManagement
{
	/// <summary>
	/// Defines an item that enforces a view being opened at a specific time, such as at the next start of the program.
	/// </summary>
	/// <seealso cref="IAddViewItem"/>
	/// <seealso cref="Schemas.PackageInfoSchema.PackageInfo.xsd"/>
	internal class AddViewItem : AbstractFrameConfigurationItem, IAddViewItem2, IItemRequiresTargetProfile, IHasAssociatedOnlineHelpTopic
	{
		Guid _viewFactoryGuid;

		internal AddViewItem(XmlElement element)
		{
			if (element == null) throw new ArgumentNullException("element");
			XmlHelper.CheckAllowedElementsNoAttributes(element, "ViewFactory", "Annotation");
			// ViewFactory is required and must be a GUID. Only Annotation may appear alongside it.
			_viewFactoryGuid = XmlHelper.GetRequiredGuidElement(element, "ViewFactory");
		}


		#region Implementation of IItem
		#region IAddViewItem Members

		/// <summary>
		/// Gets or sets the GUID of the view that is to be opened.
		/// </summary>
		/// <value>The GUID of the view that is to be opened.</value>
		public Guid ViewFactoryGuid
		{
			get { return _viewFactoryGuid; }
			set { _viewFactoryGuid = value; }
		}
		#endregion
		
		/// <summary>
		/// Returns the item kind.
		/// </summary>
		/// <value>Always returns <b>ItemKind.AddView</b>.</value>
		public override ItemKind Kind { get { return ItemKind.AddView; } }

		/// <summary>
		/// Returns the native (not localized) name of the item kind.
		/// </summary>
		/// <value>Returns the String "Add view".</value>
		public override string NativeKindText { get { return "Add view"; } }

		/// <summary>
		/// Retrieves the localized names for the item kind.
		/// </summary>
		/// <value>
		/// Enumerates the (possibly neutral) culture of this satellite
		/// assembly followed by the cultures of other (seriously
		/// translated) satellite assemblies.
		/// </value>
		/// <remarks>
		/// Although the native name is also a localized name, it is
		/// usually not part of the enumeration.
		/// </remarks>
		/// <seealso cref="NativeKindText"/>
		/// <seealso cref="GetKindText"/>
		public override System.Collections.Generic.IEnumerable<string> LocalizedKindTexts { get { return GetLocalizedKindTexts("AddViewItem"); } }

		/// <summary>
		/// Returns a human-readable kind text for this item.
		/// </summary>
		/// <returns>A human-readable kind text for this item.</returns>
		public override string GetKindText() { return Properties.Resources.AddViewItem; }

		/// <summary>
		/// Returns a human-readable description of the data uhis item is acting on.
		/// </summary>
		/// <returns>A human-readable description of the data for this item.</returns>
		public override string GetDataText() { return _viewFactoryGuid.ToString(); }
		#endregion

		#region Implementation of IHasAssociatedOnlineHelpTopic

		public string GetOnlineHelpKeyword() { return null; }

		public String GetOnlineHelpUrl() { return "ELREVIA_Package_Designer.chm::/PD_AddView.htm"; }

		#endregion

		#region Overrides of AbstractItem

		/// <summary>
		/// Returns a if of the data this item is acting on.
		/// </summary>
		/// <param name="context">The context of installation.</param>
		/// <returns>A string that represents an id for the acted on data.</returns>
		public override string GetDataId(IPackageInstallationContext context)
		{
			// The id holds only the view factory GUID, without the profile.
			return ViewFactoryGuid.ToString();
		}

		/// <summary>
		/// Retrieves the checksum of the source of this item.
		/// </summary>
		/// <param name="context">The context of installation.</param>
		/// <returns>
		/// A non-empty checksum string. This method must not return <b>null</b>.
		/// The <see cref="GetSourceChecksum"/> method must always return the same
		/// string for the same data.
		/// </returns>
		public override string GetSourceChecksum(IPackageInstallationContext context)
		{
			// The source checksum is a constant because the item has no source file.
			return "1";
		}

		/// <summary>
		/// Retrieves the checksum of the target of this item.
		/// </summary>
		/// <param name="context">The context of installation.</param>
		/// <returns>
		/// A non-empty checksum string if the target exists, or <b>null</b>
		/// if the target does not exist.
		/// </returns>
		public override string GetTargetChecksum(IPackageInstallationContext context)
		{
			if (context == null) throw new ArgumentNullException("context");
			Debug.Assert(s_cache != null);
			IViewStartupConfiguration startupConfiguration = s_cache.LoadViewStartupConfiguration(context.CurrentTargetProfile);
			// The originator ties the request to this installation. Only a request under the same
			// key counts as present and can be reverted.
			string stOriginator = GetOriginator(context);
			return startupConfiguration.WillOpenViewInNextSession(ViewFactoryGuid, stOriginator) ? "1" : null;
		}

		/// <summary>
		/// Performs the actual creation of the target of this item.
		/// </summary>
		/// <param name="context">The context of installation.</param>
		/// <param name="bNeedRestart">
		/// Upon successful return, indicates whether a restart shall be enforced.
		/// </param>
		/// <exception cref="SetupFailedException">
		/// If a setup error occured, for example because the setup was cancelled by the user.
		/// </exception>
		public override void CreateTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			if (context == null) throw new ArgumentNullException("context");
			Debug.Assert(s_cache != null);
			IViewStartupConfiguration startupConfiguration = s_cache.LoadViewStartupConfiguration(context.CurrentTargetProfile);
			string stOriginator = GetOriginator(context);
			startupConfiguration.OpenViewInNextSession(ViewFactoryGuid, stOriginator);
			// Only the profile is passed as finalization data, because the view startup
			// configuration is not per user.
			FinalizeFrameConfiguration(context, SaveConfiguration, context.CurrentTargetProfile, out bNeedRestart);
		}

		private void SaveConfiguration(object finalizationData, out bool bNeedRestart)
		{
			string profile = finalizationData as string;
			// The data must be the profile string, otherwise an ArgumentException is thrown.
			if (profile == null) throw new ArgumentException("finalizationData");
			Debug.Assert(s_cache != null);
			s_cache.SaveViewStartupConfiguration(profile);
			bNeedRestart = true;
		}

		/// <summary>
		/// Overwrites the target of this item.
		/// </summary>
		/// <param name="context">The context of installation.</param>
		/// <param name="bNeedRestart">
		/// Upon successful return, indicates whether a restart shall be enforced.
		/// </param>
		/// <exception cref="SetupFailedException">
		/// If a setup error occured, for example because the setup was cancelled by the user.
		/// </exception>
		public override void OverwriteTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			CreateTarget(context, out bNeedRestart);
		}

		/// <summary>
		/// Performs the actual removal of the target of this item.
		/// </summary>
		/// <param name="context">The context of installation.</param>
		/// <param name="bNeedRestart">
		/// Upon successful return, indicates whether a restart shall be enforced.
		/// </param>
		/// <exception cref="SetupFailedException">
		/// If a removal error occurred, for example because the removal was cancelled by the user.
		/// </exception>
		public override void DeleteTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			if (context == null) throw new ArgumentNullException("context");
			Debug.Assert(s_cache != null);
			IViewStartupConfiguration startupConfiguration = s_cache.LoadViewStartupConfiguration(context.CurrentTargetProfile);
			string stOriginator = GetOriginator(context);
			// Only this installation's request is reverted. Requests from other originators for
			// the same view are kept.
			startupConfiguration.RevertOpenViewInNextSession(ViewFactoryGuid, stOriginator);
			FinalizeFrameConfiguration(context, SaveConfiguration, context.CurrentTargetProfile, out bNeedRestart);
		}

		private string GetOriginator(IPackageInstallationContext context)
		{
			if (context == null) throw new ArgumentNullException("context");
			// A null installation key is rejected, because it would produce the originator
			// "PackageManagement:" for every installation.
			if (context.InstallationKey == null) throw new ArgumentNullException("context.InstallationKey");
			return String.Format("PackageManagement:{0}", context.InstallationKey);
		}

		/// <summary>
		/// Determines whether the item requires elevation for installation.
		/// </summary>
		/// <param name="context">The context of installation.</param>
		/// <returns>
		/// <b>true</b> if the item cannot be successfully be installed in the
		/// current environment with the provided installation context without
		/// elevating privileges, or <b>false</b> otherwise.
		/// </returns>
		public override bool RequiresElevation(IPackageInstallationContext context)
		{
			// Elevation is never requested, since no file path is checked.
			return false;
		}

		/// <summary>
		/// Determines whether the item requires a restart for the changes in this item to be effective.
		/// </summary>
		/// <param name="context">The context of installation.</param>
		/// <returns>
		/// <b>true</b> if the setup must be restarted after the item has been installed in the
		/// current environment with the provided installation context, or <b>false</b> otherwise.
		/// </returns>
		/// <remarks>
		/// Restart dependencies in sub-items should not be evaluated.
		/// </remarks>
		public override bool RequiresRestart(IPackageInstallationContext context)
		{
			return true;
		}
		#endregion
	}
}
