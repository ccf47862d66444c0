using System;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.DataSourcesObject.Provider;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using APO3 = PELTELOR.ElreVia.ApplicationObject;
using PO3 = PELTELOR.ElreVia.PlcLogicObject;
using DO3 = PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.DUTObject;
using PELTELOR.ElreVia.VarDeclObject;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DataSourcesEditor
{
	internal class Common
	{

		static readonly internal Image Checkbox_Checked = Strings.Checkbox_Checked;
		static readonly internal Image Checkbox_Unchecked = Strings.Checkbox_Unchecked;
		static readonly internal Image Checkbox_Indeterminate = Strings.Checkbox_Indeterminate;
		static readonly internal Image Checkbox_Disabled_Checked = Strings.Checkbox_Disabled_Checked;
		static readonly internal Image Checkbox_Disabled_Unchecked = Strings.Checkbox_Disabled_Unchecked;
		static readonly internal Image Checkbox_Disabled_Indeterminate = Strings.Checkbox_Disabled_Indeterminate;

		/// <summary>
		/// Tests, whether an application is online
		/// </summary>
		/// <param name="appguid">Guid of the application</param>
		/// <param name="appState">[out] application state</param>
		/// <returns>true, if it is online</returns>
		public static bool IsApplicationOnline(Guid appguid, ref ApplicationState appState)
		{
			// An empty guid means no application, so no lookup is made and appState stays as
			// passed in.
			if (appguid == Guid.Empty) return false;

			IObject o = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, appguid).Object;
			if (o is APO3.IApplicationObject)
			{
				IOnlineApplication online = APEnvironment.OnlineMgr.GetApplication(o.MetaObject.ObjectGuid);
				// A known but logged-out application counts as offline; appState is only written
				// when true is returned.
				if( online != null && online.IsLoggedIn)
				{   
					appState = online.ApplicationState;
					return true;
				}
				else return false;
			}
			else
				return false;
		}


		/// <summary>
		/// Builds a string path for local name form root to node.
		/// </summary>
		/// <param name="node"></param>
		/// <returns></returns>
		internal static string GetPathOfMappingNode(IMappingNode node)
		{
			// Parents that are not mapping nodes end the walk, e.g. root "A", child "B", leaf "C"
			// give "A.B.C".
			string str = node.LocalName;
			for(IMappingNode pNode = node.Parent as IMappingNode; pNode != null; pNode = pNode.Parent as IMappingNode)
				str = pNode.LocalName + "." + str;

			return str;
		}

		/// <summary>
		/// Test, whether a path string is contained in the HashTable htUpdateByDefault.
		/// </summary>
		/// <param name="htUpdateByDefault"></param>
		/// <param name="stPath"></param>
		/// <returns></returns>
		internal static bool StartsWithUpdateByDefault(Hashtable htUpdateByDefault, string stPath)
		{
			// The "." suffix makes "A" match "A" and "A.B" but not "AB", so a key counts when it
			// is the path or lies below it.
			foreach (string key in htUpdateByDefault.Keys)
				if (key.Equals(stPath) || key.StartsWith(stPath+"."))
					return true;
			return false;
		}

		/// <summary>
		/// Guid for SV with devices
		/// </summary>
		public readonly static Guid GUID_SVDEVICES = new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}");
		/// <summary>
		/// Guid for SV with POUs
		/// </summary>
		public readonly static Guid GUID_SVPOUS = new Guid("{21AF5390-2942-461a-BF89-951AAF6999F1}");
		
		
		/// <summary>
		/// The node is added under a fresh guid, which is returned instead of the object's own;
		/// bEditable is not used here.
		/// </summary>
		static Guid AddObjToApplication(IStructuredView sv, string stName, Guid gdFolder, IObject o, bool bEditable)
		{
			ISVNode parent = sv.GetNode(gdFolder);
			Guid gdNode = Guid.NewGuid();
			parent.AddObject(gdNode, o, stName, -1);
			return gdNode;
			
		}

		public const int MinimalProposedTaskCycle_ms = 10;

		/// <summary>
        /// returns SV with devices or with POUs
        /// </summary>
        /// <param name="nProj">Handle of the project</param>
        /// <param name="bPOU">true, if POU-SV otherwise DeviceSV</param>
        public static IStructuredView GetSV(int nProj, bool bPOU)
		{
			return APEnvironment.ObjectMgr.GetStructuredView(nProj, GetSVGuid(bPOU));
		}

		/// <summary>
		/// Returns the guid of the SV with devices or the SV with POUs,
		/// <param name="bPOU">POU-SV if true, otherwise device-SV</param>
		/// </summary>
		private static Guid GetSVGuid(bool bPOU)
		{
			return bPOU ? GUID_SVPOUS : GUID_SVDEVICES;
		}

		/// <summary>
		/// Creates a GVLObject with declaration from text and add it to an application.
		/// </summary>
		/// <param name="nProj">Handle for project</param>
		/// <param name="gdApp">Guid of application</param>
		/// <param name="gdFolder">Guid of folder which shall contain the new object</param>
		/// <param name="stName">Name of GVL</param>
		/// <param name="stDeclaration">Declaration text</param>
		/// <returns>Guid of created object</returns>
		public static Guid CreateGVLObject(int nProj, Guid gdApp, Guid gdFolder, string stName, string stDeclaration)
		{
			IGVLObject gvl = APEnvironment.CreateGVLObject();
			((ITextVarDeclObject)gvl.Interface).TextDocument.Text = stDeclaration;
			// gdApp is not used; the object is always placed in the device view under gdFolder.
			return AddObjToApplication(GetSV(nProj, false), stName, gdFolder, gvl, true);
		}

        /// <summary>
		/// Creates a DUTObject with declaration from text and add it to an application.
		/// </summary>
		/// <param name="nProj">Handle for project</param>
		/// <param name="gdApp">Guid of application</param>
		/// <param name="gdFolder">Guid of folder which shall contain the new object</param>
		/// <param name="stName">Name of GVL</param>
		/// <param name="stDeclaration">Declaration text</param>
		/// <returns>Guid of created object</returns>
		public static Guid CreateDUTObject(int nProj, Guid gdApp, Guid gdFolder, string stName, string stDeclaration)
		{
			IDUTObject dut = APEnvironment.CreateDUTObject();
			((ITextVarDeclObject)dut.Interface).TextDocument.Text = stDeclaration;
			return AddObjToApplication(GetSV(nProj, false), stName, gdFolder, dut, true);
		}

		/// <summary>
		/// Creates IDataSourcesObject and appends it to an application.
		/// </summary>
		/// <param name="nProj">Handle for project</param>
		/// <param name="gdApp">Guid of application</param>
		/// <param name="gdFolder">Guid of folder which shall contain the new object</param>
		/// <param name="stName">Name of IDataSourcesObject</param>
		/// <returns>Guid of created object</returns>
		public static Guid CreateDataSourcesObject(int nProj, Guid gdApp, Guid gdFolder, string stName)
		{
			IDataSourcesObject iDataSourcesObject = APEnvironment.CreateDataSourcesObject();
			return AddObjToApplication(GetSV(nProj, false), stName, gdFolder, iDataSourcesObject, true);
		}

		/// <summary>
		/// Creates a IDataSourceObject and appends it to an application.
		/// </summary>
		/// <param name="nProj">Handle for project</param>
		/// <param name="gdApp">Guid of application</param>
		/// <param name="gdFolder">Guid of folder which shall contain the new object</param>
		/// <param name="stName">Name of IDataSourcesObject</param>
		/// <returns>Guid of created object</returns>
		public static Guid CreateDataSourceObject(int nProj, Guid gdApp, Guid gdFolder, string stName)
		{
			IDataSourceObject iDataSourceObject = APEnvironment.CreateDataSourceObject();
			return AddObjToApplication(GetSV(nProj, false), stName, gdFolder, iDataSourceObject, true);
		}
		internal static StringComparer CommonStringComparer
		{
			get
			{
				// Names in this editor are compared ordinally and without regard to case.
				return StringComparer.OrdinalIgnoreCase;
			}
		}

		/// <summary>
		/// Returns the checkbox image for a check state, disabled variant if not enabled.
		/// </summary>
		/// <param name="checkState"></param>
		/// <param name="bEnabled"></param>
		/// <returns></returns>
		internal static Image ImageForCheckState(CheckState checkState, bool bEnabled)
		{
			switch (checkState)
			{
				case CheckState.Checked:
					return bEnabled ? Checkbox_Checked : Checkbox_Disabled_Checked;
				case CheckState.Unchecked:
					return bEnabled ? Checkbox_Unchecked : Checkbox_Disabled_Unchecked;
				case CheckState.Indeterminate:
					return bEnabled ? Checkbox_Indeterminate : Checkbox_Disabled_Indeterminate;
				default:
					// Only reached for a value outside the three CheckState members.
					return null;
			}
		}

		public static Guid GetApplicationGuid(int nProjectHandle, Guid guidObject)
		{
			return GetParentObjectOfType(nProjectHandle, guidObject, typeof(APO3.IApplicationObject));
		}

		private static Guid GetParentObjectOfType(int nProjectHandle, Guid gdObject, Type t)
		{
			IMetaObjectStub mosObject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdObject);
			
			// Walks up from the object itself, so an application guid returns itself; Guid.Empty
			// if no ancestor matches.
			while(!t.IsAssignableFrom(mosObject.ObjectType))
			{
				if (mosObject.ParentObjectGuid == Guid.Empty)
					return Guid.Empty;
				mosObject = APEnvironment.ObjectMgr.GetMetaObjectStub(mosObject.ProjectHandle, mosObject.ParentObjectGuid);
			}
			
			return mosObject.ObjectGuid;
		}
		
		public static IMetaObjectStub GetDeviceByName(int nProjectHandle, string stDeviceName)
		{
			if (nProjectHandle >= 0)
			{
				// Scans every object in the project, so the cost grows with project size.
				foreach (Guid gdObj in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
				{
					IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdObj);
					if (typeof(PO3.IPlcLogicObject).IsAssignableFrom(mos.ObjectType))
					{
						// walk up hierarchy, until a visible device above
						IMetaObjectStub devOrSolutionItems = null;
						// Stops at the first visible device above the PLC logic; devices hidden by
						// type or by any adorner are skipped.
						while(mos.ParentObjectGuid != Guid.Empty)
						{
							mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, mos.ParentObjectGuid);
							if(typeof(DO3.IDeviceObject).IsAssignableFrom(mos.ObjectType) && 
								!typeof(PELTELOR.ElreVia.Core.Objects.IHiddenObject).IsAssignableFrom(mos.ObjectType) )
							{
								if (!APEnvironment.HiddenObjectAdorners.Any(hoa => hoa.ShouldBeHidden(mos)))
								{
									devOrSolutionItems = mos;
									break;
								}
							}							
						}

						// name identical?
						if (devOrSolutionItems != null && devOrSolutionItems.Name.Equals(stDeviceName))
							return devOrSolutionItems;
					}
				}
			}
			return null;
		}


		/// <summary>
		/// application by name
		/// </summary>
		/// <param name="nProjectHandle"></param>
		/// <param name="gdParent"></param>
		/// <param name="stAppName"></param>
		/// <returns></returns>
		public static IMetaObjectStub GetApplicationByName(int nProjectHandle, Guid gdParent, string stAppName)
		{
           // Looks only at direct children of gdParent and one level below PLC logic children, not
           // deeper.
           foreach(Guid gdObj in APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdParent).SubObjectGuids)
			{
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdObj);
				if (typeof(APO3.IApplicationObject).IsAssignableFrom(mos.ObjectType) && mos.Name.Equals(stAppName))
						return mos;

				if (typeof(PO3.IPlcLogicObject).IsAssignableFrom(mos.ObjectType))
				{
					foreach(Guid gdSubObj in mos.SubObjectGuids)
					{
						IMetaObjectStub mosApp = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdSubObj);
						if (typeof(APO3.IApplicationObject).IsAssignableFrom(mosApp.ObjectType) && mosApp.Name.Equals(stAppName))
								return mosApp;					
					}
				}
			}
			return null;
		}


		private static object GetLiteralValue(ILiteralValue litval)
		{
			bool ok = false;
			object v = null;
			// Other literal kinds leave ok false and yield null.
			switch(litval.KindOf)
			{
				case KindOfLiteral.Bool:
					v = litval.GetBoolV(out ok);
					break;
				case KindOfLiteral.FloatingPoint:
					v = litval.GetFloat(out ok);
					break;
				case KindOfLiteral.SignedLong:
					v = litval.GetSignedLong(out ok);
					break;
				case KindOfLiteral.UnsignedLong:
					v = litval.GetUnsignedLong(out ok);
					break;
				case KindOfLiteral.String:
					v = litval.GetString(out ok);
					break;
			}
			// A failed getter may still return a value, so ok decides whether it is kept.
			if (!ok)
				v = null;
			return v;
		}

		/// <summary>
		/// Searches recursively the member by id
		/// </summary>
		/// <param name="mappingInfo"></param>
		/// <param name="id"></param>
		public static IMappingInstanceBase FindMappingTypeMember(IMappingInformation mappingInfo, long id)
		{
			// Only structured mapping types are searched; the first type holding the id wins.
			foreach(IMappingTypeBase mappingType in mappingInfo.MappingTypes)
			{
				if (mappingType is IMappingTypeStructured)
				{
					IMappingInstanceBase memberInstance = (mappingType as IMappingTypeStructured).Mappings.GetMappingById(id);
					if(memberInstance != null)
						return memberInstance;
				}
			}
			return null;
		}

		/// <summary>
		/// Searches the instance with that member id and returns it
		/// </summary>
		/// <param name="mappingInfo"></param>
		/// <param name="id"></param>
		public static IMappingTypeBase FindMappingTypeOfMemberId(IMappingInformation mappingInfo, long id)
		{
			foreach(IMappingTypeBase mappingType in mappingInfo.MappingTypes)
			{
				if (mappingType is IMappingTypeStructured)
				{
					IMappingInstanceBase memberInstance = (mappingType as IMappingTypeStructured).Mappings.GetMappingById(id);
					if(memberInstance != null)
						return mappingType;
				}
			}
			return null;
		}

		/// <summary>
		/// Evaluates the expression. A string is returned only, if the expression
		/// is constant evaluable and compilable to a value of type of the index.
		/// </summary>
		/// <param name="applicationGuid"></param>
		/// <param name="compileContext"></param>
		/// <param name="signatureId"></param>
		/// <param name="expr"></param>
		/// <returns></returns>
		public static string EvaluateConstantExpression(Guid applicationGuid, ICompileContext compileContext,
			int signatureId, IExpression expr)
		{
			if (expr == null)
				return null;
			IExpressionTypifier2 typifier = APEnvironment.LanguageModelMgr.CreateTypifier(applicationGuid, signatureId, false, false) as IExpressionTypifier2;
			if (typifier == null)
				return null;
			// Typifying must come first: the literal and the IEC text both depend on expr.Type.
			typifier.TypifyExpression(expr);
			if (expr.Type == null)
				return null;

			ILiteralValue litval = expr.Literal(compileContext.CreateIScope(signatureId));
			object v = null;
			if (litval != null)
				v = GetLiteralValue(litval);
			if (v == null)
				return null;
			// The value is printed in IEC syntax for the expression's type class, in decimal form.
			return APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Decimal).GetLiteralText(v, expr.Type.Class);
		}

		public static IProviderFactory FindProviderFactoryBySettings(IProviderSettings settings)
		{
			if (settings == null)
			{
				return null;
			}

			foreach(IProviderFactory factory in APEnvironment.CreateProviderFactories())
			{
				if (factory.AcceptsProviderSettings(settings))
				{
					return factory;
				}
			}

			return null;
		}

		public static IProviderFactory CompatibleDataServerFactory
		{
			get
			{
				// Picks the factory by its exact display name; null if none is registered under
				// it.
				foreach (IProviderFactory factory in Common.ProviderFactories)
					if (factory.Name == "ELREVIA ApplicationV3")
						return factory;

				return null;
			}
		}
		
		public static IEnumerable<IProviderFactory> ProviderFactories
		{
			get
			{
				// Creates a fresh set of factories on every read, so callers should not rely on
				// identity between calls.
				return APEnvironment.CreateProviderFactories();
			}
		}
	}
}
