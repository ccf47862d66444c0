/*
 * Holds a tappet's id, name, working direction and track mode, and raises PropertyChanged with the
 * property's name when Name, WorkingDirection or TrackMode is set to a different value. Bound
 * observers learn of edits only through these setters.
 */
using Lanrovel.Motion.Contracts.Model;
using Lanrovel.Motion.Contracts.Model.Functions.Tappets;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Lanrovel.Motion.Implementations.Model.Functions.Tappets
{
    internal class TappetFunction : ITappet2, INotifyPropertyChanged
    {
        private TrackModeType _trackMode;
        private string _name;
        private int _id;
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Starts at NEGATIVE_DIRECTION, so the constructor's assignment of that same value fails
        /// the setter's inequality check and raises nothing.
        /// </summary>
        private DirectionType _workingDirection = DirectionType.NEGATIVE_DIRECTION;
        /// <summary>
        /// x becomes the Id; no handler can be attached yet, so any event raised here reaches no
        /// one.
        /// </summary>
        public TappetFunction(string name, int x) {
            Id = x;
            Name = name;
            WorkingDirection = DirectionType.NEGATIVE_DIRECTION;
            TrackMode = TrackModeType.IMMEDIATELY;
        }
        /// <summary>
        /// Set only in the constructor, and it raises no PropertyChanged.
        /// </summary>
        public int Id { get => _id; private set => _id = value; }

        public string Name
        {
            get => _name;
            set
            {
                // Assigning an equal string, including null over null, changes nothing and raises
                // no event.
                if (_name != value)
                {
                    _name = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Name"));
                }
            }
        }
        public DirectionType WorkingDirection
        {
            get => _workingDirection;
            set
            {
                if (_workingDirection != value)
                {
                    _workingDirection = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("WorkingDirection"));
                }
            }
        }

        public TrackModeType TrackMode
        {
            get => _trackMode;
            set
            {
                if (_trackMode != value)
                {
                    _trackMode = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TrackMode"));
                }
            }
        }
    }
}
