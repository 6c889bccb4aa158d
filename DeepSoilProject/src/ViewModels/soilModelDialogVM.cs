/*
 * Pairs an eSoilModel value with a display name and offers fixed sets of shared instances to
 * choose from. longName uses an override text when one is given, and otherwise the built-in name
 * for the model. The list methods yield the same static objects on every call, and
 * soilModelDialogVMFromSoilModel maps a model back to one of them through AllList.
 */
using System.Collections.Generic;
using System.Linq;
using DeepSoilFile;

namespace DeepSoilProject.ViewModels
{
    public class soilModelDialogVM
    {
        /// <summary>
        /// Stays empty for instances built with the one-argument constructor, so longName falls
        /// back to the built-in name.
        /// </summary>
        string _overrideStr = string.Empty;
        /// <summary>
        /// Shared instances; an object built with new is a different object from these, so compare
        /// by soilModel or obtain one through soilModelDialogVMFromSoilModel.
        /// </summary>
        public static soilModelDialogVM GQ_H = new soilModelDialogVM(eSoilModel.GQ_H);
        /// <summary>
        /// This shares eSoilModel.GQ_H with GQ_H, so lookup by soil model can never return this
        /// instance.
        /// </summary>
        public static soilModelDialogVM I_SOIL = new soilModelDialogVM(eSoilModel.GQ_H, "I-soil model (Numanoglu et al., 2023)");
        public static soilModelDialogVM MKZ = new soilModelDialogVM(eSoilModel.MKZ);
        public static soilModelDialogVM Points = new soilModelDialogVM(eSoilModel.Points);
        public static soilModelDialogVM Yee = new soilModelDialogVM(eSoilModel.Yee);
        public static soilModelDialogVM Linear = new soilModelDialogVM(eSoilModel.Linear);
        /// <summary>
        /// Default constructor. Use this for existing models.
        /// </summary>
        /// <param name="soilModel"></param>
        public soilModelDialogVM(eSoilModel soilModel)
        {
            this.soilModel = soilModel;
        }
        /// <summary>
        /// Alternative constructor. Use this for custom models with an overriding long name.
        /// </summary>
        /// <param name="soilModel"></param>
        public soilModelDialogVM(eSoilModel soilModel, string str)
        {
            this.soilModel = soilModel;
            _overrideStr = str;
        }
        public eSoilModel soilModel { get; }
        /// <summary>
        /// Models without a case here return the empty string.
        /// </summary>
        public static string getSoilModelLongName(eSoilModel soilModel)
        {
            string retVal = string.Empty;
            switch (soilModel)
            {
                case eSoilModel.GQ_H:
                    retVal = "General quadratic/hyperbolic model (GQ/H)";
                    break;
                case eSoilModel.MKZ:
                    retVal = "Pressure-dependent modified Kondner Zelasko (MKZ)";
                    break;
                case eSoilModel.Linear:
                    retVal = "Linear";
                    break;
                case eSoilModel.Points:
                    retVal = "Discrete points";
                    break;
                case eSoilModel.Yee:
                    retVal = "Yee et al. (2013)";
                    break;
            }
            return retVal;
        }
        /// <summary>
        /// One way of constructing soilModelDialogVM without new.
        /// </summary>
        /// <param name="soilModel"></param>
        /// <returns></returns>
        public static soilModelDialogVM soilModelDialogVMFromSoilModel(eSoilModel soilModel)
        {
            // FirstOrDefault returns null for a model absent from AllList, and otherwise the first
            // matching shared instance.
            return AllList().FirstOrDefault(x => x.soilModel == soilModel);
        }
        public string longName
        {
            get
            {
                // A whitespace-only override counts as none; I_SOIL is the only shared instance
                // with an override.
                if (!string.IsNullOrWhiteSpace(_overrideStr))
                {
                    return _overrideStr;
                }
                else
                {
                    return getSoilModelLongName(soilModel);
                }
            }
        }
        /// <summary>
        /// Omits Linear and I_SOIL; ListNoPoints below also drops Points.
        /// </summary>
        public static IEnumerable<soilModelDialogVM> List()
        {
            yield return GQ_H;
            yield return MKZ;
            yield return Points;
            yield return Yee;
        }
        public static IEnumerable<soilModelDialogVM> ListNoPoints()
        {
            yield return GQ_H;
            yield return MKZ;
            yield return Yee;
        }
        public static IEnumerable<soilModelDialogVM> ListJustISoil()
        {
            yield return I_SOIL;
        }
        public static IEnumerable<soilModelDialogVM> ListJustLinear()
        {
            yield return Linear;
        }
        /// <summary>
        /// Source for soilModelDialogVMFromSoilModel; a shared instance added here becomes
        /// reachable by lookup unless an earlier entry has the same soilModel.
        /// </summary>
        public static IEnumerable<soilModelDialogVM> AllList()
        {
            yield return GQ_H;
            yield return MKZ;
            yield return Points;
            yield return Yee;
            yield return Linear;
        }
    }
}
