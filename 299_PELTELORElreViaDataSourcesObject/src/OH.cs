using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.OnlineHelp;
using System.Windows.Forms;


// useful extensions to lowlevel objmgr backend
namespace PELTELOR.ElreVia.DataSourcesObject
{

	/// <summary>
	/// Static helpers over the object manager. Arguments are generally not checked here, so bad
	/// handles, guids or casts surface as runtime exceptions.
	/// </summary>
	internal static class OH
	{
		// only of local interest so privately defined
		private static readonly string DOT_STRING = "___:DOT:___";
		
		/// <summary>Top level parent of the passed object</summary>
		public static IMetaObjectStub FindRoot(IMetaObjectStub mos)
		{
			// For a root object this returns the object itself.
			return Fun.Last<IMetaObjectStub>(Ancestors(mos));
		}

		/// <summary>Number of children the object has</summary>
		public static int NumChildren(int nProj, Guid gdObj)
		{
			return GetStub(nProj, gdObj).SubObjectGuids.Length;
		}

		/// <summary>OM access</summary>
		public static IUndoManager GetUndoManager(int nProj)
		{
			return APEnvironment.ObjectMgr.GetUndoManager(nProj);
		}

		/// <summary>OM query</summary>
		public static bool Exists(int nProjHandl, Guid gdObj)
		{
			return APEnvironment.ObjectMgr.ExistsObject(nProjHandl, gdObj);
		}

		// --- object access functions operating on IMetaObjectStub ---------------------------
		//

		/// <summary>Get meta object parent</summary>
		public static IMetaObjectStub GetParent(IMetaObjectStub mos)
		{
			// A root has Guid.Empty as its parent guid. Check HasParent first.
			return GetStub(mos.ProjectHandle, mos.ParentObjectGuid);
		}

		/// <summary>Get meta object parent</summary>
		public static IMetaObjectStub GetParent(IMetaObject mo)
		{
			return GetStub(mo.ProjectHandle, mo.ParentObjectGuid);
		}

		/// <summary>Get meta object parent</summary>
		public static IMetaObjectStub GetParent(IObject o)
		{
			return GetParent(o.MetaObject);
		}

		/// <summary>Check if the argument has a parent</summary>
		public static bool HasParent(IMetaObjectStub mos)
		{
			return mos.ParentObjectGuid != Guid.Empty;
		}

		/// <summary>Check if the argument has a parent</summary>
		public static bool HasParent(IMetaObject mo)
		{
			return mo.ParentObjectGuid != Guid.Empty;
		}

		/// <summary>Check if the argument has a parent</summary>
		public static bool HasParent(IObject o)
		{
			return HasParent(o.MetaObject);
		}

		/// <summary>Check if the argument has no parent</summary>
		public static bool IsRoot(IMetaObjectStub mos)
		{
			return !HasParent(mos);
		}

		/// <summary>Get the objects full name (aka, full path)</summary>
		public static string GetFullName(IObject o)
		{
			return GetFullName(o.MetaObject.ProjectHandle, o.MetaObject.ObjectGuid);
		}

		/// <summary>Get the objects full name (aka, full path)</summary>		
		public static string GetFullName(int nProjHandle, Guid gdObj)
		{
			return APEnvironment.ObjectMgr.GetFullName(nProjHandle, gdObj);
		}
		
		/// <summary>Get a meta objects name</summary>
		public static string GetObjName(int nProjHandle, Guid gdObj)
		{
			return GetStub(nProjHandle, gdObj).Name;
		}
		
		/// <summary>Get a meta objects name</summary>
		public static string GetObjName(IMetaObject mo)
		{
			return mo.Name;
		}
		
		/// <summary>Get a meta objects name</summary>
		public static string GetObjName(IMetaObjectStub mos)
		{
			return mos.Name;
		}

		/// <summary>Get a meta objects name</summary>
		public static string GetObjName(IObject o)
		{
			return GetObjName(o.MetaObject);
		}

		/// <summary>
		/// Dots in a name are replaced by a marker so that joining names with "." in GetObjPath
		/// cannot split one name into two path components.
		/// </summary>
		private static string GetEscapedName(IMetaObjectStub mos)
		{
			return mos.Name.Replace(".", DOT_STRING);
		}
		
		/// <summary>
		/// Reverses GetEscapedName. FindObjectsByPath unescapes each path component before
		/// comparing it with the raw object name.
		/// </summary>
		private static string UnEscapeName(string stName)
		{
			return stName.Replace(DOT_STRING, ".");
		}

		public static Fun2<string, string, string> Intersperse(string st)
		{
			return delegate(string st1, string st2) { return st1 + st + st2; };
		}

		/// <summary>Path of the object = full name of the object</summary>
		public static string GetObjPath(int nProj, Guid gdObj)
		{
			if (gdObj == Guid.Empty)
				return "";
			IMetaObjectStub mos = GetStub(nProj, gdObj);
			// Ancestors runs from the object up to the root, so it is reversed to build the path
			// root first. Example: root "Dev", child "App", grandchild "a.b" gives
			// "Dev.App.a___:DOT:___b".
			return Fun.Foldl1(Fun.Map(GetEscapedName, "", Fun.Reversed(Ancestors(mos))), Intersperse("."));
		}

		/// <summary>Path (FullName) of the object</summary>
		public static string GetObjPath(IObject o)
		{
			return GetObjPath(o.MetaObject.ProjectHandle, o.MetaObject.ObjectGuid);
		}

		public static int StrCmpCI(string st1, string st2)
		{
			return string.Compare(st1, st2, StringComparison.InvariantCultureIgnoreCase);
		}

		public static bool StrEqCI(string st1, string st2)
		{
			return StrCmpCI(st1, st2) == 0;
		}

		/// <summary>Find an objects guid given an absolute path and a type</summary>
		public static Guid FindObjByPath<T>(int nProj, DPath path)
		{
			var e = FindObjectsByPath<T>(nProj, path);
			
			// Returns the first match, or Guid.Empty when there is none. Because branches are
			// taken off a stack, the most recently pushed branch is searched first.
			if (!Fun.IsEmpty<IMetaObjectStub>(e))
				return Fun.First<IMetaObjectStub>(e).ObjectGuid;

			return Guid.Empty;
		}

		/// <summary>Find all objects which match the passed path and type</summary>
		public static IEnumerable<IMetaObjectStub> FindObjectsByPath<T>(int nProj, DPath path)
		{
			// Each stack entry pairs the candidate objects with the path still to match. The
			// method is an iterator, so nothing is searched until the result is enumerated.
			var work = new Stack<Pair<IEnumerable<IMetaObjectStub>, DPath>>();
		
			// An empty path yields nothing. Without this check, reading component 0 below would
			// fail.
			if (path.NumComponents > 0) 
				work.Push(Fun.Pair(EnumRoots(nProj), path));

			while (work.Count > 0) {
				var p = work.Pop();
				string stNameCur = UnEscapeName(p.second[0]);

				foreach (var mos in p.first) {
					// Names are matched case-insensitively, and several siblings may match. Every
					// matching branch is explored, so one path can yield several objects.
					if (StrEqCI(stNameCur, mos.Name)) {
						// The type filter applies only at the last component. Intermediate objects
						// may be of any type.
						if (p.second.NumComponents > 1)
							work.Push(Fun.Pair(EnumChildren(mos), DPath.SubPath(p.second, 1)));
						else if (HasObjType<T>(mos))
							yield return mos;
					}
				}
			}
		}

		/// <summary>Flat list of all ancestors</summary>
		public static IEnumerable<IMetaObjectStub> Ancestors(IMetaObjectStub mos)
		{			                                                           
			// The sequence starts with mos itself and ends at the root. FindRoot and GetObjPath
			// depend on this, including the object's own name in the path.
			return Fun.IterateNull(mos, mos_ => { if (HasParent(mos_)) return GetParent(mos_); else return null; });		
		}

		// --- object access functions operating on IMetaObjectStub ---------------------------
		//

		/// <summary>Check if the meta object has children</summary>
		public static bool HasChildren(IMetaObjectStub mos)
		{
			return mos.SubObjectGuids.Length != 0;
		}
		
		/// <summary>Check if the meta object has children</summary>
		public static bool HasChildren(IMetaObject mo)
		{
			return mo.SubObjectGuids.Length != 0;
		}
		
		/// <summary>Check if the meta object has children</summary>
		public static bool HasChildren(IObject o)
		{
			return HasChildren(o.MetaObject);
		}
		
		/// <summary>Enum all root objects</summary>
		public static IEnumerable<IMetaObjectStub> EnumRoots(int nProj)
		{
			// Every object in the project is scanned to find the roots.
			return Fun.Filter<IMetaObjectStub>(IsRoot, EnumAll(nProj));
		}

		/// <summary>Enum all root objects of a specific type</summary>
		public static IEnumerable<IMetaObjectStub> EnumRoots<T>(int nProj)
		{
			return Fun.Filter<IMetaObjectStub>(Fun.And<IMetaObjectStub>(IsRoot, HasObjType<T>), EnumAll(nProj));
		}
		
		/// <summary>Get all meta object children</summary>
		public static IEnumerable<IMetaObjectStub> EnumChildren(int nProj, Guid gdObj)
		{
			return EnumChildren(GetStub(nProj, gdObj));
		}
		
		/// <summary>Get all meta object children</summary>
		public static IEnumerable<IMetaObjectStub> EnumChildren(IMetaObjectStub mos)
		{
			return EnumFromGuids(mos.ProjectHandle, mos.SubObjectGuids);		
		}

		/// <summary>Get all meta object children</summary>
		public static IEnumerable<IMetaObjectStub> EnumChildren(IMetaObject mo)
		{
			return EnumFromGuids(mo.ProjectHandle, mo.SubObjectGuids);		
		}

		/// <summary>Resolve all children and convert them to typed T</summary>
		public static IEnumerable<T> EnumChildrenT<T>(IMetaObjectStub mos)
		{
			return FilterAndResolve<T>(EnumChildren(mos));
		}

		/// <summary>Resolve all children and convert them to typed T</summary>
		public static IEnumerable<T> EnumChildrenT<T>(IMetaObject mo)
		{
			return FilterAndResolve<T>(EnumChildren(mo));
		}

		/// <summary>Resolve all children and convert them to typed T</summary>
		public static IEnumerable<T> EnumChildrenT<T>(IObject o)
		{
			return FilterAndResolve<T>(EnumChildren(o.MetaObject));
		}

		/// <summary>Enum all children, but deliver only those that match</summary>
		public static IEnumerable<IMetaObjectStub> EnumChildrenTS<T>(IMetaObjectStub mos)
		{
			return Fun.Filter<IMetaObjectStub>(HasObjType<T>, EnumChildren(mos));
		}

		/// <summary>Enum all children, but deliver only those that match</summary>
		public static IEnumerable<IMetaObjectStub> EnumChildrenTS<T>(int nProj, Guid gdObj)
		{
			return EnumChildrenTS<T>(GetStub(nProj, gdObj));
		}

		/// <summary>Get all column order of the children</summary>
		public static IEnumerable<IMetaObjectStub> EnumChildrenOrdered(IMetaObjectStub mos)
		{
			return EnumChildrenOrdered(Resolve<IObject>(mos));
		}

		/// <summary>Get all column order of the children</summary>
		public static IEnumerable<IMetaObjectStub> EnumChildrenOrdered(IObject o)
		{
			// Throws InvalidCastException if the object does not implement IOrderedSubObjects.
			var ichildren = (IOrderedSubObjects)o;
			Guid[] gdChildren = o.MetaObject.SubObjectGuids;
			Guid[] gdOrdered = new Guid[gdChildren.Length];
			foreach (var gdChild in gdChildren) {
				// GetChildIndex must give each child a distinct index from 0 to Length-1. Example:
				// children A, B, C with indexes 2, 0, 1 give B, C, A. An index out of range
				// throws, and a repeated index leaves a Guid.Empty slot that is then passed to
				// GetStub.
				gdOrdered[ichildren.GetChildIndex(gdChild)] = gdChild;
			}
			
			return EnumFromGuids(o.MetaObject.ProjectHandle, gdOrdered);
		}

		/// <summary>Get all column order of the children</summary>
		public static IEnumerable<T> EnumChildrenOrderedT<T>(IMetaObjectStub mos)
		{
			return FilterAndResolve<T>(EnumChildrenOrdered(mos));
		}

		/// <summary>Get all column order of the children</summary>
		public static IEnumerable<IMetaObjectStub> EnumChildrenOrderedTS<T>(IObject o)
		{
			return Fun.Filter<IMetaObjectStub>(HasObjType<T>, EnumChildrenOrdered(o));
		}

		/// <summary>Map all IMetaObjStubs to type T</summary>
		public static IEnumerable<T> FilterAndResolve<T>(IEnumerable<IMetaObjectStub> e)
		{
			// The filter runs before Resolve, so the cast in Resolve never meets a non-T object.
			// It also means objects of other types are never loaded.
			return Fun.Map<IMetaObjectStub, T>(new Fun1<IMetaObjectStub, T>(Resolve<T>), Fun.Filter<IMetaObjectStub>(HasObjType<T>, e));
		}

		/// <summary>Create a stream of IMetaObjStubs given an enum of guids</summary>
		public static IEnumerable<IMetaObjectStub> EnumFromGuids(int nProj, IEnumerable<Guid> gds)
		{			
			// Fixes the project handle as the first argument of GetStub. Stubs are fetched lazily,
			// one per enumerated guid.
			return Fun.Map<Guid, IMetaObjectStub>(Fun.Bind1st<int, Guid, IMetaObjectStub>(GetStub, nProj), gds);
		}

		/// <summary>Create a stream of typed objects given an enum of guids</summary>
		public static IEnumerable<T> EnumFromGuidsT<T>(int nProj, IEnumerable<Guid> gds)
		{
			// Nothing is filtered here, so a guid whose object is not a T makes the cast in
			// Resolve throw.
			return Fun.Map<IMetaObjectStub, T>(new Fun1<IMetaObjectStub, T>(Resolve<T>), EnumFromGuids(nProj, gds));
		}

		/// <summary>Depth first traversal of a tree of objects given the root</summary>
		public static IEnumerable<IMetaObjectStub> EnumTree(IMetaObjectStub root)
		{
			// Unlike the rest of this class, a null root is rejected up front.
			if (root == null)
				throw new ArgumentNullException("EnumTree");
			
			return Fun.DFS(root, EnumChildren);
		}

		/// <summary>Depth first traversal of a tree of objects given the root. Enumerate only objects of type T</summary>
		public static IEnumerable<T> EnumTreeT<T>(IMetaObjectStub root)
		{
			return FilterAndResolve<T>(EnumTree(root));
		}

		/// <summary>Depth first traversal of a tree of objects given the root. Filter the result to have only objects of type T</summary>
		public static IEnumerable<IMetaObjectStub> EnumTreeTS<T>(IMetaObjectStub root)
		{
			return Fun.Filter<IMetaObjectStub>(HasObjType<T>, EnumTree(root));
		}

		/// <summary>Enumerate all objects</summary>
		public static IEnumerable<IMetaObjectStub> EnumAll(int nProjHandle)
		{
			return EnumFromGuids(nProjHandle, APEnvironment.ObjectMgr.GetAllObjects(nProjHandle));
		}

		/// <summary>Enumerate all objects of a given type</summary>
		public static IEnumerable<T> EnumAllT<T>(int nProjHandle)
		{
			return FilterAndResolve<T>(EnumAll(nProjHandle));
		}

		/// <summary>Enumerate all objects of a given type</summary>
		public static IEnumerable<IMetaObjectStub> EnumAllTS<T>(int nProjHandle)
		{
			return Fun.Filter<IMetaObjectStub>(HasObjType<T>, EnumAll(nProjHandle));
		}

		/// <summary>Check the type of the object</summary>
		public static bool HasObjType<T>(int nProjHandle, Guid gdObj)
		{
			return HasObjType<T>(GetStub(nProjHandle, gdObj));
		}
		
		/// <summary>Check the type of the object</summary>
		public static bool HasObjType<T>(IMetaObjectStub mos)
		{
			// Uses the type recorded in the stub, so the object itself is not loaded.
			return typeof(T).IsAssignableFrom(mos.ObjectType);
		}
		
		/// <summary>Check the type of the object</summary>
		public static bool HasObjType<T>(IMetaObject mo)
		{
			return HasObjType<T>(mo.Object);
		}

		/// <summary>Check the type of the object</summary>
		public static bool HasObjType<T>(IObject o)
		{
			// Uses the runtime type of the loaded object, not the type recorded in the stub.
			return typeof(T).IsAssignableFrom(o.GetType());
		}

		// --- object access functions ------------------------------------------
		// 
		// We do not check arguments in this layer in general so if you have
		// a runtime exception you really passed the wrong data :)

		/// <summary>Resolve the meta ref to the real object</summary>
		public static T Resolve<T>(IMetaObjectStub mos)
		{			
			return Resolve<T>(mos.ProjectHandle, mos.ObjectGuid);
		}

		/// <summary>Resolve the meta ref to the real object</summary>
		public static T Resolve<T>(int nProj, Guid gdObj)
		{
			// Read access only. The cast throws if the object is not a T.
			return (T)APEnvironment.ObjectMgr.GetObjectToRead(nProj, gdObj).Object;
		}
		
		/// <summary>Resolve the meta ref to the real object</summary>
		public static T Resolve<T>(T obj)
		{					
			// obj must implement IObject. A fresh read copy is fetched from the object manager.
			IObject o = (IObject)obj;
			return Resolve<T>(o.MetaObject.ProjectHandle, o.MetaObject.ObjectGuid);
		}
			
		/// <summary>Resolve the meta ref to the real object for writing</summary>
		public static T ResolveW<T>(int nProj, Guid gdObj)
		{
			IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToModify(nProj, gdObj);
			// Unlike Resolve, this returns default(T) when no modifiable object is obtained.
			// Callers must check for null.
			return mo != null ? (T)mo.Object : default(T);
		}
		
		/// <summary>Resolve the meta ref to the real object for writing</summary>
		public static T ResolveW<T>(IMetaObjectStub mos)
		{
			return ResolveW<T>(mos.ProjectHandle, mos.ObjectGuid);
		}

		/// <summary>Resolve the meta ref to the real object for writing</summary>
		public static T ResolveW<T>(T obj)
		{
			IObject o = (IObject)obj;
			return ResolveW<T>(o.MetaObject.ProjectHandle, o.MetaObject.ObjectGuid);			
		}

		/// <summary>Prepare an object for PutObject</summary>
		public static void Commit(IObject o)
		{
			// Writes changes, with no editor.
			Commit(o, true);
		}
		
		/// <summary>Prepare an object for PutObject</summary>
		public static void Commit(IObject o, bool bWriteChanges)
		{
			Commit(o, bWriteChanges, null);
		}

		/// <summary>Prepare an object for PutObject</summary>
		public static void Commit(IObject o, bool bWriteChanges, IEditor e)
		{
			Commit(o.MetaObject, bWriteChanges, e);
		}
		
		/// <summary>Prepare an object for PutObject</summary>
		public static void Commit(IMetaObject mo, bool bWriteChanges, IEditor e)
		{
			// Hands the modified meta object back to the object manager. bWriteChanges and the
			// editor are passed through unchanged.
			APEnvironment.ObjectMgr.SetObject(mo, bWriteChanges, e);
		}
		
		/// <summary>Get the meta object in the object tree corresponding to the given guid</summary>
		public static IMetaObjectStub GetStub(int nProjHandle, Guid gdObj)
		{
			return APEnvironment.ObjectMgr.GetMetaObjectStub(nProjHandle, gdObj);
		}

		/// <summary>Get the stub</summary>
		public static IMetaObjectStub GetStub(IMetaObject o)
		{
			return GetStub(o.ProjectHandle, o.ObjectGuid);
		}

		/// <summary>Get the stub</summary>
		public static IMetaObjectStub GetStub(IObject o)
		{
			return GetStub(o.MetaObject);
		}

		/// <summary>Remove an object</summary>
		public static void Remove(int nProj, Guid gdObj)
		{
			APEnvironment.ObjectMgr.RemoveObject(nProj, gdObj);
		}

		/// <summary>Remove an object</summary>
		public static void Remove(IMetaObjectStub mos)
		{
			Remove(mos.ProjectHandle, mos.ObjectGuid);
		}

		/// <summary>Remove an object</summary>
		public static void Remove(IMetaObject mo)
		{
			Remove(mo.ProjectHandle, mo.ObjectGuid);
		}

		/// <summary>Remove an object</summary>
		public static void Remove(IObject o)
		{
			Remove(o.MetaObject);
		}

		/// <summary>Check if the object is already marked for modification</summary>
		public static bool IsToModify(IMetaObject mo)
		{
			return APEnvironment.ObjectMgr.IsObjectToModify(mo);
		}

		/// <summary>Check if the object is already marked for modification</summary>
		public static bool IsToModify(IObject o)
		{
			// A missing MetaObject reports false instead of throwing. The IMetaObject overload
			// does no such check.
			return o.MetaObject != null && APEnvironment.ObjectMgr.IsObjectToModify(o.MetaObject);
		}

	}
	
	/// <summary>
	/// Dialog for the datasource path question
	/// </summary>
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_obj_data_sources_manager.htm")]
	public class YesNoYesToAllDialog : Form
	{
		#region Control

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button m_Canc;
		private System.Windows.Forms.Button m_OK;
		private System.Windows.Forms.TextBox m_text;
		private System.Windows.Forms.Button m_OKAll;
		private System.Windows.Forms.Button m_CancAll;
		
		#endregion
		
		#region Konstruktoren
		
		/// <summary>Initializes an MessageBox instance .</summary>
		public YesNoYesToAllDialog(string text, string cancBut, string okBut, string allokBut, string allcancBut, string title)
		{
			// Controls are created in InitializeComponent, so it must run before DPI adaptation
			// and before any text is assigned.
			InitializeComponent();
			APEnvironment.DpiAdapter.AdaptControl(this);
			this.Text = title;
			//
			// Message Text
			//
			this.m_OK.Text = okBut;
			// This is the No button and also the form's CancelButton, so Escape gives
			// DialogResult.No.
			this.m_Canc.Text = cancBut;
			this.m_text.Text = text;
			this.m_OKAll.Text = allokBut;
			this.m_CancAll.Text = allcancBut;
			this.Refresh();

		}
		
		/// <summary>Initializes an MessageBox instance .</summary>
		public YesNoYesToAllDialog()
		{
			this.InitializeComponent();
			APEnvironment.DpiAdapter.AdaptControl(this);
		}

		/// <summary>
		/// Button All Click
		/// </summary>
		private void m_All_Click(object sender, System.EventArgs e)
		{
			// The designer gives this button Ignore, but the click handler runs after that value
			// is applied and overwrites it. Retry is what tells yes-to-all apart from a single
			// yes, which is Ignore.
			this.DialogResult = DialogResult.Retry;
			this.Close();
		}

		/// <summary>
		/// Button Cancel All Click
		/// </summary>
		private void m_CancAll_Click(object sender, System.EventArgs e)
		{
			// Overwrites the button's designer value No, so cancel-all (Abort) can be told apart
			// from a single no.
			this.DialogResult = DialogResult.Abort;
			this.Close();
		}
		
		#region Ressourcen
		
		/// <summary>Disposes the resources of a MessageBox instance.</summary>
		protected override void Dispose(bool disposing)
		{
			// components is never assigned in this class, so the null check keeps Dispose from
			// throwing.
			if(disposing){
				if(this.components != null){
					this.components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		
		#endregion
		
		#region Designer-generated Code
		/// <summary>
		/// Enter triggers m_OK (Ignore) and Escape triggers m_Canc (No).
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(YesNoYesToAllDialog));
			this.m_Canc = new System.Windows.Forms.Button();
			this.m_OK = new System.Windows.Forms.Button();
			this.m_text = new System.Windows.Forms.TextBox();
			this.m_OKAll = new System.Windows.Forms.Button();
			this.m_CancAll = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// m_Canc
			// 
			this.m_Canc.DialogResult = System.Windows.Forms.DialogResult.No;
			resources.ApplyResources(this.m_Canc, "m_Canc");
			this.m_Canc.Name = "m_Canc";
			this.m_Canc.UseVisualStyleBackColor = true;
			// 
			// m_OK
			// 
			this.m_OK.DialogResult = System.Windows.Forms.DialogResult.Ignore;
			resources.ApplyResources(this.m_OK, "m_OK");
			this.m_OK.Name = "m_OK";
			this.m_OK.UseVisualStyleBackColor = true;
			// 
			// m_text
			// 
			this.m_text.BorderStyle = System.Windows.Forms.BorderStyle.None;
			resources.ApplyResources(this.m_text, "m_text");
			this.m_text.Name = "m_text";
			this.m_text.ReadOnly = true;
			// 
			// m_OKAll
			// 
			this.m_OKAll.DialogResult = System.Windows.Forms.DialogResult.Ignore;
			resources.ApplyResources(this.m_OKAll, "m_OKAll");
			this.m_OKAll.Name = "m_OKAll";
			this.m_OKAll.UseVisualStyleBackColor = true;
			this.m_OKAll.Click += new System.EventHandler(this.m_All_Click);
			// 
			// m_CancAll
			// 
			this.m_CancAll.DialogResult = System.Windows.Forms.DialogResult.No;
			resources.ApplyResources(this.m_CancAll, "m_CancAll");
			this.m_CancAll.Name = "m_CancAll";
			this.m_CancAll.UseVisualStyleBackColor = true;
			this.m_CancAll.Click += new System.EventHandler(this.m_CancAll_Click);
			// 
			// YesNoYesToAllDialog
			// 
			this.AcceptButton = this.m_OK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.m_Canc;
			this.Controls.Add(this.m_CancAll);
			this.Controls.Add(this.m_OKAll);
			this.Controls.Add(this.m_text);
			this.Controls.Add(this.m_OK);
			this.Controls.Add(this.m_Canc);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "YesNoYesToAllDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
			this.PerformLayout();
			
		}
		
		#endregion
		
		#endregion
	}
}
