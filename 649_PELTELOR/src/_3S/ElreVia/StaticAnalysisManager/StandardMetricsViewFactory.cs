/*
 * Lets the view framework create the standard metrics view. Name and description come from the
 * string resources, and the static analysis icon serves as both the small and the large icon.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Controls.Controls;

namespace _3S.ElreVia.StaticAnalysisManager
{
	[TypeGuid("{F64C2201-EA82-48CF-9806-DF0BF56CA942}")]
	public class StandardMetricsViewFactory : IViewFactory
	{
		#region IViewFactory Members

		public string Description
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "StandardMetricsViewFactoryDescription"); }
		}

		public IView Create()
		{
			// Without a license no view is created and the caller receives null.
			if (Common.bLicensed == true)
				return (IView)new StandardMetricsView();

			return null;
		}

		public string Name
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "StandardMetricsViewFactoryName"); }
		}

		public Icon SmallIcon
		{
			get { return Common.GetIcon(Common.ICON_STATIC_ANALYSIS); }
		}

		public Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		public static Guid TypeGuid
		{
			// Reads the GUID from this class's own TypeGuid attribute by reflection, so that
			// attribute is the only place the identifier is written.
			get { return ((TypeGuidAttribute)typeof(StandardMetricsViewFactory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid; }
		}

		#endregion
	}
}
