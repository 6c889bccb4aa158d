using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Reflection;

namespace QuasaLia
{
    /// <summary>
    /// A base ViewModel that Takes a class that derives from IQuasaLia, and a class derived from IQuasaLiaGenerator
    ///     and generates a data grid of that property's small data tip members, intended for display in the general dialog or property table.
    /// 
    ///     To link up links to larger data tips when one is defined, we need a pointer to the parent dialog, and we need to run its
    ///     'LaunchDataTip' function.
    /// </summary>
    public class GeneratingDataGridUCVM : INotifyPropertyChanged, IQuasaLiaSubDialogLauncher
    {
        public event PropertyChangedEventHandler? PropertyChanged;

        private ObservableCollection<IDataGridDisplayProperty>? dataGridItems;
        public ObservableCollection<IDataGridDisplayProperty>? DataGridItems { get { return dataGridItems; } set { dataGridItems = value; NotifyPropertyChanged("DataGridItems"); } }

        private IQuasaLia? property_;
        public IQuasaLia? Property
        {
            get { return property_; }
            set
            {
                property_ = value;
                if (property_ != null)
                {
                    // Re-binds the existing generator to the new object before rebuilding, so the
                    // grid reflects it. Setting null keeps the old grid and does not re-bind.
                    propertyGenerator?.SetupGenerator(property_, this, regenerateGrid);
                    regenerateGrid();
                }
            }
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        // only set at construction; the grid isn't regenerated with a new generator
        IQuasaLiaGenerator? propertyGenerator { get; }

        /// <summary>
        /// Create a GeneratingDataGridUCVM.
        /// </summary>
        /// <param name="property">The IQuasaLia-derived class that we want to summarize in a data grid.</param>
        /// <param name="propertyGenerator">The generator that builds the data grid items for the property</param>
        public GeneratingDataGridUCVM(IQuasaLia property, IQuasaLiaGenerator propertyGenerator)
        {
            this.property_ = property;
            this.propertyGenerator = propertyGenerator;
            // Setup must come before the first GenerateDataGrid. The generator is also handed
            // regenerateGrid so it can trigger rebuilds itself.
            this.propertyGenerator.SetupGenerator(property, this, regenerateGrid);

            this.DataGridItems = propertyGenerator.GenerateDataGrid();
        }

        /// <summary>
        /// Regenerates the data grid items from the property generator.
        ///     Derived classes may override to change their views for the new entry.
        /// </summary>
        public virtual void regenerateGrid()
        {
            // Each rebuild replaces the whole collection and raises a DataGridItems change, so
            // bound views rebind instead of seeing item-level updates.
            if (propertyGenerator != null)
                this.DataGridItems = propertyGenerator.GenerateDataGrid();
        }

        /// <summary>
        /// YO! This is where we can get a hook reference back into the dialog we want to launch!!!!
        /// </summary>
        public Action<PropertyInfo, IQuasaLia, object?>? launchDialogAction { get; set; }
        /// <summary>
        /// Does nothing until launchDialogAction is assigned.
        /// </summary>
        public virtual void LaunchSubDialog(PropertyInfo targetProperty, IQuasaLia quasaLia, object? targetPoint = null) 
            => launchDialogAction?.Invoke(targetProperty, quasaLia, targetPoint);
        public object? parentWindow { get; set; }
    }
}
