/*
 * Carries one documentation topic and its content text, plus a per-instance map from project
 * identifiers to strings that starts empty and cannot be replaced.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DocExport;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualObject
{
	public class DocumentationContribution : IDocumentationContribution
	{
		public DocumentationContribution(string topic)
		{
			Topic = topic;
		}

		public string Topic
		{
			get;
			set;
		}

		public string Content
		{
			get;
			set;
		}

		public IDictionary<Guid, string> ProjectRelationships { get; } = new LDictionary<Guid, string>();
	}
}
