using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms.Design;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.ImagePool;
using Storage = PELTELOR.ElreVia.Core.Storage;
using VisuUtilities = PELTELOR.ElreVia.VisualObject.Utilities;
using VisualEditor = PELTELOR.ElreVia.VisualEditor;

namespace PELTELOR.ElreVia.VisualEditor.PropertyViewCommon
{
	/// <summary>
	/// provides a unique list of all available image pools
	/// </summary>
	public static class DynamicImagePoolListProvider
	{
		/// <summary>
		/// provides all image pools in the current project
		/// </summary>
		/// <param name="iProjectHandle"></param>
		/// <param name="gdApp"></param>
		/// <returns></returns>
		private static IMetaObjectStub[] GetAllImagePools(int iProjectHandle, Guid gdApp)
		{
			List<IMetaObjectStub> listImagePools = new List<IMetaObjectStub>();
			//primary project
			foreach (Guid gd in APEnvironment.ObjectMgr.GetAllObjects(iProjectHandle))
			{
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, gd);
				if (IsRelevantImagePool(mos))
				{
					listImagePools.Add(mos);
				}
			}
			//all libraries
			ElreVia.VisualObject.IReferencedLibrariesSearcher referencedLibSearcher=
				 APEnvironment.CreateReferencedLibrariesHelper();
			referencedLibSearcher.Initialize(iProjectHandle, gdApp);
			foreach (ElreVia.Core.IProject proj in referencedLibSearcher.AllLibraryProjects)
			{
				foreach (Guid gd in APEnvironment.ObjectMgr.GetAllObjects(proj.Handle))
				{
					IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(proj.Handle, gd);
					if (IsRelevantImagePool(mos))
					{
						listImagePools.Add(mos);
					}
				}
			}
			return listImagePools.ToArray();
		}


		/// <summary>
		/// checks whether the image pool provider should handle the meta object stub 
		/// </summary>
		/// <param name="mos"></param>
		/// <returns></returns>
		private static bool IsRelevantImagePool(IMetaObjectStub mos)
		{
			// Only objects whose concrete type name is ImagePoolObject count, so other
			// implementations of IImagePoolObject are skipped.
			Debug.Assert(mos != null, "mos != null");
			if(typeof(IImagePoolObject).IsAssignableFrom(mos.ObjectType) && mos.ObjectType.Name.Equals("ImagePoolObject"))
			{
				return true;
			}
			return false;
		}


		/// <summary>
		/// provides a list of available image pools
		/// </summary>
		/// <returns></returns>
		public static ArrayList GetDynamicImagePools()
		{
			//collect object names of all available objects
			ArrayList listDynamicImagePools = new ArrayList();
			// Guid.Empty is passed as the application to the library searcher.
			foreach (IMetaObjectStub mos in GetAllImagePools(APEnvironment.Engine.Projects.PrimaryProject.Handle, Guid.Empty))
			{
				IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
				IImagePoolObject imgPoolObject = mo.Object as IImagePoolObject;
				if (imgPoolObject != null)
					if (listDynamicImagePools.Contains(mo.Name) == false)//do not add same image pools multiple times
					{
						listDynamicImagePools.Add(mo.Name);
					}

			}
			return listDynamicImagePools;
		}



	}
}
