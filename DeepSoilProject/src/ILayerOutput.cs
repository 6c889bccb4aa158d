using System.Collections.Generic;

namespace DeepSoilProject
{
    /// <summary>
    /// Per-layer results. Each time series sits beside its peak. Reset clears the data before a
    /// run, and Update writes one index at a time. Pore pressure data is touched only when
    /// updatePWP is true.
    /// </summary>
    public interface ILayerOutput
    {
        IList<double> acceleration { get; set; }
        double pga { get; set; }

        /// <summary>
        /// maxStrain holds the peak of strain.
        /// </summary>
        IList<double> strain { get; set; }
        double maxStrain { get; set; }

        /// <summary>
        /// maxStressRatio holds the peak of stressRatio.
        /// </summary>
        IList<double> stressRatio { get; set; }
        double maxStressRatio { get; set; }

        /// <summary>
        /// maxPWPRatio holds the peak of pwpRatio. Both are written only when updatePWP is true.
        /// </summary>
        IList<double> pwpRatio { get; set; }
        double maxPWPRatio { get; set; }

        IList<double> rs { get; set; }

        IList<double> arias { get; set; }

        /// <summary>
        /// Relative and absolute velocity are kept as separate series. pgv holds a single peak.
        /// </summary>
        IList<double> relVel { get; set; }
        IList<double> vel { get; set; }
        double pgv { get; set; }

        /// <summary>
        /// Relative displacement keeps both a maximum and a minimum, since it can swing either way.
        /// </summary>
        IList<double> relDis { get; set; }
        double maxRelDis { get; set; }
        double minRelDis { get; set; }

        IList<double> dis { get; set; }
        double maxDis { get; set; }
        double minDis { get; set; }

        /// <summary>
        /// Reset output data before calculation
        /// </summary>
        /// <param name="updatePWP">true indicate that pore pressure ratio data is output</param>
        void Reset(bool updatePWP);

        /// <summary>
        /// Update data during output
        /// </summary>
        /// <param name="index">data index</param>
        /// <param name="accVal">acceleration value</param>
        /// <param name="strainVal">strain value</param>
        /// <param name="stressVal">stress value</param>
        /// <param name="velVal">velocity value</param>
        /// <param name="disVal">displacement value</param>
        /// <param name="pwpVal">pore pressure value</param>
        /// <param name="updatePWP">true indicate that pore pressure ratio data is output</param>
        void Update(int index, double accVal, double strainVal, double stressVal, double velVal, double disVal, double pwpVal, bool updatePWP);
    }
}
