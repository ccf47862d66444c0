/*
 * Returns a FileRef node that points to a local file. Unless CheckUniqueFileRef reports the entry
 * as existing, it also records a File entry under that language's node in the context's Files
 * section.
 */
using System;
using PELTELOR.ElreVia.DeviceRepository;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	// 'FileRef' does not use a Template. FileRefs will be added on 'Strings Saving'
	internal class FileRefBuilder : BuilderBase, IBuilderFileRef
	{
		public FileRefBuilder(BuilderContext context, string stLanguage, string stFileRefType, string stIdentifier, string stFileName)
			: base(context)
		{
			if (string.IsNullOrEmpty(stLanguage))
				stLanguage = "en";

			// Only the "local" type is accepted; null or any other value throws.
			if (stFileRefType == null || stFileRefType != "local")
				throw new ArgumentOutOfRangeException("stFileRefType");

			if (string.IsNullOrEmpty(stIdentifier))
				throw new ArgumentNullException("stIdentifier");

			if (string.IsNullOrEmpty(stFileName))
				throw new ArgumentNullException("stFileName");

			bool bExists = CheckUniqueFileRef(stLanguage, stIdentifier, stFileName);

			string stResult;
			// English entries set the default file name per identifier, and the first one
			// registered wins. Other languages show that English name. For example, en "a.pdf"
			// then de "b.pdf" for the same identifier gives a FileRef text of "a.pdf", while the
			// de File entry lists "b.pdf".
			if (stLanguage == "en") {
				stResult = stFileName;

				if (!_context.FileDefaults.ContainsKey(stIdentifier))
					_context.FileDefaults.Add(stIdentifier, stFileName);
			}
			else {
				_context.FileDefaults.TryGetValue(stIdentifier, out stResult);
				if (stResult == null)
					stResult = stFileName;
			}

			_xmlElement = new NodeBuilder("FileRef", stResult);
			// The name attribute carries the file namespace, e.g. "localFiles:manual".
			_xmlElement.AddStringAttribute("name", context.FileNamespace + ":" + stIdentifier);

			if (bExists)
				return;

			// Build File
			NodeBuilder xmlFile = new NodeBuilder("File");
			xmlFile.AddStringAttribute("identifier", stIdentifier);
			xmlFile.AddStringAttribute("fileref", stFileRefType);
			xmlFile.AppendChild("LocalFile", stFileName);

			// Add File
			NodeBuilder xmlLanguage = null;
			_context.FileLanguages.TryGetValue(stLanguage, out xmlLanguage);
			if (xmlLanguage == null) {
				xmlLanguage = new NodeBuilder("Language");
				xmlLanguage.AddStringAttribute("lang", stLanguage);
				_context.Files.AppendChild(xmlLanguage);
				_context.FileLanguages.Add(stLanguage, xmlLanguage);
			}

			xmlLanguage.AppendChild(xmlFile);
		}

	}
}
