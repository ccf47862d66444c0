/*
 * Holds, as constant strings, the XML element names for the static analysis tool: a root, a
 * settings section with an auto-perform entry, and lists of rules, naming conventions and metrics
 * with their fields. The class is abstract and has only constants, so it is used through its type
 * name. Some constants share a value, such as "Name" and "Id", so the same element name appears
 * under several entry kinds.
 */
using System;

namespace PELTELOR.ElreVia.StaticAnalysisManager
{
	//--------------------------------------------------------------------------
	public abstract class XmlStrings
	{
		public const string TAG_STATIC_ANALYSIS = "ElreViaStaticAnalysisTool";
		public const string TAG_SETTINGS = "Settings";
		public const string TAG_AUTOPERFORM = "AutoPerform";
		public const string TAG_RULES = "Rules";
		public const string TAG_RULE = "Rule";

		public const string TAG_RULEID = "Id";
		public const string TAG_RULENAME = "Name";
		public const string TAG_ACTIVATED = "Activated";
		public const string TAG_WARNING = "Warning";

		public const string TAG_NAMINGCONVENTIONS = "NamingConventions";
		public const string TAG_NAMINGCONVENTION = "NamingConvention";
		public const string TAG_NAMINGCONVENTIONNAME = "Name";
		public const string TAG_NAMINGCONVENTIONID = "Id";
		public const string TAG_PREFIX = "Prefix";

		public const string TAG_METRICS = "Metrics";
		public const string TAG_METRIC = "Metric";
		public const string TAG_METRICSNAME = "Name";
		public const string TAG_METRICSGUID = "Guid";
		public const string TAG_LOWERLIMIT = "LowerLimit";
		public const string TAG_UPPERLIMIT = "UpperLimit";
	}

}
