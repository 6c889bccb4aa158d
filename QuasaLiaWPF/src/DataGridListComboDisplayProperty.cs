/*
 * Edits a property by choosing from a list. pi supplies the items, a second named property on the
 * same object receives the choice, and propertyToDisplay names the item property shown. When
 * propertyToAssignFrom is empty the whole item is assigned; otherwise that item property serves as
 * a key. GetString and SetString translate between keys and displayed text by searching the list.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Windows.Data;

namespace QuasaLia
{
    public class DataGridListComboDisplayProperty : DataGridDisplayProperty
    {
        public override void NotifyChange()
        {
            NotifyPropertyChanged(nameof(SelectedValue));
        }

        /// <summary>
        /// Reads and writes the property named by propToAssignTo, not pi. If no property has that
        /// name, reads give null and writes are dropped, but the post-change step still runs.
        /// </summary>
        public Object SelectedValue
        {
            get
            {
                return propToAssignTo?.GetValue(PropertyClass);
            }

            set
            {
                propToAssignTo?.SetValue(PropertyClass, value);
                CommonPostProcessValueChanged();
            }
        }

        public string PropToDisplayString
        {
            get; set;
        }
        public string PropToAssignFromString
        {
            get; set;
        }

        /// <summary>
        /// Resolved on the runtime type of quasaLia; null when no such property exists.
        /// </summary>
        protected PropertyInfo propToAssignTo { get; }
        PropertyInfo propToDisplay { get; }
        PropertyInfo propToAssignFrom { get; }

        public DataGridListComboDisplayProperty(IQuasaLia quasaLia, string name, PropertyInfo pi,Action regenerationAction, string propToAssignTo, string propertyToDisplay, Type listObjectType,  string propertyToAssignFrom)
            : base(quasaLia, name, pi, regenerationAction)
        {
            PropToDisplayString = propertyToDisplay;
            // GetProperty returns null for an unknown name, and the display lookups below then
            // yield null.
            propToDisplay = listObjectType.GetProperty(propertyToDisplay);

            this.propToAssignTo = quasaLia.GetType().GetProperty(propToAssignTo);

            PropToAssignFromString = propertyToAssignFrom;

            propToAssignFrom = listObjectType.GetProperty(propertyToAssignFrom);

            _ = propToAssignFrom;

            // Reads the list before the null check, so a null quasaLia throws here.
            var sourceList = pi.GetValue(quasaLia) as IEnumerable;

            if (quasaLia != null)
            {
                if (sourceList != null)
                {
                    foreach (var item in sourceList)
                    {
                        if (!item.GetType().IsSubclassOf(listObjectType) && !listObjectType.IsAssignableFrom(item.GetType()) && item.GetType() != listObjectType)
                        {
                            break;
                        }
                    }
                }
            }
            // A list that is null or not enumerable becomes an empty view.
            ItemProvider = new CollectionView(sourceList ?? Array.Empty<object>());
        }

        public CollectionView ItemProvider { get; }

        /// <summary>
        /// An empty list disables the combo even when the row is enabled.
        /// </summary>
        public bool IsComboEnabled => ItemProvider.Count > 0 && IsEnabled; 

            public override string GetString()
        {
            // Key path example: items have Id and Name, Name is displayed and Id is the key. A
            // stored 3 finds the first item whose Id equals 3 and returns its Name. No match
            // returns empty text.
            if (PropToAssignFromString == string.Empty)
            {
                return propToDisplay?.GetValue(SelectedValue)?.ToString();

            }
            var selectedThing = ItemProvider.SourceCollection.OfType<Object>().FirstOrDefault(r=> propToAssignFrom?.GetValue(r)?.Equals(SelectedValue) == true);
            if(selectedThing != null)
            {
                return propToDisplay?.GetValue(selectedThing)?.ToString();
            }

            return "";
        }

        public override void SetString(string newValue)
        {
            // Matches the displayed text exactly and takes the first item when several share it;
            // no match leaves the selection unchanged.
            var propToScanValue = ItemProvider.SourceCollection.OfType<Object>().FirstOrDefault(x => propToDisplay?.GetValue(x)?.ToString() == newValue);
            if (propToScanValue != null)
            {
                if (PropToAssignFromString == string.Empty)
                {
                    SelectedValue = propToScanValue;
                }
                else
                {
                    // The key is stored as is, so the target property must accept the key's type.
                    SelectedValue = propToAssignFrom?.GetValue(propToScanValue);
                }

            }
        }
    }
}
