using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace LORRAVIA.Charting
{
  /// <summary>
  /// Effectively an abstract class, this is the Base from which all of ViewManagers and Models are derived.
  /// </summary>
  public abstract class ViewModelBase : INotifyPropertyChanged
  {
        /// <summary>
        /// Since this is INotifyPropertyChanged, need a way to let the listener know that the property has changed.
        /// Not Thread-Safe.  
        /// </summary>
        /// <param name="propertyName">Property Name</param>
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {

            // when INotifyPropertyChanged is not used, PropertyChanged is null.  It impacts on performance.
            if (PropertyChanged != null)
            {
                // The handler is invoked synchronously on the calling thread, so listeners run
                // before this method returns.
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Set the field value and notifies if changed.
        /// </summary>
        /// <typeparam name="T">Type of the value to set and notify.</typeparam>
        /// <param name="field">Field to write into.</param>
        /// <param name="value">Value to write.</param>
        /// <param name="property">Property name. Will automatically be filled in by the compiler.</param>
        protected void _set_field_and_notify_if_changed<T>(ref T field, T value, [CallerMemberName] string property = null)
        {
            // if nothing changed no need to notify.
            if (EqualityComparer<T>.Default.Equals(field, value)) return;

            // First store the new value.
            field = value;
            // Notify the UI that this value has been changed
            NotifyPropertyChanged(property);
        }

        /// <summary>
        /// Set and notify if the property has been changed.
        /// </summary>
        protected void SetAndNotifyPropertyChanged<T>( T valueToUse, ref T backingField, [CallerMemberName] string propertyName=null)
        { 
            // Unlike the field helper above, this always raises the event, even when the new value
            // equals the old one.
            backingField = valueToUse;

            // Notify the UI that this value has been changed
            NotifyPropertyChanged(propertyName);
        }


        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notifies all classes that derived from this class nor any child class has been changed.
        /// </summary>
        protected void NotifyAllPropertiesChanged() 
        { 
            // An empty property name is the INotifyPropertyChanged convention for "all properties
            // changed", so bound listeners refresh every value.
            NotifyPropertyChanged(string.Empty);
        }
    }
}
