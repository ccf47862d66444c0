/*
 * Describes element types that a wizard can offer, each with an icon, a display name and a type
 * name. GetVisualElementsImplementingInterface builds them from the active visualization profile's
 * repository, keeping only types that report the requested interface. GetSpecialElements adds one
 * fixed entry named by ZOOMGRP_NAME, with a localized name and no icon. The shared base class
 * holds the icon and display name.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using System.Diagnostics;
using System.Drawing;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.VisualEditor.Wizards.Common
{
    /// <summary>
    /// Holds a read-only icon and display name for a description. The icon may be null.
    /// </summary>
    public abstract class IconSupportingDescription
    {
        private Icon _icon;
        private string _stDisplayName;
        
        internal IconSupportingDescription(Icon icon, string stDisplayName)
        {
            _icon = icon;
            _stDisplayName = stDisplayName;
        }
                
        internal Icon Icon
        {
            get { return _icon; }
        }

        internal string DisplayName
        {
            get { return _stDisplayName; }
        }
    }

    /// <summary>
    /// The debugger shows the type name for each description.
    /// </summary>
    [DebuggerDisplay("{_stIECTypeName}")]
	public sealed class VisualElementDescription : IconSupportingDescription
	{
		public static readonly string ZOOMGRP_NAME = "ZmGroup";

		private string _stIECTypeName;
		
		internal VisualElementDescription(Icon icon, string stIECTypeName, string stDisplayName)
            : base(icon, stDisplayName)
		{
			_stIECTypeName = stIECTypeName;
		}
				
		internal string IECTypeName
		{
			get { return _stIECTypeName; }
		}

		/// <summary>
		/// The active profile must implement IVisualizationProfile2, because the cast result is
		/// used without a null check. Elements that are not IVisualElementIdentification7 are
		/// skipped. The first small icon is used, or null when there is none. The result is empty
		/// when the repository lists no elements.
		/// </summary>
		internal static ICollection<VisualElementDescription> GetVisualElementsImplementingInterface(string stInterface)
		{
			IVisualizationProfile2 activeVisualizationProfile = APEnvironment.VisualProfileMgr.ActiveProfile as IVisualizationProfile2;
            List<VisualElementDescription> visualElementDescriptions = new List<VisualElementDescription>();
            IVisualElementIdentification[] visualElementIdentifications = activeVisualizationProfile.RepositoryProfile.Content.Elements;
		    if (visualElementIdentifications != null)
		    {
		        foreach (IVisualElementIdentification visualElementIdentification in visualElementIdentifications)
		        {
		            IVisualElementIdentification7 visualElementIdentification7 = visualElementIdentification as IVisualElementIdentification7;
		            if (visualElementIdentification7 != null && visualElementIdentification7.IsInterfaceImplemented(stInterface))
		            {
		                Icon icon = null;
		                Icon[] icons = visualElementIdentification7.SmallIcons;
		                if (icons != null && icons.Length > 0)
		                {
		                    icon = icons[0];
		                }
		                VisualElementDescription visualElementDescription = new VisualElementDescription(icon, visualElementIdentification7.TypeName, visualElementIdentification7.LocalizedName);
		                visualElementDescriptions.Add(visualElementDescription);
		            }
		        }
		    }
		    return visualElementDescriptions;
		}

		/// <summary>
		/// Returns a list with exactly one entry: ZOOMGRP_NAME as the type name and no icon.
		/// </summary>
		internal static ICollection<VisualElementDescription> GetSpecialElements()
		{
			List<VisualElementDescription> visualElementDescriptions = new List<VisualElementDescription>();
			// The display name comes from the resource manager under the "ZmGroup" key of the
			// Strings type.
			VisualElementDescription visualElementDescription = new VisualElementDescription(null, ZOOMGRP_NAME, APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ZmGroup"));
			visualElementDescriptions.Add(visualElementDescription);
			return visualElementDescriptions;
		}
    } 
}
