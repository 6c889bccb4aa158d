/*
 * Wraps single reflected properties of an inherited target object (PropertyClass, read through
 * _property) as typed, bindable data-grid values: property-data name and colour, font, bool, int,
 * string and read-only string. Getters read through reflection, but while the inherited forceNull
 * flag is set they return an empty or indeterminate value. Setters that accept a value clear
 * forceNull, write it back by reflection, then call CommonPostProcessValueChanged. GetString and
 * SetString give a text round trip; SetString ignores input it cannot parse, and for several types
 * ignores all input. The button variants lazily build a RelayCommand that calls an optional
 * sub-dialog launcher, then the regeneration action.
 */
using QuasaLia;
using System.Reflection;
using LORRAVIA.CommonCode_WPF;
using System.Windows.Input;
using System.Windows.Media;
using System;

namespace QuasaLia
{
    /// <summary>
    /// Property for datagrid objects
    /// </summary>
    public class DataGridPropertyDataDisplayProperty : DataGridDisplayProperty
    {
        /*
         * Properties
         */

        // Launch the dialog
        ICommand _launchDialog;

        // Launcher for the dialog box
        private IQuasaLiaSubDialogLauncher _launcher;

        /// <summary>
        /// Should we show the color of this property
        /// </summary>
        public bool showColor { get; }

        /// <summary>
        /// Should we show the button of this property
        /// </summary>
        public bool showButton { get; }

        /// <summary>
        /// Name and Color both come from the same IPropertyData value, so both are raised together.
        /// </summary>
        public override void NotifyChange()
        {
            NotifyPropertyChanged("Name");
            NotifyPropertyChanged("Color");
        }

        /// <summary>
        /// Name of this property
        /// </summary>
        public string Name
        {
            get 
            {
                // While forceNull is set the cell shows no name at all.
                if (forceNull)
                {
                    return null;
                }
                // Returns null when _property is null, when the value is null, or when it does not
                // implement IPropertyData.
                IPropertyData readonlyValue = _property?.GetValue(PropertyClass) as IPropertyData;
                return readonlyValue != null ? readonlyValue.Name : null;                
            }
            set
            {
                // Assigning a non-null name only clears forceNull; the target object is not
                // written here.
                if (value != null)
                {
                    forceNull = false;
                }
            }
        }

        /// <summary>
        /// colour of this property
        /// </summary>
        public Color? Color
        {
            get
            {
                // Returns a colour whose channels are all zero, not null, so a colour binding
                // still gets a value.
                if (forceNull)
                {
                    return new Color?(default(Color));
                }
                IPropertyData readonlyValue = _property.GetValue(PropertyClass) as IPropertyData;
                // Any value that is not IPropertyData falls back to black; otherwise its colour is
                // converted with ToMediaColor.
                return new Color?(readonlyValue != null ? readonlyValue.Color.ToMediaColor() : System.Windows.Media.Colors.Black);
            }
            set
            {
                // As with Name, a value only clears forceNull and nothing is written to the
                // target.
                if (value.HasValue)
                {
                    forceNull = false;
                }
            }
        }

        /// <summary>
        /// Initialised to the empty string and has no setter, so it is always empty for this type.
        /// </summary>
        public string RangeString
        {
            get;
        } = string.Empty;

        /*
         * Functions
         */

        #region DataGridPropertyDataDisplayProperty_Functions
        public DataGridPropertyDataDisplayProperty(IQuasaLia quasaLia, string name, PropertyInfo pi, Action regenerationAction, IRFCTreeNode treeNode, bool showColor_, bool showButton_, IHaveThemeIconLookup themeIconLookup, IQuasaLiaSubDialogLauncher lorraviaLauncher = null)
            : base(quasaLia, name, pi, regenerationAction, treeNode)
        {
            // The two flags are get-only and fixed for the life of the object.
            showColor = showColor_;
            showButton = showButton_;
            _launcher = lorraviaLauncher;
            this.themeIconLookup = themeIconLookup;
        }
        
        public ICommand LaunchDialog
        {
            get
            {
                if (_launchDialog == null)
                {
                    // Created once and cached; the can-execute predicate always returns true, so
                    // the button is never disabled by the command.
                    _launchDialog = new RelayCommand(param => launchDialog(), param => true);
                }
                return _launchDialog;
            }
        }

        public void launchDialog()
        {
            // Passes null as the target point; the other overload supplies a point instead. The
            // regeneration action runs after the launcher call returns.
            _launcher?.LaunchSubDialog(_property, PropertyClass, null);
            _regenerateAction?.Invoke();
        }

        public void launchDialog(System.Windows.Point targetPoint)
        {
            // Same order as the parameterless overload: launch first, then regenerate.
            _launcher?.LaunchSubDialog(_property, PropertyClass, targetPoint);
            _regenerateAction?.Invoke();
        }

        public override string GetString()
        {
            // Mirrors the Name getter, so it is null under forceNull or when no IPropertyData is
            // present.
            return Name;
        }

        /// <summary>
        /// Left empty: a name cannot be set from text.
        /// </summary>
        public override void SetString(string newValue)
        {
            
        }
        #endregion
    }
    
    /// <summary>
    /// Property for combo lists that are in a datagrid
    /// </summary>
    public class DataGridListComboPropertyDataDisplayProperty : DataGridListComboDisplayProperty
    {
        /// <summary>
        /// Adds nothing to the base class; every argument is forwarded unchanged.
        /// </summary>
        public DataGridListComboPropertyDataDisplayProperty(IQuasaLia quasaLia, string name, PropertyInfo pi, Action regenerationAction, string propToAssignTo, string propertyToDisplay, Type listObjectType, string propertyToAssignFrom)
            : base(quasaLia, name, pi, regenerationAction, propToAssignTo, propertyToDisplay, listObjectType, propertyToAssignFrom)
        { }
    }

    /// <summary>
    /// Property for fonts that are in a datagrid
    /// </summary>
    public class DataGridFontDisplayProperty : DataGridDisplayProperty
    {
        /*
         * Properties
         */

        public override void NotifyChange()
        {
            // FontName is the only value this cell exposes.
            NotifyPropertyChanged("FontName");
        }

        /*
         * Functions
         */

        public DataGridFontDisplayProperty(IQuasaLia quasaLia, string name, PropertyInfo pi, Action regenerationAction)
            : base(quasaLia, name, pi, regenerationAction, null)
        {
        }

        public System.Windows.Media.FontFamily FontName
        {
            get
            {
                // Reads through the target object itself cast to IFontProperty, not through the
                // reflected property.
                IFontProperty currentFontObj = PropertyClass as IFontProperty;
                // Falls back to Arial when the target is not an IFontProperty.
                return currentFontObj != null ? new System.Windows.Media.FontFamily(currentFontObj.get_font_name()) : new System.Windows.Media.FontFamily("Arial");
            }
            set
            {
                IFontProperty currentFontObj = PropertyClass as IFontProperty;
                if (currentFontObj != null)
                {
                    // Writes the family's string form back; a target that is not an IFontProperty
                    // drops the value.
                    currentFontObj.set_font_name(value.ToString());
                }
            }
        }

        public override string GetString()
        {
            // The font is left out of the text form, and SetString below ignores all input.
            return "";
        }

        public override void SetString(string newValue)
        {           
        }
    }

    /// <summary>
    /// Property for boolean values that are in a data grid
    /// </summary>
    public class DataGridBoolDisplayProperty : DataGridDisplayProperty
    {
        /*
         * Properties
         */

        public override void NotifyChange()
        {
            NotifyPropertyChanged("BoolValue");
        }

        /// <summary>
        /// Nullable so the grid can show an indeterminate state while forceNull is set.
        /// </summary>
        public Boolean? BoolValue
        {
            get
            {
                if (forceNull)
                {
                    return new Boolean?();
                }
                object readonlyValue = _property.GetValue(PropertyClass);
                // A non-boolean or null stored value reads as false, not null.
                return readonlyValue is Boolean ? new Boolean?((Boolean)readonlyValue) : new Boolean?(false);
            }
            set
            {
                // A null assignment is ignored, so the grid cannot put the property back into the
                // indeterminate state.
                if (value.HasValue)
                {
                    forceNull = false;
                    // Order matters: write the value, run the shared post-processing, then raise
                    // BoolValue so the cell refreshes.
                    _property.SetValue(PropertyClass, value);
                    CommonPostProcessValueChanged();
                    NotifyChange();
                }
            }
        }

        /*
         * Functions
         */

        public DataGridBoolDisplayProperty(IQuasaLia quasaLia, string name, PropertyInfo pi, Action regenerationAction, IRFCTreeNode treeNode)
            : base(quasaLia, name, pi, regenerationAction, treeNode)
        {
        }

        public override string GetString()
        {
            // Reads BoolValue each time, so forceNull gives null here as well.
            if (BoolValue == null)
            {
                return null;
            }

            // Only true maps to "true"; false maps to "false".
            if (BoolValue != true)
                return "false";

            return "true";
        }

        public override void SetString(string newValue)
        {
            // Accepts "true" in any case or "1"; "false" or "0" gives false. For example "TRUE"
            // sets true, and "yes" leaves the value unchanged.
            if (newValue.Equals("true", StringComparison.CurrentCultureIgnoreCase) || newValue == "1")
            {
                BoolValue = true;
            }
            else if (newValue.Equals("false", StringComparison.CurrentCultureIgnoreCase) || newValue == "0")
            {
                BoolValue = false;
            }
        }
    }

    /// <summary>
    /// Property for boolean values that are in a data grid that require a button
    /// </summary>
    public class DataGridBoolWithButtonDisplayProperty : DataGridBoolDisplayProperty, IButtonProperty
    {
        /*
         * Properties
         */

        ICommand _launchDialog;
        /// <summary>
        /// May be null, in which case launching only runs the regeneration action.
        /// </summary>
        IQuasaLiaSubDialogLauncher _launcher;
        /// <summary>
        /// Its value decides ShowTooltipOnDisabled below.
        /// </summary>
        string _disabledTooltipText = string.Empty;

        /// <summary>
        /// Lazily created and cached, with a can-execute predicate that always returns true.
        /// </summary>
        public ICommand LaunchDialog
        {
            get
            {
                if (_launchDialog == null)
                {
                    _launchDialog = new RelayCommand(param => launchDialog(), param => true);
                }
                return _launchDialog;
            }
        }

        /*
        * Functions
        */

        public DataGridBoolWithButtonDisplayProperty(IQuasaLia quasaLia, string name, PropertyInfo pi, Action regenerationAction, IHaveThemeIconLookup themeIconLookup, string disabledTooltipText, IQuasaLiaSubDialogLauncher lorraviaLauncher, IRFCTreeNode treeNode)
            : base(quasaLia, name, pi, regenerationAction, treeNode)
        {
            _launcher = lorraviaLauncher;
            this.themeIconLookup = themeIconLookup;
            _disabledTooltipText = disabledTooltipText;
        }

        /// <summary>
        /// No target point is passed; regeneration follows the launcher call.
        /// </summary>
        public void launchDialog()
        {
            _launcher?.LaunchSubDialog(_property, PropertyClass, null);
            _regenerateAction?.Invoke();
        }

        /// <summary>
        /// Exposes the text passed to the constructor.
        /// </summary>
        public string DisabledTooltipText
        {
            get { return _disabledTooltipText; }
        }

        /// <summary>
        /// False only when the text is exactly the empty string. A null text also makes this true.
        /// </summary>
        public bool ShowTooltipOnDisabled
        {
            get { return _disabledTooltipText != string.Empty; }
        }
    }

    /// <summary>
    /// Boolean property but functions as a toggle between show and hide and off
    /// </summary>
    public class DataGridShowHideDisplayProperty : DataGridBoolDisplayProperty
    {
        /// <summary>
        /// Hides the base BoolValue with new. Read logic is the same, but the setter below does not
        /// call NotifyChange afterwards.
        /// </summary>
        public new Boolean? BoolValue
        {
            get
            {
                if (forceNull)
                {
                    return new Boolean?();
                }
                object readonlyValue = _property.GetValue(PropertyClass);
                // A non-boolean stored value reads as false.
                return readonlyValue is Boolean ? new Boolean?((Boolean)readonlyValue) : new Boolean?(false);
            }
            set
            {
                if (value.HasValue)
                {
                    // A null value is ignored; any other value clears forceNull, writes, then
                    // post-processes.
                    forceNull = false;
                    _property.SetValue(PropertyClass, value);
                    CommonPostProcessValueChanged();
                }
            }
        }

        public DataGridShowHideDisplayProperty(IQuasaLia quasaLia, string name, PropertyInfo pi, Action regenerationAction, IRFCTreeNode treeNode)
            : base(quasaLia, name, pi, regenerationAction, treeNode)
        {
        }
    }

    /// <summary>
    /// Delete property for a datagrid (dedicated property with a button doesnt use this property)
    /// </summary>
    public class DataGridSelfDeleteDisplayProperty : DataGridHeaderDisplayProperty
    {
        /// <summary>
        /// Null under forceNull, and null when the stored value is not a string.
        /// </summary>
        public string HeaderValue
        {
            get
            {
                if (forceNull)
                {
                    return null;
                }
                object readonlyValue = _property.GetValue(PropertyClass);
                return readonlyValue is String ? (String)readonlyValue : null;
            }
            set
            {
                // A null assignment is ignored.
                if (value != null)
                {
                    forceNull = false;
                    _property.SetValue(PropertyClass, value);
                    CommonPostProcessValueChanged();
                }
            }
        }

        /*
         * Properties
         */
        ICommand _launchDialog;

        // Launcher for the dialog box
        private IQuasaLiaSubDialogLauncher _launcher;

        /*
         * Functions
         */

        #region DataGridSelfDeleteDisplayProperty_Functions

        public ICommand LaunchDialog
        {
            get
            {
                if (_launchDialog == null)
                {
                    // Cached after first use; the can-execute predicate always returns true.
                    _launchDialog = new RelayCommand(param => launchDialog(), param => true);
                }
                return _launchDialog;
            }
        }

        /// <summary>
        /// Private, unlike the other launchers in this file, so it is reachable only through
        /// LaunchDialog.
        /// </summary>
        private void launchDialog()
        {
            _launcher?.LaunchSubDialog(_property, PropertyClass, null);
            _regenerateAction?.Invoke();
        }

        /// <summary>
        /// The base constructor takes only the name, so this constructor sets _property and
        /// _regenerateAction itself before any getter or command uses them.
        /// </summary>
        public DataGridSelfDeleteDisplayProperty(IQuasaLia quasaLia, string name, PropertyInfo pi, Action regenerationAction, IQuasaLiaSubDialogLauncher lorraviaLauncher, IHaveThemeIconLookup themeIconLookup) : base(quasaLia, name)
        {
            _property = pi;
            _launcher = lorraviaLauncher;
            this.themeIconLookup = themeIconLookup;
            _regenerateAction = regenerationAction;
        }

        public override string GetString()
        {
            // No text form; SetString ignores all input.
            return "";
        }

        public override void SetString(string newValue)
        {

        }
        #endregion
    }

    /// <summary>
    /// Integer property for a datagrid
    /// </summary>
    public class DataGridIntDisplayProperty : DataGridDisplayProperty
    {
        /*
         * Properties and Variables
         */

        public override void NotifyChange()
        {
            // IntValue is the only value raised.
            NotifyPropertyChanged("IntValue");
        }

        /// <summary>
        /// Nullable so the grid can show an empty cell while forceNull is set.
        /// </summary>
        public int? IntValue
        {
            get
            {
                if (forceNull)
                {
                    return new Nullable<int>();
                }
                // The stored value must be a boxed int or null; any other type makes this cast
                // throw.
                return (int?)_property.GetValue(PropertyClass);
            }
            set
            {
                // A null value is ignored; this setter does not raise NotifyChange itself.
                if (value.HasValue)
                {
                    forceNull = false;
                    _property.SetValue(PropertyClass, value);
                    CommonPostProcessValueChanged();                    
                }                
            }
        }

        /// <summary>
        /// Range text given to the constructor; SetString passes it to the range validation rule.
        /// </summary>
        public string RangeString { get; }

        /*
         * Functions
         */

        public DataGridIntDisplayProperty(IQuasaLia quasaLia, string name, PropertyInfo pi, Action regenerationAction, String range, IRFCTreeNode treeNode)
            : base(quasaLia, name, pi, regenerationAction, treeNode)
        {
            this.RangeString = range;
        }
        public override string GetString()
        {
            // Formats as a plain decimal, e.g. 42 gives "42". A null IntValue formats as the empty
            // string.
            return String.Format("{0:d}", IntValue);
        }

        public override void SetString(string newValue)
        {
            int i;
            // Text that is not an integer, such as "4.5" or "abc", is ignored before any range
            // check.
            if (int.TryParse(newValue, out i))
            {
                // The rule is built from RangeString and the target object each time, and
                // validates the original text with the current culture.
                IntRangedValidationRule irvr = new IntRangedValidationRule(RangeString, PropertyClass);
                if (irvr.Validate(newValue, System.Globalization.CultureInfo.CurrentCulture) == System.Windows.Controls.ValidationResult.ValidResult)
                {
                    // Written only when the rule returns ValidResult; an out-of-range number
                    // leaves the value unchanged.
                    IntValue = i;
                }
            }
        }
    }

    /// <summary>
    /// String value for a datagrid
    /// </summary>
    public class DataGridStringDisplayProperty : DataGridDisplayProperty
    {
        /*
         * Properties
         */

        public override void NotifyChange()
        {
            // StringValue is the only value raised.
            NotifyPropertyChanged("StringValue");
        }

        public string StringValue
        {
            get
            {
                // No forceNull handling here; the stored value is cast straight to string.
                return (string)_property.GetValue(PropertyClass);
            }
            set
            {
                // Any value, including null, is written and then post-processed.
                _property.SetValue(PropertyClass, value);
                CommonPostProcessValueChanged();                
            }
        }

        /*
         * Functions
         */

        public DataGridStringDisplayProperty(IQuasaLia quasaLia, string name, PropertyInfo pi, Action regenerationAction)
            : base(quasaLia, name, pi, regenerationAction, null)
        {
        }

        public override string GetString()
        {
            return StringValue;
        }

        public override void SetString(string newValue)
        {
            // Routed through StringValue so the same post-processing runs.
            StringValue = newValue;
        }
    }

    /// <summary>
    /// Property to make datagrid point to a resource dictionary value defintion to get a control from
    /// </summary>
    public class DataGridCustomControlProperty : DataGridDisplayProperty
    {
        public DataGridCustomControlProperty(string resourceKey, IQuasaLia quasaLia, string name, PropertyInfo pi, Action regenerationAction, IRFCTreeNode treeNode = null)
            : base(quasaLia, name, pi, regenerationAction, treeNode)
        {
            // Stored for the grid to look up the resource that supplies this cell's control.
            this.resourceKey = resourceKey;
        }

        public string resourceKey { get; }

        public override string GetString()
        {
            return string.Empty;
        }

        /// <summary>
        /// Empty: this cell exposes no bound value to refresh.
        /// </summary>
        public override void NotifyChange()
        {
        }

        /// <summary>
        /// Left empty, so text input never changes this cell.
        /// </summary>
        public override void SetString(string newValue)
        {
            
        }
    }

    /// <summary>
    /// Read only property
    /// </summary>
    public class DataGridReadonlyStringValueProperty : DataGridDisplayProperty
    {
        /*
        * Properties
        */

        public override void NotifyChange()
        {
            // Raised so a refresh rereads the target even though there is no setter.
            NotifyPropertyChanged("StringValue");
        }

        public DataGridReadonlyStringValueProperty(IQuasaLia quasaLia, string name, PropertyInfo pi, Action regenerationAction, IRFCTreeNode treeNode = null)
            : base(quasaLia, name, pi, regenerationAction, treeNode)
        {
        }

        public string StringValue
        {
            get
            {
                // Cast straight to string, so a non-string stored value throws.
                return (string)_property.GetValue(PropertyClass);
            }
        }

        public override string GetString()
        {
            return StringValue;
        }

        /// <summary>
        /// Left empty because the value is read-only.
        /// </summary>
        public override void SetString(string newValue)
        {

        }
    }

    /// <summary>
    /// Same as DataGridReadonlyStringValueProperty except this one has a button attached
    /// </summary>
    public class DataGridReadonlyStringValueWithButtonProperty : DataGridReadonlyStringValueProperty, IButtonProperty
    {
        /*
        * Properties
        */

        readonly IQuasaLiaSubDialogLauncher _launcher;
        ICommand _launchDialog;
        readonly string _disabledTooltipText;

        public DataGridReadonlyStringValueWithButtonProperty(IQuasaLia quasaLia, string name, PropertyInfo pi, Action regenerationAction, IHaveThemeIconLookup themeIconLookup, string disabledTooltipText, IQuasaLiaSubDialogLauncher lorraviaLauncher, IRFCTreeNode treeNode)
            : base(quasaLia, name, pi, regenerationAction, treeNode)
        {
            // The launcher may be null; launching then only regenerates.
            _launcher = lorraviaLauncher;
            this.themeIconLookup = themeIconLookup;
            _disabledTooltipText = disabledTooltipText;
        }

        public Boolean? BoolValue
        {
            get
            {
                // Only a bool-typed property is read; any other type reads as true.
                if (_property.PropertyType == typeof(bool))
                {
                    object readonlyValue = _property.GetValue(PropertyClass);
                    // A bool property holding a non-boolean value also reads as true.
                    return readonlyValue is Boolean ? new Boolean?((Boolean)readonlyValue) : new Boolean?(true);     
                }
                return new Boolean?(true);
            }
        }

        public ICommand LaunchDialog
        {
            get
            {
                if (_launchDialog == null)
                {
                    // Created on first access and reused; the can-execute predicate always returns
                    // true.
                    _launchDialog = new RelayCommand(param => launchDialog(), param => true);
                }
                return _launchDialog;
            }
        }

        public void launchDialog()
        {
            // Dialog first, then the regeneration action, with no target point.
            _launcher?.LaunchSubDialog(_property, PropertyClass, null);
            _regenerateAction?.Invoke();
        }

        public string DisabledTooltipText
        {
            // Exposes the text passed to the constructor.
            get { return _disabledTooltipText; }
        }

        public bool ShowTooltipOnDisabled
        {
            // False only when the text is exactly the empty string; null counts as true.
            get { return _disabledTooltipText != string.Empty; }
        }
    }

    /// <summary>
    /// Property for a data grid that brings up a dialog box for a list of strings.
    /// </summary>
    public class DataGridPreviewListStringDisplayProperty : DataGridLinkDisplayProperty
    {
        /*
         * Properties
         */

        public override void NotifyChange()
        {
            // StringValue is the only value raised.
            NotifyPropertyChanged("StringValue");
        }

        public string StringValue
        {
            get
            {
                if (forceNull)
                {
                    // Under forceNull the cell shows nothing.
                    return null;
                }
                object readonlyValue = _property.GetValue(PropertyClass);
                // A non-string stored value reads as null, not as an exception.
                return readonlyValue is String ? (String)readonlyValue : null;
            }
            set
            {
                // Null is ignored, so the value cannot be cleared through this setter.
                if (value != null)
                {
                    forceNull = false;
                    _property.SetValue(PropertyClass, value);
                    CommonPostProcessValueChanged();
                }
            }
        }

        /*
         * Functions
         */

        public DataGridPreviewListStringDisplayProperty(IQuasaLia quasaLia, string name, PropertyInfo pi, Action regenerationAction, IQuasaLiaSubDialogLauncher lorraviaLauncher, IHaveThemeIconLookup themeIconLookup)
        : base(quasaLia, name, pi, regenerationAction, lorraviaLauncher, "", themeIconLookup)
        {

        }

        public override string GetString()
        {
            // Shares the forceNull and non-string handling of StringValue.
            return StringValue;
        }

        /// <summary>
        /// Left empty: text input is ignored.
        /// </summary>
        public override void SetString(string newValue)
        {

        }
    }
} 
