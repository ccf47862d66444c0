/*
 * Maps a language-model identifier to a small icon. Variables get an embedded resource icon chosen
 * by their input or in-out flag. Signatures are traced to their owning object in the matching
 * project, and that object's icon from the engine frame is used.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    internal static class IconHelper
    {
        internal static System.Drawing.Icon GetIcon(IIdentifierInfo iii)
        {
            if (iii == null)
            {
                throw new ArgumentNullException("iii");
            }
            // The Variable flag is tested before the Signature flag, so an identifier carrying
            // both gets the variable icon; one carrying neither gets null.
            if ((iii.Flags & IdFlags.Variable) != 0)
            {
                return GetIcon(iii.Variable);
            }
            if ((iii.Flags & IdFlags.Signature) != 0)
            {
                return GetIcon(iii.Signature);
            }
            return null;
        }

        private static System.Drawing.Icon GetIcon(ISignature signature)
        {
            if (signature == null)
            {
                return null;
            }
            IPreCompileContext ipcx;
			APEnvironment.LanguageModelMgr.FindSignature(signature.ObjectGuid, out ipcx);
			if (ipcx == null)
			{
				return null;
			}
			// The value -1 remains when a library path matches no loaded project's Id; the stub
			// lookup below then runs with that handle.
			int nProjectHandle = -1;
			string libraryPath = ipcx.LibraryPath;
			// An empty or null library path means the signature belongs to the primary project.
			// Otherwise the project whose Id equals the path, ignoring case, is used.
			if (libraryPath == null || libraryPath.Length == 0)
			{
				nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			}
			else
			{
				var projects = APEnvironment.Engine.Projects.Projects;
				System.Diagnostics.Debug.Assert(projects != null);
				foreach (Core.IProject project in projects)
				{
					if (string.Compare(project.Id, libraryPath, StringComparison.OrdinalIgnoreCase) == 0)
					{
						nProjectHandle = project.Handle;
						break;
					}
				}
			}
			try
			{
				Core.Objects.IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, signature.ObjectGuid);
				System.Diagnostics.Debug.Assert(mos != null);
				System.Drawing.Icon icon = APEnvironment.Engine.Frame.GetIconForObject(mos, false);
				if (icon == null)
				{
					// The first request passed false and produced no icon, so the same object is
					// asked again with true as a fallback.
					icon = APEnvironment.Engine.Frame.GetIconForObject(mos, true);
				}
				return icon;
			}
			catch
			{
			    // Any exception from the stub lookup or icon retrieval is swallowed, and the
			    // caller just gets no icon.
			    return null;
			}
		}

		private static System.Drawing.Icon GetIcon(IVariable variable)
		{
		    if (variable == null)
		    {
		        return null;
		    }

			// VAR_INPUT is checked before IN_OUT, so a variable with both flags shows the input
			// icon; every other variable gets the plain variable icon.
			if (variable.GetFlag(VarFlag.VAR_INPUT))
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(typeof(IconHelper), "PELTELOR.ElreVia.VisualEditor.Resources.VarInputSmall.ico");
			}
			if (variable.GetFlag(VarFlag.IN_OUT))
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(typeof(IconHelper), "PELTELOR.ElreVia.VisualEditor.Resources.VarInOutSmall.ico");
			}
			return APEnvironment.Engine.ResourceManager.GetIcon(typeof(IconHelper), "PELTELOR.ElreVia.VisualEditor.Resources.VarSmall.ico");
		}
	}
}
