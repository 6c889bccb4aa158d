/*
 * Asynchronously builds a record-selection candidate pool from motion rows, target periods,
 * indices and selection parameters, returning rows, motion triplets and a double matrix together.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DeepSoilProject.ViewModels;
using MathNet.Numerics.LinearAlgebra;

namespace DeepSoilProject
{
    public interface IBuildCandidatePoolForSelection
    {
        Task<(List<MotionRequestInfo> rows,
                 List<MotionTriplet> MotionTriplets,
                 Matrix<double> rsMatrix)> BuildCandidatePool(IList<MotionRequestInfo> rows, List<double> targetPeriods, List<int> ix, RecordSelection.SelectionParams par, IProvideUnits unitProvider);
    }
}
