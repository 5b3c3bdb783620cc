/*
 * Gives view models property change notification. Subscribers are added and removed through
 * lock-free compare-and-swap loops on a private delegate field, and OnPropertyChanged invokes that
 * field with the given property name.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace JallaLio
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                // Retry loop: combine the new handler with a snapshot of the field, then publish
                // the result only if no other thread changed the field in the meantime; otherwise
                // take the newer value and try again.
                PropertyChangedEventHandler propertyChangedEventHandler = propertyChanged;
                PropertyChangedEventHandler propertyChangedEventHandler2;
                do
                {
                    propertyChangedEventHandler2 = propertyChangedEventHandler;
                    PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Combine(propertyChangedEventHandler2, value);
                    propertyChangedEventHandler = System.Threading.Interlocked.CompareExchange(ref propertyChanged, value2, propertyChangedEventHandler2);
                }
                while (propertyChangedEventHandler != propertyChangedEventHandler2);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                // Same compare-and-swap loop as add, but with Delegate.Remove; removing a handler
                // that was never added leaves the list unchanged.
                PropertyChangedEventHandler propertyChangedEventHandler = propertyChanged;
                PropertyChangedEventHandler propertyChangedEventHandler2;
                do
                {
                    propertyChangedEventHandler2 = propertyChangedEventHandler;
                    PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Remove(propertyChangedEventHandler2, value);
                    propertyChangedEventHandler = System.Threading.Interlocked.CompareExchange(ref propertyChanged, value2, propertyChangedEventHandler2);
                }
                while (propertyChangedEventHandler != propertyChangedEventHandler2);
            }
        }

        /// <summary>
        /// Starts as an empty delegate that no outside code can reference or remove, so the field
        /// stays non-null and OnPropertyChanged needs no null check.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler propertyChanged = delegate
        {
        };

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnPropertyChanged(string name)
        {
            propertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }
}
