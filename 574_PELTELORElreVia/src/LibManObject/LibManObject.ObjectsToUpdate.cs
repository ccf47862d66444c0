using System;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.LibManObject
{
	public partial class LibManObject
	{
		/// <summary>
		/// The language model providers that read the libraries of the given library manager: the other providers of its
		/// application (or, for a library manager outside any application, of the project outside applications).
		/// </summary>
		internal static Guid[] GetObjectsToUpdate(IMetaObject libManMo)
		{
			if (libManMo == null)
				return new Guid[0];
			int nProjectHandle = libManMo.ProjectHandle;
			Guid appGuid = ProjectStructureHelper.GetApplicationGuid(nProjectHandle, libManMo.ObjectGuid);
			return APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle)
				.Where(guid => guid != libManMo.ObjectGuid)
				.Where(guid => typeof(ILanguageModelProvider).IsAssignableFrom(APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid).ObjectType)
					&& ProjectStructureHelper.GetApplicationGuid(nProjectHandle, guid) == appGuid)
				.ToArray();
		}
	}
}
