/*
 * Builds the argument object for creating an integrated visualization of a visu within an
 * application of the primary project. The shorter CreateInstance overload delegates to the longer
 * one, which checks that a primary project exists and that the application is one of its objects,
 * finds the application's visual manager and, only if one exists, assembles online, message, style
 * and data objects around a generated visualization instance. The wiring is order dependent:
 * external methods and the online manager are given the visualization instance only after it has
 * been created. When no visual manager is found the result is null.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.VisualEditor.IntegratedVisu;
using PELTELOR.ElreVia.VisualEditor.Styles;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// Implementation of <see cref="IVisualisationFactoryCreateArgumentsBuilder"/> (and <see cref="IVisualisationFactoryCreateArgumentsBuilder2"/>)
    /// </summary>
    [TypeGuid("{CDCCF494-F482-4413-AE9F-9A3C842A0E8C}")]
    public sealed class VisualisationFactoryCreateArgumentsBuilder : IVisualisationFactoryCreateArgumentsBuilder2
    {
        /// <inheritdoc />
        public IVisualisationFactoryCreateArguments CreateInstance(int nProjectHandle, Guid gdVisu, Guid gdApplication)
        {
            // Without a separate search application the application itself is used for visu
            // searches.
            return CreateInstance(nProjectHandle, gdVisu, gdApplication, gdApplication);
        }

        /// <inheritdoc />
        public IVisualisationFactoryCreateArguments CreateInstance(int nProjectHandle, Guid gdVisu, Guid gdApplication, Guid gdVisuSearchApplication)
        {
            if(APEnvironment.Engine.Projects.PrimaryProject == null)
                throw new InvalidOperationException("A primary project is necessary for creating IVisualisationFactoryCreateArguments");
            int nPrimaryProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

            // The application is looked up in the primary project, not in the project given by
            // nProjectHandle.
            if (!APEnvironment.ObjectMgr.ExistsObject(nPrimaryProjectHandle, gdApplication))
                throw new InvalidOperationException("A valid reference to an application is necessary for creating IVisualisationFactoryCreateArguments");

            VisualisationFactoryCreateArguments retVal = null;
            Guid gdVisuManager = Utilities.FindVisualManager(nPrimaryProjectHandle, gdApplication);
            // With no visual manager for the application nothing is built and null is returned.
            if (gdVisuManager != Guid.Empty)
            {
                var assemblyFactory = _generatedAccess.GetObjectFactory();
                var settingsManager = new VisuSettingsManager(nPrimaryProjectHandle, gdVisuManager);
                var onlineMgr = APEnvironment.CreateVisuGeneratedOnlineMgr();
                var messageMgr = APEnvironment.CreateVisuGeneratedMessageMgr();
                // The message manager is bound to the caller's project and visu, while settings
                // and styles come from the primary project.
                messageMgr.Initialize(nProjectHandle, gdVisu);
                var externalMethods = new RequiredExternalMethods(onlineMgr, messageMgr, assemblyFactory, gdApplication);
                var stylesWrapper = VisuStylesWrapper.CreateForOnlineMode(nPrimaryProjectHandle, gdVisuManager, assemblyFactory);
                Debug.Assert(stylesWrapper != null, "stylesWrapper != null");
                var visualizationInstance = _generatedAccess.CreateVisualizationInstance(settingsManager, externalMethods, onlineMgr, stylesWrapper);
                var visualizationData = APEnvironment.CreateVisuGeneratedVisualizationData();
                visualizationInstance.VisualizationData = visualizationData;
                // Styles are passed to the data object only when it supports IVisualizationData4.
                if(visualizationData is IVisualizationData4 visualizationData4)
                    visualizationData4.VisualizationStyle = stylesWrapper;
                var onlineVarRefFactory = APEnvironment.CreateVisuGeneratedOnlineVarRefCreateArgumentsFactory();
                onlineVarRefFactory.Initialize(gdApplication);
                visualizationData.SetOnlineVarRefCreateArgumentsFactory(onlineVarRefFactory);
                // External methods were created before the instance existed, so the instance is
                // attached to them here, followed by initialization of the online manager.
                externalMethods.VisualizationInstance = visualizationInstance;
                ((IVisuOnlineManagerInitialized)onlineMgr).Initialize(gdApplication, visualizationInstance, messageMgr);
                var elementFactory = _generatedAccess.GetElementFactory();
                var enumValueLookup = _generatedAccess.GetEnumValueLookup();
                retVal = new VisualisationFactoryCreateArguments(nPrimaryProjectHandle, nProjectHandle, gdVisu, gdApplication, gdVisuSearchApplication,
                    visualizationInstance, elementFactory, assemblyFactory, enumValueLookup, visualizationInstance.GlobalContext, onlineMgr, messageMgr);
            }
            return retVal;
        }

        /// <summary>
        /// One generated-access object, set up for integrated visualization, serves every
        /// CreateInstance call on this builder.
        /// </summary>
        private VisualizationGeneratedAccess _generatedAccess = new VisualizationGeneratedAccess(VisualizationGeneratedUsageType.IntegratedVisualization);
    }
}
