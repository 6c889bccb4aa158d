/*
 * Base for one row of a property grid that edits a property of an IQuasaLia object through
 * reflection. The constructor reads the ReadOnly, ToggleReadOnly and ToggleEnable attributes from
 * the PropertyInfo. IsEnabled and IsReadOnly then either follow a named boolean property on the
 * same object or fall back to stored defaults. Subclasses expose a typed bound value, call
 * CommonPostProcessValueChanged after writing it, and implement GetString and SetString. The
 * forced-null flag lives on the optional tree node, so rows given the same node share it.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace QuasaLia
{
    public abstract class DataGridDisplayProperty : INotifyPropertyChanged, IDataGridDisplayProperty
    {
        private bool _isEnabledDefault { get; set; } = true;
        private bool _isReadOnlyDefault { get; set; }
        protected PropertyInfo _property;
        protected Action _regenerateAction;
        protected bool _suppressPostProcessActions;
        
        /// <summary>
        /// Names of boolean properties on PropertyClass; when set, they decide IsEnabled and
        /// IsReadOnly at every read.
        /// </summary>
        private string toggleEnableBoolString;
        private string toggleReadOnlyBoolString;
        protected IRFCTreeNode _treeNode;

        protected DataGridDisplayProperty(IQuasaLia quasaLia, string name, PropertyInfo pi, Action regenerationAction, IRFCTreeNode treeNode = null)
        {
            PropertyClass = quasaLia;
            PropertyName = name;
            _property = pi;
            _regenerateAction = regenerationAction;
            _treeNode = treeNode;
            if (pi != null)
            {
                var readOnlyAttribute = pi.GetCustomAttribute<ReadOnlyAttribute>();
                if (readOnlyAttribute != null)
                {
                    IsReadOnly = readOnlyAttribute.IsReadOnly;
                }
                var readOnlyToggleAttribute = pi.GetCustomAttribute<ToggleReadOnlyAttribute>();
                if (readOnlyToggleAttribute != null)
                {
                    toggleReadOnlyBoolString = readOnlyToggleAttribute.toggleReadOnlyBoolName;
                }
                var toggleableAttribute = pi.GetCustomAttribute<ToggleEnableAttribute>();
                if(toggleableAttribute != null)
                {
                    toggleEnableBoolString = toggleableAttribute.toggleEnableBoolName;
                }
                // A property without a public setter starts disabled. A row with a ToggleEnable
                // name is not affected, because its getter ignores the default.
                IsEnabled &= pi.GetSetMethod() != null; // if the property has no setter then we cannot edit it
            }
        }

        public IQuasaLia PropertyClass { get; }

        public string PropertyName { get; }
        public bool IsEnabled
        {
            get
            {
                if (PropertyClass != null && toggleEnableBoolString != null)
                {
                    // The toggle property is looked up by name on each read; a missing property, a
                    // null or false all make the row disabled.
                    return (bool?)PropertyClass.GetType().GetProperty(toggleEnableBoolString)?.GetValue(PropertyClass) == true;
                }

                return _isEnabledDefault;
            }
            set => _isEnabledDefault = value;
        }
        public bool IsReadOnly
        {
            get
            {
                if(PropertyClass != null && toggleReadOnlyBoolString != null)
                {
                    return (bool?)PropertyClass.GetType().GetProperty(toggleReadOnlyBoolString)?.GetValue(PropertyClass) == true;
                }

                return _isReadOnlyDefault;
            }
            set=>_isReadOnlyDefault = value;
        }

        /// <summary>
        /// Without a tree node this is always false and writes are dropped.
        /// </summary>
        public bool forceNull
        {
            get
            {
                if (_treeNode == null)
                {
                    return false;
                }
                return _treeNode.forceNull;
            }
            set
            {
                if (_treeNode != null)
                {
                    _treeNode.forceNull = value;
                }
            }
        }



        protected void CommonPostProcessValueChanged()
        {
            // Regeneration runs only when the edited property carries at least one
            // ResettingPropertyAttribute; _property must not be null here.
            var resetProps = _property.GetCustomAttributes<ResettingPropertyAttribute>().ToList();
            if (resetProps.Any())
            {
                _regenerateAction?.Invoke();
            }
        }





        public abstract string GetString(); // used for conversion to export value

        public abstract void SetString(string newValue); // used when we load in a new port / property set

        public event PropertyChangedEventHandler PropertyChanged;

        public abstract void NotifyChange();

        /// <summary>
        /// CallerMemberName fills in the calling member's name when no name is passed.
        /// </summary>
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }


        public Func<IHaveThemeIconLookup,object> dialogImageSourceRetriever { get; set; }  

        /// <summary>
        /// Null when no retriever is set; otherwise the retriever is called with the current
        /// themeIconLookup on each read.
        /// </summary>
        public object DialogImageSource => dialogImageSourceRetriever?.Invoke(themeIconLookup);


        public IHaveThemeIconLookup themeIconLookup { get; set; }
    }
}
