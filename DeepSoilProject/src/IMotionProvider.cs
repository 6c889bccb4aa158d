/*
 * Holds the motion list and groups motions into horizontal pairs and triplets. Each grouping has
 * an Update method and a lookup from one motion to its pair or triplet, and validation reports
 * through a bool and an error string.
 */
using System.Collections.Generic;
using DeepSoilProject.ViewModels;

namespace DeepSoilProject
{
    public interface IMotionProvider
    {
        bool Validate(IProjectSettings settings, out string error);

        IList<IMotion> motionList { get; }

        IList<HorizontalMotionPairVM> MotionPairs { get; set; }

        void UpdateMotionPairs();

        HorizontalMotionPairVM GetMotionPair(IMotion motion);

        IList<MotionTripletVM> MotionTriplets { get; set; }

        void UpdateMotionTriplets();

        MotionTripletVM GetMotionTriplet(IMotion motion);

        IOptionDirectoryProvider optionDirectoryProvider { get; set; }
    }
}
