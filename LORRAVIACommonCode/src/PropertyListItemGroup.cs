/*
 * Mutable holder of the name, icon key and view model object for one group in a property list.
 */
using System.Diagnostics.CodeAnalysis;

namespace LORRAVIA.CommonCode; 

public class PropertyListItemGroup {
        public PropertyListItemGroup(string name, string iconKey, object viewModel) {
            Name = name;
            IconKey = iconKey;
            this.viewModel = viewModel;
        }

        public string Name { get; set; }
        public string IconKey { get; set;}
        public object viewModel { get; set; }
    }
