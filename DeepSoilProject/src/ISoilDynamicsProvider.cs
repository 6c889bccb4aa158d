/*
 * Supplies a list of ISoilDynamics points and declares PropertyChanged so listeners can watch.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace DeepSoilProject
{
    public interface ISoilDynamicsProvider
    {
        IList<ISoilDynamics> GetDynamicsData();

        event PropertyChangedEventHandler PropertyChanged;
    }
}
