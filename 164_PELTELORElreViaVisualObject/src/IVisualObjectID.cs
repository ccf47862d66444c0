using System;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <exclude/>
	/// <summary>
	/// IVisualObjectId is the interface to identify a visual object. 
	/// </summary>
    [ReleasedInterface]
	public interface IVisualObjectId
	{
		/// <summary>
		/// Gets or sets the handle of ElreVia project, which contains visualization object.
		/// </summary>
		/// <value>The handle of ElreVia project, which contains this visualization object.</value>
		int ProjectHandle { get;}

		/// <summary>
		/// Gets or sets the guid of visualization object, which identifies the visualization object 
		/// as object in ElreVia project.
		/// </summary>
		/// <value>The guid of visualization object in ElreVia project.</value>
		Guid VisualObject { get;}
	}
}
