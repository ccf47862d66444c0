using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Xml.Serialization;
using Lanrovel.Datalogger.Core.HelperClasses;
using Lanrovel.Engineering.DataLogger.Contracts.Model;
using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;

namespace Lanrovel.Datalogger.Core
{
    /// <summary>
    /// Represents a channel of the data logger sytem.
    /// </summary>
    public class Channel : IChannel, IComparable
    {
        #region Fields

        private Color curveColor;
        private bool curveInverse;
        private IVariable variable;
        private double yPosition;
        private short channelNumber;
        private double offsetYInternValue;
        /// <summary>
        /// Starts at 1 so the amplitude has a value when the constructor finds no slider entry
        /// above the data-type range.
        /// </summary>
        private double divYInternValue = 1;
        private CurvePoints curvePointCollection;
        private int bitNumber;
        private bool bitMeaning;
        private List<double> possibleDivYSliderValues;
        private List<double> possibleDivYSliderInternValues;
        private double userDecimalPosition;
        private int maximumDivYSliderIndex;
        private int actualDivYSliderIndex;
        private bool isVisible = true;
        private Engineering.DataLogger.Contracts.Model.DeviceStatus error;
        private double? actualRangeMin, actualRangeMax;
        private List<object> curveYValues;
        private CurvePoints modifiedCurvePointCollection;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="Channel"/> class.
        /// </summary>
        /// <param name="channelNumber">The channel number.</param>
        /// <param name="variable">The <see cref="IVariable"/> assigned to the channel.</param>
        /// <param name="initialColor">The initial color.</param>
        public Channel(short channelNumber, IVariable variable, Color initialColor)
        {
            this.channelNumber = channelNumber;
            this.variable = variable;
            curvePointCollection = new CurvePoints(variable.SystemMappedDataType);
            modifiedCurvePointCollection = new CurvePoints(variable.SystemMappedDataType);
            curveYValues = new List<object>();

            if (this.variable != null)
            {
                SetDivYUserArray();
                // Keeps the slider list, decimal position, offset and amplitude following later
                // limit changes of the variable.
                this.variable.VariableUserLimitsChanged += OnVariableUserLimitsChanged;
            }

            #region Calculate initial channel paramters

            //calculate maximum amplitude based on loadability data type
            double maxPos = System.Math.Abs(Variable.DataTypeMaxValue);
            // The larger of the two data-type magnitudes is taken, so signed types are scaled by
            // whichever side reaches further.
            double maxNeg = System.Math.Abs(Variable.DataTypeMinValue);
            double maxValue = System.Math.Max(maxPos, maxNeg);
            //transform maximum to user value
            double maxUserAmplitude = Variable.TransformInternInUser(maxValue);
            this.actualRangeMax = null;
            this.actualRangeMin = null;

            //set base amplitude to the smallest div y slider value above the maximum amplitude.
            foreach (double entry in possibleDivYSliderValues)
            {
                // Strictly greater, so the initial amplitude is the first slider value above the
                // full data-type range in user units; if none is, DivYInternValue keeps its
                // initial 1.
                if (entry > (maxUserAmplitude))
                {
                    DivYInternValue = this.variable.TransformUserInIntern(entry, false);
                    break;
                }
            }

            //set offset Y
            this.offsetYInternValue = this.variable.TransformUserInIntern(0, false);

            this.curveColor = initialColor;
            #endregion Calculate initial channel paramters
        }

        #endregion Constructor

        /// <summary>
        /// Occurs when [user limits changed].
        /// </summary>
        public event System.EventHandler<Lanrovel.Engineering.DataLogger.Contracts.Model.PropertyChangedEventArgs> UserLimitsChanged;
        /// <summary>
        /// Occurs when [cursor values changes].
        /// </summary>
        public event System.EventHandler<Lanrovel.Engineering.DataLogger.Contracts.Model.PropertyChangedEventArgs> CursorValuesChanged;

        /// <summary>
        /// Retrieve a curve Value Ok by index .
        /// </summary>
        /// <param name="index">the index</param>
        /// <returns>true if it is ok , false otherwise.</returns>
        public bool GetCurveValueOkByIndex(int index)
        {
            // A point counts as OK only if it exists and its ValueOk is true.
            if (curvePointCollection != null && curvePointCollection[index] != null &&
                CurvePointCollection[index].ValueOk == true)
            {
                return true;
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="IChannel"/> should be visible or not.
        /// </summary>
        /// <value><c>true</c> if visible; otherwise, <c>false</c>.</value>
        public bool Visible
        {
            get { return this.isVisible; }
            set
            {
                this.isVisible = value;
            }
        }

        /// <summary>
        /// Gets or sets the curve point collection.
        /// </summary>
        /// <value>The curve point collection.</value>
        public CurvePoints CurvePointCollection
        {
            get { return this.curvePointCollection; }
            set { this.curvePointCollection = value; }
        }

        /// <summary>
        /// Gets the variable assigned to this <see cref="Channel"/>.
        /// </summary>
        /// <value>The variable assigned to this channel.</value>
        public IVariable Variable
        {
            get { return variable; }
        }

        /// <summary>
        /// Gets the number of the assigned <see cref="Channel"/>.
        /// </summary>
        /// <value>The channelnumber assigned to this object</value>
        public short ChannelNumber
        {
            get { return channelNumber; }
        }

        /// <summary>
        ///  Gets or sets the (vaild) Number of the bit assigned to this <see cref="Channel"/>.
        /// </summary>
        /// <value>the bit number.</value>
        public int BitNumber
        {
            get { return this.bitNumber; }
            set { this.bitNumber = value; }
        }

        /// <summary>
        /// Gets or sets the bit meaning.
        /// </summary>
        /// <value><c>true</c> if the bit value shoud be switched; otherwise <c>false</c>.</value>
        public bool BitMeaning
        {
            get { return this.bitMeaning; }
            set { this.bitMeaning = value; }
        }

        /// <summary>
        /// Gets or sets the curve color.
        /// </summary>
        /// <value>The curve color.</value>
        public System.Drawing.Color CurveColor
        {
            get { return this.curveColor; }
            set { this.curveColor = value; }
        }

        /// <summary>
        /// Gets or sets a value that shows if the initial y-curve values should be inverted or not.
        /// </summary>
        /// <value><c>true</c> if curve should be inverted; otherwise <c>false</c>.</value>
        public bool CurveInverse
        {
            get { return this.curveInverse; }
            set { this.curveInverse = value; }
        }

        /// <summary>
        /// Gets or sets the div Y intern value. This is the intern value. Decimal position depends on datatype. -> drives physical scaling on display
        /// </summary>
        /// <value>The div Y intern value.</value>
        public double DivYInternValue
        {
            get
            {
                return this.divYInternValue;
            }
            set
            {
                this.divYInternValue = value;
            }
        }

        /// <summary>
        /// Gets or sets the vertical scale position of this <see cref="Channel"/>.
        /// </summary>
        /// <value>The y position.</value>
        public double YPosition
        {
            get { return this.yPosition; }
            set { this.yPosition = value; }
        }

        /// <summary>
        /// Current offset value of Y (intern) value. Intern in means that the value is in raw format from retain bytes / next fieldbus (AIF)
        /// </summary>
        /// <value>The offset Y intern value.</value>
        public double OffsetYInternValue
        {
            get { return this.offsetYInternValue; }
            set { this.offsetYInternValue = value; }
        }

        /// <summary>
        /// Gets the user decimal position.
        /// </summary>
        /// <value>The user decimal position.</value>
        public double UserDecimalPosition
        {
            get { return this.userDecimalPosition; }
        }

        /// <summary>
        /// Gets the index of the maximum div Y slider.
        /// </summary>
        /// <value>The index of the maximum div Y slider.</value>
        public int MaximumDivYSliderIndex
        {
            get { return this.maximumDivYSliderIndex; }
        }

        /// <summary>
        /// Gets the index of the actual div Y slider.
        /// </summary>
        /// <value>The index of the actual div Y slider.</value>
        public int ActualDivYSliderIndex
        {
            get { return this.actualDivYSliderIndex; }
        }

        /// <summary>
        /// Value, which should be displayed as line value.
        /// </summary>
        public double? LineValue { get; private set; }

        /// <summary>
        /// Value, which should be displayed as ruler value.
        /// </summary>
        public double? RulerValue { get; private set; }

        /// <summary>
        /// Sets the cursor values of the curves.
        /// </summary>
        /// <param name="lineValue">Line value.</param>
        /// <param name="rulerValue">Ruler Value.</param>
        public void SetCursorValues(double? lineValue, double? rulerValue)
        {
            LineValue = lineValue;
            RulerValue = rulerValue;

            if (this.CursorValuesChanged != null)
            {
                CursorValuesChanged(this, new Lanrovel.Engineering.DataLogger.Contracts.Model.PropertyChangedEventArgs(Property.CursorValues, null));
            }
        }

        /// <summary>
        /// Gets the curve X value by index -> get(+) time based x value from curve point
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>The curve X value by index.</returns>
        public double GetCurveXValueByIndex(int index)
        {
            // A missing collection or point yields 0.0 instead of a value.
            if (curvePointCollection != null && curvePointCollection[index] != null)
            {
                return Convert.ToDouble(CurvePointCollection[index].ValueX, CultureInfo.InvariantCulture);
            }
            else
            {
                return 0.0;
            }
        }

        /// <summary>
        /// Gets the div Y user value.
        /// </summary>
        /// <value>The div Y user value.</value>
        public double DivYUserValue
        {
            get { return Variable.TransformInternInUser(DivYInternValue); }
        }

        /// <summary>
        /// Gets the original curve Y value.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>The value as a double.If the curve point Collection is empty it returns 0.</returns>
        public double GetOriginalCurveYValue(int index)
        {
            // Only a missing or empty collection is guarded; 0 is returned in that case.
            if (curvePointCollection == null || curvePointCollection.Count == 0)
            {
                return 0;
            }
            else
            {
                return Convert.ToDouble(this.curvePointCollection[index].ValueY, CultureInfo.InvariantCulture);
            }
        }

        [XmlIgnore]
        public ReadOnlyCollection<object> GetOriginalCurveYValues
        {
            get
            {
                if (curvePointCollection == null || curvePointCollection.Count == 0)
                {
                    return null;
                }
                else
                {
                    // The same list is cleared and refilled on every read, and the returned
                    // read-only wrapper views that list, so a collection obtained earlier changes
                    // when this property is read again. Null rather than an empty collection is
                    // returned when there are no points.
                    curveYValues.Clear();

                    for (int curvePointIndex = 0; curvePointIndex < curvePointCollection.Count; curvePointIndex++)
                    {
                        curveYValues.Add(Convert.ChangeType(curvePointCollection[curvePointIndex].ValueY, variable.SystemMappedDataType, CultureInfo.InvariantCulture));
                    }

                    return curveYValues.AsReadOnly();
                }
            }
        }

        [XmlIgnore]
        public ReadOnlyCollection<object> SortedGetOriginalCurveYValues
        {
            get
            {
                if (curvePointCollection == null || curvePointCollection.Count == 0)
                {
                    return null;
                }
                else
                {
                    Type valueType = variable.SystemMappedDataType;
                    int valueCount = curvePointCollection.Count;
                    // A fresh list per call, so collections returned earlier are not affected by
                    // later reads.
                    List<object> tempCurveYValues = new List<object>();

                    for (int curvePointIndex = 0; curvePointIndex < valueCount; curvePointIndex++)
                    {
                        // Every value is converted to SystemMappedDataType, so the default
                        // comparer used by Sort sees elements of one type.
                        tempCurveYValues.Add(Convert.ChangeType(curvePointCollection[curvePointIndex].ValueY, valueType, CultureInfo.InvariantCulture));
                    }

                    // Sort the collection before we return it - this is far more efficient than using the sorted list inside the WPF WaveformControl
                    tempCurveYValues.Sort();

                    return tempCurveYValues.AsReadOnly();
                }
            }
        }

        /// <summary>
        /// Gets the user curve Y value by index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>The user curve Y value by index.</returns>
        public double GetUserCurveYValueByIndex(int index)
        {
            int curveValue = 0;
            // Inversion is applied after the transform, mirroring the user value around zero
            // rather than around the data-type midpoint.
            if (CurveInverse) curveValue = -1; else { curveValue = 1; }
            return Lanrovel.Datalogger.Core.HelperClasses.Utility.TransformInternInUser
                (
                 Variable.DataTypeMinValue,
                 Variable.DataTypeMaxValue,
                 Variable.UserMinValue,
                 Variable.UserMaxValue,
                 Convert.ToDouble(this.curvePointCollection[index].ValueY, CultureInfo.InvariantCulture)
                ) * curveValue;
        }

        /// <summary>
        /// Specifies if and how many curve points are still available.
        /// </summary>
        /// <value>true if curve points are avalaible, otherwise false.</value>
        public bool HasCurvePoints
        {
            get
            {
                if ((curvePointCollection != null) && (curvePointCollection.Count > 0))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

        }

        /// <summary>
        /// Gets the offset Y user value.
        /// </summary>
        /// <value>The offset Y user value.</value>
        public double OffsetYUserValue
        {
            get { return variable.TransformInternInUser(OffsetYInternValue); }
        }

        /// <summary>
        /// Method for variable user limits changed event.
        /// </summary>
        public void VariableUserLimitsChanged()
        {
            // User units per raw count; for a -100..100 user range on a -32768..32767 data type
            // this is 200 / 65535 ≈ 0.00305.
            double stepSize = System.Math.Abs((variable.UserMaxValue - variable.UserMinValue) / (variable.DataTypeMaxValue - variable.DataTypeMinValue));

            userDecimalPosition = Utility.GetUserDecimalPosition(stepSize, variable.DefaultAfterComma);

            // The slider list is rebuilt first because the amplitude search at the end of this
            // method walks it.
            SetDivYUserArray();
            // An offset that rounds to zero at the new decimal position is snapped to the exact
            // intern equivalent of user zero, so rounding residue does not leave the curve
            // slightly off its baseline.
            if (Utility.GetRoundedValue(OffsetYUserValue, userDecimalPosition) == 0)
            {
                OffsetYInternValue = variable.TransformUserInIntern(0, false);
            }
            else
            {
                // The intern offset is read through the updated user limits and written back
                // through the same transform.
                OffsetYInternValue = variable.TransformUserInIntern(OffsetYUserValue, false);

            }

            // Subscribers are notified before the amplitude is re-snapped below, so they still
            // read the previous DivYInternValue.
            if (UserLimitsChanged != null)
            {
                UserLimitsChanged(this, new Lanrovel.Engineering.DataLogger.Contracts.Model.PropertyChangedEventArgs(Property.ValueAmplitude, null));
            }

            // Picks the smallest slider value at or above the current amplitude in the new user
            // scale; if none qualifies the amplitude stays unchanged.
            foreach (double entry in possibleDivYSliderValues)
            {
                double internAmplitudeValue = divYInternValue;
                if (entry >= variable.TransformInternInUser(internAmplitudeValue))
                {
                    DivYInternValue = variable.TransformUserInIntern(entry, false);
                    break;
                }
            }
        }

        /// <summary>
        /// Method for getting Valid digits.
        /// </summary>
        private double GetValidDigits()
        {
            double stepSize = System.Math.Abs((variable.UserMaxValue - variable.UserMinValue) / (variable.DataTypeMaxValue - variable.DataTypeMinValue));

            userDecimalPosition = Utility.GetUserDecimalPosition(stepSize, variable.DefaultAfterComma);

            return userDecimalPosition;
        }

        /// <summary>
        /// Method for setting Div Y user intervals.
        /// </summary>
        private void SetDivYUserArray()
        {
            // needed to set default Maximum Divider
            short user = -1;
            int check = 0;
            double maxOffsetUser;
            double resizeUser;
            double[] divUser = null;

            // GetValidDigits also refreshes userDecimalPosition as a side effect; its result is
            // the base that the 1-2-5 series multiplies by powers of ten.
            double maxMaximumValue = GetValidDigits();

            // The larger user limit magnitude is the ceiling the series has to pass.
            if (System.Math.Abs(variable.UserMaxValue) > System.Math.Abs(variable.UserMinValue))
            {
                maxOffsetUser = (System.Math.Abs(variable.UserMaxValue));
            }
            else
            {
                maxOffsetUser = (System.Math.Abs(variable.UserMinValue));
            }

            // if the Distance is Zero, make a value nonZero
            if (maxMaximumValue == 0)
            {
                // A zero base would make every entry 0, which never exceeds the non-negative limit
                // magnitude, so the loop below would not end.
                maxMaximumValue = 1;
            }

            resizeUser = maxMaximumValue;

            do
            {
                // Each pass grows the array by three slots; with user starting at -1 the first
                // pass gives length 3, then 6, 9 and so on, and user always ends on the last
                // filled index.
                Array.Resize<double>(ref divUser, user + 4);

                divUser[user + 1] = 1d * resizeUser * System.Math.Pow(10, check);
                user++;

                divUser[user + 1] = 2d * resizeUser * System.Math.Pow(10, check);
                user++;

                divUser[user + 1] = 5d * resizeUser * System.Math.Pow(10, check);
                user++;

                check++;
            }
            while (divUser[user - 1] <= (maxOffsetUser));

            possibleDivYSliderValues = new List<double>(divUser);
            // This is the count, one past the last valid index into the list.
            maximumDivYSliderIndex = possibleDivYSliderValues.Count;

            // Built index-aligned with the user list, each entry being its intern equivalent, so
            // an index found in one list applies to the other.
            possibleDivYSliderInternValues = new List<double>(possibleDivYSliderValues.Count);

            for (int internValues = 0; internValues < possibleDivYSliderValues.Count; internValues++)
            {
                possibleDivYSliderInternValues.Add(variable.TransformUserInIntern(possibleDivYSliderValues[internValues], false));
            }
        }

        /// <summary>
        /// Handles the <see cref="E:VariableUserLimitsChanged" /> event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnVariableUserLimitsChanged(object sender, EventArgs e)
        {
            VariableUserLimitsChanged();
        }
        /// <summary>
        /// Gets or sets the y scale position.
        /// </summary>
        /// <value>The y scale position.</value>
        public double YScalePosition
        {
            get
            {
                // Shares the yPosition field with YPosition, so setting either changes both.
                return this.yPosition;
            }
            set
            {
                this.yPosition = value;
            }
        }

        /// <summary>
        /// Gets the offset Y user value scaled.
        /// </summary>
        /// <value>The offset Y user value scaled.</value>
        public double OffsetYUserScaled
        {
            // The offset expressed in amplitude units: an offset of 25 with an amplitude of 10
            // gives 2.5.
            get { return this.OffsetYUserValue / this.DivYUserValue; }
        }

        /// <summary>
        /// Gets the possible div Y slider values.
        /// </summary>
        /// <value>The possible div Y slider values.</value>
        public ReadOnlyCollection<double> PossibleDivYSliderValues
        {
            get
            {
                if (possibleDivYSliderValues != null)
                    return possibleDivYSliderValues.AsReadOnly();
                else
                    return null;
            }
        }

        /// <summary>
        /// Gets or sets the error status of this <see cref="IChannel"/>.
        /// </summary>
        /// <value>The error.</value>
        public Engineering.DataLogger.Contracts.Model.DeviceStatus Error
        {
            get { return this.error; }

            set
            {
                this.error = value;
            }
        }

        /// <summary>
        /// Gets or sets the smallest sample value.
        /// </summary>
        /// <value>The actual range min.</value>
        public double? ActualRangeMin
        {
            get
            {
                return this.actualRangeMin;
            }

            set
            {
                this.actualRangeMin = value;
            }
        }

        /// <summary>
        /// Gets or sets the biggest sample value.
        /// </summary>
        /// <value>The actual range max.</value>
        public double? ActualRangeMax
        {
            get
            {
                return this.actualRangeMax;
            }

            set
            {
                this.actualRangeMax = value;
            }
        }

        /// <summary>
        /// Method for setting div Y slider intern value.
        /// </summary>
        /// <param name="index">The index.</param>
        public bool SetDivYSliderInternValue(int index)
        {
            // Writes the field directly and always returns true; index must lie within
            // PossibleDivYSliderValues.
            divYInternValue = variable.TransformUserInIntern(possibleDivYSliderValues[index], false);
            return true;
        }

        /// <summary>
        /// Method for setting div Y slider user value.
        /// </summary>
        /// <param name="sliderValue">The slider value.</param>
        public void SetDivYSliderUserValue(double sliderValue)
        {
            int sliderIndex = 0;
            // -1 selects an amplitude derived from the user limits instead of a given value.
            if (sliderValue == -1)
            {
                double maxPos = System.Math.Abs(variable.UserMaxValue);
                double maxNeg = System.Math.Abs(variable.UserMinValue);
                double maxValue;
                if (maxPos > maxNeg)
                {
                    maxValue = (maxPos);
                }
                else
                {
                    maxValue = (maxNeg);
                }

                foreach (double entry in possibleDivYSliderValues)
                {
                    // The index is advanced before the test, so it ends one past the first entry
                    // whose five-fold covers the larger limit magnitude. With 1,2,5,10,20,50...
                    // and limits -30..30, 10 × 5 = 50 is the first match at index 3, so index 4
                    // (value 20) is applied.
                    sliderIndex++;
                    if (maxValue <= entry * 5)
                    {
                        break;
                    }
                }
            }
            else
            {
                for(int checkForExistingValue = 0; checkForExistingValue < possibleDivYSliderInternValues.Count; checkForExistingValue++)
                {
                    // The exact match is tested against the user values, as is the distance
                    // measured in the fallback below.
                    if(possibleDivYSliderValues[sliderIndex] == sliderValue)
                    {
                        SetDivYSliderInternValue(sliderIndex);
                        return;
                    }

                    sliderIndex++;
                }

                sliderIndex = 0;
                double currentDistance;
                double minimumDistance = double.MaxValue;
                int indexOfMinimumDistance = 0;

                for (int i = 0; i < possibleDivYSliderValues.Count; i++)
                {
                    // Relative distance makes the choice independent of magnitude: for 15 between
                    // 10 and 20 the distances are 0.5 and 0.25, so 20 is picked. Strict less-than
                    // keeps the earlier index on a tie.
                    currentDistance = System.Math.Abs(1 - sliderValue / (possibleDivYSliderValues[sliderIndex]));
                    if (currentDistance < minimumDistance)
                    {
                        minimumDistance = currentDistance;
                        indexOfMinimumDistance = sliderIndex;
                    }
                    sliderIndex++;
                }
                sliderIndex = indexOfMinimumDistance;
            }

            SetDivYSliderInternValue(sliderIndex);
        }

        /// <summary>
        /// Interface method for CompareTo method implementation.
        /// </summary>
        /// <param name="obj">The obj.</param>
        /// <returns>Returns wether it is greater than (1) , less than (-1)
        /// or equal to zero(0) depending on the comparison between the two objects.
        /// </returns>
        public int CompareTo(object obj)
        {
            // Only the channel number takes part, so two channels with the same number compare as
            // equal whatever their other state.
            return this.channelNumber.CompareTo((obj as Channel).channelNumber);
        }

        #region Operators

        /// <summary>
        /// Implements the operator ==.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>
        /// The result of the operator.
        /// </returns>
        public static bool operator ==(Channel left, Channel right)
        {
            // Explicitly check if 'left' is a null object or else we end in an endless loop
            if ((object)left == null)
            {
                // Two nulls are equal; null never equals an instance.
                return ((object)right == null);
            }

            return left.Equals(right);
        }

        /// <summary>
        /// Implements the operator !=.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>
        /// The result of the operator.
        /// </returns>
        public static bool operator !=(Channel left, Channel right)
        {
            return !(left == right);
        }

        /// <summary>
        /// Implements the operator &lt;.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>
        /// The result of the operator.
        /// </returns>
        public static bool operator <(Channel left, Channel right)
        {
            return Channel.Compare(left, right) < 0;
        }

        /// <summary>
        /// Implements the operator &gt;.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>
        /// The result of the operator.
        /// </returns>
        public static bool operator >(Channel left, Channel right)
        {
            return Channel.Compare(left, right) > 0;
        }

        /// <summary>
        /// Implements the operators.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>
        /// The result of the operator.
        /// </returns>
        public static int Compare(Channel left, Channel right)
        {
            // Shortcut for left and right are the same object or both are NULL
            if ((object)left == (object)right)
            {
                return 0;
            }

            // NULL is less than any instanciated object 
            if ((object)left == null)
            {
                // Here left is null and right is not, since the identical-reference case returned
                // above.
                return -1;
            }

            return left.CompareTo(right);
        }

        #endregion Operators

        #region Object

        /// <summary>
        /// Returns a value that indicates whether this instance is equal to a specified object.
        /// </summary>
        /// <param name="obj">An object to compare to this instance.</param>
        /// <returns>
        /// true if <paramref name="obj" /> has the same value as this instance; otherwise, false.
        /// </returns>
        public override bool Equals(object obj)
        {
            Channel x = obj as Channel;

            // Shortcut if the referenced object is a null reference
            // or object is not a Channel.
            if ((object)x == null)
            {
                return false;
            }

            // Equality follows CompareTo, so channels with the same number are equal.
            return this.CompareTo(x) == 0;
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
        /// </returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion Object

        /// <summary>
        /// Modified or Shifted curve map when offSetY value modified
        /// </summary>
        public CurvePoints ModifiedCurvePointCollection
        {
            get { return this.modifiedCurvePointCollection; }
            set { this.modifiedCurvePointCollection = value; }
        }
    }
}
