/*
 * Wraps curve points as ISoilDynamics view models so they can be supplied as soil dynamics: one
 * class from randomized curve points, the other from parallel strain, G/Gmax and damping lists.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using DeepSoilFile;

namespace DeepSoilProject.ViewModels;

public class RandomizedDynamicCurveVM:ObservableObject,ISoilDynamicsProvider
{
    private IList<RandomizedDynamicCurve> curvePoints { get; set; }
    private IList<ISoilDynamics> SoilDynamics { get; set; }

    public RandomizedDynamicCurveVM(IList<RandomizedDynamicCurve> curvePoints)
    {
        UpdatePoints(curvePoints);
    }

    /// <summary>
    /// Stores a copy of the points and rebuilds the dynamics list from them; GetDynamicsData
    /// returns that list itself, not a copy.
    /// </summary>
    public void UpdatePoints(IList<RandomizedDynamicCurve> curvePoints)
    {
        this.curvePoints=curvePoints.ToList();
        List<ISoilDynamics> collection=[];
        collection.AddRange(curvePoints.Select(x => new SoilLayerDynamicsVM(new SoilLayerDynamics(x.Strain, x.Modulus, x.Damping, x.Strength))));
        SoilDynamics = collection;
    }



    public IList<ISoilDynamics> GetDynamicsData()
    {
        if (SoilDynamics == null)
        {
            IList<ISoilDynamics> empty = [];
            return empty;
        }
        return SoilDynamics;
    }
}

public class StandardDeviationDynamics : ObservableObject, ISoilDynamicsProvider
{
    private IList<ISoilDynamics> SoilDynamics { get; set; } = [];

    /// <summary>
    /// The three lists are parallel, so ggmax and damping need at least strain.Count items; every
    /// entry gets strength 0.
    /// </summary>
    public StandardDeviationDynamics(IList<double> strain, IList<double> ggmax, IList<double> damping)
    {
        SoilDynamics = new List<ISoilDynamics>(strain.Count);
        for (int i = 0; i < strain.Count; i++)
        {
            SoilDynamics.Add(new SoilLayerDynamicsVM(new SoilLayerDynamics(strain[i], ggmax[i], damping[i], 0)));
        }
    }

    public IList<ISoilDynamics> GetDynamicsData()
    {
        return SoilDynamics;
    }
}
