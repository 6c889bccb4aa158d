/*
 * Wraps the solution-type and hysteretic-formulation enums in view-model types. Each type's static
 * readonly instances pair one enum value with the label shown to users, and the protected
 * constructors limit new instances to these fields and to subclasses.
 */
using System.Security.Policy;
using DeepSoilFile;
using CommonCode;
using LORRAVIA.CommonCode;

namespace DeepSoilProject.ViewModels
{
    // --- WRAPPER VIEWMODELS ---
    // All boilerplate is handled by EnumViewModel<TEnum, TSelf>

    public class SolutionType : EnumViewModel<eSolutionType, SolutionType>
    {
        protected SolutionType(eSolutionType enumValue, string name) : base(enumValue, name) { }
        public static readonly SolutionType FrequencyDomain = new(eSolutionType.FrequencyDomain, "Frequency domain");
        public static readonly SolutionType TimeDomain = new(eSolutionType.TimeDomain, "Time domain");
        public static readonly SolutionType StrainDomain = new(eSolutionType.StrainDomain, "Strain domain");
        /// <summary>
        /// Hands the base class this instance typed as SolutionType, the TSelf argument.
        /// </summary>
        protected override SolutionType convertToSelf() => this;
    }


    public class HystereticFormulation : EnumViewModel<eHystereticFormulation, HystereticFormulation>
    {
        protected HystereticFormulation(eHystereticFormulation enumValue, string name) : base(enumValue, name) { }
        public static readonly HystereticFormulation NonMasing = new(eHystereticFormulation.NonMasing, "Non-masing re/unloading");
        public static readonly HystereticFormulation Masing = new(eHystereticFormulation.Masing, "Masing re/unloading");
        /// <summary>
        /// Returns the instance itself as HystereticFormulation, the TSelf argument given to
        /// EnumViewModel.
        /// </summary>
        protected override HystereticFormulation convertToSelf() => this;
    }
}
