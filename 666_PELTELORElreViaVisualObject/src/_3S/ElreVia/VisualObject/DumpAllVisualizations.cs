/*
 * Writes, for every visualization object of the primary project, an indented UTF-16 XML dump of
 * its visual elements' member values to VisualizationsDump.xml. ExecuteBatch collects the
 * visualization stubs through GetAllVisualizationStubs and reads each object. It flattens the
 * object's element list and, for each element implementing IVisualElem5, passes every member to
 * DumpVisualElemMember. One TypeNodeIDToPathVisitor is shared by the whole run and must be given
 * the current element's type node tree before that element's members are written, because member
 * paths are looked up in that tree. Type-node values are expanded into the same writer by
 * TypeNodeXMLDumpVisitor.
 */
namespace PELTELOR.ElreVia.VisualObject
{
	#region Using directives
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Text;
	using System.Xml;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.AP;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Commands;
	using PELTELOR.ElreVia.Core.Engine;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.VisualElem;
	using PELTELOR.ElreVia.Utilities;
	using PELTELOR.ElreVia.VisualObject.CodeGeneration;
	#endregion

	/// <summary>
	/// Command to dump all visualizations to VisualizationsDump.xml
	/// </summary>
	[TypeGuidAttribute("{5994913B-CC23-4594-B2AC-7F3AE727837F}")]
	public class DumpAllVisualizations : IStandardCommand
	{
		#region ICommand implementation

		public string[] CreateBatchArguments()
		{
			return new string[] { };
		}

		public void AddedToUI()
		{
			// NOP
		}

		public void RemovedFromUI()
		{
			// NOP
		}
		#endregion

		#region IStandardCommand Implementation

		public Guid Category 
		{
			get { return new Guid("{A1E02DE2-F18A-4EA4-B2DC-56537264BC62}"); }
		}

		public string Name 
		{
			get { return "TODO: DumpAllVisualizations"; }
		}

		public string Description 
		{
			get{ return Name; }
		}

		public string ToolTipText 
		{
			get{ return Description; }
		}

		public System.Drawing.Icon SmallIcon 
		{
			get { return null; }
		}

		public System.Drawing.Icon LargeIcon 
		{
			get { return null; }
		}
		
		public bool Enabled 
		{
			// IsVisible(true) is always false, so this reduces to IsVisible(false): the command is
			// enabled exactly when a primary project is open.
			get { return IsVisible(true) || IsVisible(false); }
		}

		public bool IsVisible(bool bContextMenu)
		{
			// Never offered in a context menu; elsewhere it needs a primary project, whose handle
			// GetAllVisualizationStubs reads directly.
			return !bContextMenu &&
				   (APEnvironment.Engine.Projects.PrimaryProject != null);
		}

		/// <summary>@CDP:list of strings: Batchcommand: dumpallvisualizations</summary>
		/// <remarks>@ssm</remarks>
		public string[] BatchCommand 
		{
			get { return new string[] { "internal", "dumpallvisualizations" }; }
		}

		public void ExecuteBatch(string[] arguments)
		{
			IMetaObjectStub[] visualizations = GetAllVisualizationStubs();

			IProgressCallback progress = APEnvironment.Engine.StartLengthyOperation();

			// FileMode.Create replaces an existing dump of the same name.
			AuthFileStream authFile = new AuthFileStream("VisualizationsDump.xml",
														 FileMode.Create,
														 FileAccess.Write);
			StreamWriter streamWriter = new StreamWriter(authFile, Encoding.Unicode);

			// An XmlTextWriter takes an existing TextWriter in its constructor:
			XmlTextWriter xmlwriter = new XmlTextWriter(streamWriter);
			xmlwriter.Formatting = Formatting.Indented;

			TypeNodeIDToPathVisitor typeNodePathVisitor = new TypeNodeIDToPathVisitor();

			try
			{
				progress.NextTask("Dumping Visus", visualizations.Length, "Visualizations");

				foreach (IMetaObjectStub vis in visualizations)
				{
					progress.TaskProgress(vis.Name);

					IMetaObject visuMObj = null;

					// A failure while reading or writing one visualization is swallowed, so the
					// loop goes on with the next one.
					try
					{
						visuMObj = APEnvironment.ObjectMgr.GetObjectToRead(vis.ProjectHandle, vis.ObjectGuid);

						if (visuMObj != null)
						{
							xmlwriter.WriteStartElement("Visualization");
							xmlwriter.WriteAttributeString("name", visuMObj.Name);

							IVisualObject visu = visuMObj.Object as IVisualObject;
							if (visu != null)
							{
								FlatVisualElementList flatList = new FlatVisualElementList(visu.VisualElemList);
								DescriptionTreeCache cache = new DescriptionTreeCache(flatList);

								foreach (FlatVisualElementEntry entry in flatList)
								{
									IVisualElem5 ve5 = entry.Element as IVisualElem5;
									if (ve5 != null)
									{
										ITypeNodeTree tree = cache.GetTypeNodeTree(ve5.Identification);
										// Must come before the member loop: FindPathToID asserts
										// that a tree is set and searches only this element's
										// tree.
										typeNodePathVisitor.CurrentTypeNodeTree = tree;

										IVisualElemMemberList list = ve5.MemberList;

										xmlwriter.WriteStartElement("VisualElemMemberList");

										foreach (IVisualElemMember member in list)
											DumpVisualElemMember(xmlwriter, member, typeNodePathVisitor);

										xmlwriter.WriteEndElement();
									}
								}
							}

							xmlwriter.WriteEndElement();
						}
					}
					catch (Exception) { }
				}
			}
			finally
			{
				progress.Finish();

				// Flushed and closed from the XML writer outward, so text buffered in each wrapper
				// reaches the file before the layer beneath it is closed.
				xmlwriter.Flush();
				streamWriter.Flush();
				authFile.Flush();

				xmlwriter.Close();
				streamWriter.Close();
				authFile.Close();
			}
		}

		void DumpVisualElemMember(XmlTextWriter xmlwriter, IVisualElemMember vem, TypeNodeIDToPathVisitor pathVisitor)
		{
			xmlwriter.WriteStartElement("VisualElemMember");

			xmlwriter.WriteAttributeString("id", vem.Id.ToString());
			// Looks the id up in the tree of the element being dumped; an id that matches no node
			// gives an empty path attribute.
			string path = pathVisitor.FindPathToID(vem.Id);
			xmlwriter.WriteAttributeString("path", path);

			if (vem.Value != null)
			{
				// Type-node values become nested child elements instead of a value attribute, and
				// only the node's children get elements, not the node itself.
				if (vem.Value is ITypeNode)
				{
					TypeNodeXMLDumpVisitor typeNodeVisitor = new TypeNodeXMLDumpVisitor(xmlwriter, 
					                                                                   pathVisitor, 
					                                                                   vem.Value as ITypeNode);
					typeNodeVisitor.Visit();
				}
				else
					xmlwriter.WriteAttributeString("value", vem.Value.ToString());
			}
			else
			{
				// A null value is written as the literal text null, which reads the same as a
				// value whose ToString returns "null".
				xmlwriter.WriteAttributeString("value", "null");
			}

			xmlwriter.WriteEndElement();
		}

		IMetaObjectStub[] GetAllVisualizationStubs()
		{
			int projHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

			Guid[] guids = APEnvironment.ObjectMgr.GetAllObjects(projHandle);
			List<IMetaObjectStub> objectList = new List<IMetaObjectStub>();

			foreach (Guid guid in guids)
			{
				IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(projHandle, guid);

				// Keeps objects whose type is VisualObject or a subclass; every other project
				// object is skipped.
				if (typeof(VisualObject).IsAssignableFrom(stub.ObjectType))
					objectList.Add(stub);
			}

			return objectList.ToArray();
		}

		#endregion
	}
}
