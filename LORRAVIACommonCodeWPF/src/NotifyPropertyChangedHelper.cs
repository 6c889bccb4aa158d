/*
 * Fluent builder for reacting to PropertyChanged on one object. Each registration call wraps its
 * action in a handler that filters by property name, attaches it to the instance, records it and
 * returns the helper for chaining. Now runs an action at once, for example to set an initial
 * state, and OnDispose stores a final action. Dispose detaches every recorded handler and then
 * runs that stored action with the instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace LORRAVIA.CommonCode_WPF
{
    public class NotifyPropertyChangedHelper<T> : IDisposable where T : INotifyPropertyChanged
    {
        protected readonly T instance;
        /// <summary>
        /// Every handler attached through AddHandler, kept so Dispose can remove exactly these
        /// delegates; an anonymous delegate can only be unsubscribed through its reference.
        /// </summary>
        protected readonly List<PropertyChangedEventHandler> attachedDelegates = new List<PropertyChangedEventHandler>();
        /// <summary>
        /// Holds one action only; calling either OnDispose overload again replaces the earlier one.
        /// </summary>
        private Action<T> OnDisposeAction;

        public NotifyPropertyChangedHelper(T instance)
        {
            this.instance = instance;
        }
        public NotifyPropertyChangedHelper<T> Single(Action a, string propName)
        {
            PropertyChangedEventHandler handler = delegate (object o, PropertyChangedEventArgs e)
            {
                // Exact, case-sensitive string comparison; an event with a null or empty name,
                // which by convention means all properties changed, does not match a real property
                // name.
                if ((e.PropertyName == propName))
                {
                    a?.Invoke();
                }
            };
            AddHandler(handler);
            return this;
        }
        public NotifyPropertyChangedHelper<T> Single(Action<T> a, string propName)
        {
            PropertyChangedEventHandler handler = delegate (object o, PropertyChangedEventArgs e)
            {
                if ((e.PropertyName == propName))
                {
                    a?.Invoke(instance);
                }
            };
            AddHandler(handler);
            return this;
        }
        public NotifyPropertyChangedHelper<T> Single<TProp>(Action<TProp> a, Func<T, TProp> getter, string propName)
        {
            PropertyChangedEventHandler handler = delegate (object o, PropertyChangedEventArgs e)
            {
                if ((e.PropertyName == propName))
                {
                    // With ?. the getter is not evaluated when the action is null, so a null
                    // action never calls the getter.
                    a?.Invoke(getter(instance));
                }
            };
            AddHandler(handler);
            return this;
        }
        public NotifyPropertyChangedHelper<T> Any(Action a)
        {
            // Runs on every PropertyChanged whatever the name, including null or empty names.
            PropertyChangedEventHandler handler = delegate (object o, PropertyChangedEventArgs e)
            {
                {
                    a?.Invoke();
                }
            };
            AddHandler(handler);
            return this;
        }
        public NotifyPropertyChangedHelper<T> Any<TProp>(Action<TProp> a, Func<T, TProp> getter)
        {
            PropertyChangedEventHandler handler = delegate (object o, PropertyChangedEventArgs e)
            {
                {
                    a?.Invoke(getter(instance));
                }
            };
            AddHandler(handler);
            return this;
        }
        public NotifyPropertyChangedHelper<T> AnyExcept(Action a, params string[] propNames)
        {
            PropertyChangedEventHandler handler = delegate (object o, PropertyChangedEventArgs e)
            {
                // A null or empty event name is not in the list unless it was passed in, so such
                // an event still triggers the action.
                if (!propNames.Contains(e.PropertyName))
                {
                    a?.Invoke();
                }
            };
            AddHandler(handler);
            return this;
        }
        public NotifyPropertyChangedHelper<T> AnyExcept(Action<T> a, params string[] propNames)
        {
            PropertyChangedEventHandler handler = delegate (object o, PropertyChangedEventArgs e)
            {
                if (!propNames.Contains(e.PropertyName))
                {
                    a?.Invoke(instance);
                }
            };
            AddHandler(handler);
            return this;
        }
        public NotifyPropertyChangedHelper<T> AnyOf(Action a, params string[] propNames)
        {
            PropertyChangedEventHandler handler = delegate (object o, PropertyChangedEventArgs e)
            {
                if (propNames.Contains(e.PropertyName))
                {
                    a?.Invoke();
                }
            };
            AddHandler(handler);
            return this;
        }
        public NotifyPropertyChangedHelper<T> AnyOf<TProp>(Action<TProp> a, Func<T, TProp> getter, params string[] propNames)
        {
            PropertyChangedEventHandler handler = delegate (object o, PropertyChangedEventArgs e)
            {
                if (propNames.Contains(e.PropertyName))
                {
                    a?.Invoke(getter(instance));
                }
            };
            AddHandler(handler);
            return this;
        }
        public NotifyPropertyChangedHelper<T> OnDispose(Action<T> a)
        {
            OnDisposeAction = a;
            return this;
        }
        public NotifyPropertyChangedHelper<T> OnDispose(Action a)
        {
            // Wraps the parameterless action so both overloads share one stored Action<T>.
            OnDisposeAction = delegate (T _)
            {
                a?.Invoke();
            };
            return this;
        }
        public NotifyPropertyChangedHelper<T> Now(Action a)
        {
            // Runs synchronously on the caller's thread, apart from any event.
            a?.Invoke();
            return this;
        }
        public NotifyPropertyChangedHelper<T> Now(Action<T> a)
        {
            a?.Invoke(instance);
            return this;
        }
        private void AddHandler(PropertyChangedEventHandler toAdd)
        {
            attachedDelegates.Add(toAdd);
            instance.PropertyChanged += toAdd;
        }
        /// <summary>
        /// Handlers are removed but the list is not cleared, so a second Dispose detaches nothing
        /// new yet runs the dispose action again.
        /// </summary>
        public void Dispose()
        {
            foreach (PropertyChangedEventHandler handler in attachedDelegates)
                instance.PropertyChanged -= handler;

            OnDisposeAction?.Invoke(instance);
        }
    }

}
