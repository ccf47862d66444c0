#region Using directives

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using System.IO;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.StAnalysis;

using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.POUObject;

using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.Utilities;

#endregion

namespace PELTELOR.ElreVia.ActionObject
{
	#region Action Implementation Object

	/// <summary>
	/// Represents the implementation of an action.
	/// </summary>
	[TypeGuid("{8AC092E5-3128-4e26-9E7E-11016C6684F2}"), StorageVersion("3.3.0.0")]
	public class ActionObject : GenericObject2, IActionObject2, ILanguageModelProvider, IFindReplace2, IImplicitDeclarationSnippetProvider, ILanguageModelProviderWithDependencies, IGenericInterfaceExtensionProvider, IStructuredLanguageModelProvider, ISupportRefactoring, IStructuredImplicitDeclarationSnippetProvider, ILanguageModelProviderBuildPropertiesControl
	{
		#region Construction

        private IUniqueIdGenerator _idGen = new LocalUniqueIdGenerator();

        public ActionObject()
        {
            _baseGenericInterfaceExtensionProvider = APEnvironment.TryCreateGenericInterfaceExtensionProviderImpl();
        }

		#endregion

		#region IActionObject2 methods

		/// <summary>
		/// Gets or sets the meta object of the object.
		/// </summary>
		public IMetaObject MetaObject
		{
			get { return _metaObject; }
			set 
			{ 
				// Updating on every set keeps the owner link current even when the Implementation
				// was assigned before the MetaObject existed; removing this call leaves the
				// implementation without a correctly named owner.
				_metaObject = value;

				// IMPORTANT: Some objects cannot be initialized without referring to the MetaObject,
				// since the object gets its name only access the MetaObject. Hence, at the point where
				// the Implementation reference gets set, the naming of the Implementation will not be correct.
				// Thus, we need to update the Implementation when the MetaObject property gets set (even if the 
				// Implementation reference is set already).
				UpdateImplementation();
			}
		}
		private IMetaObject _metaObject = null;

		/// <summary>
		/// Gets or sets the implementation (ST, IL, CFC, ...) of this action.
		/// </summary>
		[DefaultSerialization("Implementation"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Deep)]
		public IImplementationObject Implementation
		{
			get { return _implementation; }
			set
			{
				_implementation = value;
				// Any newly assigned implementation is immediately owned by this action, so
				// callers never need to set OwnerObject themselves. A null value is stored but
				// skipped by UpdateImplementation.
				UpdateImplementation();
			}
		}

		/// <summary>
		/// Named operation to set the implementation. Needed for operations.
		/// </summary>
		/// <param name="impl">Implementation object</param>
		/// <returns>Old implementation object</returns>
		public IImplementationObject SetImplementation(IImplementationObject impl)
		{
			// The previous value is returned so an operation can undo the change by passing it
			// back in.
			IImplementationObject impOldImpl = Implementation;
			Implementation = impl;
			return impOldImpl;
		}

		#endregion

		#region IEmbeddedObject Members

		/// <summary>
		/// Gets an array of embedded objects in this object.
		/// </summary>
		public IEmbeddedObject[] EmbeddedObjects
		{
			get
			{
				// The array always has exactly one entry, which is null while no implementation is
				// set.
				return new IEmbeddedObject[] { _implementation };
			}
		}

		#endregion

		#region IGenericObject Members

		/// <summary>
		/// Gets the namespace GUID of this object. As all objects don't care about library versioning, the 
		/// namespace GUID is constant.
		/// </summary>
		public Guid Namespace
		{
			get { return NamespaceGuid; }
		}

		/// <summary>
		/// Gets the namespace GUID of the ActionObject.
		/// </summary>
		public static Guid NamespaceGuid
		{
			get { return GUID_POUNAMESPACE; }
		}

		#endregion

		#region IActionObject Members

		#region Name Validator

		/// <summary>
		/// Checks a new action's name to be a (valid) action name.
		/// </summary>
		/// <param name="stName">The 'new' action's name string</param>
		/// <returns>Whether or not the name is a valid action name</returns>
		public bool CheckName(string stName)
		{
			// Only an identifier is allowed as a name.
			return CheckIdentifier(stName);
		}

		#endregion

		#endregion

		#region Static

		#region Name Validator

		public static bool CheckIdentifier(string stText)
		{
			// The scanner is built over the candidate name alone, so a name only counts as valid
			// if the scanner recognises an identifier at its start.
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stText, true, true, true, true);
			Debug.Assert(scanner != null);

			IToken token;
			// Match returns a count greater than zero on success; zero or less means the text does
			// not begin with an identifier.
			return scanner.Match(TokenType.Ident, true, out token) > 0;
		}

		#endregion

		#endregion

		#region IGenericObject2 Members

		///<summary>
		/// Notify the object when it has been renamed so that it may clear any internal naming caches that it may have.
		///</summary>
		///	<remarks>
		/// This applies cumulatively to every name the object may have.
		/// Third party developers should rename renameable members in the language model and update the language model in this method.
		///</remarks>
		public void HandleRenamed ()
		{
		}

		#endregion

		#region IContentObject2 Members

		public Guid[] ObjectsToUpdate
		{
			get
			{
				Debug.Assert(_metaObject != null);

				// Changing an action requires its parent unit to be updated as well, so only the
				// parent GUID is reported. This needs the MetaObject to be set.
				return new Guid[] { _metaObject.ParentObjectGuid };
			}
		}

		#endregion

		#region IImplicitDeclarationSnippetProvider Members

		/// <summary>
		/// Returns the declaration snippet which can be used to declare the POU in a language model.
		/// </summary>
		/// <returns>Declaration snippet of the declaration in the object</returns>
		public string GetImplicitDeclarationSnippet()
		{
			string stDecl = ((ILanguageModelSnippetProvider)Implementation).GetDeclarationSnippet();

			if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0))
			{
				// legacy support: the implementation of GetImplicitDeclarationSnippet() has been changed from 
				// returning the snippet for the Declaration of the implementation object X to returning 
				// <decl of x>.<messageguid x> for compilers older than 3.5.8.0. With compiler versions 3.5.8.0 
				// or greater, GetStructuredImplicitDeclarationSnippet() is implemented and returns this new 
				// snippet. 

				// To check if the activation sequence of a device is containing the command jmp to one of the
				// actions of the device, we traverse the internal node tree of the device object. This means that
				// the device object calls the GetImplicitDeclarationSnippet() of the action objects directly and
				// doesn't check (yet) if method GetStructuredImplicitDeclarationSnippet() is available. If 
				// GetStructuredImplicitDeclarationSnippet() is available, it is called instead and the old approach
				// doesn't function anymore. As there is no further usage of action objects in their GetImplicitDeclarationSnippet(),
				// the changed function will do no harm:

				stDecl = "{messageguid '" + MetaObject.ObjectGuid.ToString() + "'}\r\n" + stDecl;
			}

			return stDecl;
		}

		#endregion

		#region ILanguageModelProvider Members

		/// <summary>
		/// Returns the language model of this object.
		/// </summary>
		/// <returns>Language model of this object</returns>
		public string GetLanguageModel()
		{
			// The parent GUIDs, the project handle and the name all come from the MetaObject, so
			// nothing can be written without it.
			if (_metaObject == null)
			{
				throw new InvalidOperationException("This object does not belong to a meta object.");
			}

			StringWriter sw = new StringWriter();			
			XmlTextWriter xtw = new XmlTextWriter(sw);
			// The attributes written below belong to the language-model root element, so they must
			// be written before the action child element is started.
			xtw.WriteStartElement("language-model");
		
			Guid devGuid, appGuid;
			GetParentGuids(out devGuid, out appGuid);

			// Write application guid when there is an application
			if (appGuid != Guid.Empty)
			{
				xtw.WriteAttributeString("application-id", appGuid.ToString());
			}

			// Write device guid when there is a device in which the application lies
			if (devGuid != Guid.Empty)
			{
				xtw.WriteAttributeString("plclogic-id", devGuid.ToString());
			}

			// Write library guid when action belongs to library
			Debug.Assert(APEnvironment.Engine.Projects.GetProjectByHandle(_metaObject.ProjectHandle) != null);
			// The project is looked up by handle each time it is used. The lookup is assumed to
			// succeed, as the assert above states.
			if (APEnvironment.Engine.Projects.GetProjectByHandle(_metaObject.ProjectHandle).Library)
			{
				xtw.WriteAttributeString("library-id", APEnvironment.Engine.Projects.GetProjectByHandle(_metaObject.ProjectHandle).Id);
			}

			xtw.WriteStartElement("action");
			xtw.WriteAttributeString("id", XmlConvert.ToString(_metaObject.ObjectGuid));
			xtw.WriteAttributeString("pou-id", XmlConvert.ToString(_metaObject.ParentObjectGuid));
			xtw.WriteAttributeString("name", _metaObject.Name);

			// Body
			string stBody = ((ILanguageModelSnippetProvider)Implementation).GetImplementationSnippet();
			// A null body leaves out the body element altogether, rather than writing an empty
			// one.
			if (stBody != null)
			{
				xtw.WriteElementString("body", stBody);
			}

			// The first call closes the action element and the second closes language-model. Both
			// must run before Close, or the string is incomplete.
			xtw.WriteEndElement();
			xtw.WriteEndElement();
			xtw.Close();

			return sw.ToString();
		}
		#endregion

		#region ILanguageModelProvider Members

		/// <summary>
		/// Denotes whether or not objects provided by this object can be renamed and their
		/// names can be queried.
		/// </summary>
		public bool CanRename
		{
			get { return true; }
		}

		/// <summary>
		/// Returns the text of the implementation object that belongs to this action at position nPosition.
		/// </summary>
		/// <param name="nPosition">Position in implementation.</param>
		/// <returns>Text at position</returns>
		public String GetPositionText(long nPosition)
		{
			// Without an implementation, null is returned rather than throwing.
			if (_implementation == null) return null;

			return _implementation.GetPositionText(nPosition);
		}

		/// <summary>
		/// Returns the content string of the implementation object that belongs to this action at 
		/// position nPosition.
		/// </summary>
		/// <param name="nPosition">Starting position for the content entry and possible output</param>
		/// <param name="nLength">Maximum number of characters for output</param>
		/// <param name="bWord">Whether the position should be set to the start of a word</param>
		/// <returns>Content of statement at position</returns>
		public String GetContentString(ref long nPosition, ref int nLength, bool bWord)
		{
			if (_implementation == null) return null;

			return _implementation.GetContentString(ref nPosition, ref nLength, bWord);
		}

		#endregion

		#region IUniqueIdGeneratorObject Members

		/// <summary>
		/// The generator state is persisted as a string through this private property.
		/// DuplicationMethod.None means copies do not carry it over.
		/// </summary>
		[DefaultSerialization("UniqueIdGenerator"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.None)]
		private string UniqueIdGeneratorString
		{
			get
			{
				return _idGen.StoreToString();
			}
			set
			{ 
				_idGen.RestoreFromString(value);
			}
		}

		public IUniqueIdGenerator UniqueIdGenerator
		{
			get { return _idGen; }
		}

		#endregion

		#region IImplementationTypeProperties Members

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
				bool result;
				// A missing or non-boolean customization value leaves result false, so defines are
				// off by default.
				bool.TryParse(APEnvironment.Engine.OEMCustomization.GetStringValue("LanguageModelManager", "AllowDefinesInInterface"), out result);
				return result;
			}
		}

		#endregion

		#region IObject Members

		public bool AcceptsChildObject(Type childObjectType)
		{
			return Common.AcceptsChildObject(childObjectType);
		}

		public bool AcceptsParentObject(IObject parentObject)
		{
			return Common.AcceptsParentObject(parentObject);
		}

		public int CheckRelationships(IObject parentObject, IObject[] childObjects)
		{
			return Common.CheckRelationships(parentObject, childObjects);
		}

		#endregion

		#region Internals

		/// <summary>
		/// Sets this object as owner of the implementation when either the 
		/// MetaObject or the Implementation object have been set.
		/// </summary>
		private void UpdateImplementation()
		{
			// A null implementation is ignored, because there is nothing to own yet.
			if (_implementation != null)
			{
				_implementation.OwnerObject = this;
			}
		}

		#endregion

		#region IFindReplace2 Members

		/// <summary>
		/// Returns all searchable texts blocks in this action.
		/// </summary>
		/// <returns>Searchable texts</returns>
		public SearchableTextBlock[] GetSearchableTextBlocks()
		{
			// Only the IFindReplace interface is needed for the unbounded search. Any other
			// implementation yields null.
			if (!(_implementation is IFindReplace findreplace))
			{
				return null;
			}

			return findreplace.GetSearchableTextBlocks();
		}

		/// <summary>
		/// Returns the searchable text blocks inside a defined area.
		/// </summary>
		/// <param name="nPosition">Start position of search area</param>
		/// <param name="nLength">	Length of search area</param>
		/// <returns>Searchable text blocks in search area</returns>
		public SearchableTextBlock[] GetSearchableTextBlocks(long nPosition, int nLength)
		{
			SearchableTextBlock[] searchableTextBlocks = null;

			// The typed IFindReplace2 call is preferred. The XML extension call is the fallback
			// for implementations that only offer the generic function.
			if (_implementation != null && _implementation is IFindReplace2)
			{
				searchableTextBlocks = (_implementation as IFindReplace2).GetSearchableTextBlocks(nPosition, nLength);
			}
			else if (_implementation != null && _implementation is IGenericInterfaceExtensionProvider && ((_implementation as IGenericInterfaceExtensionProvider).IsFunctionAvailable("GetSearchableTextBlocks")))
			{
				// Build input data
				XmlDocument inputData = new XmlDocument();
				// The input document has the shape
				// <Input><nPosition>…</nPosition><nLength>…</nLength></Input>, which is the same
				// shape that CallFunction parses.
				inputData.AppendChild(inputData.CreateElement("Input"));

				// Position
				inputData.DocumentElement.AppendChild(inputData.CreateElement("nPosition"));
				inputData.DocumentElement["nPosition"].InnerText = nPosition.ToString();

				// Length
				inputData.DocumentElement.AppendChild(inputData.CreateElement("nLength"));
				inputData.DocumentElement["nLength"].InnerText = nLength.ToString();

				// Call function and convert output to SearchableTextBlocks
				XmlDocument outputData = (_implementation as IGenericInterfaceExtensionProvider).CallFunction("GetSearchableTextBlocks", inputData);

				List<SearchableTextBlock> results = new List<SearchableTextBlock>();
				foreach (XmlNode node in outputData.DocumentElement.ChildNodes)
				{
					// Elements with any other name are skipped, so unknown output content does not
					// break the conversion.
					if (node is XmlElement && node.Name == "SearchableTextBlock")
					{
						SearchableTextBlock block = new SearchableTextBlock();

						// Text
						block.Text = (node as XmlElement)["Text"] != null ? (node as XmlElement)["Text"].InnerText : null;

						// Position Ids
						if ((node as XmlElement)["PositionIds"] != null)
						{
							List<long> ids = new List<long>();

							foreach (XmlNode idnode in (node as XmlElement)["PositionIds"].ChildNodes)
							{
								// Entries that are not numeric are dropped without an error. For
								// example, ids "5", "x", "9" become [5, 9].
								if (idnode is XmlElement && idnode.Name == "PositionId" && long.TryParse((idnode as XmlElement).InnerText, out long id))
								{
									ids.Add(id);
								}
							}

							block.PositionIds = ids.ToArray();
						}
						else
						{
							// A missing PositionIds element becomes null, while an empty element
							// becomes an empty array, so the two cases remain distinct.
							block.PositionIds = null;
						}

						// Position Offsets
						if ((node as XmlElement)["PositionOffsets"] != null)
						{
							List<int> offsets = new List<int>();

							foreach (XmlNode offsetnode in (node as XmlElement)["PositionOffsets"].ChildNodes)
							{
								if (offsetnode is XmlElement && offsetnode.Name == "PositionOffset" && int.TryParse((offsetnode as XmlElement).InnerText, out int nOffset))
								{
									offsets.Add(nOffset);
								}
							}

							block.PositionOffsets = offsets.ToArray();
						}
						else
						{
							block.PositionOffsets = null;
						}

						results.Add(block);
					}
				}

				searchableTextBlocks = results.ToArray();
			}

			// This stays null when there is no implementation, or when it supports neither search
			// path.
			return searchableTextBlocks;
		}

		/// <summary>
		/// Replaces text part defined by position data by new text.
		/// </summary>
		/// <param name="nPosition">Start position of existing text</param>
		/// <param name="nLength">Length of existing text</param>
		/// <param name="stReplacement">New (replacing) text</param>
		public void Replace(long nPosition, int nLength, string stReplacement)
		{
			// The replace is silently skipped when the implementation cannot search and replace.
			if (_implementation is IFindReplace findreplace)
			{
				findreplace.Replace(nPosition, nLength, stReplacement);
			}
		}

		#endregion

		#region IGenericInterfaceExtensionProvider Members
		private IGenericInterfaceExtensionProvider _baseGenericInterfaceExtensionProvider;
		
		/// <summary>
		/// Raises an event to other registered plugin components and adds additional data 
		/// if necessary.
		/// </summary>
		/// <param name="stEvent">Event to be raised</param>
		/// <param name="eventData">Data related to the event as incoming event parameters</param>
		public void RaiseEvent(string stEvent, XmlDocument eventData)
		{
			// Event handling is delegated to the environment's provider. If none could be created,
			// the call throws instead of doing nothing.
			if (_baseGenericInterfaceExtensionProvider != null)
			{
				_baseGenericInterfaceExtensionProvider.RaiseEvent(stEvent, eventData);
			}
			else
			{
				throw new NotImplementedException();
			}
		}

		/// <summary>
		/// Attaches a callback that is called when a specified event is raised.
		/// </summary>
		/// <param name="stEvent">Event that the callback is attached to</param>
		/// <param name="callback">Callback to be called</param>
		public void AttachToEvent(string stEvent, GenericEventDelegate callback)
		{
			if (_baseGenericInterfaceExtensionProvider != null)
			{
				_baseGenericInterfaceExtensionProvider.AttachToEvent(stEvent, callback);
			}
			else
			{
				throw new NotImplementedException();
			}
		}

		/// <summary>
		/// Detaches a callback from an event.
		/// </summary>
		/// <param name="stEvent">Event the callback is detach from</param>
		/// <param name="callback">Callback to be detached</param>
		public void DetachFromEvent(string stEvent, GenericEventDelegate callback)
		{
			if (_baseGenericInterfaceExtensionProvider != null)
			{
				_baseGenericInterfaceExtensionProvider.DetachFromEvent(stEvent, callback);
			}
			else
			{
				throw new NotImplementedException();
			}
		}

		/// <summary>
		/// Checks wether the called extension function is available when searching for 
		/// searchable text blocks. 
		/// </summary>
		/// <remarks>
		/// <para>
		/// The call to extension function "GetSearchableTextBlocks" may not be available due to the 
		/// compiler version used during language model creation. If available, the search function 
		/// 'Search and Replace Text' will search for all searchable text blocks in text editors like in 
		/// the global variable list and mark them during the search process.
		/// </para>
		/// </remarks>
		/// <param name="stFunction">Name of function</param>
		/// <returns>Whether extension function is available</returns>
		public bool IsFunctionAvailable(string stFunction)
		{
			if (stFunction == null)
			{
				throw new ArgumentNullException("stFunction");
			}

			// Only this exact, case-sensitive name is reported as available. It must stay in step
			// with the names that CallFunction handles.
			if (stFunction == "GetSearchableTextBlocks")
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Calls a generic extension function.		
		/// </summary>
		/// <remarks>
		/// <para>
		/// The extension function GetSearchableTextBlocks is called to get all searchable text blocks 
		/// in this object. May have to be called multiple times, if a limited area inside a object 
		/// only shall be searchable.
		/// </para>
		/// </remarks>
		/// <param name="stFunction">Name of function</param>
		/// <param name="functionData">Data of function</param>
		/// <returns>Xml-Document containing the output of the called function if any</returns>
		public XmlDocument CallFunction(string stFunction, XmlDocument functionData)
		{
			// Error checking
			if (stFunction == null)
			{
				throw new ArgumentNullException("stFunction");
			}

			if (functionData == null)
			{
				throw new ArgumentNullException("functionData");
			}

			// Build output (as far as known :-)
			XmlDocument output = new XmlDocument();
			// Every call returns at least an empty Output root, including for function names it
			// does not know.
			output.AppendChild(output.CreateElement("Output"));

			if (stFunction == "GetSearchableTextBlocks")
			{
				// Analyze input
				long nPosition = long.Parse(functionData.DocumentElement["nPosition"].InnerText);
				// Both values must exist and be numeric. A missing element or bad text throws here
				// instead of returning an empty result.
				int nLength = int.Parse(functionData.DocumentElement["nLength"].InnerText);

				// Get blocks out of object
				SearchableTextBlock[] blocks = GetSearchableTextBlocks(nPosition, nLength);

				// Build output
				if (blocks != null)
				{
					// Null text or null lists are left out of the output instead of being written
					// empty. The reading side above treats their absence as null.
					foreach (SearchableTextBlock block in blocks)
					{
						XmlElement newBlock = output.CreateElement("SearchableTextBlock");
						output.DocumentElement.AppendChild(newBlock);

						// Text
						if (block.Text != null)
						{
							XmlElement newText = output.CreateElement("Text");
							newBlock.AppendChild(newText);

							newText.InnerText = block.Text;
						}

						// Position Ids
						if (block.PositionIds != null)
						{
							XmlElement newPositionIds = output.CreateElement("PositionIds");
							newBlock.AppendChild(newPositionIds);

							foreach (long id in block.PositionIds)
							{
								XmlElement newPositionId = output.CreateElement("PositionId");
								newPositionIds.AppendChild(newPositionId);
								newPositionId.InnerText = id.ToString();
							}
						}

						// Position Offsets
						if (block.PositionOffsets != null)
						{
							XmlElement newPositionOffsets = output.CreateElement("PositionOffsets");
							newBlock.AppendChild(newPositionOffsets);

							foreach (int offset in block.PositionOffsets)
							{
								XmlElement newPositionOffset = output.CreateElement("PositionOffset");
								newPositionOffsets.AppendChild(newPositionOffset);
								newPositionOffset.InnerText = offset.ToString();
							}
						}
					}
				}
			}

			return output;
		}
		#endregion

		#region IStructuredLanguageModelProvider members

		/// <summary>
		/// Returns the structured language model of this object.
		/// </summary>
		/// <param name="lmbuilder">The language model builder used to construct the language model elements</param>
		/// <returns>Structured language model of this object</returns>
		public ILanguageModel GetStructuredLanguageModel(Core.LanguageModel.ILanguageModelBuilder lmbuilder)
		{
			// Error checking
			if (!(lmbuilder is ILanguageModelBuilder3))
			{
				// Builder version 3 is needed for snippet parsing further down. Any other builder,
				// including null, is rejected.
				throw new ArgumentNullException("lmbuilder");
			}

			if (_metaObject == null)
			{
				throw new InvalidOperationException("This object does not belong to a meta object.");
			}

			// Compiler fallback (not supported before 3.5.1.0)
			if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0))
			{
				// Returning null on older compilers tells the caller to fall back to the text
				// language model from GetLanguageModel.
				return null;
			}

			// Get parent guids
			Guid devGuid, appGuid;
			GetParentGuids(out devGuid, out appGuid);

			string libraryId = string.Empty;

			// Get package id when action belongs to library
			var project = APEnvironment.Engine.Projects.GetProjectByHandle(_metaObject.ProjectHandle);
			Debug.Assert(project != null);
			if (project.Library)
			{
				libraryId = project.Id;
			}

			// Create container model, POU, body
			ILanguageModel ltm = lmbuilder.CreateLanguageModel(appGuid, devGuid, _metaObject.ObjectGuid, libraryId);
			ILMPOU action = lmbuilder.CreatePou(_metaObject.Name, _metaObject.ObjectGuid);
			action.Action = true;
			action.POUGuid = _metaObject.ObjectGuid;
			action.ParentObjectGuid = _metaObject.ParentObjectGuid;

			// Act
			ISequenceStatement body = null;
			// The structured snippet is tried first. If it is unavailable or returns null, the
			// text implementation is parsed as ST.
			if (Implementation is IStructuredLanguageModelSnippetProvider)
			{
				body = ((IStructuredLanguageModelSnippetProvider)Implementation).GetStructuredImplementationSnippet((ILanguageModelBuilder3)lmbuilder);
			}
			
			if (body == null)
			{
				string impl = ((ILanguageModelSnippetProvider)Implementation).GetImplementationSnippet();

				if (impl != null)
					body = ((ILanguageModelBuilder3)lmbuilder).ParseSTSnippet(impl, true);
			}

			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0))
			{
				IEnumerable<KeyValuePair<string, string>> listAttributes = ((ILanguageModelBuilder8)lmbuilder).GetAttributesDefinedAtTopOfSequence(body);
				LStringBuilder declTempPart = new LStringBuilder();
				foreach (KeyValuePair<string, string> pair in listAttributes)
				{
					if (string.IsNullOrEmpty(pair.Value))
						declTempPart.AppendFormat("{{attribute '{0}'}}\r\n", pair.Key);
					else
						declTempPart.AppendFormat("{{attribute '{0}' := '{1}'}}\r\n", pair.Key, pair.Value);
				}
				declTempPart.AppendFormat("PROGRAM {0}\r\n", action.Name);

				// The generated interface always declares the action as a PROGRAM under the
				// action's own name.
				action.Interface = ((ILanguageModelBuilder3)lmbuilder).ParseInterfaceSnippet(declTempPart.ToString(), false);
			}

			action.Body = body;

			ltm.AddPou(action);

			return ltm;
		}

		/// <summary>
		/// Only the grandparent is examined, which is the action's POU's parent. A POU that is
		/// nested more deeply yields empty GUIDs, and at most one of the two GUIDs is set.
		/// </summary>
		private void GetParentGuids(out Guid deviceGuid, out Guid applicationGuid)
		{
			// Default values
			deviceGuid = applicationGuid = Guid.Empty;

			// Acquire parent guids, proceed from lowest (child of pou) up
			if (_metaObject.ParentObjectGuid != Guid.Empty)
			{
				IMetaObjectStub pou = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
				Debug.Assert(pou != null);

				if (pou.ParentObjectGuid != Guid.Empty)
				{
					IMetaObjectStub deviceOrApp = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, pou.ParentObjectGuid);
					Debug.Assert(deviceOrApp != null);

					// Application is tested before device, so an object type that matches both is
					// recorded only as an application.
					if (typeof(IApplicationObject).IsAssignableFrom(deviceOrApp.ObjectType))
					{
						applicationGuid = deviceOrApp.ObjectGuid;
					}
					else if (typeof(IPlcLogicObject).IsAssignableFrom(deviceOrApp.ObjectType))
					{
						deviceGuid = deviceOrApp.ObjectGuid;
					}
				}
			}
		}

		#endregion

		#region ISupportRefactoring Members

		/// <summary>
		/// Checks all actual used embedded objects and check theit refactoring support
		/// </summary>
		/// <param name="operation">Operation like rename, find, etc.</param>
		/// <returns>Supported</returns>
		public bool Supports(Type operation)
		{
			return RefactoringHelper.CheckRefactoringSupportForEmbeddedObjects
			(
				operation,
				Implementation
			);
		}

		/// <summary>
		/// Renames the symbols contained in the action.
		/// </summary>
		/// <param name="refactoringEvent">Contains the names of the identifier's.</param>
		/// <param name="crossReferences">Contains additional cross references to be saved.</param>
		/// <returns>True, if successful</returns>
		public bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences)
		{
			return RefactoringHelper.PerformRefactoringForEmbeddedObjects
						(refactoringEvent, 
						crossReferences,
						Implementation);
		}

		private static IRefactoringHelper RefactoringHelper
		{
			get { return APEnvironment.RefactoringService.Helper; }
		}

		#endregion

		#region IStructuredImplicitDeclarationSnippetProvider members

		/// <summary>
		/// Returns the structured declaration snippet which can be used to declare the object in a structured language model.
		/// </summary>
		/// <param name="lmbuilder">The language model builder used to construct the structured language model elements</param>
		/// <returns>Structured declaration snippet of the declaration in the object</returns>
		public ISequenceStatement GetStructuredImplicitDeclarationSnippet(ILanguageModelBuilder3 lmbuilder)
		{
			// Error checking
			if (!(lmbuilder is ILanguageModelBuilder3))
			{
				throw new ArgumentNullException("lmbuilder");
			}

			if (_metaObject == null)
			{
				throw new InvalidOperationException("This object does not belong to a meta object.");
			}

			// Compiler fallback (not supported before 3.5.6.0, or due to a ELREVIA bug in version 3.5.3.84 and 3.5.3.90)
			if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0) 
				|| APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 84) && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 90))
			{				
				return null;
			}

			// Declaration
			ISequenceStatement decl = null;
			if (Implementation is IStructuredLanguageModelSnippetProvider)
			{
				// Both out values are discarded. Action interfaces already contain the action's
				// name, so no prefix or negation is applied.
				Operator objectNegationOperator; // Not needed here because of other convention of actions: interfaces of actions contains their name, POU interfaces don't
				string prefixInterfaceSnippet;   // Not needed here because of other convention of actions: interfaces of actions contains their name, POU interfaces don't
				decl = ((IStructuredLanguageModelSnippetProvider)Implementation).GetStructuredDeclarationSnippet(lmbuilder, out objectNegationOperator, out prefixInterfaceSnippet);
			}

			// When no structured declaration is available, the text declaration is parsed as an
			// interface snippet. If that text is also null, null is returned.
			if (decl == null)
			{
				string declText = ((ILanguageModelSnippetProvider)Implementation).GetDeclarationSnippet();
				if (declText != null)
					decl = ((ILanguageModelBuilder3)lmbuilder).ParseInterfaceSnippet(declText, true);
			}

			return decl;
		}

		#endregion
		
		#region Fields
		/// <summary>
		/// POU namespace
		/// </summary>
		static readonly private Guid GUID_POUNAMESPACE = new Guid("{E5B60C93-5445-4e40-ADA9-CD9C005549B4}");

		private IImplementationObject _implementation;
		#endregion
	} 	

	#endregion

	#region Factory

	/// <summary>
	/// Factory for the Action Object
	/// </summary>
	[TypeGuid("{00393DE5-D8B3-4ff3-845F-37AAB59A22C5}")]
	public class ActionObjectFactory : IObjectFactory2
	{
		#region IObjectFactory Members

		/// <summary>
		/// Returns the control used in the project object wizard.
		/// </summary>
		public System.Windows.Forms.Control ObjectNameControl
		{
			// The wizard page is created once per factory, so every call returns the same control.
			get { return _wizardPage.ObjectNameControl; }
		}

		/// <summary>
		/// Returns the icon for the project object
		/// </summary>
		public System.Drawing.Icon LargeIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(),"PELTELOR.ElreVia.ActionObject.Resources.ActionLarge.ico");}
		}

		/// <summary>
		/// Returns the description of the project object
		/// </summary>
		public string Description
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings),"ActionObjectDescription");}
		}

		/// <summary>
		/// Returns the namespace of the project object that belongs to the factory
		/// </summary>
		public Guid Namespace
		{
			get { return ActionObject.NamespaceGuid;}
		}

		/// <summary>
		/// Returns the base name of the project object
		/// </summary>
		public string ObjectBaseName
		{
			get { return "ACT";}
		}

		/// <summary>
		/// Creates the project object
		/// </summary>
		/// <returns>Created project object</returns>
		public PELTELOR.ElreVia.Core.Objects.IObject Create(string[] batchArguments)
		{
			// batchArguments[0] must be a GUID string that selects the implementation language. An
			// invalid GUID makes the Guid constructor throw.
			CheckBatchArguments(batchArguments);

			IImplementationObjectFactory impImpObjFact = APEnvironment.CreateImplementationObjectFactory(new Guid(batchArguments[0]));
				
			ActionObject actionObject = new ActionObject();
			actionObject.Implementation = impImpObjFact.Create();

			return actionObject;
		}
		/// <summary>
		/// Creates the project object
		/// </summary>
		/// <returns>Created project object</returns>
		public PELTELOR.ElreVia.Core.Objects.IObject Create()
		{
			// The wizard path builds the same batch arguments as the batch path, so both creation
			// routes go through Create(string[]).
			return Create(CreateBatchArgumentsFromWizardPage(_wizardPage));
		}
		/// <summary>
		/// Handles the post create functionality.
		/// </summary>
		/// <param name="nProjectHandle">Project handle</param>
		/// <param name="guidObject">Guid of created object to handle behaviour on</param>
		public void ObjectCreated(System.Int32 nProjectHandle, System.Guid guidObject)
		{
			ObjectCreated(nProjectHandle, guidObject, CreateBatchArgumentsFromWizardPage(_wizardPage));
		}

		/// <summary>
		/// Returns the displayed name of the project object
		/// </summary>
		public string Name
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings),"ActionObjectName");}
		}

		/// <summary>
		/// Returns the icon for the project object
		/// </summary>
		public System.Drawing.Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(),"PELTELOR.ElreVia.ActionObject.Resources.ActionSmall.ico");}
		}

		/// <summary>
		/// Returns the wizard page which is displayed in the new project object wizard.
		/// </summary>
		public System.Windows.Forms.Control WizardPage
		{
			get { return _wizardPage; }
		}

		#endregion

		#region IObject Members

		public bool AcceptsParentObject(IObject parentObject)
		{
			return Common.AcceptsParentObject(parentObject);
		}
		public System.Type ObjectType
		{
			get { return typeof(ActionObject);}
		}

		#endregion

		#region IObjectFactory2 Members

		public Type[] EmbeddedObjectTypes
		{
			get 
			{ 
				return new Type[]
							{ 
								typeof(IImplementationObject)
							};
			}
		}

		#endregion

		#region IObjectFactory2 Members

		public string[] CreateBatchArgumentsFromWizardPage(System.Windows.Forms.Control wizardPage)
		{
			if (wizardPage == null)
			{
				throw new ArgumentNullException("wizardPage");
			}

			// The cast throws if a control other than an ActionWizardPage is passed.
			ActionWizardPage actionWizardPage = (ActionWizardPage)wizardPage;
			// The single argument is the TypeGuid attribute of the selected implementation
			// factory. TypeGuidFromPublicObject throws if that attribute is missing.
			return new string[] { Common.TypeGuidFromPublicObject(actionWizardPage.ImplementationObjectFactory).ToString() };
		}

		public void AssignBatchArgumentsToWizardPage(System.Windows.Forms.Control wizardPage, string[] arguments)
		{
			if (wizardPage == null)
			{
				throw new ArgumentNullException("wizardPage");
			}

			CheckBatchArguments(arguments);

			// Language
			ActionWizardPage _wizardPage = (ActionWizardPage)wizardPage;
			ImplObjectFactoryEntry entry = new ImplObjectFactoryEntry(APEnvironment.CreateImplementationObjectFactory(new Guid(arguments[0])));
			_wizardPage.SelectLanguage(entry.TypeGuidString);
			
			// Name
			// Name via batch arguments is not supported, as it is already set in the common dialog.
			// Setting the name here would free the possibility to enter the wanted name.
		}

		public void ObjectCreated(int nProjectHandle, Guid guidObject, string[] stsArguments)
		{
			IImplementationObjectFactory ifact;

			// Implementation type guid can be just an empty string (no implementation type for specific language is available for example) or an empty guid
			if(string.IsNullOrEmpty(stsArguments[0]) || new Guid(stsArguments[0]) == Guid.Empty)
			{ 
				ifact = null;
			}
			else
			{ 
				ifact = APEnvironment.CreateImplementationObjectFactory(new Guid(stsArguments[0]));
			} 

			// Invoke object created handler in implementation object factory
			if (ifact is IImplementationObjectFactory3)
				(ifact as IImplementationObjectFactory3).ObjectCreated(nProjectHandle, guidObject);
		}
		private void CheckBatchArguments(string[] stBatchArguments)
		{
			if (stBatchArguments == null)
			{
				throw new ArgumentNullException("stBatchArguments");
			}

			// At least one argument, the implementation type GUID, is required. Further entries
			// are ignored.
			if (stBatchArguments.Length < 1)
			{
				throw new BatchTooFewArgumentsException(new string[0], stBatchArguments.Length, 1);
			}
		}

		#endregion

		#region Object Members
		private ActionWizardPage _wizardPage = new ActionWizardPage();
		#endregion

	} 
	#endregion
	
}
