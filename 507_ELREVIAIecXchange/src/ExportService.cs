/*
 * Writes a set of export objects as one XML document to a caller-supplied stream. Export checks
 * the configuration, raises an exporting event for each marked object, and flattens the object
 * trees into a dictionary. Each parentless object then writes itself under a Project root element.
 * Empty default-namespace declarations are stripped, and exported events for the same marked
 * objects close the sequence.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;

namespace ELREVIA.IecXchange
{
	[TypeGuid("{C89721D0-ED25-4DEF-9385-27C21E5EC368}")]
	public class ExportService : IIecXchangeExportService
	{
		#region IIecXchangeExportService implementation
		public IIecXchangeExportObject CreateExportObject(IPSNode psNode)
		{
			return AbstractIecXchangeExportObject.CreateObject(null, psNode);
		}
		public IIecXchangeExportSettings CreateExportSettings()
		{
			return new ExportSettings();
		}
		[SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Keep everything closely related in one place")]
		public void Export(ExportServiceConfiguration config)
		{
			// Settings are optional; a null value falls back to a new ExportSettings with both
			// flags false.
			IIecXchangeExportSettings expSettings = config.Settings ?? CreateExportSettings();
			if(config.Objects == null)
			{
				throw new ArgumentNullException("config", "Objects");
			}
			if(config.Stream == null)
			{
				throw new ArgumentNullException("config", "Stream");
			}
			if(config.Reporter == null)
			{
				throw new ArgumentNullException("config", "Reporter");
			}
			// This runs before any XML is built, so a handler that reports an exception stops the
			// export with nothing written to the stream.
			RaiseExportingEvent(config.Objects.Where(o => o.MarkedForExport));
			LDictionary<AbstractIecXchangeExportObject, object> objectDict = new LDictionary<AbstractIecXchangeExportObject, object>();
			// The dictionary serves as a set: every object and all its descendants become keys,
			// and an object reached twice is stored once.
			CollectObjects(config.Objects, objectDict);
			// create export tree
			List<AbstractIecXchangeExportObject> exportTree = new List<AbstractIecXchangeExportObject>();
			// Only objects with no Parent get an Export call here; collected descendants receive
			// none from this method.
			foreach(AbstractIecXchangeExportObject ne in objectDict.Keys)
			{
				if(ne.Parent == null)
				{
					exportTree.Add(ne);
				}
			}
			// export
			XDocument xdoc = new XDocument();
			XElement root = new XElement(IecXchangeNamespaces.NS_DEFAULT + "Project",
				new XAttribute(XNamespace.Xmlns + "xsi", IecXchangeNamespaces.NS_XSI.NamespaceName),
				new XAttribute(IecXchangeNamespaces.NS_XSI + "schemaLocation", "www.iec.ch/public/TC65SC65BWG7TF10 IEC61131_10_Ed1_0.xsd"),
				new XAttribute("schemaVersion", "1.0"));
			xdoc.Add(root);
			foreach(AbstractIecXchangeExportObject item in exportTree)
			{
				item.Export(root, expSettings, config.Reporter);
			}

			// Only direct children of the root are inspected; empty xmlns attributes deeper in the
			// tree are left for the text pass below.
			foreach(var bill in root.Elements())
			{
				if (bill.HasAttributes)
				{
					foreach (var item in bill.Attributes())
					{
						if (item.Name.LocalName.ToUpper() == "xmlns".ToUpper() && item.Value == string.Empty)
						{
							item.Remove();
						}
					}
				}
			}

			string fileName = string.Empty;
			if (config.Stream is FileStream fs)
				fileName = fs.Name;

			// Closing the XmlTextWriter also closes config.Stream, so the caller's stream is
			// unusable after Export returns.
			XmlTextWriter writer = new XmlTextWriter(config.Stream, Encoding.UTF8)
			{ Formatting = Formatting.Indented };
			xdoc.WriteTo(writer);
			writer.Flush();
			writer.Close();


			// For a FileStream, the written file is read back by name and every literal '
			// xmlns=""' is deleted, e.g. '<Types xmlns="">' becomes '<Types>'; other streams keep
			// the writer's output as is.
			if (!string.IsNullOrEmpty(fileName))
			{
				string text = AuthFile.ReadAllText(fileName);
				Console.WriteLine($"Replacing ' xmlns=\"\"' {new Regex(" xmlns=\"\"").Matches(text).Count} times in file '{fileName}'...");
				text = text.Replace(" xmlns=\"\"", string.Empty);
				AuthFile.WriteAllText(fileName, text);
			}

			RaiseExportedEvent(config.Objects.Where(o => o.MarkedForExport));
		}
		#endregion

		#region Events
		private void RaiseExportingEvent(IEnumerable<IIecXchangeExportObject> objects)
		{
			foreach(IIecXchangeExportObject obj in objects)
			{
				// The first handler-reported exception is rethrown, so later objects get no
				// exporting event.
				ObjectCancelEventArgs e = new ObjectCancelEventArgs(obj.ProjectHandle, obj.ObjectGuid, -1);
				APEnvironment.ObjectMgr.RaiseObjectExporting(this, e);
				if(e.Exception != null)
				{
					throw e.Exception;
				}
			}
		}
		private void RaiseExportedEvent(IEnumerable<IIecXchangeExportObject> objects)
		{
			foreach(IIecXchangeExportObject obj in objects)
			{
				ObjectEventArgs e = new ObjectEventArgs(obj.ProjectHandle, obj.ObjectGuid, -1);
				APEnvironment.ObjectMgr.RaiseObjectExported(this, e);
			}
		}
		#endregion

		#region Helper methods
		/// <summary>
		/// Walks the trees depth first and treats a null collection as empty; an object that is not
		/// an AbstractIecXchangeExportObject aborts with an ArgumentException naming it.
		/// </summary>
		private static void CollectObjects(IEnumerable<IIecXchangeExportObject> objects, IDictionary<AbstractIecXchangeExportObject, object> objectDict)
		{
			if(objects != null)
			{
				foreach(IIecXchangeExportObject obj in objects)
				{
					AbstractIecXchangeExportObject abstractObject = obj as AbstractIecXchangeExportObject;
					if(abstractObject == null)
					{
						throw new ArgumentException("Unknown IIecXchangeExportObject implementation for '" + obj.Name + "'", "objects");
					}
					objectDict[abstractObject] = null;
					CollectObjects(obj.Children, objectDict);
				}
			}
		}
		#endregion
	}
}
