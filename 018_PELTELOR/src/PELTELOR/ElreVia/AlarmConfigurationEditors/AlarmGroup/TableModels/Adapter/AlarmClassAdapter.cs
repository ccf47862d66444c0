/*
 * Supplies the values shown in an alarm's alarm-class cell. Three fixed placeholder adapters
 * report a class that cannot be shown, each with its own localized text, no icon and Available
 * false. The fourth adapter wraps a real alarm class object together with its alarm and project
 * handle. Whenever the held object has lost its meta object, that adapter fetches the class again
 * from the alarm, so Name and Available describe the class as it is when read, not as it was when
 * the cell value was built. The class-column renderer uses Available for problem indication and
 * Icon for drawing.
 */
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;
using System.Drawing;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels.Adapter
{
    /// <summary>
    /// The table node returns this one when looking up the alarm's class throws
    /// AlarmClassNotFoundException.
    /// </summary>
    internal sealed class NotFoundAlarmClassAdapter : IAlarmClassAdapter
    {
        #region IAlarmClassAdpater Members

        public string Name
        {
            get { return Strings.NoFound_Text; }
        }

        public bool Available
        {
            get { return false; }
        }

        public Icon Icon
        {
            get { return null; }
        }

        #endregion
    }

    /// <summary>
    /// The table node returns this one when its owning model reports that no alarm classes exist at
    /// all.
    /// </summary>
    internal sealed class NotAvailableAlarmClassAdapter : IAlarmClassAdapter
    {
        #region IAlarmClassAdpater Members

        public string Name
        {
            get { return Strings.NotAvailable_Text; }
        }

        public bool Available
        {
            get { return false; }
        }

        public Icon Icon
        {
            get { return null; }
        }

        #endregion
    }

    /// <summary>
    /// The table node returns this one when the alarm has no class assigned, that is, when the
    /// class lookup returns null.
    /// </summary>
    internal sealed class NotSelectedAlarmClassAdapter : IAlarmClassAdapter
    {
        #region IAlarmClassAdpater Members

        public string Name
        {
            get { return Strings.PleaseSelect_Text; }
        }

        public bool Available
        {
            get { return false; }
        }

        public Icon Icon
        {
            get { return null; }
        }

        #endregion
    }

    internal sealed class DefaultAlarmClassAdapter : IAlarmClassAdapter
    {
        /// <summary>
        /// Not readonly, because ReloadAlarmClassIfNecessary replaces it when a fresh lookup
        /// succeeds.
        /// </summary>
        private IAlarmClassObject _alarmClass;
        private IAlarm _alarm;
        private string _stNamespace = string.Empty;
        private int _iProjectHandle = -1;

        /// <summary>
        /// Sets the alarmClass member variable. 
        /// </summary>
        /// <param name="alarmClass">
        /// the alerm class
        /// </param>
        internal DefaultAlarmClassAdapter(IAlarmClassObject alarmClass, IAlarm alarm, int iProjectHandle)
        {
            // The assert only runs in debug builds; Name and Available cast this object to IObject
            // and read MetaObject, so a null here would fail there instead.
            System.Diagnostics.Debug.Assert(null != alarmClass, "DefaultAlarmClassAdapter needs a valid IAlarmClassObject instance");
            _alarmClass = alarmClass;
            _alarm = alarm;
            _iProjectHandle = iProjectHandle;
        }

        /// <summary>
        /// A null MetaObject is taken to mean the held object is stale, so the class is looked up
        /// again from the alarm with the stored project handle. If that lookup throws
        /// InvalidObjectGuidException, the old object stays, and Name and Available then report the
        /// class as not found.
        /// </summary>
        private void ReloadAlarmClassIfNecessary()
        {
            if (null == ((IObject) _alarmClass).MetaObject)
            {
                try
                {
                    _alarmClass = _alarm.GetAlarmClass(_iProjectHandle);
                }
                catch (InvalidObjectGuidException)
                {
                    // Don't care, alarm class is not available at present
                }
            }
        }

        #region AlarmClassAdapter Members

        public string Name
        {
            get 
            {
                ReloadAlarmClassIfNecessary();

                if (null == ((IObject) (_alarmClass)).MetaObject)
                {
                    return Strings.NoFound_Text;
                }

                string stAlarmClassName = string.Empty;
                // The alarm's full class name is preferred when the alarm implements IAlarm4 and
                // the name is not empty; otherwise the meta object's own name is used.
                IAlarm4 alarm4 = _alarm as IAlarm4;
                if (alarm4 != null && !string.IsNullOrEmpty(alarm4.FullAlarmClassName))
                    stAlarmClassName = alarm4.FullAlarmClassName;
                else
                    stAlarmClassName = ((IObject)_alarmClass).MetaObject.Name;


                return stAlarmClassName;
            }
        }

        public bool Available
        {
            get 
            {
                ReloadAlarmClassIfNecessary();

                return null != ((IObject) (_alarmClass)).MetaObject;
            }
        }

        public Icon Icon 
        {
            get
            {
                // No reload happens here, so the icon is determined from whatever class object is
                // held at the moment.
                Icon icon = AlarmTreeTableModel.DetermineIcon(_alarmClass);
                return icon;
            }
        }

        #endregion
    }
}
