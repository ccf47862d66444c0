using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Configuration.Contracts.Model;

namespace Lanrovel.Implementations.Configuration
{
    /// <summary>
    /// Wraps the appSettings section of one configuration file. A list is stored as a count under
    /// the key plus one entry per item, key0, key1 and so on.
    /// </summary>
    public class ConfigurationValues : IConfigurationValues
    {

        #region Variables

        private readonly ITracing tracing;
        private readonly System.Configuration.Configuration configuration;
        private readonly KeyValueConfigurationCollection values;

        #endregion

        #region Constructor

        public ConfigurationValues(System.Configuration.Configuration configuration)
        {
            if (configuration == null)
            {
                throw new ArgumentNullException("configuration");
            }
            this.configuration = configuration;
            values = configuration.AppSettings.Settings;
            tracing = SystemManager.GetTracing(this);
        }

        #endregion

        #region Methods - Public 

        /// <summary>
        /// Determines whether the specified Key exists in the configuration.
        /// </summary>
        /// <param name="key">the Key.</param>
        /// <returns>
        ///   <c>true</c> if the specified key contains; otherwise, <c>false</c>.
        /// </returns>
        public bool Contains(string key)
        {
            // Missing keys give a null element, so false here.
            bool result = values[key] != null;
            return result;
        }

        /// <summary>
        /// Sets a value in the configuration.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        public void SetValue(string key, string value)
        {
            tracing.EnterMethod(key, value);
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }
            if (values != null)
            {
                // Removing first turns Add into replace, so an existing key gets the new value
                // rather than a duplicate.
                values.Remove(key);
                values.Add(key, value);
            }
            tracing.LeaveMethod();
        }

        /// <summary>
        /// Gets the value with the given key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>Null or the value for the given key.</returns>
        public string GetValue(string key)
        {
            tracing.EnterMethod(key);
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }

            KeyValueConfigurationElement element = values[key];
            if (element != null)
            {
                return element.Value;
            }

            return null;
        }

        /// <summary>
        /// Sets a list of values under a particular key in the configuration.
        /// </summary>
        /// <param name="key">The key under which the list should be stored in the configuration.</param>
        /// <param name="listOfValues">The list of values.</param>
        public void SetList(string key, IEnumerable<string> listOfValues)
        {
            tracing.EnterService(key, listOfValues);
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }

            if (listOfValues == null)
            {
                throw new ArgumentNullException("listOfValues");
            }

            // The old count says how many numbered entries to clear; e.g. old count 5 and new list
            // of 2 removes key0..key4 so no stale key2..key4 remain.
            int oldCount = 0;
            string oldCountString = GetValue(key);
            if (oldCountString != null)
            {
                // A non-numeric count under the key throws FormatException.
                oldCount = Int32.Parse(oldCountString, CultureInfo.InvariantCulture);
            }

            for (int i = 0; i < oldCount; i++)
            {
                values.Remove(key + i.ToString(CultureInfo.InvariantCulture));
            }
            values.Remove(key);

            int n = 0;
            foreach (string value in listOfValues)
            {
                SetValue(key + n.ToString(CultureInfo.InvariantCulture), value);
                n++;
            }
            // The count is written last, after every item is stored.
            SetValue(key, n.ToString(CultureInfo.InvariantCulture));

            tracing.LeaveService();
        }

        /// <summary>
        /// Gets the list of values from the configuration for the given key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>A list of strings.</returns>
        public IList<string> GetList(string key)
        {
            tracing.EnterService(key);
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }

            int count = 0;
            string countString = GetValue(key);
            if (countString != null)
            {
                count = Int32.Parse(countString, CultureInfo.InvariantCulture);
            }

            // A count of 0 or a missing key gives an empty list; a missing item entry adds null.
            List<string> values = new List<string>(count);
            for (int i = 0; i < count; i++)
            {
                string value = GetValue(key + i.ToString(CultureInfo.InvariantCulture));
                values.Add(value);
            }
            tracing.LeaveService(values);
            return values;
        }

        /// <summary>
        /// Saves this instance.
        /// </summary>
        public void Save()
        {
            // Writes the file only; without this call changes stay in memory.
            configuration.Save();
        }
        #endregion
    }
}
