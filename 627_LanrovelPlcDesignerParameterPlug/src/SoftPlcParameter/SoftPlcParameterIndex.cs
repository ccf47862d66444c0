/*
 * Index parameter that carries only an index and a subindex and exposes them through the
 * engineering IIndexParameter contract. The constructor builds one SoftPlcParameterId from the two
 * numbers. Id returns that instance, and IndexText and DisplayName both return its text, so all
 * three stay consistent for the lifetime of the object.
 */
using System;

using Lanrovel.Engineering.Communication.Contracts.Model;

namespace Lanrovel.PlcDesigner.Parameter.Plugin.SoftPlcParameter
{
    internal class SoftPlcParameterIndex : Lanrovel.Engineering.Parameter.Contracts.Model.IIndexParameter
    {
        private int index;
        private int subIndex;
        private SoftPlcParameterId softPlcParameterId;

        /// <summary>
        /// Index and subindex are stored as given, with no range check, so the id text is produced
        /// for any values.
        /// </summary>
        public SoftPlcParameterIndex(int index, int subIndex)
        {
            this.index = index;
            this.subIndex = subIndex;
            softPlcParameterId = new SoftPlcParameterId(index, subIndex);
        }

        public string DisplayCode
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public int Index
        {
            get
            {
                return index;
            }
        }

        public string IndexText
        {
            get
            {
                return softPlcParameterId.IdString;
            }
        }

        public int SubIndex
        {
            get
            {
                return subIndex;
            }
        }

        public string TId
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Every instance reports itself as readable, writable and writable online, regardless of
        /// index.
        /// </summary>
        public Lanrovel.Engineering.Parameter.Contracts.Model.ParameterAttributes Attributes
        {
            get
            {
                return Lanrovel.Engineering.Parameter.Contracts.Model.ParameterAttributes.ReadWrite | Lanrovel.Engineering.Parameter.Contracts.Model.ParameterAttributes.WriteOnline;
            }
        }

        public Lanrovel.Engineering.Parameter.Contracts.Model.IParameterValue DefaultValue
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public string DisplayName
        {
            get
            {
                return softPlcParameterId.IdString;
            }
        }

        public string FullName
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public Lanrovel.Engineering.Parameter.Contracts.Model.ParameterId Id
        {
            get
            {
                return softPlcParameterId;
            }
        }

        public Lanrovel.Engineering.Communication.Contracts.Model.ItemDataType ItemDataType
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// No option object is attached to these parameters.
        /// </summary>
        public Lanrovel.Engineering.Parameter.Contracts.Model.IParameterOption Option
        {
            get
            {
                return null;
            }
        }

        public string Unit
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public Type ValueDataType
        {
            get
            {
                throw new NotImplementedException();
            }
        }
    }
}
