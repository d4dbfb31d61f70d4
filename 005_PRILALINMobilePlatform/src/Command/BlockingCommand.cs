/*
 * Wraps an async body as an ICommand that will not start while it is already running, or, when
 * given an owner, while any command of that owner runs. Execute checks and marks busy under a
 * lock, awaits the body, then clears the marks in finally. It raises CanExecuteChanged and
 * PropertyChanged after each change, so bound buttons disable and re-enable.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;

namespace PRILALIN.Mobile.Platform.Command
{
    /// <summary>
    /// Command for an async body that cannot run again while the body runs. With an owner (the
    /// view model), no other command of that owner can run meanwhile either.
    /// </summary>
    public class BlockingCommand : ICommand, INotifyPropertyChanged
    {
        /// <summary>
        /// Static, so it is shared by every instance: the owners that have a command running. It is
        /// also the lock that guards each command's _isRunning.
        /// </summary>
        private static readonly HashSet<object> BusyOwners = new HashSet<object>();

        private readonly Func<object, Task> _execute;
        private readonly object _owner;
        private bool _isRunning;

        public BlockingCommand(Func<Task> execute, object owner = null)
            : this(parameter => execute(), owner)
        {
        }

        public BlockingCommand(Func<object, Task> execute, object owner = null)
        {
            _execute = execute;
            _owner = owner;
        }

        public event EventHandler CanExecuteChanged;
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// False while this command's body, or another command of the same owner, runs.
        /// </summary>
        public bool CanExecute
        {
            get
            {
                if (_isRunning)
                    return false;
                lock (BusyOwners)
                {
                    return _owner == null || !BusyOwners.Contains(_owner);
                }
            }
        }

        bool ICommand.CanExecute(object parameter) => CanExecute;

        /// <summary>
        /// Callers cannot await an async void method. Even when the body throws, finally still
        /// clears the busy marks, so the command and its owner become usable again.
        /// </summary>
        public async void Execute(object parameter)
        {
            lock (BusyOwners)
            {
                // Checking and marking inside one lock means two concurrent Execute calls cannot
                // both pass; the second one returns without running. The lock inside CanExecute
                // re-enters on the same thread, which Monitor permits.
                if (!CanExecute)
                    return;
                _isRunning = true;
                if (_owner != null)
                    BusyOwners.Add(_owner);
            }
            RaiseCanExecuteChanged();
            try
            {
                await _execute(parameter);
            }
            finally
            {
                lock (BusyOwners)
                {
                    _isRunning = false;
                    if (_owner != null)
                        BusyOwners.Remove(_owner);
                }
                RaiseCanExecuteChanged();
            }
        }

        private void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CanExecute)));
        }
    }
}
