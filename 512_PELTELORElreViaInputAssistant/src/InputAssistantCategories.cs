/*
 * Provides input-assistant categories that list signatures and variables from the project and its
 * libraries, plus a builder that merges the items of several categories for IntelliSense.
 * IntelliSenseBuilder.GetItems asks each assigned category for its structured items. Each item
 * then adds its entries to one shared dictionary, using an access path whose bracketed indexes are
 * collapsed to "[]". Signature categories pass themselves as the selector to
 * Common.CollectSignatures, and their callback keeps signatures by project or library origin and
 * by POU type. Scalar-variable categories walk the project with a structured or flat collector,
 * index structure and function-block definitions, and rebuild the tree so that instances expand
 * into their members with full qualified names. They then keep the project or library top-level
 * branches that the subclass hooks allow.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.LibraryManager;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.ObjectManager;

namespace PELTELOR.ElreVia.InputAssistant
{
	#region IntelliSenseBuilder

	/// <summary>
	/// Merges the items of several categories into one list for IntelliSense completion. Until
	/// Categories is assigned, GetItems returns null.
	/// </summary>
	[TypeGuid("{DA319510-D724-48b0-8081-EEF7095DF53D}")]
	public class IntelliSenseBuilder : IIntelliSenseBuilder
	{
		#region Fields

		/// <summary>
		/// Set only through Categories; while it is null, GetItems returns null.
		/// </summary>
		private IInputAssistantCategory[] _categories = null;
		/// <summary>
		/// Rebuilt on every GetItems call and handed to each IBuidInInputAssistantCategory, so
		/// those categories see the scope of the latest call.
		/// </summary>
		private InputAssistantScope _assistantScope = null;

		#endregion

		#region Properties

		public IInputAssistantCategory[] Categories
		{
			set { _categories = value; }
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Matches a bracketed index that may contain one level of nested brackets, e.g. "[i]" or
		/// "[a[2]]". An empty "[]" is not matched, because at least one inner character is
		/// required.
		/// </summary>
		private static readonly Regex s_regexIndexAccess = new Regex(@"[\[](?:[^\[\]]|[\[][^\[\]]*[\]])+[\]]");

		/// <summary>
		/// Asks every category for its items and returns the merged result. A null path or missing
		/// categories gives null, not an empty array.
		/// </summary>
		public IInputAssistantItem[] GetItems(
			string stAccessPath,
			int nProjectHandle,
			System.Guid objectGuid
		)
		{
			if (_categories == null || stAccessPath == null)
				return null;
			
			_assistantScope = new InputAssistantScope(nProjectHandle, objectGuid);

			// Collapses each index expression so that paths differing only in their indexes look
			// alike, e.g. "arr[i].b[x[2]]" becomes "arr[].b[]".
			string stIndexAccess = s_regexIndexAccess.Replace(stAccessPath, "[]");

			// Shared by all categories. What each item adds, and under which key, is decided by
			// AddIntelliSenseItems; the result is the dictionary's values in its own enumeration
			// order.
			Dictionary<string, IInputAssistantItem> items = new Dictionary<string, IInputAssistantItem>();

			foreach (IInputAssistantCategory category in _categories)
			{

				// The qualified-name add-on flag is switched on only for this category's GetItems
				// call and switched off right after. The signature and scalar-variable categories
				// in this file ignore CategoryFlags.
				IInputAssistantCategory2 cat = category as IInputAssistantCategory2;
				if( cat != null )
					cat.SetFlag( CategoryFlags.cfQualifiedNameAddOn, true );

				if (category is IBuidInInputAssistantCategory)
					((IBuidInInputAssistantCategory)category).AssistantScope = _assistantScope;
				
				// Always requests the structured view, passing the caller's project handle and
				// object guid.
				IInputAssistantItem[] arItems = category.GetItems(true, nProjectHandle, objectGuid);

				if (cat != null)
					cat.SetFlag(CategoryFlags.cfQualifiedNameAddOn, false );

				// A category may return null. Only items that implement IInputAssistantItem2
				// contribute; all others are skipped.
				if(arItems != null)
					foreach (IInputAssistantItem item in arItems)
						if (item is IInputAssistantItem2)
							((IInputAssistantItem2)item).AddIntelliSenseItems(stIndexAccess, items);
			}

			// Sized to the dictionary count, so when nothing was contributed the result is an
			// empty array.
			IInputAssistantItem[] result = new IInputAssistantItem[items.Count];
			items.Values.CopyTo(result, 0);

			return result;
		}

		#endregion

	}

	#endregion

	#region SignatureInputAssistantCategoryBase

	/// <summary>
	/// Base for categories that list signatures of one POU type, from either libraries or the
	/// project. It acts as its own selector for Common.CollectSignatures and filters through
	/// Callback.
	/// </summary>
	public abstract class SignatureInputAssistantCategoryBase : IInputAssistantCategory2, ISelector
	{
		#region Fields

		/// <summary>
		/// When true, only signatures whose context has a non-empty LibraryPath are accepted; when
		/// false, only those without one.
		/// </summary>
		private bool _bLibrary;
		/// <summary>
		/// The POU type a signature must have to be accepted, apart from the action/property/method
		/// and interface exceptions in Callback.
		/// </summary>
		private Operator _pouType;
		private string m_stName;
		/// <summary>
		/// Bit set read and written through GetFlag/SetFlag. It holds TopLevelSignaturesOnly from
		/// the constructor and StructuredView from the latest GetItems call.
		/// </summary>
		private SelectorFlags _sfFlags;
		private PreCompileContextWalker _walker;
		/// <summary>
		/// These stay -1 and Guid.Empty until the first GetItems call stores the caller's values.
		/// </summary>
		private int _nProjectHandle = -1;
		private System.Guid _objectGuid = System.Guid.Empty;

		#endregion

		#region Ctor

		/// <summary>
		/// Ctor
		/// </summary>
		/// <param name="bLibrary">
		/// true = select library signatures,
		/// false = select project signatures
		/// </param>
		/// <param name="bTopLevelSignaturesOnly">
		/// true = select top level signatures (no pou instances)
		/// false = select pou as well as pou instances
		/// </param>
		/// <param name="pouType">
		/// type of signature
		/// </param>
		protected SignatureInputAssistantCategoryBase(
			bool bLibrary,
			bool bTopLevelSignaturesOnly,
			Operator pouType
		)
		{
			_bLibrary = bLibrary;
			SetFlag(SelectorFlags.TopLevelSignaturesOnly, bTopLevelSignaturesOnly);
			_pouType = pouType;

			// The display name is looked up in the Strings resources under the runtime class name,
			// so each derived category gets the entry keyed by its own class name.
			m_stName = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), GetType().Name);
		}

		#endregion

		#region IInputAssistantCategory

		/// <summary>
		/// The view flag, project handle and guid are stored before collecting, because this object
		/// is the selector passed to Common.CollectSignatures and exposes them through GetFlag,
		/// nProjectHandle and objectGuid.
		/// </summary>
		public IInputAssistantItem[] GetItems(
			bool bStructuredView, 
			int nProjectHandle,
			System.Guid objectGuid
		)
		{
			SetFlag(SelectorFlags.StructuredView, bStructuredView);

			_nProjectHandle = nProjectHandle;
			_objectGuid = objectGuid;

			return Common.CollectSignatures(this, true, null);		 
		}

		public IInputAssistantCategory2 Category
		{
			get { return this; }
		}
		#endregion

		#region IInputAssistantCategory2

		public bool GetFlag(SelectorFlags sfFlag)
		{
			// True only if every bit of sfFlag is set, so a combined mask requires all of its
			// bits.
			return ( _sfFlags & sfFlag ) == sfFlag;
		}

		public void SetFlag(SelectorFlags sfFlag, bool bSetTrue)
		{
			// Sets or clears only the given bits and leaves every other flag unchanged.
			if (bSetTrue)
				_sfFlags |= sfFlag;
			else
				_sfFlags &= ~sfFlag;
		}

        /// <summary>
        /// CategoryFlags are not stored: GetFlag always returns false and SetFlag does nothing, so
        /// the builder's qualified-name toggle has no effect on these categories.
        /// </summary>
        public bool GetFlag(CategoryFlags cfFlag)
        {
            return false;
        }

        public void SetFlag(CategoryFlags cfFlag, bool bSetTrue)
        {
        }
		#endregion

		#region IInputAssistantCategory

		public string Name
		{
			get { return m_stName; }
			set { m_stName = value; }
		}

		public bool EnableStructuredView
		{
			get { return true; }
		}

		public bool Sorted
		{
			get { return true; }
		}

		/// <summary>
		/// Never reports the category as empty, whatever the project or object.
		/// </summary>
		public bool IsEmpty(int nProjectHandle, System.Guid objectGuid)
		{
			return false;
		}

		#endregion

		public bool EnableWithArguments
		{
			get
			{
				return true;
			}
		}

		#region Helper
		/// <summary>
		/// Signature filter for Common.CollectSignatures. It rejects signatures that fail
		/// Common.Check, then those of the wrong origin. It then accepts actions, properties and
		/// methods of function blocks and programs; anything else must match the category's POU
		/// type.
		/// </summary>
		private bool Callback(
			IPreCompileContext pcc,
			ISignature signature,
			ISignature signParent
		)
		{
			if (pcc == null)
				throw new ArgumentNullException("pcc");

			if (signature == null)
				throw new ArgumentNullException("signature");

			if (!Common.Check(signature))
				return false;

			// Origin comes from the precompile context: a non-empty LibraryPath means library,
			// while a null or empty path counts as project.
			if (_bLibrary)
			{
				if (pcc.LibraryPath == null || pcc.LibraryPath.Length == 0)
					return false;
			}
			else
			{
				if (pcc.LibraryPath != null && pcc.LibraryPath.Length > 0)
					return false;
			}

			// Runs after the origin check, so a method of a library FB is still rejected by a
			// project category. It ignores _pouType, so a Function category, for example, also
			// accepts an action of a program.
			if (signParent != null)
			{
				if (
					signParent.POUType == Operator.FunctionBlock ||
					signParent.POUType == Operator.Program
				)
				{
					if (
						signature.POUType == Operator.Action ||
						signature.POUType == Operator.Property ||
						signature.POUType == Operator.Method
					)
					{
						return true;
					}
				}
			}

			// A Structure category also accepts any signature flagged IsInterfaceType, whatever
			// its POUType.
			return
				signature.POUType == this._pouType ||
				(_pouType == Operator.Structure && signature.GetFlag(SignatureFlag.IsInterfaceType));
		}
		#endregion

		public PreCompileContextWalker Walker
		{
			get { return _walker; }
			set { _walker = value; }
		}

		/// <summary>
		/// Returns a new delegate on each get. This category supplies no variable or sub-signature
		/// callback.
		/// </summary>
		public Common.CollectSignaturesCallback signatureCallback
		{
			get { return new Common.CollectSignaturesCallback(this.Callback); }
		}

		public Common.CollectVariablesCallback variableCallback
		{
			get { return null; }
		}

		public Common.CollectSubSignaturesCallback subSignatureCallback
		{
			get { return null; }
		}

		public int nProjectHandle
		{
			get { return _nProjectHandle;  }
		}

		public System.Guid objectGuid
		{
			get { return _objectGuid; }
		}

		/// <summary>
		/// This selector sets neither type exclusions nor a type-class list.
		/// </summary>
		public List<Type> typesToExclude
		{
			get { return null; }
		}

        public TypeClass[] typeClasses
        {
            get { return null; }
        }
	}
	#endregion

	#region ScalarVariablesInputAssistantCategory
	/*
	 * ScalarVariablesInputAssistantCategory
	 * 
	 * Variablen-Kategorie (Basisklasse für Projekt- und Bibliotheks-Kategorie zum Auswählen skalarer
	 * Variablen für Trends.
	 * 
	 * Nähers siehe FENVAVEL-5268
	 */

    public class ScalarVariablesInputAssistantCategoryBase : IInputAssistantCategory2, ISelector
	{
			#region variables

		/// <summary>
		/// Base of the scalar-variable categories: it keeps programs, global variable lists and
		/// their scalar variables, and expands structure and FB instances into their members. The
		/// default name is set here; derived constructors overwrite it, because their bodies run
		/// after this initializer.
		/// </summary>
		protected string m_stName = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ScalarVariables");
		/// <summary>
		/// Same semantics as in the signature base: GetFlag needs every bit of the mask, and
		/// SetFlag changes only the given bits.
		/// </summary>
		protected SelectorFlags _sfFlags;
		/// <summary>
		/// These hold the values of the latest GetItems call (-1 and Guid.Empty before it) and are
		/// exposed to the collectors through nProjectHandle and objectGuid.
		/// </summary>
		protected int _nProjectHandle = -1;
		protected System.Guid _objectGuid = System.Guid.Empty;

			#endregion

		#region IInputAssistantCategory

		public string Name
		{
			get { return m_stName; }
			set { m_stName = value; }
		}

		public IInputAssistantCategory2 Category
		{
			get { return this; }
		}

		#endregion

		#region IInputAssistantCategory2

		public bool GetFlag(SelectorFlags sfFlag)
		{
			return (_sfFlags & sfFlag) == sfFlag;
		}

		public void SetFlag(SelectorFlags sfFlag, bool bSetTrue)
		{
			if (bSetTrue)
			{
				_sfFlags |= sfFlag;
			}
			else
			{
				_sfFlags &= ~sfFlag;
			}
		}

        /// <summary>
        /// CategoryFlags are ignored here too: reads give false and writes are dropped.
        /// </summary>
        public bool GetFlag(CategoryFlags cfFlag)
        {
            return false;
        }

        public void SetFlag(CategoryFlags cfFlag, bool bSetTrue)
        {
        }
		#endregion

        public bool EnableStructuredView
        {
            get { return true; }
        }

		/// <summary>
		/// Never reports the category as empty.
		/// </summary>
		public bool IsEmpty(int nProjectHandle, System.Guid objectGuid)
		{
			return false;
		}

		public bool EnableWithArguments
		{
			get
			{
				return true;
			}
		}

   		public bool Sorted
		{
			get { return true; }
		}

		private PreCompileContextWalker _walker;

		public PreCompileContextWalker Walker
		{
			get { return _walker; }
			set { _walker = value; }
		}

		/// <summary>
		/// Pipeline: walk with a collector, index the DUT definitions from the raw result, rebuild
		/// the tree with instances expanded, then keep only the top-level branches the hooks allow.
		/// The fields are set before the walk because the collector receives this object.
		/// </summary>
		public IInputAssistantItem[] GetItems(
			bool bStructuredView,
			int nProjectHandle,
			System.Guid objectGuid
		   )
		{
			SetFlag(SelectorFlags.StructuredView, bStructuredView);

			_nProjectHandle = nProjectHandle;
			_objectGuid = objectGuid;

			VariableCategoriesCollectorBase collector = null;
			InputAssistantScope scope = new InputAssistantScope(nProjectHandle, objectGuid);

			// The collector class depends only on bStructuredView; both kinds are walked and read
			// the same way.
			if (bStructuredView)
			{
				collector = new StructuredVariableCategoriesCollector(this, scope);
			}
			else
			{
				collector = new FlatVariableCategoriesCollector(this, scope);
			}
			collector.Walk();

			IInputAssistantItem[] preresults = collector.GetResult();

			// Maps each definition's Signature.Name to its signature item. It is filled before
			// BuildTree, which looks up the type of every user-defined variable here.
			Hashtable hashDutDefinitions = new Hashtable();
			SearchDataTypes(preresults, hashDutDefinitions);

			// BuildTree starts with an empty prefix, so top-level items keep their own qualified
			// names.
			return FilterTree(
				BuildTree
				(
					preresults,
					hashDutDefinitions,
					""
				)
			);
		}

		/// <summary>
		/// Filters only top-level items, never their children. With both hooks false, as in this
		/// base class, the result is empty; with both true, every item is kept.
		/// </summary>
		private IInputAssistantItem[] FilterTree(IInputAssistantItem[] items)
		{
			List<IInputAssistantItem> list = new List<IInputAssistantItem>();
			foreach (IInputAssistantItem item in items)
			{
				if (ProjectObjects && !IsLibraryItem(item))
				{
					list.Add(item);
				}
				else if (Libraries && IsLibraryItem(item))
				{
					list.Add(item);
				}
			}
			return list.ToArray();
		}

		/// <summary>
		/// Library items are namespace items and structuring items flagged Library; everything else
		/// counts as project.
		/// </summary>
		private bool IsLibraryItem(IInputAssistantItem item)
		{
			StructuringInputAssistantItem sa = item as StructuringInputAssistantItem;
			return (sa != null && sa.Library) || item is NamespaceInputAssistantItem;
		}

		/// <summary>
		/// Recursively records each structure or function-block signature item that has no Type,
		/// without descending into it. Other items without a Type are searched through their
		/// children, and items with a Type are skipped.
		/// </summary>
		private void SearchDataTypes(IInputAssistantItem[] preresults, Hashtable hashDutDefinitions)
		{
			foreach (IInputAssistantItem item in preresults)
			{
				// A failing cast, a null Signature, or Hashtable.Add meeting a name already
				// present throws here and is swallowed. That item is skipped, and the first
				// definition recorded under a name stays.
				try
				{
					if (item.Type != null)
						continue;

					if (item is ISignatureInputAssistantItem)
					{
						if (((ISignatureInputAssistantItem)item).Signature.POUType == Operator.Structure || ((ISignatureInputAssistantItem)item).Signature.POUType == Operator.FunctionBlock)
						{
							hashDutDefinitions.Add(((SignatureInputAssistantItem)item).Signature.Name, (ISignatureInputAssistantItem)item);
							continue;
						}
					}
					SearchDataTypes(item.GetItems(), hashDutDefinitions);
				}
				catch (Exception)
				{ }
			}
		}

		/// <summary>
		/// Rebuilds preresults recursively: variables and non-DUT signatures are kept or copied,
		/// user-defined instances are replaced by their expanded definition, and folders are
		/// rebuilt. Anything else, such as a structure or FB definition itself, is left out.
		/// stQualifiesNameAddition is the qualified-name prefix of the enclosing instance or
		/// folder, and is empty at the top.
		/// </summary>
		private IInputAssistantItem[] BuildTree(IInputAssistantItem[] preresults, Hashtable hashDUTDefinitions, string stQualifiesNameAddition)
		{
			ArrayList list = new ArrayList();

			foreach (IInputAssistantItem item in preresults)
			{
				try
				{
					// Structure and function-block signatures are excluded so that they fall
					// through to the branches below; unless they are folder items, they are
					// dropped and reappear only through hashDUTDefinitions.
					bool isSignature = item is ISignatureInputAssistantItem && ((ISignatureInputAssistantItem)item).Signature.POUType != Operator.Structure && ((ISignatureInputAssistantItem)item).Signature.POUType != Operator.FunctionBlock;
					if (item.Type != null || isSignature)
					{
						try
						{
							// No Type here means a non-DUT signature, such as a program or global
							// variable list. A new item is built with the same context, signature,
							// names and Selectable flag, and its children are rebuilt with an
							// empty prefix.
							if (item.Type == null)
							{
								SignatureInputAssistantItem signatureitem = (SignatureInputAssistantItem)item;
								SignatureInputAssistantItem signature = new SignatureInputAssistantItem(null, signatureitem.IAPreCompileContext, signatureitem.Signature, null, signatureitem.Name, signatureitem.QualifiedName, signatureitem.Selectable);
								foreach (IInputAssistantItem sub in BuildTree(item.GetItems(), hashDUTDefinitions, ""))
									signature.AddItem(sub);
								list.Add(signature);
							}
							else if (item is VariableInputAssistantItem && ((VariableInputAssistantItem)item).Variable.Type.Class == TypeClass.UserDefined) // Structure or function block instance.
							{
								// A user-defined instance becomes a non-selectable signature item
								// that has the variable's name and qualified name but the
								// definition's signature. Its members come from rebuilding the
								// definition's children, using the variable's qualified name as
								// the prefix.
								string typeUpperInvariant = item.Type.ToUpperInvariant();
								// If no definition is found under the upper-cased type name, the
								// continue below drops the variable from the tree.
								if (hashDUTDefinitions.Contains(typeUpperInvariant))
								{
									SignatureInputAssistantItem dut = new SignatureInputAssistantItem(
										null,
										((SignatureInputAssistantItem)hashDUTDefinitions[typeUpperInvariant]).IAPreCompileContext, 
										((SignatureInputAssistantItem)hashDUTDefinitions[typeUpperInvariant]).Signature, 
										null,
										((VariableInputAssistantItem)item).Name, 
										((VariableInputAssistantItem)item).QualifiedName,
										false
									);
									bool hasSubSigs = false;
									foreach (IInputAssistantItem sub in BuildTree(((InputAssistantItemBase)hashDUTDefinitions[typeUpperInvariant]).GetItems(), hashDUTDefinitions, ((VariableInputAssistantItem)item).QualifiedName))
									{
										if (sub.Type == null)
										{
                                            dut.AddItem(sub); // StructuringInputAssistantItem
										}
										else
										{
											// variable-item der DUT => qualified Name hat vorne zus. noch den DUTInstanznamen
											VariableInputAssistantItem subitem = (VariableInputAssistantItem)sub;
											// Member names are re-qualified. Example: variable
											// "Prg.fb1" with member bOut gives "Prg.fb1.bOut". One
											// level deeper, with prefix "Prg.fb1", a nested
											// instance named inner gives "Prg.fb1.inner.x" for its
											// member x.
											string stQualifiedName = item.QualifiedName + "." + subitem.Name;
											if (stQualifiesNameAddition.Length != 0)
												stQualifiedName = stQualifiesNameAddition + "." + item.Name + "." + subitem.Name;

											// The copy keeps the context, variable and name, but
											// takes the new qualified name, the flag true and this
											// category.
											InputAssistantItemBase catsub = new VariableInputAssistantItem(
												subitem.IAPreCompileContext,
												subitem.Variable,
												subitem.Name,
												stQualifiedName,
												true,
												null,
												this,
												false
											);
											dut.AddItem(catsub);
										}
										hasSubSigs = true;
									}
									// An instance whose definition yields no members is left out.
									if (hasSubSigs)
										list.Add(dut);
								}
								continue;
							}
							else
							{
								// Any other item with a Type, such as a scalar variable, is kept
								// as is. When it is a member of an expanded instance or folder,
								// the caller fixes its qualified name.
								list.Add(item);
							}
						}
						catch
						{
							// If expansion throws, the original item is kept unchanged instead.
							list.Add(item);
						}
					}
					else if ((item is StructuringInputAssistantItem || item is NamespaceInputAssistantItem))
					{
						// Folder items are rebuilt as a StructuringInputAssistantItem that keeps
						// the name and icon and marks namespaces as library, so IsLibraryItem
						// still classifies them after the rebuild.
						bool hasSubNames = false;

						// Children are rebuilt with the folder's qualified name as the prefix, and
						// nested instances use that prefix for their member names.
						IInputAssistantItem[] dutBuildParts = BuildTree(
							item.GetItems(),
							hashDUTDefinitions,
							item.QualifiedName
						);

						bool isLibrary = item is NamespaceInputAssistantItem || (item is StructuringInputAssistantItem && ((StructuringInputAssistantItem)item).Library);
						StructuringInputAssistantItem structitem = new StructuringInputAssistantItem(item.Name, item.Icon, isLibrary);

						foreach (IInputAssistantItem sub in dutBuildParts)
						{
							if (sub.Type == null)
							{
								structitem.AddItem(sub);
							}
							else
							{
								// variable-item der DUT => qualified Name hat vorne zus. noch den DUTInstanznamen
								VariableInputAssistantItem subitem = (VariableInputAssistantItem)sub;
								// Example: folder "Lib" with variable v gives "Lib.v"; with the
								// non-empty prefix "P" and folder name F, it gives "P.F.v".
								string stQualifiedName = item.QualifiedName + "." + subitem.Name;
								if (stQualifiesNameAddition.Length != 0)
									stQualifiedName = stQualifiesNameAddition + "." + item.Name + "." + subitem.Name;

								InputAssistantItemBase catsub = new VariableInputAssistantItem(
									subitem.IAPreCompileContext,
									subitem.Variable,
									subitem.Name,
									stQualifiedName,
									true,
									null,
									this,
									false
								);
								structitem.AddItem(catsub);
							}
							hasSubNames = true;
						}

						// Empty folders, including those whose children were all dropped, are
						// pruned.
						if (hasSubNames)
							list.Add(structitem);
					}
				}
				catch
				{
					// If anything throws for this item, it is kept unchanged.
					list.Add(item);
				}
			}

			// An empty input gives an empty array.
			return (IInputAssistantItem[])list.ToArray(typeof(IInputAssistantItem));

		}

		/// <summary>
		/// Variable filter handed to the collectors through variableCallback. A null variable
		/// accepts the signature itself; a non-null variable is judged by its type and visibility.
		/// </summary>
		private bool Callback(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel)
		{
			if (pcc == null)
				throw new ArgumentNullException("pcc");

			if (signature == null)
				throw new ArgumentNullException("signature");

			if (!Common.Check(signature))
				return false;

			// support only programs and global variable lists
			if (signature.POUType != Operator.GlobalVariableList && signature.POUType != Operator.Program)
				return false;

			if (signature.POUType == Operator.Function && !AcceptsFunctions)
				return false;


			if (variable == null)
				return true;

			// A variable is rejected when its type fails TypeIsScalar, or when VisibilityUtil
			// hides it under the Parameter and TopLevel hiding flags.
			if (
				!TypeIsScalar(variable.Type) ||
				VisibilityUtil.IsHiddenVariable(
					signature,
					variable,
					GUIHidingFlags.Parameter | GUIHidingFlags.TopLevel
				)
			)
			{
				return false;
			}

			return true;

		}

		/// <summary>
		/// The AcceptedTypeClass hook is asked first about the type's own class. After that, the
		/// listed elementary classes and UserDefined pass, and an array passes if its base type
		/// does; any unlisted class fails.
		/// </summary>
		private bool TypeIsScalar(IType type)
		{
			if (!AcceptedTypeClass(type.Class))
				return false;

			switch (type.Class)
			{
				case TypeClass.Bit:
				case TypeClass.BOOL:
				case TypeClass.BYTE:
				case TypeClass.DATE_AND_TIME:
				case TypeClass.DINT:
				case TypeClass.DWORD:
				case TypeClass.INT:
				case TypeClass.LINT:
				case TypeClass.LREAL:
				case TypeClass.LWORD:
				case TypeClass.REAL:
				case TypeClass.SINT:
				case TypeClass.TIME:
				case TypeClass.TIME_OF_DAY:
				case TypeClass.UDINT:
				case TypeClass.UINT:
				case TypeClass.ULINT:
				case TypeClass.USINT:
				case TypeClass.WORD:
                    return true;

				// UserDefined passes without inspecting its members; BuildTree later expands such
				// instances when it finds their definition.
				case TypeClass.UserDefined:
					return true;


				// The recursion re-applies the hook to the base type. For the trigger category,
				// ARRAY OF INT passes the hook as Array but then fails as INT, while ARRAY OF BOOL
				// passes.
				case TypeClass.Array:
					return TypeIsScalar(((IArrayType)type).Base);


				default:
					return false;

			}

		}

		#region Hooks für VariableCategoriesCollector
		/// <summary>
		/// Hooks read by TypeIsScalar, Callback and FilterTree. By default every type class is
		/// accepted and the three flags below are false.
		/// </summary>
		protected virtual bool AcceptedTypeClass(TypeClass tc)
		{
			return true;
		}

		protected virtual bool AcceptsFunctions { get { return false; } }

        protected virtual bool Libraries { get { return false; } }
        protected virtual bool ProjectObjects { get { return false; } }
        #endregion

            #region variables

        /// <summary>
        /// No signature callback: this selector filters only through variableCallback, which wraps
        /// Callback in a new delegate on each get.
        /// </summary>
        public Common.CollectSignaturesCallback signatureCallback
        {
            get { return null; }
        }

        public Common.CollectVariablesCallback variableCallback
        {
            get { return new Common.CollectVariablesCallback(this.Callback); }
        }

        public Common.CollectSubSignaturesCallback subSignatureCallback
        {
            get { return null; }
        }

        public int nProjectHandle
        {
            get { return _nProjectHandle; }
        }

        public System.Guid objectGuid
        {
            get { return _objectGuid; }
        }


        /// <summary>
        /// This selector sets neither type exclusions nor a type-class list.
        /// </summary>
        public List<Type> typesToExclude
        {
            get { return null; }
        }

        public TypeClass[] typeClasses
        {
            get { return null;  }
        }
			#endregion
	}
	#endregion

    #region CategoryVarsProject
    /*
    * CategoryVarsProject
    * 
    * Implementierung der Sprachabhängigen Kategorie für die Projektobjekte von
    * ScalarVariablesInputAssistantCategoryBase.
    * 
    * Nähers siehe FENVAVEL-5268
    */

    [TypeGuid("{68401363-67D5-40F8-A314-7FCD519BC9CE}")]
    public class ScalarVariablesProjectInputAssistantCategory : ScalarVariablesInputAssistantCategoryBase
    {
        #region CTOR

        /// <summary>
        /// Overrides the name set by the base field initializer, which has already run by this
        /// point.
        /// </summary>
        public ScalarVariablesProjectInputAssistantCategory()
        {
            m_stName = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ScalarVariablesProject");

        }
        #endregion

        #region Hooks für VariableCategoriesCollector

        /// <summary>
        /// Makes FilterTree keep only non-library top-level items.
        /// </summary>
        protected override bool ProjectObjects
        {
            get
            {
                return true;
            }
        }

        #endregion
    }
    #endregion

    #region FOLDER VarsLibraries
    /*
     * CategoryVarsLibraries
     * 
     * Implementierung der Sprachabhängigen Kategorie für die Bibliotheks von
     * ScalarVariablesInputAssistantCategoryBase.
     * 
     * Nähers siehe FENVAVEL-5268
     */
    [TypeGuid("{5FE32142-08E7-4AAF-9527-DB99283321FE}")]
    public class ScalarVariablesLibrariesInputAssistantCategory : ScalarVariablesInputAssistantCategoryBase
    {
        #region CTOR

        public ScalarVariablesLibrariesInputAssistantCategory()
        {
            // Same override of the base name as in the project category.
            m_stName = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ScalarVariablesLibraries");
        }
        #endregion

        #region Hooks für VariableCategoriesCollector

        /// <summary>
        /// Makes FilterTree keep only library top-level items, i.e. namespaces and structuring
        /// items flagged Library.
        /// </summary>
        protected override bool Libraries
        {
            get
            {
                return true;
            }
        }
        
        #endregion
    }
    #endregion

    #region Meta-'V' (Lokale Variablen + Globsl Vars) - Kategorie (Project- u. Lib.-Kat. von Meta-V Kat.)
    /// <summary>
    /// Base for the trace and trigger categories: it enables both project and library branches, so
    /// FilterTree keeps every top-level item.
    /// </summary>
    public class TraceVariableInputAssistantCategoryBase : ScalarVariablesInputAssistantCategoryBase
    {
        #region Hooks für VariableCategoriesCollector

        protected override bool AcceptsFunctions
        {
            get { return true; }
        }

        protected override bool ProjectObjects
        {
            get { return true; }
        }

        protected override bool Libraries
        {
            get { return true; }
        }

        #endregion
    }
    #endregion

    #region Meta-'V' (Lokale Variablen + Done It be- (und um) benennen)
    /*
     * CategoryMetaV
     * 
     * Neue moegliche Variablenkategorie
     */
    [TypeGuid("{C9E63A55-4E27-4440-9F79-E1CBDF183D70}")]
    public class TraceVariableInputAssistantCategory : TraceVariableInputAssistantCategoryBase
    {
        #region CTOR

        public TraceVariableInputAssistantCategory()
        {
            // Uses the base filters unchanged, so every scalar type class listed in TypeIsScalar
            // is accepted.
            m_stName = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "TraceVariablesCategory");
        }

        #endregion
    }
    #endregion
    #region Meta-'I' (IEC, lokale, glob. Vars, Eingänge, Ausgänge)
    /*
    * CategoryMetaI
    * 
    * Neue moegliche Variablenkategorie
    */
    [TypeGuid("{C990E3B3-54D8-42b5-AA88-2FE54127A3EB}")]
    public class TriggerVariableInputAssistantCategory : TraceVariableInputAssistantCategoryBase
    {
        #region CTOR

        public TriggerVariableInputAssistantCategory()
        {
            m_stName = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "TriggerVariablesCategory");
        }

        #endregion
        #region Hooks für VariableCategoriesCollector
        /// <summary>
        /// Rejects the listed elementary classes and defers everything else to the base hook, which
        /// accepts it. Because TypeIsScalar asks this hook both before its own switch and for array
        /// bases, only BOOL variables, user-defined instances and arrays of those pass.
        /// </summary>
        protected override bool AcceptedTypeClass(TypeClass tc)
        {
            switch (tc)
            {
                case TypeClass.Bit:
                case TypeClass.BYTE:
                case TypeClass.DATE_AND_TIME:
                case TypeClass.DINT:
                case TypeClass.DWORD:
                case TypeClass.INT:
                case TypeClass.LINT:
                case TypeClass.LREAL:
                case TypeClass.LWORD:
                case TypeClass.REAL:
                case TypeClass.SINT:
                case TypeClass.TIME:
                case TypeClass.TIME_OF_DAY:
                case TypeClass.UDINT:
                case TypeClass.UINT:
                case TypeClass.ULINT:
                case TypeClass.USINT:
                case TypeClass.WORD:
                    return false;
                default:
                    return base.AcceptedTypeClass(tc);
            }
        }

        #endregion
    }
    #endregion

    #region CategoryFBProjects
    /*
    * CategoryFBProjects
    * 
    * Neue moegliche FB-Kategorie
    */

    [TypeGuid("{F1E9E0A3-FF36-47aa-9F82-1E6C226A5792}")]
    public class ProjectFunctionBlocksInputAssistantCategory : SignatureInputAssistantCategoryBase
    {
        #region CTOR

        /// <summary>
        /// Project FB category; through the parent rule in Callback, it also accepts actions,
        /// properties and methods of FBs and programs.
        /// </summary>
        public ProjectFunctionBlocksInputAssistantCategory()
            : base(false, false, Operator.FunctionBlock )
        {
        }

        #endregion
    }
    #endregion

    #region FOLDER CategoryFBLibraries
    /*
     * CategoryFBLibraries
     * 
     * Neue moegliche FB-Kategorie (Libraries)
     */

    [TypeGuid("{0CEF452A-C855-491e-AD97-5015DFB06869}")]
    public class LibraryFunctionBlocksInputAssistantCategory : SignatureInputAssistantCategoryBase
    {
        #region CTOR

        /// <summary>
        /// Library counterpart: only signatures whose context has a LibraryPath are accepted.
        /// </summary>
        public LibraryFunctionBlocksInputAssistantCategory()
            : base(true, false, Operator.FunctionBlock)
        {
        }

        #endregion
    }
    #endregion

    #region CategoryPrgProjects
    /*
     * CategoryPrgProjects
     * 
     * Neue moegliche Prg-Kategorie
     */

    [TypeGuid("{A57A9633-CF21-4522-93AE-38135E5D0A4E}")]
    public class ProjectProgramsInputAssistantCategory : SignatureInputAssistantCategoryBase
    {
        #region CTOR

        /// <summary>
        /// Program signatures from the project, plus actions, properties and methods under FBs and
        /// programs.
        /// </summary>
        public ProjectProgramsInputAssistantCategory()
            : base(false, false, Operator.Program)
        {
        }

        #endregion
    }
    #endregion

    #region FOLDER CategoryPrgLibraries
    /*
     * CategoryPrgLibraries
     * 
     * Neue moegliche Prg-Kategorie (Libraries)
     */

    [TypeGuid("{2259DED0-9EA5-49cc-AAF1-2E1E90E73FB9}")]
    public class LibraryProgramsInputAssistantCategory : SignatureInputAssistantCategoryBase
    {
        #region CTOR

        /// <summary>
        /// Library programs; project signatures are rejected by the origin check.
        /// </summary>
        public LibraryProgramsInputAssistantCategory()
            : base(true, false, Operator.Program)
        {
        }
        #endregion
    }
    #endregion

    #region CategoryFProjects
    /*
     * CategoryFProjects
     * 
     * Neue moegliche F-Kategorie
     */

    [TypeGuid("{B188C3F3-652A-4e3e-A1E6-C1D04BE85538}")]
    public class ProjectFunctionsInputAssistantCategory : SignatureInputAssistantCategoryBase
    {
        #region CTOR

        /// <summary>
        /// Function category: apart from the parent rule, Callback requires POUType to equal
        /// Operator.Function.
        /// </summary>
        public ProjectFunctionsInputAssistantCategory()
            : base(false, false, Operator.Function)
        {
        }

        #endregion
    }
    #endregion

    #region FOLDER CategoryFLibraries
    /*
     * CategoryFLibraries
     * 
     * Neue moegliche F-Kategorie (Libraries)
     */

    [TypeGuid("{5820CC67-8C2D-40c1-B372-63984A64DE67}")]
    public class LibraryFunctionsInputAssistantCategory : SignatureInputAssistantCategoryBase
    {
        #region CTOR

        /// <summary>
        /// Library functions only.
        /// </summary>
        public LibraryFunctionsInputAssistantCategory()
            : base(true, false, Operator.Function)
        {
        }
        #endregion
    }
    #endregion

    #region CategoryItfProjects
    /*
     * CategoryItfProjects
     * 
     * Neue moegliche Itf-Kategorie
     */

    [TypeGuid("{26D1913B-77CF-404b-AA77-E1E754E17F2C}")]
    public class ProjectInterfacesInputAssistantCategory : SignatureInputAssistantCategoryBase
    {
        #region CTOR

        /// <summary>
        /// Interface category; signatures flagged IsInterfaceType are also accepted by the
        /// Structure categories.
        /// </summary>
        public ProjectInterfacesInputAssistantCategory()
            : base(false, false, Operator.Interface)
        {
        }
        #endregion
    }
    #endregion

    #region FOLDER CategoryItfLibraries
    /*
     * CategoryItfLibraries
     * 
     * Neue moegliche Itf-Kategorie (Libraries)
     */
    [TypeGuid("{54039D52-01D7-4de0-8263-6EBABB0EFC51}")]
    public class LibraryInterfacesInputAssistantCategory : SignatureInputAssistantCategoryBase
    {
        #region CTOR

        /// <summary>
        /// Library interfaces only.
        /// </summary>
        public LibraryInterfacesInputAssistantCategory()
            : base(true, false, Operator.Interface)
        {
        }
        #endregion
    }
    #endregion

    #region CategoryUTProjects
    /*
     * CategoryUTProjects
     * 
     * Neue moegliche UDT-Kategorie
     */

    [TypeGuid("{A3BE6B45-43EA-4398-AF9D-73DCAD115BF9}")]
    public class ProjectUserDefTypesInputAssistantCategory : SignatureInputAssistantCategoryBase
    {
        #region CTOR

        /// <summary>
        /// Structure category: besides structures, it also accepts any signature flagged
        /// IsInterfaceType.
        /// </summary>
        public ProjectUserDefTypesInputAssistantCategory()
            : base(false, false, Operator.Structure)
        {
        }
        #endregion
    }
    #endregion

    #region FOLDER CategoryUTLibraries
    /*
     * CategoryUTLibraries
     * 
     * Neue moegliche UDT-Kategorie (Libraries)
     */

    [TypeGuid("{86A0D420-3C5F-4b1f-8FC8-CFDD91910489}")]
    public class LibraryUserDefTypesInputAssistantCategory : SignatureInputAssistantCategoryBase
    {
        #region CTOR

        /// <summary>
        /// Library structures, plus library signatures flagged IsInterfaceType.
        /// </summary>
        public LibraryUserDefTypesInputAssistantCategory()
            : base(true, false, Operator.Structure)
        {
        }
        #endregion
    }
    #endregion

    #region CategoryTLFBProjects
    /*
    * CategoryTLFBProjects
    * 
    * Neue moegliche FB-Kategorie, wird nicht auf eine Callinstanz konvertiert, wenn diese
    * ausgersuehlt wird.
    */

    [TypeGuid("{3c6b1e91-b7bf-4c0d-8deb-7ba7a984a78c}")]
    public class TopLevelProjectFunctionBlocksInputAssistantCategory : SignatureInputAssistantCategoryBase
    {
        #region CTOR

        /// <summary>
        /// Same filter as the project FB category. Only the TopLevelSignaturesOnly selector flag
        /// differs; the base class itself only stores it for reading through GetFlag.
        /// </summary>
        public TopLevelProjectFunctionBlocksInputAssistantCategory()
            : base(false, true, Operator.FunctionBlock)
        {
        }

        #endregion
    }
    #endregion

    #region FOLDER CategoryTLFBLibraries
    /*
     * CategoryTLFBLibraries
     * 
     * Neue moegliche FB-Kategorie (Libraries), wird nicht auf eine Callinstanz konvertiert, wenn diese
     * ausgersuehlt wird.
     */

    [TypeGuid("{9b05b306-971f-4817-af38-b2078a56cb43}")]
    public class TopLevelLibraryFunctionBlocksInputAssistantCategory : SignatureInputAssistantCategoryBase
    {
        #region CTOR

        /// <summary>
        /// Library FBs with TopLevelSignaturesOnly set.
        /// </summary>
        public TopLevelLibraryFunctionBlocksInputAssistantCategory()
            : base(true, true, Operator.FunctionBlock)
        {
        }

        #endregion
    }
    #endregion

    #region CategoryTLPrgProjects
    /*
     * CategoryTLPrgProjects
     * 
     * Neue moegliche Prg-Kategorie, wird nicht auf eine Callinstanz konvertiert, wenn diese
     * ausgersuehlt wird.
     */

    [TypeGuid("{4c2047de-04ce-4145-8cc2-abf998c87de9}")]
    public class TopLevelProjectProgramsInputAssistantCategory : SignatureInputAssistantCategoryBase
    {
        #region CTOR

        /// <summary>
        /// Project programs with TopLevelSignaturesOnly set.
        /// </summary>
        public TopLevelProjectProgramsInputAssistantCategory()
            : base(false, true, Operator.Program)
        {
        }

        #endregion
    }
    #endregion

    #region FOLDER CategoryTLPrgLibraries
    /*
     * CategoryTLPrgLibraries
     * 
     * Neue moegliche Prg-Kategorie (Libraries), wird nicht auf eine Callinstanz konvertiert, wenn diese
     * ausgersuehlt wird.
     */

    [TypeGuid("{ec02e71c-c76c-4a0a-a7b6-95accc613d36}")]
    public class TopLevelLibraryProgramsInputAssistantCategory : SignatureInputAssistantCategoryBase
    {
        #region CTOR

        /// <summary>
        /// Library programs with TopLevelSignaturesOnly set.
        /// </summary>
        public TopLevelLibraryProgramsInputAssistantCategory()
            : base(true, true, Operator.Program)
        {
        }

        #endregion
    }
    #endregion

    #region CategoryTLFProjects
    /*
     * CategoryTLFProjects
     * 
     * Neue moegliche F-Kategorie, wird nicht auf eine Callinstanz konvertiert, wenn diese
     * ausgersuehlt wird.
     */

    [TypeGuid("{f7f93f4d-aaf7-49a2-96f8-7ea37bcf195e}")]
    public class TopLevelProjectFunctionsInputAssistantCategory : SignatureInputAssistantCategoryBase
    {
        #region CTOR

        /// <summary>
        /// Project functions with TopLevelSignaturesOnly set.
        /// </summary>
        public TopLevelProjectFunctionsInputAssistantCategory()
            : base(false, true, Operator.Function)
        {
        }

        #endregion
    }
    #endregion

    #region FOLDER CategoryTLFLibraries
    /*
     * CategoryTLFLibraries
     * 
     * Neue moegliche F-Kategorie (Libraries), wird nicht auf eine Callinstanz konvertiert, wenn diese
     * ausgersuehlt wird.
     */

    [TypeGuid("{31520397-65ac-4a62-a4c9-cadcfdc394b7}")]
    public class TopLevelLibraryFunctionsInputAssistantCategory : SignatureInputAssistantCategoryBase
    {
        #region CTOR

        /// <summary>
        /// Library functions with TopLevelSignaturesOnly set.
        /// </summary>
        public TopLevelLibraryFunctionsInputAssistantCategory()
            : base(true, true, Operator.Function)
        {
        }
        #endregion
    }
    #endregion

    #region CategoryTLItfProjects
    /*
     * CategoryTLItfProjects
     * 
     * Neue moegliche Itf-Kategorie, wird nicht auf eine Callinstanz konvertiert, wenn diese
     * ausgersuehlt wird.
     */

    [TypeGuid("{38455ef2-797c-49ab-ac61-b82bb1bb8f67}")]
    public class TopLevelProjectInterfacesInputAssistantCategory : SignatureInputAssistantCategoryBase
    {
        #region CTOR

        /// <summary>
        /// Project interfaces with TopLevelSignaturesOnly set.
        /// </summary>
        public TopLevelProjectInterfacesInputAssistantCategory()
            : base(false, true, Operator.Interface)
        {
        }
        #endregion
    }
    #endregion

    #region FOLDER CategoryTLItfLibraries
    /*
     * CategoryTLItfLibraries
     * 
     * Neue moegliche Itf-Kategorie (Libraries), wird nicht auf eine Callinstanz konvertiert, wenn diese
     * ausgersuehlt wird.
     */
    [TypeGuid("{2a674d4e-8882-47ca-933d-fb9ad37e458e}")]
    public class TopLevelLibraryInterfacesInputAssistantCategory : SignatureInputAssistantCategoryBase
    {
        #region CTOR

        /// <summary>
        /// Library interfaces with TopLevelSignaturesOnly set.
        /// </summary>
        public TopLevelLibraryInterfacesInputAssistantCategory()
            : base(true, true, Operator.Interface)
        {
        }
        #endregion
    }
    #endregion

    #region CategoryTLUTProjects
    /*
     * CategoryTLUTProjects
     * 
     * Neue moegliche UDT-Kategorie, wird nicht auf eine Callinstanz konvertiert, wenn diese
     * ausgersuehlt wird.
     */

    [TypeGuid("{8a60bc1e-aac0-4150-953d-6aab24840f38}")]
    public class TopLevelProjectUserDefTypesInputAssistantCategory : SignatureInputAssistantCategoryBase
    {
        #region CTOR

        /// <summary>
        /// Project structures and interface-type signatures with TopLevelSignaturesOnly set.
        /// </summary>
        public TopLevelProjectUserDefTypesInputAssistantCategory()
            : base(false, true, Operator.Structure)
        {
        }
        #endregion
    }
    #endregion

    #region FOLDER CategoryTLUTLibraries
    /*
     * CategoryTLUTLibraries
     * 
     * Neue moegliche UDT-Kategorie (Libraries), wird nicht auf eine Callinstanz konvertiert, wenn diese
     * ausgersuehlt wird.
     */

    [TypeGuid("{aaa99dba-bb5a-449c-b027-7ac9e038dc2c}")]
    public class TopLevelLibraryUserDefTypesInputAssistantCategory : SignatureInputAssistantCategoryBase
    {
        #region CTOR

        /// <summary>
        /// Library structures and interface-type signatures with TopLevelSignaturesOnly set.
        /// </summary>
        public TopLevelLibraryUserDefTypesInputAssistantCategory()
            : base(true, true, Operator.Structure)
        {
        }
        #endregion
    }
    #endregion

}
