using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;

namespace CommissioningSequence
{
    /// <summary>
    /// The parameters the sequence changed on the device and their restoring (in no part; written
    /// from the summary step's calls): the values kept before the sequence's first write are
    /// compared with the device's, and written back where the user asks for it.
    /// </summary>
    public class RestoreParameterValues : INotifyPropertyChanged
    {
        public enum Status
        {
            NotInitialized,
            ReadingChangedValues,
            ReadingChangedValuesCompleted,
            Restoring,
            Finished
        }

        private Status state;
        private Sequence sequence;

        public event PropertyChangedEventHandler PropertyChanged;

        public Status State
        {
            get => state;
            set
            {
                if (state == value) return;
                state = value;
                OnPropertyChanged();
            }
        }

        /// <summary>Gets or sets a value indicating whether the original values are to be written back on closing.</summary>
        public bool UserRequestsRestoreOfOriginalValues { get; set; }

        /// <summary>Gets the parameters whose device value differs from the original, with the original value.</summary>
        public IList<KeyValuePair<IParameterValue, IParameterValue>> ChangedValues { get; } = new List<KeyValuePair<IParameterValue, IParameterValue>>();

        public void Initialize(Sequence sequence)
        {
            this.sequence = sequence;
        }

        /// <summary>Reads the current value of each parameter the sequence wrote and keeps those that changed.</summary>
        public void ReadChangedValues()
        {
            State = Status.ReadingChangedValues;
            ChangedValues.Clear();
            var manager = SystemManager.GetService<IParameterManager>();
            foreach (var original in sequence?.OriginalValues.Values.ToList() ?? new List<IParameterValue>())
            {
                var current = manager?.Read(original.Parameter);
                if (current == null || current.HasError || !Equals(current.ParameterValue.Value, original.Value))
                {
                    ChangedValues.Add(new KeyValuePair<IParameterValue, IParameterValue>(original, current?.ParameterValue));
                }
            }

            State = Status.ReadingChangedValuesCompleted;
        }

        /// <summary>Writes the original values back where asked; the restore is finished either way.</summary>
        public void RestoreOriginalValues(bool restore)
        {
            if (restore)
            {
                State = Status.Restoring;
                var manager = SystemManager.GetService<IParameterManager>();
                foreach (var changed in ChangedValues)
                {
                    manager?.Write(changed.Key);
                }
            }

            State = Status.Finished;
        }

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
