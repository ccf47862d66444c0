namespace PELTELOR.ElreVia.VisualObject
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using PELTELOR.ElreVia.VisualObject.CodeGeneration;
    using PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete;
    using CompilerVersions = PELTELOR.ElreVia.VisualObject.CodeGeneration.CompilerVersions;

    /// <summary>
    /// This is a part of class <see cref="VisualManagerObject"/>: the POUs the manager writes for its target and web
    /// visualization clients.
    /// </summary>
    public partial class VisualManagerObject
    {
        /// <summary>
        /// Writes the start visualization's init function block __StartVisu_Init_&lt;manager&gt;, which
        /// Visu__VisualManager__GVL__2 instantiates as g_VisuManagerStartVisu2 under the same condition: its FB_Init
        /// hands each client's start visualization to the start visualization manager (VisuStartVisuHelper) and,
        /// with a single target visualization, sets that client's start visualization (with the compile checks that
        /// it exists and is instantiated).
        /// Left out: the web visualization's start page (webvisuStartHtmPath, embedded web visualizations), the remote
        /// target visualization and the change to the start visualization at logout; the runtime library calls that
        /// would take them are given by no file.
        /// </summary>
        private void GenerateTargetAndWebVisuPous(LanguageModelMixture lmmixture, ICollection<TargetVisuClientInfo> targetVisus, bool hasWebVisus,
            ILibraryIdentifiers idents, bool bChangeToStartVisu, HMIClientInfo remoteTargetVisu, string webvisuStartHtmPath, bool hasEmbeddedWebVisus,
            ClientsCollection clients)
        {
            bool bSingleTargetVisu = targetVisus.Count == 1;
            if (!bSingleTargetVisu && !CompilerVersions.LT_V33 && Utilities.GetCurrentVisuElemBaseVersion() < new Version(3, 5, 16, 0))
                return;
            string stStartVisu = bSingleTargetVisu ? targetVisus.First().ViewSettings.StartVisu : null;
            lmmixture.XmlWriter.WriteRaw(VisuStartVisuHelper.GenerateLanguageModelSnippet(CreateStartVisuInitPou(),
                string.Format("__StartVisu_Init_{0}", GetPOUName()), stStartVisu ?? string.Empty, MessageGuidPragma, idents,
                _metaObject.ProjectHandle, ApplicationGuid, clients, bSingleTargetVisu));
        }
    }
}
