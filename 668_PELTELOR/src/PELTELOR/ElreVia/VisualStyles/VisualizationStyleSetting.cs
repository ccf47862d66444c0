using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualStyles.Resources;

#pragma warning disable 1591 // Missing XML comment for publicly visible type or member.

namespace PELTELOR.ElreVia.VisualStyles
{
	/// <summary>
	/// <see cref="IFeatureGroupProvider"/> for visualization styles.
	/// </summary>
	[TypeGuidAttribute("{1358BD3D-D861-4481-A136-227D6631800E}")]
	public class FeatureGroupProvider : IFeatureGroupProvider
	{
		#region IFeatureGroupProvider Member

		/// <summary>
		/// Retrieves the Identification of the FeatureGroup
		/// </summary>
		public string Id
		{
			get
			{
				// Fixed identifier of the group. Settings reference the group by TypeGuid, not by
				// this text.
				return "visualization-styles";
			}
		}

		/// <summary>
		/// Retrives the Name of the FeatureGroup
		/// </summary>
		public string Name
		{
			get
			{
				return Strings.FeatureGroupProvider_Name;
			}
		}

		/// <summary>
		/// Retrieves the Description of the FeatureGroup
		/// </summary>
		public string Description
		{
			get
			{
				return Strings.FeatureGroupProvider_Description;
			}
		}

		#endregion IFeatureGroupProvider Member

		/// <summary>
		/// Retrieves the component guid of this instance.
		/// </summary>
		internal static Guid TypeGuid
		{
			get
			{
				// Read from the class's own TypeGuidAttribute so the two values cannot drift
				// apart. If the attribute is removed, the index 0 access throws.
				return ((TypeGuidAttribute)typeof(FeatureGroupProvider).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
			}
		}
	}

	/// <summary>
	/// <see cref="IFeatureSettingProvider"/> for visualization styles.
	/// </summary>
	[TypeGuidAttribute("{3942B825-3D04-41b8-8A79-B4A51188D0EB}")]
	public class EnableSimplifiedVisuStylesHandlingFeatureSettingProvider : IFeatureSettingProvider
	{
		#region IFeatureSettingProvider Member

		/// <summary>
		/// Retrieves the id.
		/// </summary>
		public string Id
		{
			get
			{
				// Fixed identifier under which this setting is stored and looked up.
				return "enable-simplified-visualization-styles-handling";
			}
		}

		/// <summary>
		/// Retrieves the type guid of the instance which provides the corresponding FeatureGroup this setting should belong to.
		/// </summary>
		public Guid GroupProvider
		{
			get
			{
				// Places this setting in the visualization styles group.
				return FeatureGroupProvider.TypeGuid;
			}
		}

		/// <summary>
		/// Retrieves the name.
		/// </summary>
		public string Name
		{
			get
			{
				return Strings.EnableSimplifiedVisuStylesHandlingFeatureSettingProvider_Name;
			}
		}

		/// <summary>
		/// Retrieves the description.
		/// </summary>
		public string Description
		{
			get
			{
				return Strings.EnableSimplifiedVisuStylesHandlingFeatureSettingProvider_Description;
			}
		}

		/// <summary>
		/// Retrieves the default value.
		/// </summary>
		public bool DefaultValue
		{
			get
			{
				// Simplified handling is on unless the user turns it off.
				return true;
			}
		}

		/// <summary>
		/// Retrieves the access capability.
		/// </summary>
		public FeatureSettingAccess Access
		{
			get
			{
				return FeatureSettingAccess.Writable;
			}
		}

		/// <summary>
		/// See <see cref="IFeatureSettingProvider.HookBeforeSet"/> for details.
		/// </summary>
		public bool HookBeforeSet(bool bValue)
		{
			// Passes the value through unchanged; there is no validation or side effect on set or
			// get.
			return bValue;
		}

		/// <summary>
		/// See <see cref="IFeatureSettingProvider.HookAfterSet"/> for details.
		/// </summary>
		public void HookAfterSet(bool bValue)
		{
		}

		/// <summary>
		/// See <see cref="IFeatureSettingProvider.HookGet"/> for details.
		/// </summary>
		public bool HookGet(bool bValue)
		{
			return bValue;
		}

		#endregion IFeatureSettingProvider Member
	}
}

#pragma warning restore 1591
