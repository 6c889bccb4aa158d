/*
 * Provides a fixed list of curve-model choices. Each choice pairs an eCurveModel value and a
 * display label with a generator that turns an IReferenceCurve's parameters into a list of
 * RefCurveData rows. Most generators call a DSCurveEmpirical routine that returns three values per
 * row. CreateRefCurveData then adds a fourth value built from the row and rc.modulus. The
 * Seed-Idriss and Vucetic-Dobry routines return four values per row, which are copied unchanged.
 * The None choice yields an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LORRAVIA.CommonCode;
using DeepSoilFile;
using CommonCode;
using System.Windows;
using System.Data.SQLite;
using System.Collections;
using CsvHelper;

namespace DeepSoilProject.ViewModels
{
    /// <summary>
    /// Each static instance below is one selectable option, and its behaviour lies only in the
    /// generator delegate it was built with.
    /// </summary>
    public class CurveModelVM : EnumViewModel<eCurveModel, CurveModelVM>
    {
        /// <summary>
        /// The delegate is stored as given and is not checked for null here.
        /// </summary>
        public CurveModelVM(eCurveModel enumValue, string displayName, Func<IReferenceCurve, IList<RefCurveData>> func) : base(enumValue, displayName)
        {
            this.GeneratorFunction = func;
        }

        /// <summary>
        /// Static fields are initialised in textual order, and each one only binds a static method
        /// group, so no generator runs during type initialisation.
        /// </summary>
        public static readonly CurveModelVM None = new CurveModelVM(eCurveModel.None, "None", NoneFunction);
        public static readonly CurveModelVM Amir_Faryar_2016 = new CurveModelVM(eCurveModel.Amir_Faryar_2016, "Amir-Faryar at al, 2016", AmirFaryarFunction);
        public static readonly CurveModelVM Andrus_2003 = new CurveModelVM(eCurveModel.Andrus_2003, "Andrus, 2003", AndrusFunction);
        public static readonly CurveModelVM Darendeli_2001 = new CurveModelVM(eCurveModel.Darendeli_2001, "Darendeli, 2001", DarendeliFunction);
        public static readonly CurveModelVM Menq_2003 = new CurveModelVM(eCurveModel.Menq_2003, "Menq, 2003 (Coarse Material)", MenqFunction);
        public static readonly CurveModelVM Roblee_Chiou_2004 = new CurveModelVM(eCurveModel.Roblee_Chiou_2004, "Roblee and Chiou, 2004", RobleeChiouFunction);
        public static readonly CurveModelVM Seed_Idriss_Upper_Limit = new CurveModelVM(eCurveModel.Seed_Idriss_Upper_Limit, "Seed and Idriss, 1970 (Upper Limit)", SeedIdrissUpperFunction);
        public static readonly CurveModelVM Seed_Idriss_Mean = new CurveModelVM(eCurveModel.Seed_Idriss_Mean, "Seed and Idriss, 1970 (Mean)", SeedIdrissMeanFunction);
        public static readonly CurveModelVM Seed_Idriss_Lower_Limit = new CurveModelVM(eCurveModel.Seed_Idriss_Lower_Limit, "Seed and Idriss, 1970 (Lower Limit)", SeedIdrissLowerFunction);
        public static readonly CurveModelVM Zhang_2005 = new CurveModelVM(eCurveModel.Zhang_2005, "Zhang, 2005", ZhangFunction);
        public static readonly CurveModelVM Vucetic_Dobry_1991 = new CurveModelVM(eCurveModel.Vucetic_Dobry_1991, "Vucetic and Dobry, 1991", VuceticDobryFunction);
        public static readonly CurveModelVM Rollins_2020 = new CurveModelVM(eCurveModel.Rollins_2020, "Rollins et al., 2020", RollinsFunction);
        public static readonly CurveModelVM Alemu_2025 = new CurveModelVM(eCurveModel.Alemu_2025, "Alemu et al., 2025 ", AlemuFunction);

        /// <summary>
        /// Hands the base class the instance typed as CurveModelVM, with no conversion or copy.
        /// </summary>
        protected override CurveModelVM convertToSelf()
        {
            return this;
        }

        /// <summary>
        /// Assigned only in the constructor. Callers pass it the reference curve whose parameters
        /// the chosen model reads.
        /// </summary>
        public Func<IReferenceCurve, IList<RefCurveData>> GeneratorFunction { get; }

        /// <summary>
        /// Packs the three row values into a tuple so that this value is computed by the same
        /// formula CreateRefCurveData uses. The damping argument does not affect the result.
        /// </summary>
        public static double GetShearStrength(double strain, double ggmax, double damping, double modulus)
        {
            var tempTuple = new Tuple<double, double, double>(strain, ggmax, damping);
            return GetItem4(tempTuple, modulus);
        }
        /// <summary>
        /// Multiplies the first value, 0.01, the second value and the modulus, and ignores the
        /// third value. For example, (0.1, 0.8, any) with modulus 50000 gives 0.1 × 0.01 × 0.8 ×
        /// 50000 = 40.
        /// </summary>
        public static double GetItem4(Tuple<double, double, double> x, double modulus)
        {
            return x.Item1 * 0.01 * x.Item2 * modulus;
        }

        /// <summary>
        /// Maps each three-value row in order to a RefCurveData, with Item4 computed from
        /// rc.modulus. The result is a new list, and an empty input gives an empty list.
        /// </summary>
        public static IList<RefCurveData> CreateRefCurveData(IList<Tuple<double, double, double>> output, IReferenceCurve rc)
        {
            var plotData = output.Select((Tuple<double, double, double> x) =>
            {
                return new RefCurveData()
                {
                    Item1 = x.Item1,
                    Item2 = x.Item2,
                    Item3 = x.Item3,
                    Item4 = GetItem4(x, rc.modulus)
                };
            }).ToList();

            return plotData;
        }
        /// <summary>
        /// Overload for routines that already return four values per row. It copies every item
        /// directly and needs no reference curve.
        /// </summary>
        public static IList<RefCurveData> CreateRefCurveData(IList<Tuple<double, double, double, double>> output)
        {
            var plotData = output.Select((Tuple<double, double, double, double> x) =>
            {
                return new RefCurveData()
                {
                    Item1 = x.Item1,
                    Item2 = x.Item2,
                    Item3 = x.Item3,
                    Item4 = x.Item4
                };
            }).ToList();

            return plotData;
        }

        /// <summary>
        /// Returns a new empty list on each call and reads nothing from rc.
        /// </summary>
        public static IList<RefCurveData> NoneFunction(IReferenceCurve rc)
        {
            return new List<RefCurveData>();
        }

        /// <summary>
        /// Passes the four G/Gmax coefficients and the five damping coefficients in that order. The
        /// routine fills output, which is then given the modulus-based fourth column.
        /// </summary>
        public static IList<RefCurveData> AmirFaryarFunction(IReferenceCurve rc)
        {
            IList<Tuple<double, double, double>> output;
            DSCurveEmpirical.AmirFaryarEtAl(
                rc.Ggmax_b1, rc.Ggmax_b2, rc.Ggmax_b3, rc.Ggmax_b4,
                rc.Damping_b1, rc.Damping_b2, rc.Damping_b3, rc.Damping_b4, rc.Damping_b5, out output);

            return CurveModelVM.CreateRefCurveData(output, rc);
        }

        /// <summary>
        /// Reads the effective stress, Ko, Yr1, alpha, k and Dmin1 fields.
        /// </summary>
        public static IList<RefCurveData> AndrusFunction(IReferenceCurve rc)
        {
            IList<Tuple<double, double, double>> output;
            DSCurveEmpirical.Andrus(
                rc.effectiveStress, rc.Ko,
                rc.Yr1, rc.alpha, rc.k, rc.Dmin1, out output);

            return CurveModelVM.CreateRefCurveData(output, rc);
        }

        /// <summary>
        /// Reads the effective stress, PI, OCR, Ko, N and Frequency fields.
        /// </summary>
        public static IList<RefCurveData> DarendeliFunction(IReferenceCurve rc)
        {
            IList<Tuple<double, double, double>> output;
            DSCurveEmpirical.Darendeli(
                rc.effectiveStress, rc.PI, rc.OCR, rc.Ko, rc.N, rc.Frequency, out output);

            return CurveModelVM.CreateRefCurveData(output, rc);
        }

        public static IList<RefCurveData> MenqFunction(IReferenceCurve rc)
        {
            IList<Tuple<double, double, double>> output;
            // Reads the effective stress, Cu, Ko, N and D50 fields.
            DSCurveEmpirical.Menq(
                rc.effectiveStress, rc.Cu, rc.Ko, rc.N, rc.D50, out output);

            return CurveModelVM.CreateRefCurveData(output, rc);
        }

        public static IList<RefCurveData> RobleeChiouFunction(IReferenceCurve rc)
        {
            IList<Tuple<double, double, double>> output;
            // Unlike the other models, this one takes the reference strain directly from rc.
            DSCurveEmpirical.RobleeChiou(rc.ReferenceStrain, rc.a, rc.Dmin, rc.B, out output);
            return CurveModelVM.CreateRefCurveData(output, rc);
        }

        /// <summary>
        /// The three Seed-Idriss generators differ only in the eSeedIdrus level they select. Each
        /// passes only rc.modulus, so the routine returns all four values and no fourth column is
        /// computed here.
        /// </summary>
        public static IList<RefCurveData> SeedIdrissMeanFunction(IReferenceCurve rc)
        {
            IList<Tuple<double, double, double, double>> output = DSCurveEmpirical.SeedIdriss(DSCurveEmpirical.eSeedIdrus.Mean, rc.modulus);
            return CreateRefCurveData(output);
        }

        public static IList<RefCurveData> SeedIdrissUpperFunction(IReferenceCurve rc)
        {
            IList<Tuple<double, double, double, double>> output = DSCurveEmpirical.SeedIdriss(DSCurveEmpirical.eSeedIdrus.Upper, rc.modulus);
            return CreateRefCurveData(output);
        }

        public static IList<RefCurveData> SeedIdrissLowerFunction(IReferenceCurve rc)
        {
            IList<Tuple<double, double, double, double>> output = DSCurveEmpirical.SeedIdriss(DSCurveEmpirical.eSeedIdrus.Lower, rc.modulus);
            return CreateRefCurveData(output);
        }

        public static IList<RefCurveData> ZhangFunction(IReferenceCurve rc)
        {
            IList<Tuple<double, double, double>> output;
            // Takes the same argument list, in the same order, as the Andrus generator.
            DSCurveEmpirical.Zhang(
                rc.effectiveStress, rc.Ko, rc.Yr1, rc.alpha, rc.k, rc.Dmin1, out output);

            return CurveModelVM.CreateRefCurveData(output, rc);
        }

        public static IList<RefCurveData> VuceticDobryFunction(IReferenceCurve rc)
        {
            // Uses only the modulus and PI, and receives four-value rows that are copied as
            // returned.
            IList<Tuple<double, double, double, double>> output = DSCurveEmpirical.VuceticDobry(rc.modulus, rc.PI);
            return CreateRefCurveData(output);
        }

        public static IList<RefCurveData> RollinsFunction(IReferenceCurve rc)
        {
            IList<Tuple<double, double, double>> output;
            // Reads the effective stress, Ko, Cu and N fields.
            DSCurveEmpirical.Rollins(rc.effectiveStress, rc.Ko, rc.Cu, rc.N, out output);
            return CreateRefCurveData(output, rc);
        }

        public static IList<RefCurveData> AlemuFunction(IReferenceCurve rc)
        {
            IList<Tuple<double, double, double>> output;
            // Reads the effective stress, Ko, OCR, PI and FC fields.
            DSCurveEmpirical.Alemu(rc.effectiveStress, rc.Ko, rc.OCR, rc.PI, rc.FC, out output);
            return CreateRefCurveData(output, rc);
        }
    }

}
