/*
 * Holds the per-index state vectors of the nonlinear site-response calculation in three
 * containers: pore water pressure, the hyperbolic model and the Iwan stress/strain model, plus
 * small records for curve segments, interpolated motions and backbone degradation. Each container
 * is built with one size, and every vector and list in it gets that many entries. Each
 * CopyProperties pulls values from another instance into this one, so one state can be saved and
 * later restored. The hyperbolic container also keeps a per-index copy of its modulus and stress
 * degradation, which SaveLastBackboneDegradation writes and ReadLastBackboneDegradation reads
 * back.
 */
using DeepSoilFile;
using MathNet.Numerics.LinearAlgebra;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DeepSoilProject.Calculators;

/// <summary>
/// Container for PWP nonlinear calculation data
/// </summary>
public class PWPCalculationData
{
	public Vector<double> pwp;
	public Vector<double> pwpTempStrain;
	public Vector<double> pwpTempStress;
	public Vector<double> pwpBase;
	public Vector<double> delPWP;

	/// <summary>
	/// Every vector starts at zero with size entries.
	/// </summary>
	public PWPCalculationData(int size)
	{
		pwp = Vector<double>.Build.Dense(size);
		pwpTempStrain = Vector<double>.Build.Dense(size);
		pwpTempStress = Vector<double>.Build.Dense(size);
		pwpBase = Vector<double>.Build.Dense(size);
		delPWP = Vector<double>.Build.Dense(size);
	}

	/// <summary>
	/// Values are written into this instance's existing vectors, so both instances need vectors of
	/// the same length; MathNet's CopyTo rejects a length mismatch. No vector ends up shared
	/// between the two.
	/// </summary>
	public void CopyProperties(PWPCalculationData other)
	{
		other.pwp.CopyTo(pwp);
		other.pwpTempStrain.CopyTo(pwpTempStrain);
		other.pwpTempStress.CopyTo(pwpTempStress);
		other.pwpBase.CopyTo(pwpBase);
		other.delPWP.CopyTo(delPWP);
	}
}

/// <summary>
/// Container for Hyperbolic nonlinear calculation data
/// </summary>
public class HyperbolicCalculationData
{
	public Vector<double> strain;
	public Vector<double> stress;
	public Vector<double> acc;
	public Vector<double> vel;
	public Vector<double> u;
	public Vector<double> layerMaxStrain;
	public Vector<double> reductionFactor;
	public Vector<double> modDegradation;
	public Vector<double> stressDegradation;
	public List<BackboneDegradation> lastBackboneDegradation;

	/// <summary>
	/// Kinematic vectors start at zero, but the reduction and degradation factors start at 1.0, the
	/// same value a new BackboneDegradation holds.
	/// </summary>
	public HyperbolicCalculationData(int size)
	{
		strain = Vector<double>.Build.Dense(size);
		stress = Vector<double>.Build.Dense(size);
		acc = Vector<double>.Build.Dense(size);
		vel = Vector<double>.Build.Dense(size);
		u = Vector<double>.Build.Dense(size);
		layerMaxStrain = Vector<double>.Build.Dense(size);
		reductionFactor = Vector<double>.Build.DenseOfEnumerable(Enumerable.Repeat(1.0, size));
		modDegradation = Vector<double>.Build.DenseOfEnumerable(Enumerable.Repeat(1.0, size));
		stressDegradation = Vector<double>.Build.DenseOfEnumerable(Enumerable.Repeat(1.0, size));
		lastBackboneDegradation = Enumerable.Range(0, size).Select(_ => new BackboneDegradation()).ToList();
	}

	/// <summary>
	/// Resets the reduction factors, modulus and stress degradations, and saved backbone degradations
	/// for the specified number of layers to their default values.
	/// </summary>
	public void UpdateNonLinearData(int size)
	{
		// New vectors of the new size are assigned here. strain, stress, acc, vel, u and
		// layerMaxStrain keep their old length, so CopyProperties with an instance of the old size
		// can then fail.
		reductionFactor = Vector<double>.Build.DenseOfEnumerable(Enumerable.Repeat(1.0, size));
		modDegradation = Vector<double>.Build.DenseOfEnumerable(Enumerable.Repeat(1.0, size));
		stressDegradation = Vector<double>.Build.DenseOfEnumerable(Enumerable.Repeat(1.0, size));
		lastBackboneDegradation = Enumerable.Range(0, size).Select(_ => new BackboneDegradation()).ToList();
	}

	public void CopyProperties(HyperbolicCalculationData other)
	{
		other.strain.CopyTo(strain);
		other.stress.CopyTo(stress);
		other.acc.CopyTo(acc);
		other.vel.CopyTo(vel);
		other.u.CopyTo(u);
		other.layerMaxStrain.CopyTo(layerMaxStrain);
		other.reductionFactor.CopyTo(reductionFactor);
		other.modDegradation.CopyTo(modDegradation);
		other.stressDegradation.CopyTo(stressDegradation);
		// New BackboneDegradation objects are built, so a later SaveLastBackboneDegradation on
		// either instance does not change the other.
		lastBackboneDegradation = other.lastBackboneDegradation.Select(b => new BackboneDegradation { Mod = b.Mod, Stress = b.Stress }).ToList();
	}

	/// <summary>
	/// Saves the current modulus and stress degradation values for the specified index.
	/// </summary>
	public void SaveLastBackboneDegradation(int index)
	{
		lastBackboneDegradation[index].Mod = modDegradation[index];
		lastBackboneDegradation[index].Stress = stressDegradation[index];
	}

	/// <summary>
	/// Reverses SaveLastBackboneDegradation for one index. If nothing was saved there, both factors
	/// go back to 1.0.
	/// </summary>
	public void ReadLastBackboneDegradation(int index)
	{
		modDegradation[index] = lastBackboneDegradation[index].Mod;
		stressDegradation[index] = lastBackboneDegradation[index].Stress;
	}
}

/// <summary>
/// Container for Stress/Strain Iwan Model calculation data
/// </summary>
public class StressStrainCalculationData
{
	public List<eStressStrainState> state;
	public Vector<double> minStrain;
	public Vector<double> maxStrain;
	public Vector<double> reversalStress;
	public Vector<double> reversalStrain;
	public List<List<StrainStressCurve>> loadCurves;
	public List<List<StrainStressCurve>> unloadCurves;

	public StressStrainCalculationData(int size)
	{
		// Every index starts in the Backbone state with empty load and unload curve lists.
		state = Enumerable.Repeat(eStressStrainState.Backbone, size).ToList();
		loadCurves = Enumerable.Range(0, size).Select(_ => new List<StrainStressCurve>()).ToList();
		unloadCurves = Enumerable.Range(0, size).Select(_ => new List<StrainStressCurve>()).ToList();
		minStrain = Vector<double>.Build.Dense(size);
		maxStrain = Vector<double>.Build.Dense(size);
		reversalStrain = Vector<double>.Build.Dense(size);
		reversalStress = Vector<double>.Build.Dense(size);
	}

	public void CopyProperties(StressStrainCalculationData other)
	{
		// The outer and inner lists are new, but the StrainStressCurve objects are shared. Adding
		// to or clearing a list affects one instance only, while changing a curve's fields affects
		// both.
		this.state = other.state.ToList();
		this.loadCurves = other.loadCurves.Select(curveList => curveList.ToList()).ToList();
		this.unloadCurves = other.unloadCurves.Select(curveList => curveList.ToList()).ToList();
		other.minStrain.CopyTo(minStrain);
		other.maxStrain.CopyTo(maxStrain);
		other.reversalStress.CopyTo(reversalStress);
		other.reversalStrain.CopyTo(reversalStrain);
	}

	public void ClearLoadCurves(int index)
	{
		loadCurves[index].Clear();
	}

	public void ClearUnloadCurves(int index)
	{
		unloadCurves[index].Clear();
	}
}

/// <summary>
/// Container for Stress/Strain Iwan Model load/unload curve data
/// </summary>
public class StrainStressCurve
{
	public double startStress;
	public double startStrain;
	public double endStress;
	public double endStrain;
	public double modDeg;
	public double stressDeg;
	public double reductionFactor;

	/// <summary>
	/// The end stress and end strain are not set here and stay 0.0.
	/// </summary>
	public StrainStressCurve(double startingStrain, double startingStress, double startingModDeg, double startingStressDeg, double currentReductionFactor)
	{
		startStrain = startingStrain;
		startStress = startingStress;
		modDeg = startingModDeg;
		stressDeg = startingStressDeg;
		reductionFactor = currentReductionFactor;
	}
}

/// <summary>
/// Container for storing interpolated results from DEEPSOIL processing
/// </summary>
public class InterpolatedMotion
{
	public int reductionFactor = 1;
	public List<double> motions = new();
}

/// <summary>
/// Container for storing backbone degradation values
/// </summary>
public class BackboneDegradation
{
	/// <summary>
	/// These defaults match the starting degradation values, so reading an index that was never
	/// saved restores those starting values.
	/// </summary>
	public double Mod = 1.0;
	public double Stress = 1.0;
}
