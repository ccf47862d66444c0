/*
 * Ties one process data Id to its optional input usage and output usage, and carries both through
 * XML reading, validation, writing and deep copying. Each of these operations handles the input
 * side first, then the output side, and skips a side that is null.
 */
using Iodd.Abstractions;
using System;
using System.Xml;

namespace Iodd.ApplicationConfiguration
{
	/// <summary>
	/// Usage of one process data (by Id): its input and its output usage, either may be absent.
	/// </summary>
	public class PdUsage
	{
		public const string ConstProcessDataUsage = "ProcessDataUsage";
		public const string ConstId = "Id";

		public PdUsage(string id, PdInUsage pdInUsage, PdOutUsage pdOutUsage)
		{
			Id = id;
			ProcessDataInUsage = pdInUsage;
			ProcessDataOutUsage = pdOutUsage;
		}

		internal PdUsage(PdUsage original)
		{
			// A null original leaves Id null, and Validate later reports it as missing.
			if (original == null)
				return;

			Id = original.Id;
			if (original.ProcessDataInUsage != null)
				ProcessDataInUsage = new PdInUsage(original.ProcessDataInUsage);
			if (original.ProcessDataOutUsage != null)
				ProcessDataOutUsage = new PdOutUsage(original.ProcessDataOutUsage);
		}

		public string Id { get; }

		public PdInUsage ProcessDataInUsage { get; set; }

		public PdOutUsage ProcessDataOutUsage { get; set; }

		/// <summary>
		/// Returns null when the Id is missing.
		/// </summary>
		public static PdUsage Read(XmlElement xmlPdUsage)
		{
			if (xmlPdUsage == null)
				return null;

			string id = xmlPdUsage.GetAttribute(ConstId);
			// An element without an Id attribute is dropped. The in and out children are read only
			// after that check, and a missing child reaches their Read as null.
			if (string.IsNullOrEmpty(id))
				return null;

			return new PdUsage(id,
				PdInUsage.Read(xmlPdUsage.SelectSingleNode(PdInUsage.ConstProcessDataInUsage) as XmlElement),
				PdOutUsage.Read(xmlPdUsage.SelectSingleNode(PdOutUsage.ConstProcessDataOutUsage) as XmlElement));
		}

		/// <summary>
		/// A null description checks this usage alone.
		/// </summary>
		public string Validate(PdDescription pdDescription)
		{
			if (string.IsNullOrEmpty(Id))
				return "Missing or empty Id in " + GetType().Name;

			if (ProcessDataInUsage != null)
			{
				// When a description is given, an input usage needs an input description. When
				// none is given, null is passed on and the usage is checked on its own.
				if (pdDescription != null && pdDescription.PdiInDescription == null)
					return GetType().Name + " " + Id + ": Missing process data in description";
				string result = ProcessDataInUsage.Validate(pdDescription?.PdiInDescription);
				if (result != null)
					return GetType().Name + " " + Id + ": " + result;
			}

			if (ProcessDataOutUsage != null)
			{
				// The output side follows the same rule against PdiOutDescription and is checked
				// only when the input side has passed.
				if (pdDescription != null && pdDescription.PdiOutDescription == null)
					return GetType().Name + " " + Id + ": Missing process data out description";
				string result = ProcessDataOutUsage.Validate(pdDescription?.PdiOutDescription);
				if (result != null)
					return GetType().Name + " " + Id + ": " + result;
			}

			return null;
		}

		internal static void Write(PdUsage pdUsage, XmlDocument cfgXmlDocument, XmlElement parentElement)
		{
			XmlElement xmlPdUsage = cfgXmlDocument.CreateElement(ConstProcessDataUsage);
			parentElement.AppendChild(xmlPdUsage);
			// The Id attribute is written even when it is null or empty, so Validate should run
			// before writing.
			xmlPdUsage.SetAttribute(ConstId, pdUsage.Id);

			if (pdUsage.ProcessDataInUsage != null)
				PdInUsage.Write(pdUsage.ProcessDataInUsage, cfgXmlDocument, xmlPdUsage);
			if (pdUsage.ProcessDataOutUsage != null)
				PdOutUsage.Write(pdUsage.ProcessDataOutUsage, cfgXmlDocument, xmlPdUsage);
		}

		public void ReInitializeGenericData()
		{
			ProcessDataInUsage?.ReInitializeGenericData();
			ProcessDataOutUsage?.ReInitializeGenericData();
		}
	}
}
