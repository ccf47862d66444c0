/*
 * Exposes two boolean options and three setters, for general information, hierarchical properties
 * and text encoding.
 */
using PELTELOR.ElreVia.VisualObject;
using System.Text;

namespace PELTELOR.ElreVia.VisualElemRepository.Html5Controls
{
	internal interface IHtml5ControlParseSink
	{
		bool IncludeComments { get; }

		bool IncludeEncoding { get; }

		void SetGeneralInformation(IHtml5ControlGeneralInformation ident);

		void SetHierarchicalProperties(IHierarchicalProperties hierarchicalProperties);

		void SetEncoding(Encoding encoding);
	}
}
