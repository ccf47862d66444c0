/*
 * Adds cross-reference results for names listed in pin-presentation-order attributes of
 * declaration text and, for property objects, for the type named on a PROPERTY line. Both public
 * overloads turn their input into a string predicate and share one walk over the primary project's
 * objects: all of them, or the direct sub-objects of a given application. Objects whose first
 * embedded type is VarDeclObject have their interface text scanned line by line.
 * GetPinOrderFromAttribute splits an attribute value into ordered names around an optional '*'.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VarDeclObject
{
	[TypeGuid("{7AD8E823-8117-429A-BE22-FF7BACD4757B}")]
	internal class VarDeclRefactoringSupport : IAdditionalCrossReferenceProvider
	{
		/// <summary>
		/// These names are matched against declaration lines with spaces removed, and are also
		/// passed to HasAttribute and GetAttributeValue on signatures.
		/// </summary>
		private readonly string ATTRIBUTE_PIN_PRESENTATION_ORDER_INPUTS = "pin_presentation_order_inputs";
		private readonly string ATTRIBUTE_PIN_PRESENTATION_ORDER_OUTPUTS = "pin_presentation_order_outputs";

		public IEnumerable<ICrossReferenceNode> GetAdditionalCrossReferences(Regex regex, Guid guidObject, CrossRefSearchType searchType, CrossRefOccurence occurence, CrossReferenceMatchType matchType, [Optional] Guid guidApplication)
		{
			// The regex's IsMatch method group converts directly to Predicate<string>.
			return GetAdditionalCrossReferences(regex.IsMatch, guidObject, searchType, occurence, matchType, guidApplication);
		}

		public IEnumerable<ICrossReferenceNode> GetAdditionalCrossReferences(string stName, Guid guidObject, CrossRefSearchType searchType, CrossRefOccurence occurence, CrossReferenceMatchType matchType, [Optional] Guid guidApplication)
		{
			// Whole-name match ignoring case, so "fb_x" matches "FB_X".
			Predicate<string> matcher = (s) => stName.Equals(s, StringComparison.OrdinalIgnoreCase);
			return GetAdditionalCrossReferences(matcher, guidObject, searchType, occurence, matchType, guidApplication);
		}

		private IEnumerable<ICrossReferenceNode> GetAdditionalCrossReferences(Predicate<string> matcher, Guid guidObject, CrossRefSearchType searchType, CrossRefOccurence occurence, CrossReferenceMatchType matchType, Guid guidApplication)
		{
			// Returns null rather than an empty sequence when no primary project is open.
			var project = APEnvironment.Engine.Projects.PrimaryProject;
			if (project == null)
				return null;

			var nodes = new LList<ICrossReferenceNode>();
			var guids = guidApplication == Guid.Empty ? APEnvironment.ObjectMgr.GetAllObjects(project.Handle) :
				APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, guidApplication).SubObjectGuids;
			foreach (var guidAll in guids)
			{
				var mos = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, guidAll);
				// With no application given, the first object implementing IApplicationObject
				// becomes the application guid for every later node; objects visited before it
				// still pass Guid.Empty.
				if (guidApplication == Guid.Empty && typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType)) guidApplication = mos.ObjectGuid;

				if (mos.EmbeddedObjectTypes.Length > 0 && typeof(VarDeclObject) == mos.EmbeddedObjectTypes[0])
				{
					GetAdditionalCrossReferences(nodes, mos, matcher, guidObject, guidApplication, searchType, occurence, matchType);
				}
			}

			return nodes;
		}


		private void GetAdditionalCrossReferences(LList<ICrossReferenceNode> nodes, IMetaObjectStub mos, Predicate<string> matcher, Guid guidObject, Guid guidApplication, CrossRefSearchType searchType, CrossRefOccurence occurence, CrossReferenceMatchType matchType)
		{
			// Only exact-match declaration requests can produce nodes; any other request adds
			// nothing.
			if (!occurence.HasFlag(CrossRefOccurence.Decl))
				return;
			if (!matchType.HasFlag(CrossReferenceMatchType.Exact))
				return;

			if (mos == null)
				return;

			bool isPropertyDeclaration = typeof(IPropertyObject).IsAssignableFrom(mos.ObjectType);
			// Property objects are scanned even when Body search was not requested.
			if (searchType.HasFlag(CrossRefSearchType.Body) || isPropertyDeclaration)
			{
				try
				{
					// The Interface property is looked up by reflection on the stub's type, then
					// again on the loaded object's runtime type before its value is read.
					if (mos.ObjectType.GetProperty("Interface") != null)
					{
						var iObj = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
						var pi = iObj.Object.GetType().GetProperty("Interface");
						VarDeclObject varDeclObject = null;
						if (pi != null)
						{
							varDeclObject = pi.GetValue(iObj.Object, null) as VarDeclObject;
							if (varDeclObject != null)
							{
								bool inputFound = false;
								for (int i = 0; i < varDeclObject.TextDocument.LineCount; i++)
								{
									var line = varDeclObject.TextDocument.GetLineText(i);
									if (!string.IsNullOrEmpty(line))
									{
										// Removing spaces lets a line such as "{ attribute
										// 'pin_presentation_order_inputs' ...}" match the prefix.
										var lineNoSpace = line.Replace(" ", "");
										if (lineNoSpace.StartsWith("{attribute'" + ATTRIBUTE_PIN_PRESENTATION_ORDER_INPUTS) ||
											lineNoSpace.StartsWith("{attribute'" + ATTRIBUTE_PIN_PRESENTATION_ORDER_OUTPUTS))
										{
											IPreCompileContext context = null;
											var sign = APEnvironment.LanguageModelMgr.FindSignature(mos.ObjectGuid, ref context);
											ISignature signFromMapping = null;
											// If no entry of the object's own signature matches, a
											// signature is looked up globally from its
											// BaseExpression; it replaces sign only when it has a
											// matching entry. context is filled by the
											// FindSignature call through ref.
											if (sign.All.FirstOrDefault(p => matcher(p.OrgName)) == null && sign is ISignature2)
											{
												var signThisCallee = sign as ISignature2;
												string sOut = null;
												signFromMapping = (context.CreatePrecompileScope(Guid.Empty) as IPrecompileScope3)?.FindSignatureGlobal(signThisCallee.BaseExpression, ref sOut);
												if (signFromMapping != null)
												{
													if (signFromMapping.All.FirstOrDefault(p => matcher(p.OrgName)) != null)
													{
														//If this is a callee, then use the signature subsititued by the callers.
														sign = signFromMapping;
													}
												}
											}
											foreach (var av in new string[] { ATTRIBUTE_PIN_PRESENTATION_ORDER_INPUTS, ATTRIBUTE_PIN_PRESENTATION_ORDER_OUTPUTS })
											{
												// inputFound records whether the last node added
												// came from the inputs attribute; while it is true,
												// the inputs attribute is not searched again on
												// later lines.
												if ((inputFound && av == ATTRIBUTE_PIN_PRESENTATION_ORDER_INPUTS) || !GetPinOrderFromAttribute(sign, av, out var orderNames))
													continue;

												// The first name accepted by the predicate is used;
												// the "*" placeholder counts only if the predicate
												// accepts "*".
												var foundName = orderNames.FirstOrDefault(p => matcher(p));
												if (string.IsNullOrEmpty(foundName))
													continue;

												// If the name's text does not occur in the line as
												// written, no node is added for that attribute.
												var startIndex = line.IndexOf(foundName);
												if (startIndex < 0)
													continue;

												var lineId = varDeclObject.TextDocument.GetLineId(i);
												var sourcePos = APEnvironment.CrossReferenceService.CreateSourcePosition(mos.ProjectHandle, mos.ObjectGuid, lineId, (short)startIndex, (short)foundName.Length);
												var accessInfo = APEnvironment.CrossReferenceService.CreateAccessInfo(sourcePos, AccessFlag.Attribute, guidApplication, Guid.Empty);
												// The node carries signFromMapping whenever the
												// global lookup returned one, even if it was not
												// adopted above; otherwise it carries sign.
												nodes.Add(APEnvironment.CrossReferenceService.CreateNode(foundName, accessInfo, null, signFromMapping ?? sign, CrossRefSearchType.Body, CrossRefOccurence.Decl, CrossReferenceMatchType.Exact));
												inputFound = av == ATTRIBUTE_PIN_PRESENTATION_ORDER_INPUTS;
											}
										}
										else
										{
											// For non-property objects the scan stops at the first
											// non-empty line that is not a pin-order attribute, so
											// only attributes at the top of the text are examined.
											if (!isPropertyDeclaration)
												break;
											var lineUpper = line.ToUpperInvariant();
											// Example: "PROPERTY Speed : MYTYPE" upper-cases to a
											// line that starts with PROPERTY and contains ':'.
											if (lineUpper.StartsWith("PROPERTY") && lineUpper.Contains(":"))
											{
												IPreCompileContext propertyContext = null;
												// The signature is looked up for the searched object
												// guidObject, not for mos; the upper-cased,
												// space-free line must end with ":" plus its name,
												// e.g. "PROPERTYSPEED:MYTYPE" for the name "MYTYPE".
												var signature = APEnvironment.LanguageModelMgr.FindSignature(guidObject, ref propertyContext);
												if (signature != null && lineNoSpace.ToUpperInvariant().EndsWith(":" + signature.Name))
												{
													// The position is taken from the upper-cased line
													// and used as the column in the original line.
													var typePos = lineUpper.LastIndexOf(signature.Name);
													if (typePos >= 0)
													{
														var lineId = varDeclObject.TextDocument.GetLineId(i);
														var typePosInfo = APEnvironment.CrossReferenceService.CreateSourcePosition(mos.ProjectHandle, mos.ObjectGuid, lineId, (short)typePos, (short)signature.Name.Length);
														var accessInfo = APEnvironment.CrossReferenceService.CreateAccessInfo(typePosInfo, AccessFlag.Verbatim, guidApplication, Guid.Empty);
														// Recorded as a usage under the property object's
														// name, with a Declaration search type.
														nodes.Add(APEnvironment.CrossReferenceService.CreateNode(mos.Name, accessInfo, null, signature, CrossRefSearchType.Declaration, CrossRefOccurence.Usage, CrossReferenceMatchType.Exact));
													}
												}
											}
										}
									}
								}
								// Only the first VarDeclObject interface is scanned. Any exception
								// in this block is swallowed by the empty catch, which keeps the
								// nodes already added.
								return;
							}
						}
					}
				}
				catch { }
			}
		}

		/// <summary>
		/// Example: "a, b * c" gives ["a", "b", "*", "c"], "*x" gives ["*", "x"], and no asterisk
		/// gives the comma-split names only. Only the first '*' splits; later ones stay in the end
		/// names. Returns false with an empty list when the signature is null or lacks the
		/// attribute.
		/// </summary>
		internal static bool GetPinOrderFromAttribute(ISignature sign, string stAttributeName, out IList<string> orderedNames)
		{
			orderedNames = new LList<string>();
			if (sign == null || !sign.HasAttribute(stAttributeName))
				return false;

			var attributeText = sign.GetAttributeValue(stAttributeName);
			try
			{
				var asteriskPos = attributeText.IndexOf('*');
				string stFrontNames = string.Empty;
				string stEndNames = string.Empty;
				if (asteriskPos < 0)
				{
					stFrontNames = attributeText;
				}
				else if (asteriskPos == 0)
				{
					stEndNames = attributeText.Substring(1);
				}
				else
				{
					stFrontNames = attributeText.Substring(0, asteriskPos);
					stEndNames = attributeText.Substring(asteriskPos + 1);
				}

				if (!string.IsNullOrEmpty(stFrontNames))
				{
					var frontNames = stFrontNames.Split(',');
					foreach (var fn in frontNames)
					{
						// Entries are trimmed but empty ones are kept, so "a,,b" yields an empty
						// name between "a" and "b".
						orderedNames.Add(fn.Trim());
					}
				}
				if (asteriskPos >= 0)
				{
					orderedNames.Add("*");
				}
				if (!string.IsNullOrEmpty(stEndNames))
				{
					var lastNames = stEndNames.Split(',');
					foreach (var ln in lastNames)
					{
						orderedNames.Add(ln.Trim());
					}
				}
			}
			catch
			{
				// A null attribute value makes IndexOf throw, which lands here and returns false.
				return false;
			}
			return true;
		}
	}
}
