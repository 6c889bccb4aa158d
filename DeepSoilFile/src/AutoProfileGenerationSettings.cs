/*
 * Holds the automatic profile generation parameters saved with a project: a maximum frequency and
 * a profile count, then three randomization groups for thickness, velocity and dynamic curves.
 * Each group is switched by its own flag and followed by its numeric inputs. ProjectSettings keeps
 * one instance, so it is written and read inside that object's protobuf data.
 */
using ProtoBuf;

namespace DeepSoilFile
{
    [ProtoContract]
    public class AutoProfileGenerationSettings
    {
        /// <summary>
        /// ProtoMember numbers are the field tags in saved data, so each number must stay on its
        /// field and new fields need unused numbers, or older files load into the wrong properties.
        /// </summary>
        [ProtoMember(1)]
        public double MaximumFrequency { get; set; }

        [ProtoMember(2)]
        public int numProfiles { get; set; }

        [ProtoMember(3)]
        public bool ThicknessRandomization { get; set; }

        [ProtoMember(4)]
        public double ThicknessRand_MinThickness { get; set; }

        [ProtoMember(5)]
        public double ThicknessRand_MaxThickness { get; set; }

        [ProtoMember(6)]
        public double ThicknessRand_C1 { get; set; }


        [ProtoMember(7)]
        public double ThicknessRand_C2 { get; set; }

        [ProtoMember(8)]
        public double ThicknessRand_C3 { get; set; }

        [ProtoMember(9)]
        public bool VelocityRandomization { get; set; }

        [ProtoMember(10)]
        public double VelocityRand_Sigma { get; set; }


        [ProtoMember(11)]
        public double VelocityRand_Delta { get; set; }

        [ProtoMember(12)]
        public double VelocityRand_b { get; set; }

        [ProtoMember(13)]
        public double VelocityRand_Rho0 { get; set; }

        [ProtoMember(14)]
        public double VelocityRand_Rho200 { get; set; }

        [ProtoMember(15)]
        public double VelocityRand_h0 { get; set; }

        [ProtoMember(16)]
        public eVelocityRandInputMethod VelocityRand_InputMethod { get; set; }

        [ProtoMember(17)]
        public bool DynamicCurveRandomization { get; set; }

        [ProtoMember(18)]
        public double DynamicCurveRand_p1 { get; set; }

        [ProtoMember(19)]
        public double DynamicCurveRand_p2 { get; set; }


        [ProtoMember(20)]
        public double DynamicCurveRand_SigmaBound { get; set; }

        [ProtoMember(21)]
        public bool HasBeenGenerated { get; set; }

    }

}
