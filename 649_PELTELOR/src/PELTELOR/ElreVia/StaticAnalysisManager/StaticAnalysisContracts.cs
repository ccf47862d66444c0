// The static analysis contracts (declared by no part): the manager, its participators, rules, naming
// conventions, metrics and messages; written from their callers in this part.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.StaticAnalysisManager
{
   /// <summary>The static analysis manager: a system instance that gathers the participators' rules.</summary>
   [ReleasedInterface]
   public interface IStaticAnalysisManager
   {
      bool PerformStaticAnalysis { get; set; }
      Dictionary<uint, IStaticAnalysisRule> Rules { get; }
      Dictionary<uint, INamingConvention> NamingConventions { get; }
      List<IStandardMetric> Metrics { get; }
      int ErrorCount { get; }
      int WarningCount { get; }
      void AddError(string stError, Severity severity, ISourcePosition position, bool bShowIcon);
      void AddError(IStaticAnalysisRule rule, ISourcePosition position, string stError);
      void AddError(INamingConvention nc, ISourcePosition position, string stError);
   }

   [ReleasedInterface]
   public interface IStaticAnalysisManager2 : IStaticAnalysisManager
   {
      IStaticAnalysisUtilities Utilities { get; }
      IStandardMetric GetMetric(Guid guidMetric);
      bool ExecutingMetricsCommand { get; set; }
      bool AddMessage(IStaticAnalysisMessage message);
   }

   [ReleasedInterface]
   public interface IStaticAnalysisManager3 : IStaticAnalysisManager2
   {
      bool Configure(XmlDocument xmlDoc);
   }

   /// <summary>A plug-in that brings rules, naming conventions or metrics and runs them around a build.</summary>
   [ReleasedInterface]
   public interface IStaticAnalysisParticipator
   {
      bool LightVersion { get; }
      IDictionary<uint, IStaticAnalysisRule> Rules { get; }
      IList<IStandardMetric> Metrics { get; }
      IDictionary<uint, INamingConvention> NamingConventions { get; }
      void AddMetricsResults(Dictionary<ISignature, Dictionary<Guid, IMetricResult>> results);
      void ExecuteBeforeCompile(Guid guidApplication);
      void ExecuteAfterCompile(Guid guidApplication);
      void ExecuteAfterLocation(Guid guidApplication);
      void ExecuteAfterGenerateCode(Guid guidApplication);
   }

   /// <summary>A participator that brings its own pages into the static analysis settings.</summary>
   [ReleasedInterface]
   public interface IStaticAnalysisParticipator2 : IStaticAnalysisParticipator
   {
      IStaticAnalysisPage[] GetConfigurationPages();
   }

   /// <summary>A page of a participator in the static analysis settings.</summary>
   [ReleasedInterface]
   public interface IStaticAnalysisPage
   {
      string Caption { get; }
      Control Control { get; }
      void Refill();
      void Save();
      void Print(List<string> stlLines);
      void WriteXml(XmlTextWriter xmlWriter);
      void ReadXml(XmlNode xmlNode);
   }

   [ReleasedInterface]
   public interface IStaticAnalysisRule
   {
      uint Id { get; }
      uint ParentId { get; }
      string Name { get; }
      bool Active { get; set; }
      bool Warning { get; set; }
      string[] GetPLCopenIds();
      bool CanEdit { get; }
      bool Edit(UserControl parentControl);
      void Reset();
      bool Load(IOptionKey key);
      bool Store(IOptionKey key);
      void WriteXml(XmlTextWriter xmlWriter);
      void ReadXml(XmlNode xmlNodeRule);
   }

   [ReleasedInterface]
   public interface IStaticAnalysisRule2 : IStaticAnalysisRule
   {
   }

   [ReleasedInterface]
   public interface INamingConvention
   {
      uint Id { get; }
      uint ParentId { get; }
      string Name { get; }
      string Prefix { get; set; }
      bool Load(IOptionKey key);
      bool Store(IOptionKey key);
      void WriteXml(XmlTextWriter xmlWriter);
      void ReadXml(XmlNode xmlNode);
   }

   /// <summary>A metric: its limits are texts as the user typed them, read as numbers where set.</summary>
   [ReleasedInterface]
   public interface IStandardMetric
   {
      Guid MetricGuid { get; }
      string Name { get; }
      string ColumnHeader { get; }
      bool Active { get; set; }
      string LowerLimit { get; }
      string UpperLimit { get; }
      bool GetLowerLimit(out float fLimit);
      bool GetUpperLimit(out float fLimit);
      bool SetLowerLimit(string stLimit);
      bool SetUpperLimit(string stLimit);
      void LimitChanged(IMetricResult result);
      void Reset();
      bool Load(IOptionKey key);
      bool Store(IOptionKey key);
      void WriteXml(XmlTextWriter xmlWriter);
   }

   [ReleasedInterface]
   public interface IMetricResult
   {
      string Value { get; }
      bool OutOfLimit { get; }
      bool GetValue(ref float fValue);
   }

   /// <summary>A message of the static analysis, shown in its own category of the message view.</summary>
   [ReleasedInterface]
   public interface IStaticAnalysisMessage : IMessage4
   {
   }

   /// <summary>What a naming attribute of a declaration ('naming' := 'on' / 'off' / 'omit') asks for.</summary>
   public enum NamingAttribute
   {
      None,
      On,
      Off,
      Omit
   }

   [ReleasedInterface]
   public interface IStaticAnalysisUtilities
   {
      bool IsRuleDisabled(IVariable var, uint uiRuleId);
      bool IsRuleDisabled(ISignature sign, uint uiRuleId);
      ICollection<uint> GetDisabledRuleIds(ISignature sign, ISignature signParent);
      ICollection<uint> GetDisabledIds(IVariable var);
      bool AnalyseVariable(IVariable variable, ISignature sign);
      bool AnalyseSignature(ISignature sign, IScope scope, Guid guidApplication, bool bIncludeLibrarySignatures);
      NamingAttribute GetNamingAttribute(ISignature sign, ISignature signParent);
      NamingAttribute GetNamingAttribute(IVariable var);
   }
}
