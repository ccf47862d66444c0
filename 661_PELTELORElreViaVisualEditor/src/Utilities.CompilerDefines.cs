using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualEditor
{
	// Whether a compiler define is set in an object's build property, from the editor's Utilities (moved unchanged
	// from Utilities.cs, which is out for now with the editor view): the integrated visualization's settings read it.
	public abstract partial class Utilities
	{
		internal static bool IsCompilerDefineSet(string compilerDefine, int projectHandle, Guid objectGuid)
		{
			IBuildProperty buildProp =
				APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid).GetProperty(
					APEnvironment.BuildPropertyTypeGuid) as IBuildProperty;
			if (buildProp != null)
			{
				bool bIsSet = false;
				// Defines are lowercased, split on commas and trimmed before a case-insensitive
				// comparison. For example, "A, Overlay ,B" matches "overlay".
				string[] split = buildProp.CompilerDefines.ToString().ToLowerInvariant().Split(',');
				if (split != null && split.Length > 0)
				{
					int index = 0;
					while (index < split.Length && !bIsSet)
					{
						bIsSet = split[index].Trim().Equals(compilerDefine, StringComparison.OrdinalIgnoreCase);
						if (!bIsSet)
						{
							index++;
						}
					}
				}
				return bIsSet;
			}
			return false;
		}
	}
}
