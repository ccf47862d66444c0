/*
 * Stores a ladder diagram as an implementation object. A LadderDataModel holds the networks, and
 * an identification model maps numeric text positions onto elements of that model. The data model
 * is persisted as JSON through ModelJson, while the identification model is built lazily from it
 * and rebuilt after every find-and-replace so that positions keep matching. Content lookup,
 * position descriptions, search, replace and refactoring all resolve positions through that pair,
 * and the language model snippets come from handing both models plus owner context to the language
 * model service.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using PELTELOR.ELREVIA.LadderObject;
using PELTELOR.ELREVIA.LadderObject.Identification;
using PELTELOR.ELREVIA.LadderObject.LanguageModel;
using PELTELOR.ELREVIA.LadderObjectAP.LanguageModel;
using PELTELOR.ELREVIA.LadderObjectAP.Properties;
using PELTELOR.ELREVIA.LadderObjectAP.Refactoring;
using _3S.ELREVIA.LadderObjectAP.Util;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.TransitionObject;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ELREVIA.LadderObjectAP
{
	[TypeGuid("{F0FDA5B8-8C48-4377-BBD5-C49444E4D26E}")]
	[StorageVersion("0.9.0.0")]
	public sealed partial class LadderImplementationObject : GenericObject2, ILadderImplementationObject, IImplementationObject, IEmbeddedObject, IGenericObject, IArchivable, ICloneable, IComparable, ILanguageModelSnippetProvider, IStructuredLanguageModelSnippetProvider, IFindReplace2, IFindReplace, ISupportRefactoring
	{
		/// <summary>
		/// Set by the hosting object. When it is null, the language model parameters fall back to
		/// defaults, but GetPositionText, Replace and Perform build a Locus from it and need it
		/// set.
		/// </summary>
		public IObject OwnerObject { get; set; }

		/// <summary>
		/// Holds the diagram content; ModelJson, SetModels and Replace replace it wholesale rather
		/// than editing it here.
		/// </summary>
		private LadderDataModel _dataModel;
		/// <summary>
		/// Cache derived from _dataModel; while it is null, the next read of IdentificationModel
		/// builds it again.
		/// </summary>
		private IIdentificationModel _identificationModel;

		/// <summary>
		/// Persisted form of the object: reading serializes the current data model, and writing
		/// replaces the data model with the deserialized one.
		/// </summary>
		[StorageVersion("0.9.0.0")]
		[DefaultSerialization("ModelJson")]
		[DefaultDuplication(DuplicationMethod.UseDefault)]
		internal string ModelJson
		{
			get
			{
				return LadderObjectAP.APEnvironment.SerializationService.Serialize(_dataModel);
			}
			set
			{
				_dataModel = LadderObjectAP.APEnvironment.SerializationService.Deserialize<LadderDataModel>(value);
			}
		}

		public LadderDataModel DataModel
		{
			get { return _dataModel; }
		}

		public IIdentificationModel IdentificationModel
		{
			get
			{
				// Built on first access from the current data model and then cached, so later
				// reads return the same instance until SetModels or Replace swaps it out.
				if (_identificationModel == null)
				{
					_identificationModel = LadderObjectAP.APEnvironment.IdentificationService.CreateIdentificationModel(_dataModel, null);
				}

				return _identificationModel;
			}
		}

		/// <summary>
		/// Installs both models together. Passing null for the identification model, as the factory
		/// does, defers building it until the first read of IdentificationModel.
		/// </summary>
		public void SetModels(LadderDataModel dataModel, IIdentificationModel identificationModel)
		{
			_dataModel = dataModel;
			_identificationModel = identificationModel;
		}

		/// <summary>
		/// Returns the text of the element at nPosition, narrowed to the requested span when that
		/// span fits, and writes the returned length back to nLength; a position that resolves to
		/// no object or no locus yields an empty string.
		/// </summary>
		public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
		{
			// This reads the lazy property, so the model is built on first use if needed.
			object @object = IdentificationModel?.GetObject(nPosition);
			if (@object == null)
			{
				return string.Empty;
			}
			short elementPos;
			var locus = IdentificationModel.Convert(nPosition, out elementPos);
			if (locus == null)
			{
				return string.Empty;
			}

			string contentString;
			switch (@object)
			{
				case Network network:
					// The text for a network depends on which part the position points at: the
					// comment or the label when the locus part matches one of them, otherwise the
					// title.
					Dictionary<LadderPathPart, string> descriptionDict = new Dictionary<LadderPathPart, string>()
					{
						{LadderPathPart.NetworkComment, network.Comment},
						{LadderPathPart.NetworkLabel, network.Label}
					};
					contentString = descriptionDict.TryGetValue(locus.Part, out var description) ? description : network.Title;
					break;
				case Operand operand:
					contentString = locus.Part == LadderPathPart.OperandComment ? operand.Comment : operand.Expression;
					break;
				case Contact contact:
					contentString = contact.Operand.Expression;
					break;
				case Coil coil:
					contentString = coil.Operand.Expression;
					break;
				case Block block:
					contentString = block.BlockType;
					break;
				case StructuredTextBlock structuredTextBlock:
					contentString = structuredTextBlock.Code;
					break;
				case Jump jump:
					contentString = jump.Target;
					break;
				case Return @return:
					contentString = @return.ToString();
					break;
				case InVariable inVariable:
					contentString = inVariable.Operand.Expression;
					break;
				case OutVariable outVariable:
					contentString = outVariable.Operand.Expression;
					break;
				case Input input:
					contentString = input.Pin.Name;
					break;
				case Output output:
					contentString = output.Pin.Name;
					break;
				// Element types without text of their own fall back to the readable description of
				// the position.
				default:
					contentString = GetPositionText(nPosition);
					break;
			}
			// The offset within the element comes from the same conversion. Example: contentString
			// "START_A" with relativePos 2 and nLength 3 gives "ART", and nLength stays 3; with
			// nLength 10 the span does not fit, so the whole string is returned and nLength
			// becomes 7.
			IdentificationModel.Convert(nPosition, out short relativePos);
			if (relativePos >= 0 && nLength > 0 && contentString.Length >= relativePos + nLength)
			{
				contentString = contentString.Substring(relativePos, nLength);
			}
			nLength = contentString.Length;
			return contentString;
		}

		public string GetDeclarationSnippet()
		{
			// The cast yields null for a builder that is not an ILanguageModelBuilder6, and that
			// ends in an exception inside AsBuilder6.
			var builder = LadderObjectAP.APEnvironment.LanguageModelMgr.CreateLanguageModelBuilder() as ILanguageModelBuilder6;
			// Plain text needs neither the kind nor the name output, so both are discarded.
			var exprement = GetStructuredDeclarationSnippet(builder, out var _, out var _);

			return exprement.ToString();
		}
		public string GetImplementationSnippet()
		{
			var builder = LadderObjectAP.APEnvironment.LanguageModelMgr.CreateLanguageModelBuilder() as ILanguageModelBuilder6;
			var stStatement = GetStructuredImplementationSnippet(builder);

			// Visiting the statement tree with the code generator turns it into Structured Text
			// source.
			STCodeGenerator generator = new STCodeGenerator();
			generator.visit(stStatement);

			return generator.StringRepresentation;
		}
		/// <summary>
		/// Builds a readable location: the network description for the network's index in Networks,
		/// followed by " / " and the element description when one exists; an unresolved path or an
		/// unknown network id gives an empty string.
		/// </summary>
		public string GetPositionText(long nPosition)
		{
			// Dropping the part makes the path name the element itself, which also lets its parent
			// path be looked up for context.
			var path = IdentificationModel.Convert(nPosition, out var relativePos)?.WithoutPart();
			if (path == null)
			{
				return string.Empty;
			}
			int networkIndex = Array.FindIndex(_dataModel.Networks, network => network.Id == path.NetworkId);
			if (networkIndex < 0)
			{
				return string.Empty;
			}

			var locus = new Locus(OwnerObject.MetaObject.ProjectHandle, OwnerObject.MetaObject.ObjectGuid);
			var parentPath = path.GetParent();
			var objectAtPath = IdentificationModel.GetObject(path);
			var parentObject = parentPath == null ? null : IdentificationModel.GetObject(parentPath);
			string result = DescriptionUtil.NetworkDescription(networkIndex);
			var elementDescription = DescriptionUtil.ElementDescription(objectAtPath, parentObject, locus);
			if (!string.IsNullOrEmpty(elementDescription))
			{
				result += " / " + elementDescription;
			}
			return result;
		}

		public ISequenceStatement GetStructuredDeclarationSnippet(ILanguageModelBuilder builder, out Operator kind, out string name)
		{
			// These outputs are always None and empty here; only the returned statement carries
			// content.
			kind = Operator.None;
			name = string.Empty;
			var lmParams = CreateLanguageModelServiceParams(builder, LanguageModelParams.GetDeclaration);
			return LadderObjectAP.APEnvironment.LanguageModelService.GetDeclarationLanguageModel(DataModel, IdentificationModel, lmParams);
		}
		public ISequenceStatement GetStructuredImplementationSnippet(ILanguageModelBuilder builder)
		{
			var lmParams = CreateLanguageModelServiceParams(builder, LanguageModelParams.GetDeclaration);
			return LadderObjectAP.APEnvironment.LanguageModelService.GetImplementationLanguageModel(DataModel, IdentificationModel, lmParams);
		}

		/// <summary>
		/// Collects the context the language model service needs. With no owner, the name is empty,
		/// the type is BODY, the function block flag is false and the locus is null.
		/// </summary>
		internal LanguageModelServiceParams CreateLanguageModelServiceParams(ILanguageModelBuilder builder, LanguageModelParams lmParams)
		{
			var lmContext = new LanguageModelServiceParams()
			{
				Builder = AsBuilder6(builder),
				OwnerObjectName = OwnerObject != null ? OwnerObject.MetaObject.Name : string.Empty,
				OwnerObjectType = IdentifyOwnerObjectType(OwnerObject),
				LanguageModelParams = lmParams,
				ParentObjectIsFunctionBlock = IsMyParentAFunctionBlock(OwnerObject),
				Locus = OwnerObject == null
					? null
					: new Locus(OwnerObject.MetaObject.ProjectHandle, OwnerObject.MetaObject.ObjectGuid),
			};
			return lmContext;
		}

		/// <summary>
		/// Accepts only builders that implement ILanguageModelBuilder6 and throws ArgumentException
		/// for any other builder.
		/// </summary>
		private static ILanguageModelBuilder6 AsBuilder6(ILanguageModelBuilder builder)
		{
			ExceptionUtil.VerifyNotNull(builder, nameof(builder));
			ILanguageModelBuilder6 builder6 = builder as ILanguageModelBuilder6;
			if (!(builder is ILanguageModelBuilder6))
			{
				throw new ArgumentException("Requires at least ILanguageModelBuilder6", nameof(builder));
			}
			return builder6;
		}

		/// <summary>
		/// The checks run in order and the first match wins; an owner that matches none of them,
		/// including a POU whose kind is not a function, stays BODY.
		/// </summary>
		private static OwnerObjectType IdentifyOwnerObjectType(IObject owner)
		{
			OwnerObjectType result = OwnerObjectType.BODY;
			if (owner == null)
			{
				return result;
			}

			if (owner is IActionObject)
			{
				result = OwnerObjectType.ACTION;
			}
			else if (owner is ITransitionObject)
			{
				result = OwnerObjectType.TRANSITION;
			}
			else if (owner is IPOUMethodObject)
			{
				result = OwnerObjectType.METHOD;
			}
			else if (owner is IPropertyAccessorObject)
			{
				result = OwnerObjectType.PROPERTY;
			}
			else if (owner is IPOUObject && GetPOUKind(owner.MetaObject.ProjectHandle, owner.MetaObject.ObjectGuid) == Operator.POUFunction)
			{
				result = OwnerObjectType.FUNCTION;
			}
			return result;
		}

		private static bool IsMyParentAFunctionBlock(IObject owner)
		{
			if (owner == null)
			{
				return false;
			}

			// An empty parent GUID marks an object without a parent, so there is nothing to
			// inspect.
			if (owner.MetaObject.ParentObjectGuid == Guid.Empty)
			{
				return false;
			}

			IMetaObjectStub parent = LadderObjectAP.APEnvironment.ObjectMgr.GetMetaObjectStub(owner.MetaObject.ProjectHandle, owner.MetaObject.ParentObjectGuid);
			return typeof(IPOUObject).IsAssignableFrom(parent.ObjectType) && GetPOUKind(parent.ProjectHandle, parent.ObjectGuid) == Operator.POUFunctionBlock;
		}

		/// <summary>
		/// Determines the POU kind from the first token of the object's text declaration. An
		/// operator token is translated by the scanner; a missing object, a missing text
		/// declaration or any other first token returns Operator.None.
		/// </summary>
		private static Operator GetPOUKind(int nProjectHandle, Guid guidObject)
		{
			if (LadderObjectAP.APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, guidObject))
			{
				var methodObjectHandle = LadderObjectAP.APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidObject);
				ITextVarDeclObject textVarDeclObject = methodObjectHandle.Object.EmbeddedObjects?.OfType<ITextVarDeclObject>().FirstOrDefault();
				if (textVarDeclObject != null)
				{
					IScanner scanner = LadderObjectAP.APEnvironment.LanguageModelMgr.CreateScanner(textVarDeclObject.TextDocument.Text, false, false, false, false);
					scanner.GetNext(out IToken nextToken);
					if (nextToken.Type == TokenType.Operator)
					{
						return scanner.GetOperator(nextToken);
					}
				}
			}

			return Operator.None;
		}

		public SearchableTextBlock[] GetSearchableTextBlocks()
		{
			return LadderObjectAP.APEnvironment.FindReplaceService.CollectSearchableTextBlocks(_dataModel, IdentificationModel);
		}
		public SearchableTextBlock[] GetSearchableTextBlocks(long nPosition, int nLength)
		{
			return LadderObjectAP.APEnvironment.FindReplaceService.CollectSearchableTextBlocks(nPosition, IdentificationModel);
		}
		/// <summary>
		/// Order matters: the service resolves nPosition through the current identification model,
		/// and then the identification model is rebuilt from the returned data model so that later
		/// positions refer to the new content.
		/// </summary>
		public void Replace(long nPosition, int nLength, string stReplacement)
		{
			var locus = new Locus(OwnerObject.MetaObject.ProjectHandle, OwnerObject.MetaObject.ObjectGuid);
			_dataModel = LadderObjectAP.APEnvironment.FindReplaceService.Replace(nPosition, nLength, stReplacement, locus, IdentificationModel, _dataModel);
			_identificationModel = LadderObjectAP.APEnvironment.IdentificationService.CreateIdentificationModel(_dataModel, null);
		}

		private static IRefactoringHelper RefactoringHelper => LadderObjectAP.APEnvironment.RefactoringService.Helper;
		/// <summary>
		/// IsAssignableFrom also accepts operation types derived from the three listed interfaces;
		/// every other type is reported as unsupported.
		/// </summary>
		public bool Supports(Type operation)
		{
			if (typeof(IRefactoringRenameOperation).IsAssignableFrom(operation))
			{
				return true;
			}
			if (typeof(IRefactoringAddVariableOperation).IsAssignableFrom(operation))
			{
				return true;
			}
			if (typeof(IRefactoringRemoveVariableOperation).IsAssignableFrom(operation))
			{
				return true;
			}

			return false;
		}
		/// <summary>
		/// Runs rename, add-variable and remove-variable handling in that order. The
		/// non-short-circuit |= makes every step run even after an earlier one reported a change,
		/// and the result is true if any step did.
		/// </summary>
		public bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences)
		{
			bool wasRefactored = false;
			var locus = new Locus(OwnerObject.MetaObject.ProjectHandle, OwnerObject.MetaObject.ObjectGuid);
			wasRefactored |= DoRefactor<IRefactoringRenameOperation>(crossReferences, new LadderRefactoringRenamer(DataModel, IdentificationModel, locus));
			wasRefactored |= DoRefactor<IRefactoringAddVariableOperation>(crossReferences, new LadderRefactoringVariableAdder(DataModel, IdentificationModel, locus));
			wasRefactored |= DoRefactor<IRefactoringRemoveVariableOperation>(crossReferences, new LadderRefactoringVariableRemover(DataModel, IdentificationModel, locus));
			return wasRefactored;
		}
	}
}
