/*
 * Wraps an IReferenceCurve model for editing. Every property except model, the id and the tree
 * builder reads straight from the model and writes back through SetProperty, which raises change
 * notification only when the new value differs. Attributes label the properties and mark the array
 * columns edited in a sub-dialog. Arrays compare by reference, so changing an element in place
 * raises nothing, while assigning a new array does.
 */
using System;
using CommunityToolkit.Mvvm.ComponentModel;

using QuasaLia;

namespace DeepSoilProject.ViewModels
{  
    public class ReferenceCurveVM : ObservableObject, IReferenceCurve
    {
        /// <summary>
        /// Set once in the constructor; every forwarding property reads and writes through this
        /// instance, so the model stays the only store of the curve data.
        /// </summary>
        public IReferenceCurve model { get; }
        public const string ReferenceCurveTitle = "Reference Curve";

        public ReferenceCurveVM(IReferenceCurve model)
        {
            // Two wrappers built around the same model still get different referenceCurveIndex
            // values.
            this.model = model;
            //unique id to distinguish between different instances of the same class
            referenceCurveIndex = Guid.NewGuid();
        }
        

        [DisplayProperty("Title")]
        public string Title
        {
            get=> model.Title; 
            // SetProperty compares the old and new values; only when they differ does it run the
            // lambda on the model and raise PropertyChanged for Title.
            set=> SetProperty(model.Title, value, model,(m, v) => m.Title = v);
        }

        [DisplayProperty("Description")]

        public string Description
        {
            get=> model.Description; 
            set=> SetProperty(model.Description, value, model,(m, v) => m.Description = v);
        }

        /// <summary>
        /// Settable after construction, so the Guid given by the constructor can be replaced by a
        /// caller.
        /// </summary>
        public Guid referenceCurveIndex{get;set;}
        public bool fitNonlinearityParameters
        {
            get => model.fitNonlinearityParameters;
            set => SetProperty(model.fitNonlinearityParameters, value, model, (m, v) => m.fitNonlinearityParameters = v);
        }

        public Func<IQuasaLiaTree>? buildProducingTree{get;set;}

        //when refercen curve type changes, this must be updated for the reference curve type to also change in the dropdown menu.
        [ResettingProperty]
        [DisplayProperty("Type")]
        [ComboProperty(typeof(ReferenceCurveEnum))]
        public ReferenceCurveEnum curveType
        {
            get=> model.curveType; 
            set=> SetProperty(model.curveType, value, model,(m, v) => m.curveType = v);
        }

        [DisplayProperty("Number of points")]
        public int tempReferenceNum
        {
            // Kept on the model next to the arrays below, which are separate fields; changing this
            // count does not resize them.
            get=> model.tempReferenceNum; 
            set=> SetProperty(model.tempReferenceNum, value, model,(m, v) => m.tempReferenceNum = v);
        }

        [DisplayProperty("Strain (%)", stringFormatExpression: "0.####E0")]
        [ResettingProperty]
        [SubDialogProperty]
        [GridView(gridViewTracksProperty: "tempReferenceNum")]
        public double[] tempStrainData
        {
            get=> model.tempStrainData; 
            set=> SetProperty(model.tempStrainData, value, model,(m, v) => m.tempStrainData = v);
        }
        
        [DisplayProperty("Stress", "pressure", "0.####E0")]
        [ResettingProperty]
        [SubDialogProperty]
        public double[] tempStressData
        {
            get => model.tempStressData;
            set => SetProperty(model.tempStressData, value, model, (m, v) => m.tempStressData = v);
        }

        [DisplayProperty("G shear (v1)", "pressure", "0.####E0")]
        [ResettingProperty]
        [SubDialogProperty]
        public double[] tempGVelocityData
        {
            get=> model.tempGVelocityData; 
            set=> SetProperty(model.tempGVelocityData, value, model,(m, v) => m.tempGVelocityData = v);
        }
    }
} 
