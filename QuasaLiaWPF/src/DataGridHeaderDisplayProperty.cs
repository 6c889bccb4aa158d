/*
 * Grid rows that carry a label but no editable value, so export returns empty text and loading
 * ignores the given text.
 */
using System;
using System.Reflection;

namespace QuasaLia
{
    public class DataGridHeaderDisplayProperty : DataGridDisplayProperty
    {
        /// <summary>
        /// There is no PropertyInfo or tree node, so the row keeps the enabled default and is never
        /// forced null.
        /// </summary>
        public DataGridHeaderDisplayProperty(IQuasaLia quasaLia, string name)
            : base(quasaLia, name,null,null,null)
        {
            
        }

        public override string GetString()
        {
            return "";
        }

        public override void SetString(string newValue)
        {
            
        }

        public override void NotifyChange()
        {
            //nothing to do; this has no bound values.
        }
    }

    /// <summary>
    /// Inherits the bool row's binding for a group checkbox, but drops it from string export and
    /// import.
    /// </summary>
    public class DataGridCheckboxGroupHeaderDisplayProperty : DataGridBoolDisplayProperty
    {
        public DataGridCheckboxGroupHeaderDisplayProperty(IQuasaLia quasaLia, string name, PropertyInfo pi, Action regenerationAction, IRFCTreeNode treeNode) : base(quasaLia, name, pi, regenerationAction, treeNode)
        {
        }

        public override string GetString()
        {
            return "";
        }
        public override void SetString(string newValue)
        {
        }
    }

    public class DataGridWarningHeaderDisplayProperty : DataGridHeaderDisplayProperty
    {
        /// <summary>
        /// Has no owning object, so PropertyClass is null.
        /// </summary>
        public DataGridWarningHeaderDisplayProperty(string name)
            : base(null, name)
        {
        }
    }
}
