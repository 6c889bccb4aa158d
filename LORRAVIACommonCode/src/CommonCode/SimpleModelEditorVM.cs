/*
 * Base for dialogs that edit a single model object, and it can swap that object for a fresh
 * default.
 */
using System;
using System.Runtime.CompilerServices;
using LORRAVIA.CommonCode;

namespace CommonCode
{
    public abstract class SimpleModelEditorVM<TModel> : DialogViewModelBase, IHaveDefaults
    {
        protected readonly Func<TModel> resotreDefault;
        protected TModel model;

        public SimpleModelEditorVM(TModel model, Func<TModel> resotreDefault)
        {
            this.resotreDefault = resotreDefault;
            this.model = model;
        }

        public TModel Model => model;

        public void restore_defaults()
        {
            // This replaces the reference, so Model then returns the new object and not the one
            // passed to the constructor.
            model = resotreDefault.Invoke();
            // An empty property name tells bindings that every property may have changed.
            OnPropertyChanged(string.Empty);
        }
    }
}
