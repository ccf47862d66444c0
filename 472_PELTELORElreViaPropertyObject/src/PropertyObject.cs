/*
 * Models a property whose whole declaration text lives in one embedded var-decl object, to which
 * rename, position lookup, search, replace and refactoring are handed on. Its main work is turning
 * that snippet (PROPERTY keyword, optional modifiers, name, colon, type) into an implicit VAR or
 * VAR_GLOBAL block. GetImplicitDeclarationSnippet builds that block from GetDeclaration,
 * GetWatchVariable and GetWatchDeclaration, and compiler-version checks decide which syntax each
 * step reads and writes. Search blocks are fetched either through IFindReplace2 or through an XML
 * function-call protocol, which the class also serves itself in CallFunction. MetaObject must be
 * set before the snippet, watch and declaration methods run, because they read its project handle,
 * guid, name and parent.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Text.RegularExpressions;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.ImplementationObject;

namespace PELTELOR.ElreVia.PropertyObject
{
	/// <summary>
	/// Property-Object
	/// </summary>
	[StorageVersion("3.3.0.0")]
	[TypeGuidAttribute("{5a3b8626-d3e9-4f37-98b5-66420063d91e}")]
	public class PropertyObject : GenericObject2, IPropertyObject, IInterfacePropertyObject, IFindReplace2, IImplicitDeclarationSnippetProvider, ILanguageModelProviderWithDependencies, IGenericInterfaceExtensionProvider, 
		ISupportRefactoring, IRefactoringCommandContext, ILanguageModelProviderBuildPropertiesControl
	{
		/// <summary>
		/// Fixed guid returned by both the instance Namespace property and the static
		/// NamespaceGuid.
		/// </summary>
		private static readonly Guid GUID_POUNAMESPACE = new Guid("{E5B60C93-5445-4e40-ADA9-CD9C005549B4}");

		private IMetaObject _metaObject;
		/// <summary>
		/// The single embedded object; every parse in this class reads its declaration snippet.
		/// </summary>
		private IVarDeclObject _interface;

		/// <summary>
		/// Optional helper for the generic extension events; when it is null, RaiseEvent,
		/// AttachToEvent and DetachFromEvent throw NotImplementedException.
		/// </summary>
		private IGenericInterfaceExtensionProvider _baseGenericInterfaceExtensionProvider;

		internal static IRefactoringHelper RefactoringHelper { get { return APEnvironment.RefactoringService.Helper; } }

		/// <summary>
		/// Setting this also runs UpdateImplementation; the accessor-, parent- and name-dependent
		/// methods below dereference this value.
		/// </summary>
		public IMetaObject MetaObject
		{
			set
			{
				_metaObject = value;
				UpdateImplementation();
			}
			get { return _metaObject; }
		}
		/// <summary>
		/// Its state is persisted as a string through UniqueIdGeneratorString rather than as an
		/// object.
		/// </summary>
		private IUniqueIdGenerator _idGen = new LocalUniqueIdGenerator();
		public PropertyObject()
		{
			// Goes through the Interface setter so the new var-decl object gets this instance as
			// its OwnerObject.
			Interface = APEnvironment.CreateVarDeclObject();
			_baseGenericInterfaceExtensionProvider = APEnvironment.TryCreateGenericInterfaceExtensionProviderImpl();
		}

		public IEmbeddedObject[] EmbeddedObjects
		{
			// A new one-element array is built on each call, so callers cannot change the stored
			// reference through it.
			get { return new IEmbeddedObject[] { _interface }; }
		}

    /// <summary>
    /// Reads the access modifier and type from the snippet token by token: PROPERTY, then (from
    /// compiler 3.4.4) an optional PUBLIC/PRIVATE/PROTECTED/INTERNAL, then an optional ABSTRACT
    /// (FINAL is also accepted from 3.5.13), then identifier and colon. The parser then reads the
    /// type from there, so "PROPERTY PUBLIC Speed : INT" yields "PUBLIC" and the parsed INT type.
    /// Any other shape returns null with an empty modifier.
    /// </summary>
    public ICompiledType GetTypeDefinition(out String stAccessModifier)
    {
      stAccessModifier = String.Empty;
      if (_interface != null && _interface.GetDeclarationSnippet() != null)
      {
        IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(_interface.GetDeclarationSnippet(), false, false, false, false);
        IToken token;
        if (scanner.GetNext(out token) == TokenType.Operator && scanner.GetOperator(token) == Operator.Property)
        {
          if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4))
          {
            if (scanner.GetNext(out token) == TokenType.Operator && (scanner.GetOperator(token) == Operator.Public 
                                                              ||     scanner.GetOperator(token) == Operator.Private
                                                              ||     scanner.GetOperator(token) == Operator.Protected
                                                              ||     scanner.GetOperator(token) == Operator.Internal))
            {
              stAccessModifier = scanner.GetTokenText(token);
            }
            else
            {
              // A token that is not a modifier is put back so the next check reads it again.
              scanner.SetPosition(token);
            }

            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 13))
            {
              if (scanner.GetNext(out token) == TokenType.Operator && (scanner.GetOperator(token) == Operator.Abstract || scanner.GetOperator(token) == Operator.Final))
              {
                stAccessModifier = stAccessModifier + " " + scanner.GetTokenText(token);
              }
              else
              {
                scanner.SetPosition(token);
              }
            }
            else
            {
              if (scanner.GetNext(out token) == TokenType.Operator && scanner.GetOperator(token) == Operator.Abstract)
              {
                stAccessModifier = stAccessModifier + " " + scanner.GetTokenText(token);
              }
              else
              {
                scanner.SetPosition(token);
              }
            }
          }

          // The && chain reads the colon only when the name is an identifier; the parser then
          // continues from the scanner's position after the colon.
          if (scanner.GetNext(out token) == TokenType.Ident && scanner.GetNext(out token) == TokenType.Operator && scanner.GetOperator(token) == Operator.Colon)
          {
            return APEnvironment.LanguageModelMgr.CreateParser(scanner).ParseTypeDeclaration();
          }
        }
      }
      return null;
    }

		#region IInterfacePropertyObject Members

    [StorageVersion("3.3.0.0")]
    [DefaultSerialization("Interface")]
		[DefaultDuplication(DuplicationMethod.ReferenceCopy)]

    public IVarDeclObject Interface
		{
			get { return _interface; }
			// The setter dereferences the new value to set its owner, so assigning null throws
			// here.
			set
			{
				_interface = value;
				_interface.OwnerObject = this;
			}
		}
		#endregion

		#region IGenericObject Members

		public Guid Namespace
		{
			get { return NamespaceGuid; }
		}

    #endregion

    #region Properties
    public static Guid TypeGuid
    {
      // Reflection runs on every call; index 0 relies on the TypeGuidAttribute declared on this
      // class.
      get { return (typeof(PropertyObject).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0] as TypeGuidAttribute).Guid; }
    }

    public static Guid NamespaceGuid
    {
      get { return PropertyObject.GUID_POUNAMESPACE; }
    }
    #endregion

    #region ILanguageModelProvider Members
    public bool CheckName(string stName)
    {
      return PropertyObject.CheckIdentifier(stName);
    }

    public static bool CheckIdentifier(string stText)
    {
      // True when the scanner matches an identifier token with a positive result; CheckName uses
      // this to validate the property name.
      IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stText, true, true, true, true);
      System.Diagnostics.Debug.Assert(scanner != null);
      IToken token;
      return scanner.Match(TokenType.Ident, true, out token) > 0;
    }

    public void HandleRenamed()
    {
      if (_interface != null)
        _interface.HandleRenamed();
    }

    public bool CanRename
    {
      get { return true; }
    }

    /// <summary>
    /// Without an embedded interface there is no text, so null is returned instead of delegating.
    /// </summary>
    public string GetPositionText(long nPosition)
    {
      if (_interface == null)
        return null;
      return _interface.GetPositionText(nPosition);
    }

    public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
    {
      if (_interface == null)
        return null;
      // The cast picks the IEmbeddedObject implementation of GetContentString on the interface
      // object.
      return ((IEmbeddedObject)_interface).GetContentString(ref nPosition, ref nLength, bWord);
    }
    #endregion

    /// <summary>
    /// Persisted form of _idGen: the getter serializes the generator state, the setter restores it,
    /// and duplication marks it NewId.
    /// </summary>
    [DefaultDuplication(DuplicationMethod.NewId)]
    [DefaultSerialization("UniqueIdGenerator")]
    [StorageVersion("3.3.0.0")]
    private String UniqueIdGeneratorString
    {
      get { return _idGen.StoreToString(); }
      set { _idGen.RestoreFromString(value); }
    }

    #region IGenericObject Members
    public IUniqueIdGenerator UniqueIdGenerator
    {
      get
      {
        return _idGen;
      }
    }
    #endregion

		#region Common Members

		/// <summary>
		/// Declared with new, so a call made through a base-class reference reaches the inherited
		/// member, not this one.
		/// </summary>
		public new bool AcceptsChildObject(Type childObjectType)
		{
			return Common.AcceptsChildObject(childObjectType);
		}

		public bool AcceptsParentObject(IObject parentObject)
		{
			return Common.AcceptsParentObject(parentObject, this.GetType(), true);
		}

		public int CheckRelationships(IObject parentObject, IObject[] childObjects)
		{
			return Common.CheckRelationships(parentObject, childObjects, this.GetType());
		}

		private void UpdateImplementation()
		{
		}
		#endregion


		public SearchableTextBlock[] GetSearchableTextBlocks()
		{
			// Returns null when the embedded object does not implement IFindReplace.
			IFindReplace findReplace = _interface as IFindReplace;
			if (findReplace == null)
				return null;
			return findReplace.GetSearchableTextBlocks();
		}


		#region IFindReplace2 Members

		/// <summary>
		/// Prefers a direct IFindReplace2 call; otherwise it uses the XML protocol that
		/// CallFunction below also serves. The input is Input/nPosition/nLength. Each
		/// SearchableTextBlock child of the reply may hold Text, PositionIds and PositionOffsets,
		/// and a missing element becomes null. If neither path applies, null is returned.
		/// </summary>
		public SearchableTextBlock[] GetSearchableTextBlocks(long nPosition, int nLength)
		{
			SearchableTextBlock[] blocks = null;

			if (_interface != null && _interface is IFindReplace2)
			{
				blocks = ((IFindReplace2)_interface).GetSearchableTextBlocks(nPosition, nLength);
			}
			else if(_interface != null && _interface is IGenericInterfaceExtensionProvider && ((IGenericInterfaceExtensionProvider)_interface).IsFunctionAvailable("GetSearchableTextBlocks"))
			{
				XmlDocument doc = new XmlDocument();
				doc.AppendChild(doc.CreateElement("Input"));
				doc.DocumentElement.AppendChild(doc.CreateElement("nPosition"));
				doc.DocumentElement["nPosition"].InnerText = nPosition.ToString();
				doc.DocumentElement.AppendChild(doc.CreateElement("nLength"));
				doc.DocumentElement["nLength"].InnerText = nLength.ToString();

				XmlDocument data = ((IGenericInterfaceExtensionProvider)_interface).CallFunction("GetSearchableTextBlocks", doc);

				List<SearchableTextBlock> resultBlocks = new List<SearchableTextBlock>();
				foreach (XmlNode node in data.DocumentElement.ChildNodes)
				{
					if (node is XmlElement && node.Name == "SearchableTextBlock")
					{
						SearchableTextBlock block = new SearchableTextBlock();
						block.Text = ((XmlElement)node)["Text"] != null ? ((XmlElement)node)["Text"].InnerText : null;
						if (((XmlElement)node)["PositionIds"] != null)
						{
							List<long> ids = new List<long>();
							foreach (XmlNode node2 in ((XmlElement)node)["PositionIds"].ChildNodes)
								if (node2 is XmlElement && node2.Name == "PositionId")
								{
									long val;
									// Entries that do not parse are skipped, so
									// <PositionId>5</PositionId><PositionId>x</PositionId> yields
									// ids [5].
									if (long.TryParse(((XmlElement)node2).InnerText, out val))
										ids.Add(val);
								}
							block.PositionIds = ids.ToArray();
						}
						else
							block.PositionIds = null;
						if (((XmlElement)node)["PositionOffsets"] != null)
						{
							List<Int32> offsets = new List<int>();
							foreach (XmlNode node2 in ((XmlElement)node)["PositionOffsets"].ChildNodes)
								if (node2 is XmlElement && node2.Name == "PositionOffset")
								{
									Int32 val;
									if (Int32.TryParse(((XmlElement)node2).InnerText, out val))
										offsets.Add(val);
								}
							block.PositionOffsets = offsets.ToArray();
						}
						else
							block.PositionOffsets = null;

						resultBlocks.Add(block);
					}
				}

				blocks = resultBlocks.ToArray();
			}

			return blocks;
		}

		public void Replace(long nPosition, int nLength, string stReplacement)
		{
			// Does nothing when the embedded object lacks IFindReplace.
			IFindReplace findReplace = _interface as IFindReplace;
			if (findReplace != null)
				findReplace.Replace(nPosition, nLength, stReplacement);
		}

		#endregion

    #region IImplicitDeclarationSnippetProvider Members
    public string GetImplicitDeclarationSnippet()
    {
      if (_interface == null)
        return null;
      
      String getter = String.Empty;
      String setter = String.Empty;

      bool bInterfaceAccessorsSupported = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 9);
      IMetaObjectStub mostub = APEnvironment.ObjectMgr.GetMetaObjectStub(MetaObject.ProjectHandle, MetaObject.ObjectGuid);
      if (mostub != null)
      {
        foreach (Guid guidSubObject in mostub.SubObjectGuids)
        {
          if (bInterfaceAccessorsSupported && APEnvironment.LanguageModelMgr.IsExcludedFromBuild(MetaObject.ProjectHandle, guidSubObject))
            continue;
          // Check accessor object
          if (typeof(IPropertyAccessorObject).IsAssignableFrom(APEnvironment.ObjectMgr.GetMetaObjectStub(MetaObject.ProjectHandle, guidSubObject).ObjectType))
          {
            // IsGetAccessor true sets the getter flag and false sets the setter flag; several
            // accessors of one kind just set the same string again.
            IPropertyAccessorObject subobj = (IPropertyAccessorObject)APEnvironment.ObjectMgr.GetObjectToRead(MetaObject.ProjectHandle, guidSubObject).Object;
            if (subobj != null && subobj.IsGetAccessor)
              getter = "get";
            if (subobj != null && !subobj.IsGetAccessor)
              setter = "set";
          }
          // Check interface accessor object
          if (bInterfaceAccessorsSupported && typeof(IInterfacePropertyAccessorObject).IsAssignableFrom(APEnvironment.ObjectMgr.GetMetaObjectStub(MetaObject.ProjectHandle, guidSubObject).ObjectType))
          {
            IInterfacePropertyAccessorObject subobj = (IInterfacePropertyAccessorObject)APEnvironment.ObjectMgr.GetObjectToRead(MetaObject.ProjectHandle, guidSubObject).Object;
            if (subobj != null && subobj.IsGetAccessor)
              getter = "get";
            if (subobj != null && !subobj.IsGetAccessor)
              setter = "set";
          }
        }
      }

      // Before 3.5.9 a property with no accessors still gets a full declaration, because this
      // warning branch is skipped.
      if (bInterfaceAccessorsSupported && String.IsNullOrEmpty(getter) && String.IsNullOrEmpty(setter))
      {
        String message = String.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ErrNeitherGetterNorSetter"), mostub.Name);
        if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11))
        {
          if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 17))
            return String.Format("{{warning '{0}', messageguid '{1}'}}", message, mostub.ObjectGuid); // guid attribute supported, add guid to attribute list
          else
            return String.Format("{{messageguid '{0}'}}{{warning '{1}'}}", mostub.ObjectGuid, message); // guid attribute not supported, add guid as compilation pragma
        }
        else
          return String.Format("{{warning '{0}'}}", message); // guid not supported, neither attribute nor pragma
      }

      // Example: GVL parent, get accessor only, snippet "PROPERTY Speed : INT" produces
      // VAR_GLOBAL, the messageguid, {attribute 'property'}, {attribute 'get'}, the keyword
      // replaced by spaces before "Speed : INT;", then END_VAR.
      String stDeclaration = "VAR\r\n";

      IMetaObjectStub moParent = APEnvironment.ObjectMgr.GetMetaObjectStub(MetaObject.ProjectHandle, MetaObject.ParentObjectGuid);
      if (moParent != null && typeof(IGVLObject).IsAssignableFrom(moParent.ObjectType))
        stDeclaration = "VAR_GLOBAL\r\n";
				
      String stPropGetSetAttribute = String.Empty;
      if (getter != String.Empty)
        stPropGetSetAttribute = "{attribute 'get'}\r\n";
      if (setter != String.Empty)
        stPropGetSetAttribute += "{attribute 'set'}\r\n";

      string stAttributes = String.Empty;
      String stDecl = GetDeclaration(out stAttributes);

      stDeclaration += "{messageguid '" + _metaObject.ObjectGuid.ToString() + "'}" + "\r\n{attribute 'property'}\r\n" + stPropGetSetAttribute + stAttributes + stDecl + ";\r\n";

			bool bByCall;
      String stMonitoringVariable = GetWatchVariable(out bByCall);
      // Computed even when there is no watch variable, but only used when one exists.
      String stRealWatchDecl = GetWatchDeclaration(stMonitoringVariable, mostub);

      // A watch variable exists only for monitoring 'variable' with a known parent; it is wrapped
      // in implicit on/off, hidden, and tied to this object's name via uselocation.
      if (stMonitoringVariable != null)
      {
        String stMonitoringDeclaration = "{implicit on}\r\n" +
                                         "{attribute 'hide'}" +
                                         "{attribute 'uselocation' := '" + mostub.Name + "'}" +
                                         stRealWatchDecl + ";\r\n" +
                                         "{implicit off}\r\n";

        stDeclaration += stMonitoringDeclaration;
      }

      stDeclaration += "END_VAR\r\n";

      return stDeclaration;
    }

    public string GetWatchVariable(out bool bByCall)
    {
      bByCall = false;
      String stDecl = _interface.GetDeclarationSnippet();
      IMetaObjectStub moParent = APEnvironment.ObjectMgr.GetMetaObjectStub(MetaObject.ProjectHandle, MetaObject.ParentObjectGuid);

      if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 0, 0))
      {
        IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stDecl, false, false, false, false);
        IToken token;
        if (scanner.GetNext(out token) == TokenType.Operator && scanner.GetOperator(token) == Operator.Property)
        {
          string stAttr = stDecl.Substring(0, token.SourceOffset);
          stAttr = stAttr.Replace(" ","");
          stAttr = stAttr.ToLowerInvariant();
          if (stAttr.IndexOf("{attribute'monitoring':='variable'}") >= 0)
          {
            if (moParent == null)
              return null;
            return "__Watch_" + moParent.Name + "_" + MetaObject.Name;
          }
          else if (stAttr.IndexOf("{attribute'monitoring':='call'}") >= 0)
          {
            bByCall = true;
            return null;
          }
          return null;
        }
        return null;
      }
      else
      {
        IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stDecl, false, false, true, false);
        IToken token;
        while (scanner.GetNext(out token) == TokenType.Pragma)
        {
          String stPragmaText = scanner.GetPragma(token);
          IScanner scanner2 = APEnvironment.LanguageModelMgr.CreateScanner(stPragmaText, false, false, false, false);
          IToken token2;
          // The last argument of string.Compare is ignoreCase: "attribute" must match case exactly
          // from 3.4.4 and may differ in case before it.
          if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4) 
          &&  scanner2.GetNext(out token2) == TokenType.Ident 
          &&  string.Compare(scanner2.GetIdentifier(token2), "attribute", false) == 0
          ||(!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4)
          &&  scanner2.GetNext(out token2) == TokenType.Ident
          &&  string.Compare(scanner2.GetIdentifier(token2), "attribute", true) == 0))
          {
            if (scanner2.GetNext(out token2) == TokenType.StrConstS && scanner2.GetSingleByteString(token2) == CompileAttributes.ATTRIBUTE_MONITORING)
            {
              if (scanner2.GetNext(out token2) == TokenType.Operator && scanner2.GetOperator(token2) == Operator.Assign)
              {
                if (scanner2.GetNext(out token2) == TokenType.StrConstS)
                {
                  string stMonitoring = scanner2.GetSingleByteString(token2);
                  if (stMonitoring == "variable")
                  {
                    bByCall = false;
                    if (moParent == null)
                      return null;
                    return "__Watch_" + moParent.Name + "_" + MetaObject.Name;
                  }
                  else if (stMonitoring == "call")
                    bByCall = true;
                }
              }
            }
          }
        }
        return null;
      }
    }

    public string GetWatchDeclaration(String stReplaceName, IMetaObjectStub mostub)
    {
      if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5)
      ||  APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 120) && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4))
      {
        String stUnparsedDecl = _interface.GetDeclarationSnippet();
        IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stUnparsedDecl, false, false, false, false);
        IToken token;
        while (scanner.GetNext(out token) == TokenType.Operator) ;
        String result = stUnparsedDecl.Substring(token.SourceOffset);
        if (token.Type == TokenType.Ident)
        {
          scanner.GetNext(out token);
          result = stReplaceName + " " + stUnparsedDecl.Substring(token.SourceOffset);
        }
        return result;
      }
      else
      {
        String stParsed;
        return GetDeclaration(out stParsed).Replace(mostub.Name, stReplaceName);
      }
    }

    public string GetDeclaration(out String stAttributes)
    {
      stAttributes = String.Empty;
      String stDecl = _interface.GetDeclarationSnippet();
      IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stDecl, false, false, false, false);
      IToken token;
      if (scanner.GetNext(out token) == TokenType.Operator && scanner.GetOperator(token) == Operator.Property)
      {
        stAttributes = stDecl.Substring(0, token.SourceOffset);
        int iStart = token.SourceOffset;
        
				// iEnd advances past each modifier found, so everything from the keyword to the
				// last modifier is removed.
				int iEnd = token.SourceOffset + scanner.GetOperatorText(Operator.Property).Length;
        if (scanner.GetNext(out token) == TokenType.Operator 
        && (scanner.GetOperator(token) == Operator.Public 
        || scanner.GetOperator(token) == Operator.Private 
        || scanner.GetOperator(token) == Operator.Protected 
        || scanner.GetOperator(token) == Operator.Internal))
        {
          iEnd = token.SourceOffset + scanner.GetOperatorText(scanner.GetOperator(token)).Length;
        }
        else if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3))
          scanner.SetPosition(token);
				

        if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 13))
        {
          if (scanner.GetNext(out token) == TokenType.Operator && (scanner.GetOperator(token) == Operator.Abstract || scanner.GetOperator(token) == Operator.Final))
          {
            iEnd = token.SourceOffset + scanner.GetOperatorText(scanner.GetOperator(token)).Length;
          }
        }
        else
        {
          if (scanner.GetNext(out token) == TokenType.Operator && scanner.GetOperator(token) == Operator.Abstract)
          {
            iEnd = token.SourceOffset + scanner.GetOperatorText(scanner.GetOperator(token)).Length;
          }
        }


        // Example: snippet names "Spd" while the object is named "Speed", so the
        // ATTRIBUTE_OBJECT_NAME attribute with value 'Speed' is placed before the other
        // attributes; a match that differs only in case adds nothing.
        if (scanner.CurrentToken.Type == TokenType.Ident && !scanner.GetTokenText(scanner.CurrentToken).Equals(MetaObject.Name, System.StringComparison.InvariantCultureIgnoreCase))
        {
          // name attribute must be added, because content of property attribute will be modified (= MetaObject.Name)
          stAttributes = "{attribute '" + CompileAttributes.ATTRIBUTE_OBJECT_NAME + "':='" + MetaObject.Name + "'}" + stAttributes;
        }

        stDecl = stDecl.Substring(iEnd);
        // One space per removed character: for "PROPERTY PUBLIC Speed", the span from the keyword
        // through PUBLIC becomes spaces, so "Speed" keeps its column.
        for (int i = 0; i < (iEnd - iStart); i++)
          stDecl = stDecl.Insert(0, " ");
        return stDecl;
      }
      else
        return "{error '\"PROPERTY\" expected instead of " + scanner.GetTokenText(token) + "'}\r\n" + stDecl;
    }

    #endregion

    #region ILanguageModelProvider Members

    public String GetLanguageModel()
    {
      // Contributes no language model text itself; the compiler content comes from
      // GetImplicitDeclarationSnippet.
      return String.Empty;
    }

    #endregion

    #region Properties for ILanguageModelProviderBuildPropertiesControl

    public Guid[] ObjectsToUpdate
    {
      get
      {
        System.Diagnostics.Debug.Assert(_metaObject != null);

        // Parent first, then every sub-object: with two accessors the array has three entries.
        Guid[] result = new Guid[_metaObject.SubObjectGuids.Length + 1];
        result[0] = _metaObject.ParentObjectGuid;
        _metaObject.SubObjectGuids.CopyTo(result, 1);

        return result;
      }
    }

    public bool ShowPropertiesDialog
    {
      get { return true; }
    }

    public bool ExcludeFromBuildEnabled
    {
      get { return true; }
    }

    public bool ExternalEnabled
    {
      get { return true; }
    }

    public bool EnableSystemCallEnabled
    {
      get { return true; }
    }

    public bool LinkAlwaysEnabled
    {
      get { return true; }
    }

    public bool CompilerDefinesEnabled
    {
      get
      {
        bool val;
        // TryParse leaves false when the OEM setting is missing or not a boolean, so defines are
        // then disabled.
        Boolean.TryParse(APEnvironment.Engine.OEMCustomization.GetStringValue("LanguageModelManager", "AllowDefinesInInterface"), out val);
        return val;
      }
    }

    #endregion

    #region Implementation of IGenericInterfaceExtensionProvider

    public void RaiseEvent(string stEvent, XmlDocument eventData)
    {
      if (_baseGenericInterfaceExtensionProvider != null)
      {
        _baseGenericInterfaceExtensionProvider.RaiseEvent(stEvent, eventData);
        return;
      }
      throw new NotImplementedException();
    }

    public void AttachToEvent(string stEvent, GenericEventDelegate callback)
    {
      if (_baseGenericInterfaceExtensionProvider != null)
      {
        _baseGenericInterfaceExtensionProvider.AttachToEvent(stEvent, callback);
        return;
      }
      throw new NotImplementedException();
    }

    public void DetachFromEvent(string stEvent, GenericEventDelegate callback)
    {
      if (_baseGenericInterfaceExtensionProvider != null)
      {
        _baseGenericInterfaceExtensionProvider.DetachFromEvent(stEvent, callback);
        return;
      }
      throw new NotImplementedException();
    }

    public bool IsFunctionAvailable(string stFunction)
    {
      // Only GetSearchableTextBlocks is advertised; a null name throws, and any other name returns
      // false.
      if (stFunction == null)
        throw new ArgumentNullException("stFunction");

      if (stFunction == "GetSearchableTextBlocks")
        return true;

      return false;
    }

    /// <summary>
    /// Serves the XML protocol that GetSearchableTextBlocks(long, int) reads. An unknown function
    /// yields an empty Output element. nPosition and nLength go through Parse, so a missing element
    /// or bad number throws. Null Text or arrays write no element, which the reader turns back into
    /// null.
    /// </summary>
    public XmlDocument CallFunction(string stFunction, XmlDocument functionData)
    {
      if (stFunction == null)
        throw new ArgumentNullException("stFunction");

      if (functionData == null)
        throw new ArgumentNullException("functionData");

      XmlDocument result = new XmlDocument();
      result.AppendChild(result.CreateElement("Output"));

      if (stFunction == "GetSearchableTextBlocks")
      {
        long nPosition = long.Parse(functionData.DocumentElement["nPosition"].InnerText);
        int nLength = int.Parse(functionData.DocumentElement["nLength"].InnerText);

        SearchableTextBlock[] blocks = GetSearchableTextBlocks(nPosition, nLength);
        if (blocks != null)
        {
          foreach (SearchableTextBlock block in blocks)
          {
            XmlElement blockElement = result.CreateElement("SearchableTextBlock");
            result.DocumentElement.AppendChild(blockElement);

            if (block.Text != null)
            {
              XmlElement blockText = result.CreateElement("Text");
              blockElement.AppendChild(blockText);
              blockText.InnerText = block.Text;
            }

            if (block.PositionIds != null)
            {
              XmlElement blockPositionIds = result.CreateElement("PositionIds");
              blockElement.AppendChild(blockPositionIds);
              foreach (long positionId in block.PositionIds)
              {
                XmlElement positionElement = result.CreateElement("PositionId");
                blockPositionIds.AppendChild(positionElement);
                positionElement.InnerText = positionId.ToString();
              }
            }

            if (block.PositionOffsets != null)
            {
              XmlElement blockPositionOffsets = result.CreateElement("PositionOffsets");
              blockElement.AppendChild(blockPositionOffsets);
              foreach (int positionOffset in block.PositionOffsets)
              {
                XmlElement positionElement = result.CreateElement("PositionOffset");
                blockPositionOffsets.AppendChild(positionElement);
                positionElement.InnerText = positionOffset.ToString();
              }
            }
          }
        }
      }

      return result;
    }

    #endregion

    #region ISupportRefactoring Members

    public bool Supports(Type operation)
    {
      // Refactoring support depends only on the embedded interface, passed as a one-element array.
      return RefactoringHelper.CheckRefactoringSupportForEmbeddedObjects(operation, new IEmbeddedObject[] { this.Interface });
    }

    public bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences)
    {
      return RefactoringHelper.PerformRefactoringForEmbeddedObjects(refactoringEvent, crossReferences, new IEmbeddedObject[] { this.Interface });
    }

    /// <summary>
    /// With a meta object, the context is Property, with the parent guid as signature and the
    /// object name as description; without one it is None with empty guid and text.
    /// </summary>
    public RefactoringContextType GetRefactoringContext(out Guid signatureGuid, out String stDescription)
    {
      if (_metaObject != null)
      {
        signatureGuid = _metaObject.ParentObjectGuid;
        stDescription = _metaObject.Name;
        return RefactoringContextType.Property;
      }
      signatureGuid = Guid.Empty;
      stDescription = String.Empty;
      return RefactoringContextType.None;
    }

    #endregion
  }
}
