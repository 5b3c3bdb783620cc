/*
 * Wraps a parameterless Action as an ICommand for binding. Execute runs the action and ignores its
 * parameter, and CanExecute is always true.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace JallaLio
{
    public class RelayCommand : ICommand
    {
        public event EventHandler CanExecuteChanged
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                // Lock-free add: the combine is retried until CompareExchange confirms that no
                // concurrent change replaced the snapshot.
                EventHandler eventHandler = canExecuteChanged;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange(ref canExecuteChanged, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                // Same retry loop as add, using Delegate.Remove.
                EventHandler eventHandler = canExecuteChanged;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange(ref canExecuteChanged, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        /// <summary>
        /// Nothing shown raises this event, since CanExecute never changes.
        /// </summary>
        private EventHandler canExecuteChanged;

        private Action action;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RelayCommand(Action action)
        {
            // An empty subscriber keeps the event field non-null from construction on.
            CanExecuteChanged += delegate
            {
            };
            // Not checked here; a null action only fails, with a NullReferenceException, when
            // Execute runs.
            this.action = action;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CanExecute(object parameter)
        {
            // Bound controls therefore stay enabled whatever the parameter is.
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Execute(object parameter)
        {
            action();
        }
    }
}
