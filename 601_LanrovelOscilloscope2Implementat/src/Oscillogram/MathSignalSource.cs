/*
 * Describes a computed channel signal: two channels combined by an arithmetic operator, or an FFT
 * of one channel with a window function. Its number set is always the double set, and it has no
 * device address. Every property setter raises PropertyChanged for itself and then for Name, since
 * the displayed name is built from the current channels and operator.
 */
using System;
using System.ComponentModel;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Oscilloscope2.Implementations.Model.Data;

namespace Lanrovel.Oscilloscope2.Implementations.Model.Oscillogram
{
    /// <summary>
    /// A computed signal: channel A combined with channel B by an operator, or the spectrum (FFT) of channel A.
    /// </summary>
    internal sealed class MathSignalSource : IMathSignalSource
    {
        private static readonly INumberSet DoubleNumberSet = new DoubleNumberSet();

        private IChannel _channelA;
        private IChannel _channelB;
        private MathOperator _operator;
        private WindowFunction _windowFunction;

        public event PropertyChangedEventHandler PropertyChanged;

        public MathSignalSource(IChannel parentChannel)
        {
            ParentChannel = parentChannel;
        }

        public string Name
        {
            get
            {
                // A missing channel shows as "?"; for example channel 1 with Fft gives "FFT(1)",
                // and channel B is not consulted.
                string a = ChannelA != null ? ChannelA.Number.ToString() : "?";
                if (Operator == MathOperator.Fft)
                {
                    return "FFT(" + a + ")";
                }

                string b = ChannelB != null ? ChannelB.Number.ToString() : "?";
                // Add, Sub and Mul have their own symbols and any other operator shows as "/";
                // channels 1 and 2 with Mul give "1 * 2".
                string symbol = Operator == MathOperator.Add ? "+" : Operator == MathOperator.Sub ? "-" : Operator == MathOperator.Mul ? "*" : "/";
                return a + " " + symbol + " " + b;
            }
        }

        public INumberSet NumberSet => DoubleNumberSet;

        public IAddress Address => null;

        public ISignalSourceCollection Parent { get; set; }

        public IChannel ParentChannel { get; set; }

        public IChannel ChannelA
        {
            get { return _channelA; }
            // Raises the event even when the value is unchanged, unlike the setters in Channel
            // that use SetField.
            set { _channelA = value; OnPropertyChanged("ChannelA"); }
        }

        public IChannel ChannelB
        {
            get { return _channelB; }
            set { _channelB = value; OnPropertyChanged("ChannelB"); }
        }

        public MathOperator Operator
        {
            get { return _operator; }
            set { _operator = value; OnPropertyChanged("Operator"); }
        }

        public WindowFunction WindowFunction
        {
            get { return _windowFunction; }
            set { _windowFunction = value; OnPropertyChanged("WindowFunction"); }
        }

        public string GetWindowFunctionName(WindowFunction windowFunction)
        {
            // None is shown as "Rectangular", and every other value uses its enum name.
            return windowFunction == WindowFunction.None ? "Rectangular" : windowFunction.ToString();
        }

        public ISignalSource Clone()
        {
            // The new source refers to the same channel objects, not copies; the setters called in
            // the initializer raise their events before anyone can subscribe.
            return new MathSignalSource(ParentChannel)
            {
                Parent = Parent,
                ChannelA = ChannelA,
                ChannelB = ChannelB,
                Operator = Operator,
                WindowFunction = WindowFunction
            };
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            // A second notification for Name, because Name is derived from the other properties
            // and has no setter of its own.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Name"));
        }
    }
}
