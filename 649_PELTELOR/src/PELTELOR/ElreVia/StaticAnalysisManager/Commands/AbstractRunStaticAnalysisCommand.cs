/*
 * Provides the shared UI metadata for the run-static-analysis commands: name, description, icon,
 * and empty batch arguments. The tooltip falls back to the name and the large icon to the small
 * one. The protected IsVisible lets each subclass limit itself to a project file extension.
 */
using System;
using System.IO;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;

using System.Drawing;
using PELTELOR.ElreVia.Core.Components;


namespace PELTELOR.ElreVia.StaticAnalysisManager.Commands
{
	public abstract class AbstractRunStaticAnalysisCommand
	{
		public void AddedToUI()
		{
		}
        
		public void RemovedFromUI()
		{
		}
		
		public string[] CreateBatchArguments()
		{
            return new string[0];
		}
		
		public string ToolTipText
		{
			get
			{
				return Name;
			}
		}
		
		public Icon LargeIcon
		{
			get
			{
				return SmallIcon;
			}
		}
		
		public string Description
		{
			get
			{
                return Strings.RunStaticAnalysisCommand_Description;
			}
		}
		
		public string Name
		{
			get
			{
                return Strings.RunStaticAnalysisCommand_Name;

			}
		}
		
		public Icon SmallIcon
		{
			get
			{
				return Common.GetIcon(Common.ICON_STATIC_ANALYSIS);
			}
		}
		
		
		public Guid Category
		{
			get
			{
				return StaticAnalysisCommandCategory.Guid;
			}
		}

		/// <summary>
		/// Each check runs only when the previous one passed, so the primary project is
		/// dereferenced only after it is known to be non-null. Path.GetExtension keeps the dot and
		/// the comparison ignores case, so a path ending in ".LIBRARY" matches ".library".
		/// </summary>
		protected bool IsVisible(bool bContextMenu, string stSupportedFileSuffix)
		{
			bool bVisible = true;
			if (bVisible) bVisible = Common.bLicensed;
			if (bVisible) bVisible = false == bContextMenu;
			if (bVisible) bVisible = APEnvironment.Engine.Projects.PrimaryProject != null;
			if (bVisible) bVisible = string.Equals(Path.GetExtension(
				APEnvironment.Engine.Projects.GetProjectByHandle(APEnvironment.Engine.Projects.PrimaryProject.Handle).Path), 
				stSupportedFileSuffix, StringComparison.OrdinalIgnoreCase);
			return bVisible;
		}
	}
}
