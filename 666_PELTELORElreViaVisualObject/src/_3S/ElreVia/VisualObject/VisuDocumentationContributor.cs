/*
 * Builds project documentation as four JSON contributions: text-list enumerations (as data types),
 * visualizations, image pools and text lists. CollectContributions stores the project handle and
 * root path in properties, then passes one list of object GUIDs to each collector in turn. Each
 * collector writes its outer wrapper only when its StringBuilder is still empty, so the first
 * matching object opens the JSON and the closing braces are written only if something was written.
 * Exceptions inside a collector are written to debug output, and the contribution built so far is
 * returned. Rendered visualizations and embedded pool images are saved as files under RootPath,
 * and the enumeration collector asks ExportGranted before exporting ST declarations.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.IO;
using System.Text;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DocExport;
using PELTELOR.ElreVia.ImagePool;
using _3S.ElreVia.TextList;
using ITextListObject = PELTELOR.ElreVia.TextList.ITextListObject;
using ITextListEnumerationObject = PELTELOR.ElreVia.TextList.ITextListEnumerationObject;
using IGlobalTextListObject = PELTELOR.ElreVia.TextList.IGlobalTextListObject;
using ITextListRow = PELTELOR.ElreVia.TextList.ITextListRow;
using IVisualInterfaceVariable = PELTELOR.ElreVia.VisualElem.IVisualInterfaceVariable;
using IVisualInterfaceVariable1 = PELTELOR.ElreVia.VisualElem.IVisualInterfaceVariable1;
using IVisualInterfaceVariable4 = PELTELOR.ElreVia.VisualElem.IVisualInterfaceVariable4;
using ILibManObject = PELTELOR.ElreVia.LibManObject.ILibManObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisuGenerated;
using Newtonsoft.Json;

namespace PELTELOR.ElreVia.VisualObject
{
	[TypeGuid("{0BE9FBC7-87F8-412F-9C24-804E6B8B3919}")]
	public class VisuDocumentationContributor : IDocumentationContributor
	{
		/// <summary>
		/// Cache for GetNameSpaces; it stays null until a library manager export succeeds, then is
		/// kept for every later call on this instance.
		/// </summary>
		private IDictionary<string, string> _namespaces;
		/// <summary>
		/// Created only when the engine has a frame; while null, ExportGranted neither asks to
		/// abort nor counts denials.
		/// </summary>
		private ExportDenialSupervisor _exportDenialSupervisor;
		/// <summary>
		/// Set by RaiseExporting when the project handle turned invalid during the exporting event,
		/// and reset before each check.
		/// </summary>
		private bool _bExceptionDuringAccessCheck;

		/// <summary>
		/// Set at the start of CollectContributions and read by every collector and helper, so
		/// those must run after it.
		/// </summary>
		private int ProjectHandle { get; set; }

		/// <summary>
		/// Root folder passed to the image save helpers; it is also set only by
		/// CollectContributions.
		/// </summary>
		private string RootPath { get; set; }

		/// <summary>
		/// True only when the object exists and its type implements one of the four interfaces
		/// handled by the collectors; any exception while looking it up yields false.
		/// </summary>
		public bool CanContributeForObject(int projectHandle, Guid objectGuid)
		{
			try
			{
				if (APEnvironment.ObjectMgr.ExistsObject(projectHandle, objectGuid))
				{
					IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
					return typeof (ITextListEnumerationObject).IsAssignableFrom(stub.ObjectType)
					       || typeof (IVisualObject).IsAssignableFrom(stub.ObjectType)
					       || typeof (IImagePoolObject).IsAssignableFrom(stub.ObjectType)
					       || typeof (ITextListObject).IsAssignableFrom(stub.ObjectType);
				}
			}
			catch
			{
			}
			return false;
		}

		/// <summary>
		/// Runs the collectors in a fixed order (enumerations, visualizations, image pools, text
		/// lists) and adds only non-null results, so the list may hold zero to four entries.
		/// </summary>
		public IList<IDocumentationContribution> CollectContributions(int projectHandle, string rootPath)
		{
			IDocumentationContribution content;
			IList<IDocumentationContribution> contributions = new LList<IDocumentationContribution>();
			RootPath = rootPath;
			ProjectHandle = projectHandle;
			// Without a frame the supervisor field keeps its previous value, which is null on a
			// fresh instance.
			if (APEnvironment.Engine.Frame != null)
			{
				_exportDenialSupervisor = new ExportDenialSupervisor();
			}


			// One precompile context, for the empty GUID, supplies the signatures for both
			// collectors that need them.
			var pcc = APEnvironment.LanguageModelMgr.GetPrecompileContext(Guid.Empty);
			var guids = APEnvironment.ObjectMgr.GetAllObjects(ProjectHandle);

			content = CollectTextListEnumerationContent(guids, pcc);
			if (content != null)
			{
				contributions.Add(content);
			}
			content = CollectVisualizationContent(guids, pcc);
			if (content != null)
			{
				contributions.Add(content);
			}
			content = CollectImagePoolContent(guids);
			if (content != null)
			{
				contributions.Add(content);
			}
			content = CollectTextListContent(guids);
			if (content != null)
			{
				contributions.Add(content);
			}

			return contributions;
		}

		/// <summary>
		/// Returns null when the project has no text list or when an exception occurs before the
		/// first list is seen. Each list becomes a property named after it under a "TextLists"
		/// object.
		/// </summary>
		private IDocumentationContribution CollectTextListContent(Guid[] guids)
		{
			IDocumentationContribution contribution = null;
			try
			{
				var textListsContributionSB = new StringBuilder();

				// The StringWriter writes into textListsContributionSB, whose Length serves as the
				// "wrapper already opened" flag below.
				using (var writer = new JsonTextWriter(new StringWriter(textListsContributionSB)))
				{
					foreach (Guid objectGuid in guids)
					{
						//Read TextListObject
						IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, objectGuid);
						if (typeof (ITextListObject).IsAssignableFrom(metaObjectStub.ObjectType))
						{
							string textListName = metaObjectStub.Name;
							string langFillLevels = string.Empty;
							string objectType = "TextList";
							IList<DocumentationTextListMember> textList = new LList<DocumentationTextListMember>();
							var tro = APEnvironment.ObjectMgr.GetObjectToRead(ProjectHandle, objectGuid).Object as ITextListObject;
							// Global text lists share the same output shape and differ only in the
							// ObjectType value.
							if (tro is IGlobalTextListObject)
							{
								objectType = "GlobalTextList";
							}
							if (contribution == null)
							{
								contribution = new DocumentationContribution("TextLists");
							}
							// Maps the object to its dotted path in the output, for example a list
							// named Alarms becomes "TextLists.Alarms".
							contribution.ProjectRelationships[objectGuid] = "TextLists." + textListName;

							int rows = tro.Count;
							if (rows > 0)
							{
								StringBuilder sbStringBuilder = new StringBuilder();
								// Each language is followed by a semicolon, so languages "de" and
								// "en" give "de;en;".
								foreach (string lstr in tro.Languages)
								{
									sbStringBuilder.Append(lstr + ";");
								}
								langFillLevels = sbStringBuilder.ToString();

								string textRow = string.Empty;
								for (int row = 0; row < rows; row++)
								{
									var trow = tro.GetTextListRowAt(row);
									// Rows with an empty ID are left out of the output entirely.
									if (!String.IsNullOrEmpty(trow.ID))
									{
										// A fresh builder per row, so the texts of one row never
										// carry into the next; the row's texts are joined the same
										// way as the languages.
										sbStringBuilder = new StringBuilder();
										foreach (string rowstr in trow.LanguageTexts)
										{
											sbStringBuilder.Append(rowstr + ";");
										}
										textRow = sbStringBuilder.ToString();
										var rowTl = new DocumentationTextListMember(trow.ID, trow.Default, textRow);
										textList.Add(rowTl);
									}
								}
							}

							// Only the first exported list opens the root object and the
							// "TextLists" object.
							if (textListsContributionSB.Length == 0)
							{
								writer.Formatting = Newtonsoft.Json.Formatting.Indented;
								writer.WriteStartObject();
								writer.WritePropertyName("TextLists");
								writer.WriteStartObject();
							}
							// The property key is the list name as it stands, so two lists with
							// the same name give two properties with the same key.
							writer.WritePropertyName(textListName);
							writer.WriteStartObject();
							writer.WritePropertyName("ObjectType");
							writer.WriteValue(objectType);
							writer.WritePropertyName("Name");
							writer.WriteValue(textListName);
							// Languages is set only when the list has rows, so an empty list has
							// no Languages property.
							if (!string.IsNullOrEmpty(langFillLevels))
							{
								writer.WritePropertyName("Languages");
								writer.WriteValue(langFillLevels);
							}
							// TextlistRow is always written, as an empty array when no row had an
							// ID.
							writer.WritePropertyName("TextlistRow");
							writer.WriteStartArray();
							foreach (DocumentationTextListMember tl in textList)
							{
								DocumentationTextListMember rowTl = tl;
								writer.WriteStartObject();
								writer.WritePropertyName("TextId");
								writer.WriteValue(rowTl.TextId);
								writer.WritePropertyName("Default");
								writer.WriteValue(rowTl.Default);
								writer.WritePropertyName("LanguageTexts");
								writer.WriteValue(rowTl.LanguageTexts);
								writer.WriteEndObject();
							}
							writer.WriteEndArray();
							writer.WriteEndObject();
						}
					}
					// Closes the "TextLists" object and then the root object; these match the two
					// objects opened on the first list.
					if (textListsContributionSB.Length > 0)
					{
						writer.WriteEndObject();
						writer.WriteEndObject();
						if (contribution != null)
						{
							contribution.Content = textListsContributionSB.ToString();
						}
					}
				}
			}
			catch (Exception e)
			{
				Debug.WriteLine(e.Message);
			}
			return contribution;
		}

		/// <summary>
		/// Exports each text-list enumeration as a data type under "DataTypes". An object whose
		/// signature is null is skipped without an entry or a relationship.
		/// </summary>
		private IDocumentationContribution CollectTextListEnumerationContent(Guid[] guids, IPreCompileContext pcc)
		{
			IDocumentationContribution contribution = null;
			try
			{
				var textListEnumerationsContributionSB = new StringBuilder();

				using (var writer = new JsonTextWriter(new StringWriter(textListEnumerationsContributionSB)))
				{
					foreach (Guid objectGuid in guids)
					{
						//Read ITextListEnumerationObject
						IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, objectGuid);
						if (typeof (ITextListEnumerationObject).IsAssignableFrom(metaObjectStub.ObjectType))
						{
							var signature = pcc.GetSignature(objectGuid);
							
							if (signature != null)
							{
								if (contribution == null)
								{
									contribution = new DocumentationContribution("DataTypes");
								}

								// The wrapper is opened before the object is read, so an object
								// with a signature always gets an entry, even if reading it fails.
								if (textListEnumerationsContributionSB.Length == 0)
								{
									writer.Formatting = Newtonsoft.Json.Formatting.Indented;
									writer.WriteStartObject();
									writer.WritePropertyName("DataTypes");
									writer.WriteStartObject();
								}

								string objectName = metaObjectStub.Name;
								string langFillLevels = string.Empty;
								string doc = string.Empty;
								string comment = string.Empty;
								IDictionary<string, DocumentationAttribute> attributes = null;
								string textListST = string.Empty;
								string textListVerb = string.Empty;
								ITypeNodeVisu baseNode = null;
								IList<TextListEnumerationMember> textListTexts = new LList<TextListEnumerationMember>();
								IMetaObject tle = APEnvironment.ObjectMgr.GetObjectToRead(ProjectHandle, objectGuid);
								if (tle != null)
								{
									// The relationship is recorded only when the object could be
									// read.
									contribution.ProjectRelationships[objectGuid] = "DataTypes." + objectName;

									var textList = tle.Object as ITextListEnumerationObject;
									if (textList != null)
									{
										// The ST declaration is exported only when ExportGranted
										// allows it; otherwise STDeclaration is written as an
										// empty string. The verbatim declaration below is built in
										// either case.
										if (ExportGranted(tle.ObjectGuid))
										{
											textListST = DocumentationContributionHelper.GetSTDeclaration(textList.Interface);
										}
										textListVerb = DocumentationContributionHelper.GetObjectDeclarationString(textList.Interface, null,null, null ,null);
										if (signature != null)
										{
											doc = DocumentationContributionHelper.GetDoc(signature);
											comment = DocumentationContributionHelper.GetComment(signature);
											attributes = DocumentationContributionHelper.GetAttributes(signature);
										}

										ITextListObject tro = textList.TextListObject;
										int rows = tro.Count;
										// Members and text-list rows are paired by position: the
										// nth signature member gets the language texts of the nth
										// row.
										int row = 0;
										if (rows > 0)
										{
											var sbStringBuilder = new StringBuilder();
											foreach (string lstr in tro.Languages)
											{
												sbStringBuilder.Append(lstr + ";");
											}
											langFillLevels = sbStringBuilder.ToString();
										}

										// Each member keeps its original name; its initial value
										// is written as text, or as an empty string when it has
										// none.
										foreach (IVariable v in signature.All)
										{
											string initial = string.Empty;
											if (v.Initial != null)
											{
												initial = v.Initial.ToString();
											}
											string langtext = string.Empty;
											if (rows > 0)
											{
												ITextListRow trow = tro.GetTextListRowAt(row);
												// A row with an empty ID gives its member empty
												// language texts, but row still advances, so the
												// pairing stays by position.
												if (!String.IsNullOrEmpty(trow.ID))
												{
													var sbStringBuilder = new StringBuilder();
													foreach (string rowstr in trow.LanguageTexts)
													{
														sbStringBuilder.Append(rowstr + ";");
													}
													langtext = sbStringBuilder.ToString();
												}
											}
											var member = new TextListEnumerationMember(v.OrgName, initial, DocumentationContributionHelper.GetDoc(v), v.Comment,langtext);
											textListTexts.Add(member);
											row++;
										}
										// The base type is taken from the first member's type when
										// that type is an IEnumType2; otherwise baseNode stays
										// null.
										if (signature.All.Length != 0)
										{
											var iteeret = signature.All[0].Type as IEnumType2;
											if (iteeret != null)
											{
												baseNode = new TypeSimpleVisu(iteeret.BaseType.ToString());
											}
										}
									}
								}

								writer.WritePropertyName(metaObjectStub.Name);
								writer.WriteStartObject();
								writer.WritePropertyName("Name");
								writer.WriteValue(metaObjectStub.Name);

								if (!string.IsNullOrEmpty(comment))
								{
									writer.WritePropertyName("Comment");
									writer.WriteValue(comment);
								}
								if (!string.IsNullOrEmpty(doc))
								{
									writer.WritePropertyName("Doc");
									writer.WriteValue(doc);
								}
								// Attributes is always written, as an empty object when there are
								// none; an attribute with an empty value is written as an empty
								// object.
								writer.WritePropertyName("Attributes");
								writer.WriteStartObject();
								if (attributes != null && attributes.Count > 0)
								{
									foreach (var attr in attributes)
									{
										writer.WritePropertyName(attr.Key);
										writer.WriteStartObject();
										if (!string.IsNullOrEmpty(attr.Value.Value))
										{
											writer.WritePropertyName("Value");
											writer.WriteValue(attr.Value.Value);
										}
										writer.WriteEndObject();
									}
								}
								writer.WriteEndObject();
								// Verbatim, STDeclaration and Languages are written on every
								// entry, as empty strings when nothing was found.
								writer.WritePropertyName("ObjectType");
								writer.WriteValue("Enum");
								writer.WritePropertyName("Verbatim");
								writer.WriteValue(textListVerb);
								writer.WritePropertyName("STDeclaration");
								writer.WriteValue(textListST);
								writer.WritePropertyName("Languages");
								writer.WriteValue(langFillLevels);
								writer.WritePropertyName("Members");
								writer.WriteStartArray();
								foreach (TextListEnumerationMember tl in textListTexts)
								{
									writer.WriteStartObject();
									writer.WritePropertyName("Name");
									writer.WriteValue(tl.Name);
									writer.WritePropertyName("Value");
									writer.WriteValue(tl.Value);
									writer.WritePropertyName("LanguageTexts");
									writer.WriteValue(tl.LanguageTexts);
									if (!string.IsNullOrEmpty(tl.Comment))
									{
										writer.WritePropertyName("Comment");
										writer.WriteValue(tl.Comment);
									}
									if (!string.IsNullOrEmpty(tl.Documentation))
									{
										writer.WritePropertyName("Doc");
										writer.WriteValue(tl.Documentation);
									}
									writer.WriteEndObject();
								}
								writer.WriteEndArray();
								writer.WritePropertyName("BaseType");
								writer.WriteStartObject();
								writer.WritePropertyName("Class");
								// With no base node, Class is written as JSON null.
								writer.WriteValue(baseNode != null ? baseNode.Class.ToString() : null);
								writer.WriteEndObject();
								writer.WriteEndObject();
							}
						}
					}
					if (textListEnumerationsContributionSB.Length > 0)
					{
						writer.WriteEndObject();
						writer.WriteEndObject();
						if (contribution != null)
						{
							contribution.Content = textListEnumerationsContributionSB.ToString();
						}
					}
				}
			}
			catch (Exception e)
			{
				Debug.WriteLine(e.Message);
			}
			return contribution;
		}


		/// <summary>
		/// Exports each visualization that has a signature: its interface variables, usage type,
		/// size mode and a rendered image. The JSON goes under a "Visualizations" object.
		/// </summary>
		private IDocumentationContribution CollectVisualizationContent(Guid[] guids, IPreCompileContext pcc)
		{
			IDocumentationContribution contribution = null;
			try
			{
				var imagePoolsContributionSB = new StringBuilder();

				using (var writer = new JsonTextWriter(new StringWriter(imagePoolsContributionSB)))
				{
					foreach (Guid objectGuid in guids)
					{
						IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, objectGuid);
						// read visualizations
						if (typeof (IVisualObject).IsAssignableFrom(metaObjectStub.ObjectType))
						{
							string visuName = metaObjectStub.Name;
							string pathtoimage = string.Empty;
							string usagetype = string.Empty;
							string sizemode = string.Empty;
							string size = string.Empty;
							IList<DocumentationVariable> outputVars = new LList<DocumentationVariable>();
							IList<VariableInfo> vars = null;
							var signature = pcc.GetSignature(objectGuid);
							if (signature != null)
							{
								if (contribution == null)
								{
									contribution = new DocumentationContribution("Visualizations");
								}
								contribution.ProjectRelationships[objectGuid] = "Visualizations." + visuName;


								if (signature != null)
								{
									// Declared variables come from the signature, resolved with
									// the cached namespace map; they add the initial value,
									// address, inheritance and namespace that the interface
									// variables lack.
									vars = DocumentationContributionHelper.GetAllVariables(signature, GetNameSpaces());
								}

								var visu = APEnvironment.ObjectMgr.GetObjectToRead(ProjectHandle, objectGuid).Object as IVisualObject;

								#region visu vars

								var viservice = new VisualInterfaceService();
								viservice.Initialize(visu);
								IVisualInterfaceVariable[] vivars = viservice.GetVariables(GetVariablesRequest.All,true);

								if (vivars.Length > 0)
								{
									// Each interface variable is matched by name against vars. A
									// matched entry is removed and the enumerator restarted, so
									// each VariableInfo is used at most once and every search
									// starts from the front. Example: vars [a, b, c] and interface
									// variables [b, a]. The first search finds b and leaves [a,
									// c]; the second finds a at once.
									IEnumerator<VariableInfo> enm = vars.GetEnumerator();
									foreach (IVisualInterfaceVariable output in vivars)
									{
										VariableInfo tempVar = null;
										while (enm.MoveNext())
										{
											if (enm.Current.Variable.Name == output.Name)
											{
												tempVar = enm.Current;
												break;
											}
										}

										string doc_text = string.Empty;
										string type = string.Empty;
										string comment = string.Empty;
										IDictionary<string, DocumentationAttribute> attr = null;
										IExpression initial = null;
										IDirectVariable address = null;
										string inheritedFrom = null;
										string ns = null;
										// With no match, initial value, address, inheritance
										// source and namespace stay null.
										if (tempVar != null)
										{
											initial = tempVar.Variable.Initial;
											address = tempVar.Variable.Address;
											inheritedFrom = tempVar.InheritedFrom;
											ns = tempVar.Namespace;
										}
										IList<string> scope = DocumentationContributionHelper.GetScope(output.VariableType);
										// Comment, attributes, documentation and type come only
										// from IVisualInterfaceVariable4; for other variables the
										// type name stays empty.
										if (output is IVisualInterfaceVariable4)
										{
											IVisualInterfaceVariable4 pv = output as IVisualInterfaceVariable4;
											comment = pv.Comment;
											attr = DocumentationContributionHelper.GetAttributes(pv);
											if (pv.Attributes.ContainsKey(DocumentationContributionHelper.Doc))
											{
												doc_text = pv.Attributes[DocumentationContributionHelper.Doc];
											}
											type = pv.TypeOrgSpelling;
										}
										// The name is read through IVisualInterfaceVariable1, so
										// every interface variable is expected to implement it.
										var variable = new DocumentationVariable((output as IVisualInterfaceVariable1).OrgName,
											new TypeSimpleVisu(type), doc_text, comment, address, initial);
										variable.Attributes = attr;
										variable.Scope = scope;
										variable.InheritedFrom = inheritedFrom;
										variable.Namespace = ns;
										if (variable != null)
										{
											outputVars.Add(variable);
										}
										if (tempVar != null)
										{
											vars.Remove(tempVar);
										}
										enm = vars.GetEnumerator();
									}
								}

								#endregion

								#region visu image

								// An image is rendered and saved for every visualization that
								// reaches this point, whether or not it has variables.
								pathtoimage = CreateAndSaveVisuImage(visu);

								#endregion

								var vProp = visu.MetaObject.GetProperty(DocumentationContributionHelper.GUID_VISUALPROPERTY) as IVisualProperty2;
								if (vProp != null)
								{
									VisualUsageType useType = vProp.UsageType;
									// Usage types other than these three leave usagetype empty,
									// and UsageType is then omitted.
									switch (useType)
									{
										case VisualUsageType.Visualization:
											usagetype = "Visualization";
											break;
										case VisualUsageType.Dialog:
											usagetype = "Dialog";
											break;
										case VisualUsageType.KeypadNumpad:
											usagetype = "Numpad/Keypad";
											break;
									}
									// Only a specified size produces a Size value; for example,
									// 800 by 600 gives "800 x 600". Both auto-detect modes give
									// "Automatic size" without a size.
									switch (vProp.VisuSizeMode)
									{
										case VisualVisuSizeMode.AutoDetect:
										case VisualVisuSizeMode.AutoDetectWithBgImage:
											sizemode = "Automatic size";
											break;
										case VisualVisuSizeMode.Specified:
											sizemode = "Specific size";
											Size winsize = vProp.Size;
											size = winsize.Width+ " x "; 
											size += winsize.Height;
											break;
									}
								}

								if (imagePoolsContributionSB.Length == 0)
								{
									writer.Formatting = Newtonsoft.Json.Formatting.Indented;
									writer.WriteStartObject();
									writer.WritePropertyName("Visualizations");
									writer.WriteStartObject();
								}
								writer.WritePropertyName(visuName);
								writer.WriteStartObject();
								writer.WritePropertyName("Name");
								writer.WriteValue(visuName);
								writer.WritePropertyName("ObjectType");
								writer.WriteValue("Visualization");
								if (!string.IsNullOrEmpty(usagetype))
								{
									writer.WritePropertyName("UsageType");
									writer.WriteValue(usagetype);
								}
								if (!string.IsNullOrEmpty(sizemode))
								{
									writer.WritePropertyName("SizeMode");
									writer.WriteValue(sizemode);
								}
								if (!string.IsNullOrEmpty(size))
								{
									writer.WritePropertyName("Size");
									writer.WriteValue(size);
								}
								// Only Name, Type.Class and Scope are serialized per variable;
								// documentation, comment, attributes, address and initial value
								// are gathered but not written here.
								if (outputVars.Count > 0)
								{
									writer.WritePropertyName("Variables");
									writer.WriteStartArray();
									foreach (DocumentationVariable v in outputVars)
									{
										writer.WriteStartObject();
										writer.WritePropertyName("Name");
										writer.WriteValue(v.Name);
										writer.WritePropertyName("Type");
										writer.WriteStartObject();
										writer.WritePropertyName("Class");
										writer.WriteValue(v.Type.Class.ToString());
										writer.WriteEndObject();
										writer.WritePropertyName("Scope");
										writer.WriteStartArray();
										foreach (string s in v.Scope)
										{
											writer.WriteValue(s);
										}
										writer.WriteEndArray();
										writer.WriteEndObject();
									}
									writer.WriteEndArray();
								}
								// PathToImage is always written, with whatever path
								// CreateAndSaveVisuImage returned.
								writer.WritePropertyName("PathToImage");
								writer.WriteValue(pathtoimage);
								writer.WriteEndObject();
							}
						}
					}
					if (imagePoolsContributionSB.Length > 0)
					{
						writer.WriteEndObject();
						writer.WriteEndObject();
						if (contribution != null)
						{
							contribution.Content = imagePoolsContributionSB.ToString();
						}
					}
				}
			}
			catch (Exception e)
			{
				Debug.WriteLine(e.Message);
			}
			return contribution;
		}
		/// <summary>
		/// Returns null at once when the project has no image pool. Otherwise the pools are written
		/// under "ImagePools" in alphabetical order, whatever the GUID order.
		/// </summary>
		private IDocumentationContribution CollectImagePoolContent(Guid[] guids)
		{
			IDocumentationContribution contribution = null;
			try
			{
				var imagePoolsContributionSB = new StringBuilder();
				var imagePoolsWriter = new StringWriter(imagePoolsContributionSB);
				var metaSet = new LList<IMetaObjectStub>();
				foreach (Guid objectGuid in guids)
				{
					IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, objectGuid);
					if (typeof (IImagePoolObject).IsAssignableFrom(metaObjectStub.ObjectType))
					{
						metaSet.Add(metaObjectStub);
					}
				}
				if (metaSet.Count == 0)
				{
					//no imagepools in the project
					return contribution;
				}
				
				// Sorting uses the invariant culture, so the order does not depend on the current
				// culture.
				metaSet.Sort((s1, s2) => string.Compare(s1.Name, s2.Name, StringComparison.InvariantCulture));

				using (var writer = new JsonTextWriter(imagePoolsWriter))
				{
					foreach (IMetaObjectStub m in metaSet)
					{
						var ip = APEnvironment.ObjectMgr.GetObjectToRead(ProjectHandle, m.ObjectGuid).Object as IImagePoolObject;
						string imagePoolName = m.Name;
						string iptype = "ImagePool";
						IList<DocumentationImagePoolMember> imgs = new LList<DocumentationImagePoolMember>();
						if (ip is IGlobalImagePoolObject)
						{
							iptype = "GlobalImagePool";
						}
						// Hidden pools get no entry and no relationship, and they do not open the
						// wrapper.
						if (!(ip is IHiddenObject))
						{
							if (contribution == null)
							{
								contribution = new DocumentationContribution("ImagePools");
							}
							contribution.ProjectRelationships[m.ObjectGuid] = "ImagePools." + imagePoolName;

							int count = ip.Count;
							if (count > 0)
							{
								int i = 0;
								string linkPath = string.Empty;
								string sFileName = string.Empty;
								string sLinkType = string.Empty;
								bool bImageembedded = false;
								for (i = 0; i < count; i++)
								{
									IImagePoolItem item = ip[i];
									// Only items that implement IImagePoolItem3 and have a
									// non-empty ID are listed.
									if (item is IImagePoolItem3 && !string.IsNullOrEmpty(item.ID))
									{
										IImagePoolItem3 img = item as IImagePoolItem3;
										sFileName = GetFileNameByFileId(img.FileID, ip.MetaObject.ProjectHandle, ip.MetaObject.ObjectGuid,
											out sLinkType, out bImageembedded);
										linkPath = string.Empty;
										// Only embedded images are saved to disk; linked images
										// keep an empty PathToImage.
										if (bImageembedded)
										{
											linkPath = DocumentationContributionHelper.SaveImage(img, ip.MetaObject.Name,
												DocumentationContributionHelper.GetRelativeImagePath(ip.MetaObject), RootPath);
										}
										var imgtemp = new DocumentationImagePoolMember(img.ID, sFileName, linkPath, sLinkType);
										imgs.Add(imgtemp);
									}
								}
							}

							if (imagePoolsContributionSB.Length == 0)
							{
								writer.Formatting = Newtonsoft.Json.Formatting.Indented;
								writer.WriteStartObject();
								writer.WritePropertyName("ImagePools");
								writer.WriteStartObject();
							}
							writer.WritePropertyName(imagePoolName);
							writer.WriteStartObject();
							writer.WritePropertyName("ObjectType");
							writer.WriteValue(iptype);
							writer.WritePropertyName("Name");
							writer.WriteValue(imagePoolName);
							// A pool with no listed image gets no Images property.
							if (imgs.Count > 0)
							{
								writer.WritePropertyName("Images");
								writer.WriteStartArray();
								foreach (DocumentationImagePoolMember dipm in imgs)
								{
									writer.WriteStartObject();
									writer.WritePropertyName("ImageId");
									writer.WriteValue(dipm.ImageId);
									writer.WritePropertyName("FileName");
									writer.WriteValue(dipm.FileName);
									writer.WritePropertyName("PathToImage");
									writer.WriteValue(dipm.PathToImage);
									writer.WritePropertyName("LinkType");
									writer.WriteValue(dipm.LinkType);
									writer.WriteEndObject();
								}
								writer.WriteEndArray();
							}
							writer.WriteEndObject();
						}
					}
					// Closes the "ImagePools" object and then the root object, as in the other
					// collectors.
					if (imagePoolsContributionSB.Length > 0)
					{
						writer.WriteEndObject();
						writer.WriteEndObject();
						if (contribution != null)
						{
							contribution.Content = imagePoolsContributionSB.ToString();
						}
					}
				}
			}
			catch (Exception e)
			{
				Debug.WriteLine(e.Message);
			}
			return contribution;
		}

		/// <summary>
		/// Returns false without raising the event when a denial is already recorded and AskToAbort
		/// returns true. Otherwise it raises the exporting event on the primary thread and grants
		/// the export unless a handler set an exception on the arguments.
		/// </summary>
		internal bool ExportGranted(Guid objGuid)
		{
			bool granted = true;
			if (_exportDenialSupervisor != null && _exportDenialSupervisor.IsExportDenied)
			{
				if (_exportDenialSupervisor.AskToAbort())
				{
					return false;
				}
			}

			// The third argument is passed as -1 as it stands.
			var args = new ObjectCancelEventArgs(ProjectHandle, objGuid, -1);
			// Reset before each check so a flag left from an earlier object cannot trigger the
			// project check.
			_bExceptionDuringAccessCheck = false;
			APEnvironment.Engine.InvokeInPrimaryThread(new RaiseExportingDelegate(RaiseExporting), new object[]
			{
				APEnvironment.ObjectMgr,
				args
			}, false);
			// The invalid-handle flag matters only when the project no longer exists; the method
			// then throws instead of returning. If the project still exists, the result depends on
			// args alone.
			if (_bExceptionDuringAccessCheck)
			{
				if (!APEnvironment.ObjectMgr.ExistsProject(ProjectHandle))
					throw new LibraryConcurrentlyChangedDuringDocumentationContributionException(
						Strings.DocExportLibraryConcurrentlyChanged);
			}

			// A handler denies export by setting args.Exception; each denial increments the
			// supervisor's counter when one exists.
			if (args.Exception != null)
			{
				granted = false;

				if (_exportDenialSupervisor != null)
				{
					_exportDenialSupervisor.DenialCounter++;
				}
			}

			return granted;
		}

		private delegate void RaiseExportingDelegate(IObjectManager11 objectManager, ObjectCancelEventArgs args);

		/// <summary>
		/// Runs on the primary thread. Only InvalidProjectHandleException is caught and turned into
		/// the flag that ExportGranted reads after the call.
		/// </summary>
		private void RaiseExporting(IObjectManager11 objectManager, ObjectCancelEventArgs args)
		{
			try
			{
				objectManager.RaiseObjectExporting(this, args);
			}
			catch (InvalidProjectHandleException)
			{
				_bExceptionDuringAccessCheck = true;
			}
		}


		/// <summary>
		/// Returns only the file name part of an image's path, and sets the link type and embedded
		/// flag from the file reference. An unresolved ID or one without a path gives an empty
		/// string and an empty link type.
		/// </summary>
		private string GetFileNameByFileId(string stFileID, int iProjectHandle, Guid obj, out string stLinkType,
			out bool bEmbedded)
		{
			stLinkType = string.Empty;
			bEmbedded = false;
			string stRelPath = null;
			if (stFileID.Length > 0)
			{
				IFileReference reference = GetFileReferenceById(stFileID, iProjectHandle, obj);

				if (reference != null)
				{
					// Embedded and frozen gives "Embedded"; embedded and not frozen gives
					// "Embedded and link to file"; not embedded gives "Link to file".
					if (reference.Embedded)
					{
						bEmbedded = true;
						if (reference.Frozen)
						{
							stLinkType = "Embedded";
						}
						else
						{
							stLinkType = "Embedded and link to file";
						}
					}
					else
					{
						stLinkType = "Link to file";
					}
					stRelPath = reference.RelativePath;
				}
				else
				{
					// Without a reference, an ID with exactly one '|' supplies its second part as
					// the path, for example "x|img\logo.png" gives "img\logo.png".
					string[] nArray = stFileID.Split('|');
					if (nArray.Length == 2)
					{
						stRelPath = nArray[1];
					}
				}
			}

			if (stRelPath != null)
			{
				int nLastIndexOf = stRelPath.LastIndexOf('\\');
				// Text after the last backslash is kept only when that backslash is past the first
				// character: "img\logo.png" becomes "logo.png", while "\logo.png" stays unchanged.
				if (nLastIndexOf > 0)
				{
					stRelPath = stRelPath.Substring(nLastIndexOf + 1);
				}
				return stRelPath;
			}
			return string.Empty;
		}

		/// <summary>
		/// Returns null for a null or empty ID or when the file manager throws. The Try variant is
		/// used when the manager supports it; its out exception is not inspected.
		/// </summary>
		private IFileReference GetFileReferenceById(string stFileId, int nProjectHandle, Guid objectGuid)
		{
			if (stFileId == null || stFileId.Length == 0)
			{
				return null;
			}
			IFileReference newFile = null;
			if (APEnvironment.Engine.FileReferenceManager is IFileReferenceManager2)
			{
				try
				{
					Exception exception;
					newFile = ((IFileReferenceManager2) APEnvironment.Engine.FileReferenceManager).TryCreateExternalFile(
						stFileId, nProjectHandle, objectGuid, false, Guid.Empty, null, out exception);
				}
				catch (Exception)
				{
					newFile = null;
				}
			}
			else
			{
				try
				{
					newFile = APEnvironment.Engine.FileReferenceManager.CreateExternalFile(stFileId, nProjectHandle, objectGuid,
						false, Guid.Empty, null);
				}
				catch (Exception)
				{
					newFile = null;
				}
			}
			return newFile;
		}

		/// <summary>
		/// Built on first use from the library manager of the pool; if there is none or it is
		/// excluded from build, the result stays null and the lookup is repeated on the next call.
		/// </summary>
		private IDictionary<string, string> GetNameSpaces()
		{
			if (_namespaces == null)
			{
				Guid poolLibHandle = DocumentationContributionHelper.GetPoolLibMan(ProjectHandle);
				if (poolLibHandle != Guid.Empty)
				{
					var libMgr = (ILibManObject) APEnvironment.ObjectMgr.GetObjectToRead(ProjectHandle, poolLibHandle).Object;
					if ((libMgr != null) && (!DocumentationContributionHelper.IsExcludedFromBuild(libMgr.MetaObject)))
					{
						var exporter = new LibrariesExporter(libMgr);
						exporter.Export();
						_namespaces = exporter.Namespaces;
					}
				}
			}
			return _namespaces;
		}

		/// <summary>
		/// Renders the visualization offline into a bitmap and saves it with the image helper,
		/// returning the path that helper gives back.
		/// </summary>
		private string CreateAndSaveVisuImage(IVisualObject visuObject)
		{
			IVisualizationRenderer renderer = APEnvironment.CreateOfflineVisualizationRenderer();
			Size size = visuObject.Size;
			// The bitmap is 5 pixels larger than the visualization in each direction, for example
			// 640 x 480 becomes 645 x 485.
			Image img = new Bitmap(size.Width + 5, size.Height + 5);
			// The renderer must be initialized with the object's meta object before Paint is
			// called.
			renderer.Initialize(visuObject.MetaObject);
			using (Graphics targetGraphics = Graphics.FromImage(img))
			{
				targetGraphics.SmoothingMode = SmoothingMode.HighQuality;
				targetGraphics.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
				targetGraphics.CompositingQuality = CompositingQuality.HighQuality;
				renderer.Paint(targetGraphics);
			}

			// The relative folder comes from the object's meta object, and the file is saved under
			// its name below RootPath.
			var rpath = DocumentationContributionHelper.GetRelativeImagePath(visuObject.MetaObject);
			string path = DocumentationContributionHelper.SaveImage(img, visuObject.MetaObject.Name, rpath, RootPath);
			return path;
		}
	}
}
