/*
 * Gathers text list objects from the primary project and from every library project reported by
 * the referenced-libraries helper, filters them, and turns them into a duplicate-free list of
 * names for the element property dialog. prvGetAllTextLists walks each project's objects and keeps
 * those accepted by prvIsRelevantTextList; GetDynamicTextLists then names each kept stub. The
 * instance members only forward to the static ones, so both entry points share one filter and one
 * naming rule.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.VisuGenerated;
using VisuFuGenerated = PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.Core.LanguageModel;
using VisualEditor = PELTELOR.ElreVia.VisualEditor;

namespace PELTELOR.ElreVia.VisualEditor.PropertyViewCommon
{
	/// <summary>
	/// lists for the element property dialog
	/// </summary>
	[TypeGuid("{C03AD1C4-A76B-4AAA-A378-9ECA302E3479}")]
	public class DynamicTextListProvider : ITextListProvider
	{
		/// <summary>
		/// Key under which the stub's build property is looked up; its compiler defines decide
		/// whether a text list is hidden.
		/// </summary>
		private static readonly Guid GUID_BUILDPROPERTY = new Guid("{24568A24-C491-472c-A21F-EE5D33859FAB}");


		/// <summary>
		/// provides all text lists in the current project
		/// </summary>
		/// <param name="iProjectHandle"></param>
		/// <param name="gdApp"></param>
		/// <returns></returns>
		public IMetaObjectStub[] GetAllTextLists(int iProjectHandle, Guid gdApp)
		{
			return prvGetAllTextLists(iProjectHandle, gdApp);
		}

		/// <summary>
		/// checks whether the textlist provider should handle the meta object object 
		/// </summary>
		/// <param name="mos"></param>
		/// <returns></returns>
		public bool IsRelevantTextList(IMetaObjectStub mos)
		{
			return prvIsRelevantTextList(mos);
		}

		public ArrayList GetDynamicTextsLists()
		{
			return GetDynamicTextLists();
		}

		/// <summary>
		/// provides a list of available text lists
		/// </summary>
		/// <returns></returns>
		public static ArrayList GetDynamicTextLists()
		{
			ArrayList listDynamicTextLists = new ArrayList();
			// Guid.Empty is handed on as the application guid when the referenced-libraries helper
			// is initialized.
			IMetaObjectStub[] mosArray = prvGetAllTextLists(APEnvironment.Engine.Projects.PrimaryProject.Handle, Guid.Empty);
			VisualObject.IVisualObjectSearchAlgorithms3 visualizationHelper = APEnvironment.CreateCachingVisualizationAlgorithmHelper();

			//collect object names of all available objects
			foreach (IMetaObjectStub mos in mosArray)
			{
				string stObjPath;

				// Library objects are named by the helper's context path, while primary-project
				// objects use their plain name.
				if (APEnvironment.Engine.Projects.PrimaryProject.Handle != mos.ProjectHandle)
				{
					stObjPath = visualizationHelper.GetObjectPathWithContext(mos.ProjectHandle, mos.ObjectGuid, -1, Guid.Empty);
				}
				else
				{
					stObjPath = mos.Name;
				}
				// ArrayList.Contains compares strings linearly, so a repeated name keeps only its
				// first occurrence and the check grows with the list size.
				if (listDynamicTextLists.Contains(stObjPath) == false)//do not add same text list multiple times
				{
					listDynamicTextLists.Add(stObjPath);
				}
			}

			return listDynamicTextLists;
		}

		static IMetaObjectStub[] prvGetAllTextLists(int iProjectHandle, Guid gdApp)
		{
			List<IMetaObjectStub> listTextLists = new List<IMetaObjectStub>();
			//primary project
			foreach (Guid gd in APEnvironment.ObjectMgr.GetAllObjects(iProjectHandle))
			{
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, gd);
				if (prvIsRelevantTextList(mos))
				{
					listTextLists.Add(mos);
				}
			}
			//all libraries
			ElreVia.VisualObject.IReferencedLibrariesSearcher referencedLibSearcher = APEnvironment.CreateReferencedLibrariesHelper();
			referencedLibSearcher.Initialize(iProjectHandle, gdApp);
			foreach (ElreVia.Core.IProject proj in referencedLibSearcher.AllLibraryProjects)
			{
				foreach (Guid gd in APEnvironment.ObjectMgr.GetAllObjects(proj.Handle))
				{
					IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(proj.Handle, gd);
					if (prvIsRelevantTextList(mos))
					{
						listTextLists.Add(mos);
					}
				}
			}
			return listTextLists.ToArray();
		}

		static bool prvIsRelevantTextList(IMetaObjectStub mos)
		{
			Debug.Assert(mos != null, "mos != null");
			// Checks run in order: global text lists are rejected, then unnamed ones, then those
			// hidden by a build define, and only the rest are tested for download flags.
			if (typeof(ITextListObject).IsAssignableFrom(mos.ObjectType))
			{
				if (typeof(IGlobalTextListObject).IsAssignableFrom(mos.ObjectType))
				{
					return false;
				}
			if(mos.Name==string.Empty)
				return false;

				ITextListObjectProperty textListProp = mos.GetProperty(VisuUtilities.ObjectTypeGuids.TEXTLIST_PROPERTY_TYPEGUID) as ITextListObjectProperty;
				ITextListObjectProperty4 textListProp4 = textListProp as ITextListObjectProperty4;
				IBuildProperty buildProp = mos.GetProperty(GUID_BUILDPROPERTY) as IBuildProperty;
				if (buildProp != null)
				{
					string stBuildDef = buildProp.CompilerDefines;
					if (!string.IsNullOrEmpty(stBuildDef))
					{
						// Defines are comma separated and compared trimmed and lower-cased, so
						// "Foo, HIDE " hides the list while "hidden" does not.
						string[] stArr = stBuildDef.Split(new char[]{','});
						foreach (string stDef in stArr)
						{
							if (stDef.ToLowerInvariant().Trim().Equals("hide"))
								return false;
						}
					}
				}
				// A list without a text list property counts as relevant; otherwise either
				// download flag is enough, and DownloadForApplication is only read when the
				// property also implements ITextListObjectProperty4.
				if (textListProp == null || (textListProp.DownloadForVisu) || (textListProp4 != null && textListProp4.DownloadForApplication)) 
				return true;
			}
			// Reached for stubs whose type is not a text list, and for text lists that have
			// neither download flag set.
			return false;
		}
	}
}
