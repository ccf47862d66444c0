/*
 * Builds the diff subtree for a container's network-variable properties: one group with a leaf per
 * property, whose setter writes the value back through the same accessor. The protocol-name leaf
 * gets child leaves for the parameters of the protocol's library, which is found through the
 * container's parent application object. Before those parameters are read, all pre-compile
 * contexts are enforced under a progress operation that cannot be aborted. Each lookup that comes
 * back null or empty ends with no parameter children rather than an error.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.GVLEditor
{
    [TypeGuid("{d703aa5b-7108-456e-8efd-07676102fa99}")]
    public class NetVarPropertiesDiffViewerHelper : INetVarPropertiesDiffViewerHelper
    {
        /// <summary>
        /// This is a direct cast, so it throws InvalidCastException if the utilities object does
        /// not implement both interfaces.
        /// </summary>
        internal static IPreCompileUtilities6 PreCompileUtilities6 => (IPreCompileUtilities6)((ILanguageModelUtilities) APEnvironment.LanguageModelUtilities).PreCompileUtils;

        public INetVarMetaDataNode CreateRootNode(string stName)
        {
            // The root uses IObject as its container type, and typed leaves come from
            // AddNetVarNodes with their own container type.
            return new ParentGvlMetaDataNode<IObject>(stName);
        }

        internal static INetVarMetaDataNode AddNetVarNodes<TNetVarPropContainer>(TNetVarPropContainer instance,
            NetVarPropertiesAccessor<TNetVarPropContainer> accessor) where TNetVarPropContainer : class, IObject
        {
            // No properties means no subtree, and the caller then adds nothing.
            INetVarProperties4 properties = accessor(instance);
            if (properties == null)
                return null;

            // Either null or a list of parameter leaves; the node constructor treats null as no
            // children.
            var networkSettings = CreateNetworkSettings(instance, accessor);
            var result = new ParentGvlMetaDataNode<TNetVarPropContainer>(Strings.Node_NetVarProperties,
                new[]
                {
                    new GVLMetaDataNode<TNetVarPropContainer, string>(Strings.Node_NVP_ProtocolName, properties.ProtocolName, networkSettings, (i, v) => accessor(i).ProtocolName = v, true)
                });
            result.Add(Strings.Node_NVP_TaskName, properties.TaskName, (i, v) => accessor(i).TaskName = v);
            result.Add(Strings.Node_NVP_ListIdentifier, properties.ListIdentifier, (i, v) => accessor(i).ListIdentifier = v);
            // No setter is given, so Enabled is shown but can never be taken from the other side.
            result.Add(Strings.Node_NVP_Enabled, properties.Enabled);
            result.Add(Strings.Node_NVP_Acknowledge, properties.Acknowledge, (i, v) => accessor(i).Acknowledge = v);
            result.Add(Strings.Node_NVP_Checksum, properties.Checksum, (i, v) => accessor(i).Checksum = v);
            result.Add(Strings.Node_NVP_PackVariables, properties.PackVariables, (i, v) => accessor(i).PackVariables = v);
            result.Add(Strings.Node_NVP_TransmitCyclic, properties.TransmitCyclic, (i, v) => accessor(i).TransmitCyclic = v);
            result.Add(Strings.Node_NVP_TransmitOnChange, properties.TransmitOnChange, (i, v) => accessor(i).TransmitOnChange = v);
            result.Add(Strings.Node_NVP_TransmitOnEvent, properties.TransmitOnEvent, (i, v) => accessor(i).TransmitOnEvent = v);
            result.Add(Strings.Node_NVP_Interval, properties.Interval, (i, v) => accessor(i).Interval = v);
            result.Add(Strings.Node_NVP_MinimumGap, properties.MinimumGap, (i, v) => accessor(i).MinimumGap = v);
            result.Add(Strings.Node_NVP_EventVariable, properties.EventVariable, (i, v) => accessor(i).EventVariable = v);
            result.Add(Strings.Node_NVP_ImportFileName, properties.ImportFileName, (i, v) => accessor(i).ImportFileName = v);
            // These slot setters write the slot Guids through the INetVarProperties3 interface.
            result.Add(Strings.Node_NVP_TaskEndSlot, properties.guidTaskEndSlot, (i, v) => ((INetVarProperties3) accessor(i)).guidTaskEndSlot = v);
            result.Add(Strings.Node_NVP_TaskStartSlot, properties.guidTaskStartSlot, (i, v) => ((INetVarProperties3) accessor(i)).guidTaskStartSlot = v);
            return result;
        }

        private static IList<INetVarMetaDataNode> CreateNetworkSettings<TNetVarPropContainer>(TNetVarPropContainer instance, NetVarPropertiesAccessor<TNetVarPropContainer> accessor) where TNetVarPropContainer : class, IObject
        {
            INetVarProperties4 properties = accessor(instance);
            if (properties == null)
                return null;
            // Without a protocol name there is no library to look up.
            if (string.IsNullOrWhiteSpace(properties.ProtocolName))
                return null;

            IMetaObject metaObject = instance.MetaObject;
            // A container with an empty parent Guid gets no parameter leaves, because the library
            // comes from the parent application object.
            if (metaObject.ParentObjectGuid == Guid.Empty)
                return null;
            var applicationObject = APEnvironment.ObjectMgr.GetObjectToRead(metaObject.ProjectHandle, metaObject.ParentObjectGuid)?.Object as IApplicationObject2;
            if (applicationObject == null)
                return null;
            INetVarLibrary netVarLibrary = applicationObject.InsertLibrary(properties.ProtocolName);
            if (netVarLibrary == null)
                return null;

            // Runs before Parameter is read, under its own progress operation.
            EnforceLanguageModel();

            if (netVarLibrary.Parameter == null || netVarLibrary.Parameter.Length == 0)
                return null;

            var result = new List<INetVarMetaDataNode>(netVarLibrary.Parameter.Length);

            foreach (INetVarParameter parameter in netVarLibrary.Parameter)
            {
                string name = parameter.Name;
                string value;
                // A parameter with no stored value shows its default through DefaultValuePattern,
                // and a stored null becomes an empty string when the leaf is built.
                if (!properties.GetParameterValue(name, out value))
                    value = string.Format(Strings.DefaultValuePattern, parameter.DefaultValue);

                // name is declared inside the loop, so each setter writes its own parameter; if
                // the accessor returns null at write time, nothing is written.
                NetVarPropertySetter<TNetVarPropContainer, string> setter =
                    (i, v) =>
                    {
                        INetVarProperties4 props = accessor(i);
                        props?.SetParameterValue(name, v);
                    };

                result.Add(new GVLMetaDataNode<TNetVarPropContainer, string>(parameter.Name, value ?? "", setter));
            }

            return result;
        }

        private static void EnforceLanguageModel()
        {
            // Finish sits in finally, so the operation is closed even when enforcing throws;
            // Abortable is set to false before the work starts.
            IProgressCallback progressCallback = APEnvironment.Engine.StartLengthyOperation();
            try
            {
                progressCallback.Abortable = false;
                PreCompileUtilities6.EnforcePresenceOfAllPreCompileContexts(progressCallback);
            }
            finally
            {
                progressCallback.Finish();
            }
        }
    }
}
