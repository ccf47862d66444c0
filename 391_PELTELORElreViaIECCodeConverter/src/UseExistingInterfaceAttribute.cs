/*
 * Interface-level attribute storing a single interface name, returned unchanged by Interface.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.IECCodeConverter
{
	[AttributeUsage(AttributeTargets.Interface, Inherited=false)]
    [ReleasedClass]
	public class UseExistingInterfaceAttribute : Attribute
    {
        private string _stInterface;

        /// <summary>
        /// The name is stored as given, without checks; null is accepted.
        /// </summary>
        public UseExistingInterfaceAttribute(string stInterface)
        {
            _stInterface = stInterface;
        }

        public string Interface
        {
            get
            {
                return _stInterface;
            }
        }
    }
}
