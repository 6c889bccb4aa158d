using DeepSoilProject.FEM;
using DeepSoilProject.ViewModels;

namespace DeepSoilProject.Helpers
{
    /// <summary>
    /// Chart rules for finite element results: which motions are the vertical input of a
    /// tri-directional run and which axis a motion's results belong to.
    /// </summary>
    public static class FemResultsChartHelper
    {
        public static bool IsFem(IProjectSettings settings)
        {
            return settings?.solverType == SolverType.FiniteElementMethod;
        }

        public static bool IsFemTriDirectional(IProjectSettings settings)
        {
            return IsFem(settings) && settings.inputMotionConfiguration == InputMotionConfiguration.Triirectional;
        }

        /// <summary>
        /// True when a tri-directional FEM run uses the motion as the vertical component of a
        /// triplet formed from the motion list; such motions have no shear results. Matched by
        /// file name, as the FEM result reader does.
        /// </summary>
        public static bool IsVerticalInputMotion(IProjectSettings settings, IMotion motion, IList<IMotion> motionList)
        {
            if (!IsFemTriDirectional(settings) || motion == null || motionList == null)
                return false;

            return MotionTriplet.GenerateMotionTriplets(motionList).Any(t => t.v.FileName == motion.FileName);
        }

        /// <summary>
        /// The motions without the vertical inputs, the triplets being formed from the context
        /// list.
        /// </summary>
        public static IList<IMotion> FilterMotionsExcludingVerticalInput(IProjectSettings settings, IList<IMotion> motions, IList<IMotion> motionTripletContext)
        {
            return motions.Where(m => !IsVerticalInputMotion(settings, m, motionTripletContext ?? motions)).ToList();
        }

        /// <summary>
        /// The result axis of the motion in a bi- or tri-directional FEM run, e.g. " (Y)" for the
        /// second horizontal of a pair; empty for other runs and for motions in no pair or triplet.
        /// </summary>
        public static string GetFemProfileDirectionTag(IProjectSettings settings, IMotion motion, IList<HorizontalMotionPair> motionPairs, IList<MotionTriplet> motionTriplets)
        {
            if (!IsFem(settings) || motion == null)
                return string.Empty;

            FemMotionComponent? component = null;
            if (settings.inputMotionConfiguration == InputMotionConfiguration.Triirectional)
            {
                var triplet = motionTriplets?.FirstOrDefault(t => t.h1.FileName == motion.FileName || t.h2.FileName == motion.FileName || t.v.FileName == motion.FileName);
                if (triplet != null)
                    component = motion.FileName == triplet.h2.FileName ? FemMotionComponent.Y
                        : motion.FileName == triplet.v.FileName ? FemMotionComponent.Z
                        : FemMotionComponent.X;
            }
            else if (settings.inputMotionConfiguration == InputMotionConfiguration.BiDirectional)
            {
                var pair = motionPairs?.FirstOrDefault(p => p.h1.FileName == motion.FileName || p.h2.FileName == motion.FileName);
                if (pair != null)
                    component = motion.FileName == pair.h2.FileName ? FemMotionComponent.Y : FemMotionComponent.X;
            }

            return component == null ? string.Empty : $" ({component})";
        }
    }
}
