using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// The save under an active profile (in no fragment; written from DoSave): every element's static marker
	/// (StaticElementMemberPath) and the element list's "all elements have a dynamic visibility" flag are brought up to
	/// date before the object is handed back. An element is static as the profile switch's static level update decides
	/// it (665's LineUpdater): the offline painter finds its drawing static, and it has no inputs and no access rights
	/// of the user management.
	/// </summary>
	public partial class VisualEditor
	{
		private void SaveStaticElementMembers()
		{
			IVisualObject visuObj = _metaObject.Object as IVisualObject;
			if (visuObj == null || visuObj.VisualElemList == null)
				return;

			IFlatVisualElementList flatList = APEnvironment.CreateFlatVisualElementWrapper();
			flatList.Initialize(visuObj.VisualElemList);
			IVisualElementPainter3 painter = APEnvironment.CreateGeneratedAssemblyBasedOfflinePainter();
			painter.Initialize(_metaObject.ProjectHandle, _metaObject.ObjectGuid);
			foreach (IVisualElem elem in flatList)
			{
				IVisualElem8 elem8 = elem as IVisualElem8;
				if (elem8 == null)
					continue;

				bool bStatic = true;
				painter.DrawElement(elem, true, null, ByteOrder.LittleEndian, ref bStatic);
				bStatic = bStatic && elem.InputConfiguration.ComplexInputs.Length == 0
					&& elem.InputConfiguration.InputEvents.Length == 0
					&& !elem.InputConfiguration.StandardInputhandling;
				IVisualElem14 elem14 = elem as IVisualElem14;
				if (elem14 != null && elem14.UserMgmtAccesRights != null && elem14.UserMgmtAccesRights.Count > 0)
					bStatic = false;

				IVisualElemMember member = elem8.GetVisualElemMember(StaticElementMemberPath, true, bStatic);
				if (member != null)
					member.Value = bStatic;
			}
		}

		/// <summary>
		/// The list's elements all have a dynamic visibility when each of its top level elements has a variable for
		/// its invisibility (PATH_INVISIBLE); the code generator then lets the visualization report all its elements
		/// hidden.
		/// </summary>
		private void SaveAllElementsHaveDynamicVisibility()
		{
			IVisualObject visuObj = _metaObject.Object as IVisualObject;
			IVisualElemList6 list = visuObj != null ? visuObj.VisualElemList as IVisualElemList6 : null;
			if (list == null)
				return;

			bool bAllDynamic = true;
			for (int i = 0; i < list.Count && bAllDynamic; i++)
			{
				IVisualElemMember invisible = list.GetVisualElem(i).GetVisualElemMember(PATH_INVISIBLE);
				bAllDynamic = invisible != null && invisible.Value != null && invisible.Value.ToString().Trim().Length > 0;
			}
			list.AllElementsHaveDynamicVisibility = bAllDynamic;
		}
	}
}
