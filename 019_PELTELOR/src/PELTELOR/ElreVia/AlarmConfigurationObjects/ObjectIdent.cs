using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
	/// <summary>
	/// Encapsulates an object ID.
	/// </summary>
	internal class ObjectIdent
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="projectHandle">The project handle.</param>
		/// <param name="objectGuid">The guid.</param>
		public ObjectIdent(int projectHandle, Guid objectGuid)
		{
			// Copies the two values as given; neither is checked, so an unset guid or handle
			// passes straight through.
			ProjectHandle = projectHandle;
			ObjectGuid = objectGuid;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="node">The tree node.</param>
		public ObjectIdent(IPSNode node)
		{
			// The assert is compiled only into debug builds; in release a null node fails at the
			// next line with a NullReferenceException.
			Debug.Assert(null != node, "node != null");

			// Takes a snapshot of the node's handle and guid; later changes to the node are not
			// reflected here.
			ProjectHandle = node.ProjectHandle;
			ObjectGuid = node.ObjectGuid;
		}

		/// <summary>
		/// Gets or sets the object guid.
		/// </summary>
		/// <value>The object guid.</value>
		public Guid ObjectGuid { get; set; }

		/// <summary>
		/// Gets or sets the project handle.
		/// </summary>
		/// <value>The project handle.</value>
		public int ProjectHandle { get; set; }
	}
}
