using System.Reflection;
using System;
namespace QuasaLia
{
    // this property generates a spin-box that renders its value as a string and uses RangeString to clamp the value to a specific range.
    public class DataGridDoubleSpinDisplayProperty : DataGridDoubleDisplayProperty
    {
        /// <summary>
        /// Adds nothing to the double row; the separate type lets the view choose a spin-box
        /// template.
        /// </summary>
        public DataGridDoubleSpinDisplayProperty(IQuasaLia quasaLia, string name, PropertyInfo pi, Action regenerationAction, string propertyRangeString, IRFCTreeNode treeNode)
            : base(quasaLia, name, pi, regenerationAction, propertyRangeString,treeNode)
        {
        }
    }

    /// <summary>
    /// Int counterpart of the double spin row; it too only selects a different template.
    /// </summary>
    public class DataGridIntSpinDisplayProperty : DataGridIntDisplayProperty
    {
        public DataGridIntSpinDisplayProperty(IQuasaLia quasaLia, string name, PropertyInfo pi, Action regenerationAction, string propertyRangeString, IRFCTreeNode treeNode)
            : base(quasaLia, name, pi, regenerationAction, propertyRangeString, treeNode)
        {
        }
    }
}
