/*
 * Builds time axes for sampled signals, smooths them by repeated neighbour averaging and scales
 * them by a window shape for an FFT. Each transform works on a clone, so the caller's array is
 * left unchanged.
 */
using System;

namespace LoadIdentificationAddIn.Tools
{
    /// <summary>
    /// Time axes, smoothing and windowing of scope signals (the same helpers as CommissioningSequence.Tools).
    /// </summary>
    public static class SignalTransformation
    {
        /// <summary>
        /// Sample i sits at i * interval, so size 3 and interval 0.5 give 0, 0.5 and 1.0, and size
        /// 0 gives an empty array.
        /// </summary>
        public static double[] GetTimePoints(int size, double interval)
        {
            double[] data = new double[size];
            for (int i = 0; i < size; i++)
            {
                data[i] = i * interval;
            }
            return data;
        }

        public static double[] Smooth(double[] data, int count)
        {
            double[] result = (double[])data.Clone();

            // Each pass updates the array in place, so a point averages its already smoothed left
            // neighbour: [0, 3, 6] after one pass is [1.5, 3.5, 4.75]. Any pass needs at least two
            // samples, because result[1] is read.
            for (int i = 0; i < count; i++)
            {
                result[0] = (result[0] + result[1]) / 2;
                for (int j = 1; j < result.Length-1; j++)
                    result[j] = (result[j - 1] + result[j] + result[j + 1]) / 3;

                result[result.Length - 1] = (result[result.Length - 2] + result[result.Length - 1]) / 2;
            }

            return result;
        }

        /// <summary>
        /// Smooths with the number of passes the filter kind stands for.
        /// </summary>
        public static double[] Smooth(double[] data, KindOfFilter filter)
        {
            // Standard casts to 0 passes and returns an unchanged copy, while Light gives one
            // pass.
            return Smooth(data, (int)filter);
        }

        /// <summary>
        /// Do a windowing of the signal to give the signal for fft algorihm
        /// </summary>
        /// <param name="data">signal</param>
        /// <param name="type">type of window</param>
        /// <returns></returns>
        public static double[] Window(double[] data, WindowTypes type)
        {
            double[] result = (double[])data.Clone();
            double windowCount = result.Length;
            for (int i = 0; i < result.Length; i++)
            {
                double facWindow;
                switch (type)
                {
                    case WindowTypes.Rectangle:
                        facWindow = 1.57;
                        break;
                    case WindowTypes.VonHann:
                        facWindow = 0.5 * (1 - Math.Cos(2 * Math.PI * i / (windowCount - 1)));
                        facWindow *= 1.178; //ENBW
                        break;
                    case WindowTypes.Bartlett:
                        // A triangle from 0 at both ends to 1 at the centre before scaling: with 5
                        // samples, i = 0 gives 0 and i = 2 gives 1.
                        facWindow = (1 - Math.Abs((2 * i - (windowCount - 1)) / (windowCount - 1)));
                        facWindow *= 1.233; //ENBW
                        break;
                    case WindowTypes.Welch:
                        // Dividing by count + 1 keeps the ends above zero: with 5 samples, i = 0
                        // gives a = -4/6 and a factor of about 0.556 before scaling.
                        double a = (2 * i - (windowCount - 1)) / (windowCount + 1);
                        facWindow = 1 - Math.Pow(a, 2);
                        facWindow *= 1.293; //ENBW
                        break;
                    default:
                        facWindow = 1.57;
                        break;
                }

                result[i] *= facWindow;
            }

            return result;
        }
    }
}
