/*
 * Hands out the project converter factories and raises the events around a project conversion. The
 * factory list is created once, on first use, through APEnvironment, and is then searched by type
 * GUID. Subscribers to the before and after events are kept in two weak multicast delegates. The
 * Raise methods invoke these only when a subscriber list exists. Callers raise the begin event
 * before converting and the end event afterwards, passing any failure.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ObjectManager
{
    internal class ProjectConverterFactoryManager : IProjectConverterFactoryManager2
    {
        #region Members

        /// <summary>
        /// Lazy defers creating the factories until Factories or GetFactory is first read, then
        /// reuses the same sequence; with the default mode, concurrent first reads still create it
        /// only once.
        /// </summary>
        private readonly System.Lazy<IEnumerable<IProjectConverterFactory>> _factories = new System.Lazy<IEnumerable<IProjectConverterFactory>>(() => { return APEnvironment.CreateProjectConverterFactories(); });
        private WeakMulticastDelegate _ehBeforeProjectConversion;
        private WeakMulticastDelegate _ehAfterProjectConversion;
        #endregion


        #region IProjectConverterFactoryManager
        public IProjectConverterFactory[] Factories
        {
            get
            {
                // ToArray copies the sequence, so each call returns a fresh array and changes to
                // it do not affect the cached list.
                return _factories.Value.ToArray();
            }
        }


        public IProjectConverterFactory GetFactory(Guid factoryGuid)
        {
            // Reads each factory's GUID from its TypeGuidAttribute and compares it with the
            // requested one, returning the first match or null when none matches.
            return _factories.Value.FirstOrDefault(f => TypeGuidAttribute.FromObject(f).Guid == factoryGuid);
        }


        /// <summary>
        /// Raise event before a project file is converted to the currently installed release.
        /// </summary>
        public void RaiseBeginProjectConversion(IProjectConverter converter, int nProjectHandle)
        {
            if (converter == null)
            {
                throw new ArgumentNullException(nameof(converter));
            }
            // A null field means nobody has subscribed, so no event arguments are built.
            if (_ehBeforeProjectConversion != null)
            {
                ProjectBeforeImportEventArgs e = new ProjectBeforeImportEventArgs(converter, nProjectHandle);
                _ehBeforeProjectConversion.Invoke(this, e);
            }
        }


        /// <summary>
        /// Raise event after a project file is converted to the currently installed release.
        /// </summary>
        public void RaiseEndProjectConversion(IProjectConverter converter, int nProjectHandle, Exception exProblem)
        {
            if (converter == null)
            {
                throw new ArgumentNullException(nameof(converter));
            }
            if (_ehAfterProjectConversion != null)
            {
                ProjectAfterImportEventArgs e = new ProjectAfterImportEventArgs(converter, nProjectHandle, exProblem);
                // Here the converter, not this manager, is passed as the sender, and exProblem
                // reaches the handlers unchanged.
                _ehAfterProjectConversion.Invoke(converter, e);
            }
        }


        /// <summary>
        /// Occurs before a project file is converted to the currently installed release.
        /// </summary>
        public event ProjectBeforeImportEventHandler BeforeProjectConversion
        {
            add
            {
                _ehBeforeProjectConversion = WeakMulticastDelegate.CombineUnique(_ehBeforeProjectConversion, value);
            }
            remove
            {
                _ehBeforeProjectConversion = WeakMulticastDelegate.Remove(_ehBeforeProjectConversion, value);
            }
        }


        /// <summary>
        /// Occurs after a project file has been converted to the currently installed release.
        /// </summary>
        public event ProjectAfterImportEventHandler AfterProjectConversion
        {
            add
            {
                _ehAfterProjectConversion = WeakMulticastDelegate.CombineUnique(_ehAfterProjectConversion, value);
            }
            remove
            {
                _ehAfterProjectConversion = WeakMulticastDelegate.Remove(_ehAfterProjectConversion, value);
            }
        }
        #endregion
    }
}
