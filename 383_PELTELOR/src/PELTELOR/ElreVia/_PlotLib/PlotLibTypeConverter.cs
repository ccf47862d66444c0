using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;

namespace PELTELOR.ElreVia._PlotLib
{
    #region PlotLibTypeConverter
    /// <summary>
    /// Turns sampled values into floats for plotting and back into the configured target type.
    /// </summary>
    public class PlotLibTypeConverter
    {
        protected Type m_type;
        protected Type m_lastType;
        protected TypeConverter m_tc;
        /// <summary>
        /// Number text is always formatted with en-US rules, so the decimal separator is a dot
        /// whatever the machine culture.
        /// </summary>
        protected CultureInfo m_culture = new CultureInfo("en-US");
        protected bool m_bUnsigned;

        #region Construction
        /// <summary>
        /// Initializes a new instance of the PlotLibTypeConverter class.
        /// </summary>
        public PlotLibTypeConverter()
        {
            m_type = typeof(float);
            m_lastType = m_type;
            m_tc = TypeDescriptor.GetConverter(m_type);
        }

        public PlotLibTypeConverter(Type type)
        {
            if (type == null) throw new ArgumentNullException();
            m_type = type;
            m_lastType = m_type;
            m_tc = TypeDescriptor.GetConverter(m_type);
        }

        #endregion

        #region Functions
        /// <summary>
        /// Converts an object to a float.
        /// </summary>
        /// <param name="n">The object.</param>
        /// <returns>The float.</returns>
        virtual public float ConvertToNumber(object n)
        {
            try
            {
                // Booleans are plotted as 1 for true and 0 for false without using a converter.
                if (n.GetType().Equals(typeof(bool)))
                    return (((bool)n == true) ? 1 : 0);
                else
                {
                    // The converter is cached for the last seen type and looked up again only when
                    // the value type changes.
                    if (!n.GetType().Equals(m_lastType))
                    {
                        m_lastType = n.GetType();
                        m_tc = TypeDescriptor.GetConverter(m_lastType);
                        if (!m_tc.CanConvertTo(typeof(float)))
                        {
                            // If the new type cannot convert to float, the cache goes back to the
                            // configured type and the value is plotted as 0.
                            m_lastType = m_type;
                            m_tc = TypeDescriptor.GetConverter(m_type);
                            return 0.0f;
                        }
                    }
                    // A null value, or a failing conversion, ends in the catch and gives 0.
                    return (float)m_tc.ConvertTo(n, typeof(float));
                }
            }
            catch
            {
                return (float)0.0;
            }
        }
        
        /// <summary>
        /// Converts an object to another object.
        /// </summary>
        /// <param name="n">The object.</param>
        /// <returns>The other object.</returns>
        virtual public object ConvertBackToObject(object n)
        {
            try
            {
                // The converter is chosen from the value itself and targets the configured type;
                // on failure the input is returned unchanged.
                return TypeDescriptor.GetConverter(n).ConvertTo(n, m_type);
            }
            catch (Exception ex)
            {
                Debug.Assert(false, "Convert Error", ex.Message);
                return n;
            }
        }

        /// <summary>
        /// Converts a float to a string.
        /// </summary>
        /// <param name="n">The value.</param>
        /// <returns>The string.</returns>
        virtual public string ConvertFromFloatToString(float n)
        {
            return n.ToString(m_culture.NumberFormat);
        }

        /// <summary>
        /// Converts an unsigned long to a string.
        /// </summary>
        /// <param name="n">The unsigned long.</param>
        /// <returns>The string.</returns>
        public virtual string ConvertFromUlongToString(ulong n)
        {
            // The base class has no unsigned support; a derived class must override this if
            // Unsigned can be true.
            Debug.Assert(false, "Convert Error");
            return string.Empty;
        }
        #endregion

        #region Properties
        /// <summary>
        /// True if the converter uses an unsigned type.
        /// </summary>
        public bool Unsigned
        {
            get { return m_bUnsigned; }
        }
        #endregion
    }
    #endregion
}
