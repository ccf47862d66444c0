using System;
using System.Collections.Generic;

namespace Lanrovel.PlcDesigner.SafetyParameterList.Contracts
{
    /// <summary>
    /// The safety parameter lists that are open in an editor. Once a device has saved its parameter sets
    /// (the LES adapter's save dialog), SaveSafetyParameter has each of them store its editor's safety
    /// parameter set in the project.
    /// </summary>
    public sealed class SafetyParameterListContainer
    {
        private readonly List<Action> storeActions = new List<Action>();

        public static SafetyParameterListContainer Instance { get; } = new SafetyParameterListContainer();

        /// <summary>An open list: the action stores its editor's parameter set in the project.</summary>
        public void Add(Action storeSafetyParameter)
        {
            lock (storeActions)
            {
                storeActions.Add(storeSafetyParameter);
            }
        }

        /// <summary>The list's editor is closed.</summary>
        public void Remove(Action storeSafetyParameter)
        {
            lock (storeActions)
            {
                storeActions.Remove(storeSafetyParameter);
            }
        }

        /// <summary>Each open list stores its safety parameter set in the project.</summary>
        public void SaveSafetyParameter()
        {
            Action[] actions;
            lock (storeActions)
            {
                actions = storeActions.ToArray();
            }
            foreach (Action storeSafetyParameter in actions)
            {
                storeSafetyParameter();
            }
        }
    }
}
