/*
 * Wraps one layer's output record so that scalar peak values raise change notifications when set,
 * while each series property reads the record's own list and copies assigned values into that list
 * in place. Reset clears the running peaks and the first sample of some series. Update writes one
 * time step into the series and folds it into those peaks. The peaks therefore accumulate from
 * whatever Reset left, normally zero, and Update assumes the lists are already sized for the step
 * index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using DeepSoilFile;

namespace DeepSoilProject.ViewModels;

public class SoilLayerOutputVM : ObservableObject, ILayerOutput
{
    /// <summary>
    /// Stores the record by reference, so edits made here are seen by any other holder of the same
    /// record.
    /// </summary>
    public SoilLayerOutputVM(LayerOutput model)
    {
        this.model = model;
    }

    public LayerOutput model { get; }

    public IList<double> acceleration  
    { 
        get => model.acceleration; 
        // Copies the incoming values into the existing list rather than replacing it, so the list
        // instance stays the same; a null value is ignored and no change notification is raised.
        // Assigning two values to a five-element list leaves it with two elements.
        set 
        { 
            if (value is not null)
            {
                model.acceleration.Clear();
                foreach (var v in value) model.acceleration.Add(v);
            }
        } 
    }
    public double        pga           
    { 
        get => model.pga;           
        // The toolkit's SetProperty compares old and new values, writes through the callback only
        // when they differ, and then raises PropertyChanged.
        set => SetProperty(model.pga, value, model, (m,v) => m.pga = v); 
    }
    public IList<double> strain        
    { 
        get => model.strain;        
        // Same in-place copy as acceleration, with null ignored.
        set 
        { 
            if (value is not null) 
            {
                model.strain.Clear();
                foreach (var v in value) model.strain.Add(v);
            }
        } 
    }
    public double        maxStrain     
    { 
        get => model.maxStrain;     
        set => SetProperty(model.maxStrain, value, model, (m,v) => m.maxStrain = v); 
    }
    public IList<double> stressRatio   
    { 
        get => model.stressRatio;   
        set 
        { 
            if (value is not null) 
            {
                model.stressRatio.Clear();
                foreach (var v in value) model.stressRatio.Add(v); 
            }
        } 
    }
    public double        maxStressRatio 
    { 
        get => model.maxStressRatio; 
        set => SetProperty(model.maxStressRatio, value, model, (m,v) => m.maxStressRatio = v); 
    }
    public IList<double> pwpRatio      
    { 
        get => model.pwpRatio;      
        set 
        { 
            if (value is not null)
            {
                model.pwpRatio.Clear();
                foreach (var v in value) model.pwpRatio.Add(v);
            }
        } 
    }
    public double        maxPWPRatio   
    { 
        get => model.maxPWPRatio;   
        set => SetProperty(model.maxPWPRatio, value, model, (m,v) => m.maxPWPRatio = v); 
    }
    public IList<double> rs            
    { 
        get => model.rs;            
        // Same in-place copy as the other series; rs has no matching peak value.
        set 
        { 
            if (value is not null) 
            {
                model.rs.Clear();
                foreach (var v in value) model.rs.Add(v);
            }
        } 
    }
    public IList<double> arias         
    { 
        get => model.arias;         
        set 
        { 
            if (value is not null)
            {
                model.arias.Clear();
                foreach (var v in value) model.arias.Add(v);
            }
        } 
    }
    public IList<double> relVel        
    { 
        get => model.relVel;        
        set 
        { 
            if (value is not null)
            {
                model.relVel.Clear();
                foreach (var v in value) model.relVel.Add(v);
            }
        } 
    }
    public IList<double> vel           
    { 
        get => model.vel;           
        set 
        { 
            if (value is not null)
            {
                model.vel.Clear();
                foreach (var v in value) model.vel.Add(v);
            }
        } 
    }
    public double        pgv           
    { 
        get => model.pgv;           
        set => SetProperty(model.pgv, value, model, (m,v) => m.pgv = v); 
    }
    public IList<double> relDis        
    { 
        get => model.relDis;        
        set 
        { 
            if (value is not null) 
            {
                model.relDis.Clear();
                foreach (var v in value) model.relDis.Add(v);
            }
        } 
    }
    public double        maxRelDis     
    { 
        get => model.maxRelDis;     
        set => SetProperty(model.maxRelDis, value, model, (m,v) => m.maxRelDis = v); 
    }
    public double        minRelDis     
    { 
        get => model.minRelDis;     
        set => SetProperty(model.minRelDis, value, model, (m,v) => m.minRelDis = v); 
    }
    public IList<double> dis           
    { 
        get => model.dis;           
        set 
        { 
            if (value is not null) 
            {
                model.dis.Clear();
                foreach (var v in value) model.dis.Add(v);
            }
        } 
    }
    public double        maxDis        
    { 
        get => model.maxDis;        
        set => SetProperty(model.maxDis, value, model, (m,v) => m.maxDis = v); 
    }
    public double        minDis        
    { 
        get => model.minDis;        
        set => SetProperty(model.minDis, value, model, (m,v) => m.minDis = v); 
    }
    public void Reset(bool updatePWP)
    {
        // Only the first sample of each series is zeroed, and later samples keep their old values;
        // the Any check skips empty lists.
        if (acceleration.Any()) acceleration[0]   = 0.0;
        if (stressRatio.Any())  stressRatio[0]    = 0.0;
        if (strain.Any())       strain[0]         = 0.0;
        // Zeroing the peaks lets Update's Math.Max start from a floor of zero, which suits the
        // absolute-value peaks.
        pga                                       = 0.0;
        maxStressRatio                            = 0.0;
        maxStrain                                 = 0.0;
        pgv                                       = 0;
        // The relative-displacement extremes also restart at zero, so maxRelDis never drops below
        // 0 and minRelDis never rises above 0. If every sample is 0.2, minRelDis stays 0.
        maxRelDis                                 = 0;
        minRelDis                                 = 0;
        maxDis                                    = 0;
        minDis                                    = 0;
        // When updatePWP is false, the pore-pressure series and its peak are kept as they are.
        if (!updatePWP) return;
        if (pwpRatio.Count > 0) pwpRatio[0]       = 0.0;
        maxPWPRatio                               = 0.0;
    }

    public void Update(int index, double accVal, double strainVal, double stressVal, double velVal, double disVal, double pwpVal, bool updatePWP)
    {
        // Only the acceleration count bounds the index, so the other series are expected to be at
        // least as long.
        if (index > acceleration.Count - 1) return;
        acceleration[index] = accVal;
        // Example: with pga at 0.3 and accVal at -0.5, the absolute value 0.5 becomes the new pga.
        pga                 = Math.Max(pga, Math.Abs(acceleration[index]));
        // The velocity argument goes into relVel, not vel, and pgv tracks relVel's largest
        // magnitude.
        relVel[index]       = velVal;
        pgv                 = Math.Max(pgv, Math.Abs(relVel[index]));
        relDis[index]       = disVal;
        // Displacement extremes keep their sign, so they track the largest and smallest signed
        // values, not magnitudes.
        maxRelDis           = Math.Max(maxRelDis, relDis[index]);
        minRelDis           = Math.Min(minRelDis, relDis[index]);
        strain[index]       = strainVal;
        maxStrain           = Math.Max(maxStrain, Math.Abs(strain[index]));
        stressRatio[index]  = stressVal;
        maxStressRatio      = Math.Max(maxStressRatio, Math.Abs(stressRatio[index]));
        // Pore-pressure values are written only when requested, which matches Reset's updatePWP
        // switch.
        if (!updatePWP) return;
        pwpRatio[index]     = pwpVal;
        // The pore-pressure peak uses the signed value, so a negative pwpVal never raises
        // maxPWPRatio.
        maxPWPRatio         = Math.Max(maxPWPRatio, pwpVal);
    }
}
