/*
 * Wraps a DocumentViewDisplayOptions model in an observable view model. The model is kept in a
 * private read-only property, and nothing else is exposed.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using DeepSoilFile;
using LORRAVIA.Charting;

namespace DeepSoilProject.ViewModels
{
    public class DocumentViewDisplayOptionsVM : ObservableObject
    {
        public DocumentViewDisplayOptionsVM(DocumentViewDisplayOptions model)
        {
            this.model = model;
        }

        private DocumentViewDisplayOptions model { get; }
    }
}
