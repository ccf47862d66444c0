/*
 * Finds every declared instance of one machine module in the primary project and builds an
 * MM_Instance for each. It scans folders named A55_VARLIST for global variable lists named
 * VARLIST_MM_Dcl. It then compares each declared variable's type with the module name after its
 * prefix is swapped. Every match becomes an instance, which in turn walks the module's own object
 * tree, so all of this work happens inside the constructor.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;

namespace AlleTro
{	
	/// <summary>
	/// Liest alle im Projekt deklarierten Instanzen eines Maschinenmoduls ein.
	/// </summary>
	internal class MachineModuleInstanceList
	{
		private List<MM_Instance> _instances = new List<MM_Instance>();
		
		private IMetaObjectStub _machineModule;
		
		public MachineModuleInstanceList(
			IMetaObjectStub machineModule)
		{
			if (machineModule == null)
				throw new System.ArgumentException("machineModule == null");
			
			this._machineModule = machineModule;

			// Substring(3) throws ArgumentOutOfRangeException for names shorter than three
			// characters, so the module name needs at least that length.
			this._stBaseName = this._machineModule.Name.Substring(3);
			
			initialize();			
		}
		
		private void initialize()
		{
			// bearbeite die Objekte des aktiven Projekts
			int nPrimaryProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
		
			// Only the primary project's handle is passed, so only that project's objects are
			// searched.
			addInstances (nPrimaryProjectHandle);
		}
		
		private string _stBaseName = string.Empty;
		
		private void addInstances(int nProjectHandle)
		{
			IObjectManager om = AlleTroHelper.GetObjectManager2();
			Guid[] objlist = om.GetAllObjects(nProjectHandle, RefactoringConstants.A55_VARLIST);
			foreach(System.Guid objGuid in objlist)
			{
				IMetaObjectStub mosChild = om.GetMetaObjectStub(nProjectHandle,objGuid);

				// Ordner?
				if ((typeof (IFolderObject).IsAssignableFrom(mosChild.ObjectType)) && (mosChild.Name == RefactoringConstants.A55_VARLIST))
				{
					ISVNode[] svNodes = AlleTroHelper.GetSVNode(mosChild.ObjectGuid, nProjectHandle).Children;
					foreach (ISVNode svNode in svNodes)
					{
						if((typeof(IGVLObject).IsAssignableFrom(svNode.ObjectType)) && (svNode.Name == RefactoringConstants.VARLIST_MM_Dcl))
						{
							PELTELOR.ElreVia.Core.Objects.IMetaObjectStub gvlMetaObject = om.GetMetaObjectStub(svNode.ProjectHandle,svNode.ObjectGuid);
							IPreCompileContext preCompileContext;
						
							IVariable[] variables = ((ISignature)((APEnvironment.LanguageModelMgr.FindSignature(svNode.ObjectGuid,out preCompileContext)) as PELTELOR.ElreVia.Core.LanguageModel.ISignature3)).All;
							foreach (IVariable variable in variables)
							{
								// Replace swaps every occurrence of MM_PREFIX in the name, not
								// only a leading one, before the result is compared with the
								// variable's type text.
								if (variable.Type.ToString().Equals(_machineModule.Name.Replace(RefactoringConstants.MM_PREFIX,RefactoringConstants.MFB_PREFIX)))
								{
									// Each match gets the variable's declared name (OrgName) and
									// the same module stub.
									_instances.Add (new MM_Instance(variable.OrgName,_machineModule));
								}
							}
						}
					}
				}
			}
		}
		
		internal int InstanceCount
		{
			get
			{
				return _instances.Count;
			}	
		}
		
		internal MM_Instance GetInstance(int nIndex)
		{
			// Valid indices run from 0 to InstanceCount - 1. On an empty list, every index throws.
			if(nIndex < 0 || nIndex > (_instances.Count-1))
			{
				throw new IndexOutOfRangeException ("nIndex");
			}
			
			return (_instances[nIndex]);
		}
	}
}
