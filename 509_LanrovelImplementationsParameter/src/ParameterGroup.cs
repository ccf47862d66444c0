/*
 * Decides whether a device parameter belongs to a named group read from the device's description
 * data. The constructor injects services and then loads the group once. Loading splits the group
 * into explicit code and index ids, plus inclusive ranges over code numbers and index numbers.
 * IsParameterInGroup checks the explicit ids first and then the ranges matching the id's kind.
 * GetGroupParameters filters a sequence through that check.
 */
using System.Collections.Generic;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using DorsaVo;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;

namespace Lanrovel.Implementations.Parameter
{
    internal class ParameterGroup
    {
        /// <summary>
        /// Explicit members from both the codes and the objects lists, stored together as CodeId or
        /// IndexId values.
        /// </summary>
        private readonly List<ParameterId> parameterRefs = new List<ParameterId>();
        /// <summary>
        /// Ranges over code numbers, consulted only when the parameter's id is a CodeId.
        /// </summary>
        private readonly List<Range> codeRanges = new List<Range>();
        private readonly List<Range> indexRanges = new List<Range>();

        public ParameterGroup(IDevice device, string name)
        {
            Device = device;
            Name = name;
            // Must run before ReadGroupDescription, which reads the injected LxdDescriptionManager
            // property.
            SystemManager.InjectServices(this);
            ReadGroupDescription();
        }

        public IDevice Device { get; }
        public string Name { get; }

        [Dependency]
        public ILxdDescriptionManager LxdDescriptionManager { get; set; }

        private void ReadGroupDescription()
        {
            var lxd = this.LxdDescriptionManager.GetLxd(this.Device);
            // With no description or no matching group, all three lists stay empty, so every
            // parameter is reported as outside the group.
            if (lxd == null)
            {
                return;
            }

            var parameterGroup = lxd.ParameterGroupList.GetParameterGroup(this.Name);
            if (parameterGroup == null)
            {
                return;
            }

            foreach (var code in parameterGroup.Codes)
            {
                this.parameterRefs.Add(new CodeId(code.Number, code.SubCode));
            }

            foreach (var codeRange in parameterGroup.CodeRanges)
            {
                this.codeRanges.Add(new Range(codeRange.MinCodeNumber, codeRange.MaxCodeNumber));
            }

            foreach (var index in parameterGroup.Objects)
            {
                this.parameterRefs.Add(new IndexId(index.Index, index.SubIndex));
            }

            foreach (var indexRange in parameterGroup.ObjectRanges)
            {
                this.indexRanges.Add(new Range(indexRange.MinIndex, indexRange.MaxIndex));
            }
        }

        public bool IsParameterInGroup(IParameter parameter)
        {
            if (parameter is null)
            {
                return false;
            }

            foreach (var parameterRef in this.parameterRefs)
            {
                if (parameter.Id == parameterRef)
                {
                    return true;
                }
            }

            // Ranges test only the code or index number, so any subcode or subindex inside the
            // range matches; e.g. a range 100..200 accepts code 150 with any subcode.
            if (parameter.Id is CodeId codeId)
            {
                foreach (var range in this.codeRanges)
                {
                    if (range.IsInRange(codeId.Code))
                    {
                        return true;
                    }
                }
            }

            if (parameter.Id is IndexId indexId)
            {
                foreach (var range in this.indexRanges)
                {
                    if (range.IsInRange(indexId.Index))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Keeps the input order; a null element is dropped because IsParameterInGroup returns
        /// false for it.
        /// </summary>
        public List<IParameter> GetGroupParameters(IEnumerable<IParameter> parameters)
        {
            var result = new List<IParameter>();

            foreach (var parameter in parameters)
            {
                if (this.IsParameterInGroup(parameter))
                {
                    result.Add(parameter);
                }
            }

            return result;
        }

        private class Range
        {
            public Range(int min, int max)
            {
                Min = min;
                Max = max;
            }

            public int Min { get; }
            public int Max { get; }

            public bool IsInRange(int number)
            {
                // Both bounds are inclusive: for Range(10, 20), 10 and 20 match and 21 does not.
                return number >= Min && number <= Max;
            }
        }
    }
}
