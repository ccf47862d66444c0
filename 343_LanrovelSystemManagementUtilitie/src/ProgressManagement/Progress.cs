using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Lanrovel.SystemManagement.Utilities.ProgressManagement
{
	/// <summary>
	/// A class for managing a progress bar.
	/// </summary>
	public class Progress : IDisposable
	{
		/// <summary>
		/// Static and shared by all threads; only the top of this stack reports changes, so nested
		/// progresses shadow outer ones until disposed.
		/// </summary>
		private static readonly Stack<Progress> progresses = new Stack<Progress>();

		private int progressValue;
		private int minimum;
		private int maximum;
		private string text;
		private bool marquee;
		private bool disposed;

		/// <summary>
		/// Initializes a new instance of the <see cref="Progress"/> class. 
		/// Use the <see cref="Start(int,int)"/> method to create a new progress.
		/// </summary>
		/// <param name="minimum">The minimum value to start with.</param>
		/// <param name="maximum">The maximum value to count to.</param>
		private Progress(int minimum, int maximum)
		{
			this.minimum = minimum;
			this.maximum = maximum;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Progress"/> class. 
		/// Use the <see cref="Start(int,int,string)"/> method to create a new progress.
		/// </summary>
		/// <param name="minimum">The minimum value to start with.</param>
		/// <param name="maximum">The maximum value to count to.</param>
		/// <param name="text">The text to display in the progress.</param>
		public Progress(int minimum, int maximum, string text)
		{
			this.minimum = minimum;
			this.maximum = maximum;
			this.text = text;
		}

		/// <summary>
		/// Gets or sets the value.
		/// </summary>
		public int Value
		{
			get { return progressValue; }

			set
			{
				// Value is clamped into [Minimum, Maximum]; e.g. with range 0..10, setting 15
				// stores 10.
				if (value > Maximum)
				{
					progressValue = Maximum;
				}
				else if (value < Minimum)
				{
					progressValue = Minimum;
				}
				else
				{
					progressValue = value;
				}

				// Raised even when the value did not change; OnProgressChanged drops it unless
				// this is the top progress.
				OnProgressChanged(this);
			}
		}

		/// <summary>
		/// Gets or sets the minimum value.
		/// </summary>
		public int Minimum
		{
			get { return minimum; }

			set
			{
				minimum = value;

				// Changing a bound pulls the current value back inside; the bounds themselves are
				// not checked against each other.
				if (progressValue < minimum)
				{
					progressValue = minimum;
				}

				OnProgressChanged(this);
			}
		}

		/// <summary>
		/// Gets or sets the maximum value.
		/// </summary>
		public int Maximum
		{
			get { return maximum; }

			set
			{
				maximum = value;

				if (progressValue > maximum)
				{
					progressValue = maximum;
				}

				OnProgressChanged(this);
			}
		}

		/// <summary>
		/// Gets or sets the text.
		/// </summary>
		public string Text
		{
			get { return text; }

			set
			{
				text = value;
				OnProgressChanged(this);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the progress should be indeterminate
		/// and show an moving (marquee) indicator. 
		/// </summary>
		public bool Marquee
		{
			get { return marquee; }

			set
			{
				marquee = value;
				OnProgressChanged(this);
			}
		}

		/// <summary>
		/// Starts a progress.
		/// </summary>
		/// <param name="minimum">The minimum value to start with.</param>
		/// <param name="maximum">The maximum value to count to.</param>
		/// <returns>A new progress object.</returns>
		public static Progress Start(int minimum, int maximum)
		{
			Progress progress = new Progress(minimum, maximum);
			lock (progresses)
			{
				progresses.Push(progress);
			}

			OnProgressChanged(progress);

			return progress;
		}

		/// <summary>
		/// Starts a progress.
		/// </summary>
		/// <param name="minimum">The minimum value to start with.</param>
		/// <param name="maximum">The maximum value to count to.</param>
		/// <param name="text">The initial text.</param>
		/// <returns>A new progress object.</returns>
		public static Progress Start(int minimum, int maximum, string text)
		{
			Progress progress = new Progress(minimum, maximum, text);
			lock (progresses)
			{
				progresses.Push(progress);
			}

			OnProgressChanged(progress);

			return progress;
		}

		/// <summary>
		/// Increments the current progress of the object.
		/// </summary>
		/// <param name="increments">The amount of increments to do.</param>
		public void Increment(int increments)
		{
			Value += increments;
		}

		/// <summary>
		/// Increments the current progress of the object.
		/// </summary>
		public void Increment()
		{
			Increment(1);
		}

		/// <summary>
		/// Fires when the progress status changed.
		/// </summary>
		public static event EventHandler ProgressChanged;

		/// <summary>
		/// Disposes the Object.
		/// </summary>
		public void Dispose()
		{
			// Passing !disposed makes a second Dispose a no-op.
			Dispose(!disposed);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Disposes everything of this class.
		/// </summary>
		/// <param name="disposing">Disposing only decides it correctly gets called by
		/// Dispose have a closed class.</param>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				disposed = true;
				// A null sender signals that the current progress ended before the next one is
				// announced.
				OnProgressChanged(null);
				lock (progresses)
				{
					// Disposal may happen out of order; an inner progress disposed late is popped
					// only once everything above it is disposed too.
					while (progresses.Count > 0 && progresses.Peek().disposed)
					{
						progresses.Pop();
					}
				}

				// Read outside the lock, so another thread may change the stack before the event
				// is raised.
				OnProgressChanged(progresses.Count > 0 ? progresses.Peek() : null);
			}
		}
		
		private static void OnProgressChanged(Progress progress)
		{
			lock (progresses)
			{
				if (progress != null)
				{
					// Changes from progresses not on top are suppressed so only the innermost one
					// drives the display.
					if (progresses.Count == 0 || progress != progresses.Peek())
					{
						return;
					}
				}

				EventHandler temp = ProgressChanged;
				if (temp != null)
				{
					// Raised while holding the lock, so handlers that wait on another thread using
					// Progress can deadlock.
					temp(progress, new EventArgs());
				}
			}
		}
	}
}
