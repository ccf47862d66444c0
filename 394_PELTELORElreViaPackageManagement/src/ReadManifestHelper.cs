/*
 * Parses sections of a package manifest into package references, target directory definitions and
 * components. Each reader first checks that the section holds only the expected child element
 * names and no attributes. It then walks the element children, skipping text and comment nodes,
 * and the first two readers reject duplicate ids with an XmlSchemaException.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using System.Xml.Schema;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using ELREVIA.InstallerIntegration;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PackageManagement
{
	static class ReadManifestHelper
	{
		internal static IEnumerable<IReferenceInformation> GetReferencedPackages(XmlElement packageReferenceDefinitionsElement)
		{
			// A missing section means no references, so callers get an empty list rather than
			// null.
			var result = new List<IReferenceInformation>();
			if (packageReferenceDefinitionsElement == null)
				return result;

			XmlHelper.CheckAllowedElementsNoAttributes(packageReferenceDefinitionsElement,"ReferencedPackage");

			foreach (XmlNode node in packageReferenceDefinitionsElement.ChildNodes)
			{
				if (node.NodeType == XmlNodeType.Element)
				{
					XmlHelper.CheckAllowedElementsNoAttributes((XmlElement)node, "ReferencedPackageId","ReferencedPackageVersionConstraint","ReferenceOptional");

					string id = XmlHelper.GetRequiredStringElement((XmlElement) node, "ReferencedPackageId");

					Guid guid;
					// Ids that parse as a Guid are rewritten in lowercase hyphenated form, so a
					// braced uppercase spelling and a plain lowercase one count as the same
					// reference; other ids are compared exactly, case included.
					if (Guid.TryParse(id, out guid))
						id = guid.ToString().ToLower();

					VersionConstraint versionConstraint = XmlHelper.GetRequiredVersionConstraintElement((XmlElement) node, "ReferencedPackageVersionConstraint");

					// Each new id is checked against every earlier one before it is added, so the
					// first duplicate aborts the whole parse.
					foreach (IReferenceInformation reference in result)
					{
						if (reference.Id == id)
							throw new XmlSchemaException(string.Format(Properties.Resources.DuplicatePackageReference, id));
					}

					// ReferenceOptional defaults to false when absent.
					bool optional = XmlHelper.GetOptionalBoolElement((XmlElement) node, "ReferenceOptional", false);

					result.Add(new ReferenceInformation(id, versionConstraint, optional));
				}
			}
			return result;
		}

		internal static TargetDirectoryDefinition[] GetTargetDefinitions(XmlElement targetDirectoryDefinitionsElement,Package package)
		{
			// The null-section check runs before the package check, so a null package is tolerated
			// when there is nothing to read.
			if (targetDirectoryDefinitionsElement == null)
				return new TargetDirectoryDefinition[0];

			if (package == null)
				throw new ArgumentNullException("package");

			var targetDefinitionList = new List<TargetDirectoryDefinition>();
			XmlHelper.CheckAllowedElementsNoAttributes(targetDirectoryDefinitionsElement, "TargetDirectoryDefinition");

			foreach (XmlNode node in targetDirectoryDefinitionsElement.ChildNodes)
			{
				if (node.NodeType == XmlNodeType.Element)
				{
					var targetDefinition = new TargetDirectoryDefinition((XmlElement)node, package);
					foreach (var td in targetDefinitionList)
					{
						if (targetDefinition.Id == td.Id)
							throw new XmlSchemaException(string.Format(Properties.Resources.DuplicateTargetDirectoryDefinition, targetDefinition.Id));
					}

					targetDefinitionList.Add(targetDefinition);
				}
			}
			return targetDefinitionList.ToArray();
		}

        internal static IComponent[] GetComponents(XmlElement componentsElement, Package package)
		{
			// Unlike the other readers, a missing components section is an error rather than an
			// empty result.
			if (componentsElement == null)
				throw new ArgumentNullException("componentsElement");
			if (package == null)
				throw new ArgumentNullException("package");

			XmlHelper.CheckAllowedElementsNoAttributes(componentsElement, "Component");

			var list = new List<Component>();
			foreach (XmlNode node in componentsElement.ChildNodes)
			{

				if (node.NodeType == XmlNodeType.Element)
				{
					var component = new Component((XmlElement)node,package,null);
					list.Add(component);
				}
			}
			return list.ToArray();
		}
	}	
}
