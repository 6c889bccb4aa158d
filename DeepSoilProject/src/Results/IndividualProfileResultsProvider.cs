using DeepSoilProject.Helpers;

namespace DeepSoilProject.Results;

/// <summary>
/// Provides data for an individual profile's results including methods to retrieve
/// chart data and other properties.
/// </summary>
public class IndividualProfileResultsProvider : IIndividualProfileResultsProvider
{
	/* Needed for the doubly nested keys below:
	 *
	 * 1st level key: The Motion (Accel File) used in an analysis, specified as an `IMotion`.
	 *		Key generated using `MotionKey.Create`.
	 * 2nd level key: The Layer, specified as an `ISelectableLayer`.
	 *		Key generated using `LayerKey.Create`.
	 *
	 * This class supports data setting & retrieval efficiently by using a Hash Map.
	 *
	 * `Dictionary` is the go-to data structure for this. It implements a hash map, which has constant time complexity
	 * for data retrieval for a key. Because we are using both a motion and a layer,
	 * we're actually going to use a hash map per motion, and then a hash map per layer within _each_ motion.
	 *		$O(1)$ (==> constant)
	 * as opposed to searching all of the entries we have for that motion or layer one by one:
	 *		$O(n)$ (where $n$ is _either_ the count of layers _or_ the count of unique motions)
	 * or even worse (if we had to search through all layers of all motions on potentially every data retrieval):
	 *		$O(m*n)$(where $m$ is the count of layers within each motion and $n$ is the count of unique motions)
	 *
	 * The memory cost is probably fine since we won't be using _that_ many layers or _that_ many motions (which are
	 * cleared by `Cleanup`).
	 */

	private readonly Dictionary<MotionKey, Dictionary<LayerKey, IList<TimeHistoryData>>> _timeHistoryDataByMotionAndLayer = [];
	private readonly Dictionary<MotionKey, Dictionary<LayerKey, IList<ResponseSpectraData>>> _responseSpectraDataByMotionAndLayer = [];

	private readonly Dictionary<MotionKey, Dictionary<LayerKey, IList<FourierAmplitudeSpectraData>>>
		_fourierAmplitudeSpectraDataByMotionAndLayer = [];

	private readonly Dictionary<MotionKey, IList<ProfileData>> _profileDataByMotion = [];
	private readonly Dictionary<MotionKey, IList<MobilizedStressData>> _mobilizedStressByMotion = [];
	private readonly Dictionary<MotionKey, IList<IRealTimeDisplacementChartData>> _realTimeDisplacementDataByMotion = [];
	private readonly Dictionary<MotionKey, IList<List<double>>> _strainConvergenceDataByMotion = [];

	/// <summary>
	/// Every store is emptied, so after this call every getter returns an empty list until the data
	/// is set again. The maps themselves are kept and reused.
	/// </summary>
	public void Cleanup()
	{
		_timeHistoryDataByMotionAndLayer.Clear();
		_responseSpectraDataByMotionAndLayer.Clear();
		_fourierAmplitudeSpectraDataByMotionAndLayer.Clear();
		_profileDataByMotion.Clear();
		_mobilizedStressByMotion.Clear();
		_realTimeDisplacementDataByMotion.Clear();
		_strainConvergenceDataByMotion.Clear();
	}

	/// <inheritdoc />
	public void SetData(IMotion motion, ISelectableLayer layer, IList<TimeHistoryData> timeHistoryData)
	{
		SetData(_timeHistoryDataByMotionAndLayer, motion, layer, timeHistoryData);
	}

	/// <inheritdoc />
	public void SetData(IMotion motion, ISelectableLayer layer, IList<ResponseSpectraData> responseSpectraData)
	{
		SetData(_responseSpectraDataByMotionAndLayer, motion, layer, responseSpectraData);
	}

	/// <inheritdoc />
	public void SetData(IMotion motion, ISelectableLayer layer, IList<FourierAmplitudeSpectraData> fourierAmplitudeSpectraData)
	{
		SetData(_fourierAmplitudeSpectraDataByMotionAndLayer, motion, layer, fourierAmplitudeSpectraData);
	}

	/// <inheritdoc />
	public void SetData(IMotion motion, IList<ProfileData> profileData)
	{
		SetData(_profileDataByMotion, motion, profileData);
	}

	/// <inheritdoc />
	public void SetData(IMotion motion, IList<MobilizedStressData> mobilizedStressData)
	{
		SetData(_mobilizedStressByMotion, motion, mobilizedStressData);
	}

	/// <summary>
	/// This converts plain tuples into MobilizedStressData and then stores them the same way as the
	/// typed overload does.
	/// </summary>
	public void SetMobilizedStressData(IMotion motion, IList<(double Depth, double MobilizedStress, double NormalizedStress, double MobilizedFrictionAngle)> mobilizedStressData)
	{
		if (mobilizedStressData == null)
		{
			// A null list is rejected before conversion, because Select would otherwise fail with
			// a less specific exception.
			throw new ArgumentNullException("mobilizedStressData cannot be null");
		}

		// Each tuple becomes one MobilizedStressData, in the same order and count, and it is
		// stored under the motion through the IList<MobilizedStressData> overload, replacing any
		// earlier set for that motion.
		List<MobilizedStressData> objectSet = mobilizedStressData.Select(x => new MobilizedStressData(x.Depth, x.MobilizedStress, x.NormalizedStress, x.MobilizedFrictionAngle)).ToList();

		SetData(motion, objectSet);
	}

	/// <inheritdoc />
	public void SetData(IMotion motion, IList<RealTimeDisplacementData> realTimeDisplacementData)
	{
		// The list is built eagerly with ToList, so later changes to the input list do not reach
		// the stored items. The Displacements list of each item is handed over as it is, not
		// copied. A null input is not checked here and fails inside Select.
		var chartItem = realTimeDisplacementData
			.Select(x => (IRealTimeDisplacementChartData) new RealTimeDisplacementChartData(x.Time, x.Displacements))
			.ToList();

		SetData(_realTimeDisplacementDataByMotion, motion, chartItem);
	}
	
	/// <inheritdoc />
	public void SetStrainConvergenceData(IMotion motion, IList<List<double>> strainConvergenceData)
	{
		SetData(_strainConvergenceDataByMotion, motion, strainConvergenceData);
	}

	/// <inheritdoc />
	public IList<ChartDoubleData> GetAccelerationData(IMotion motion, ISelectableLayer layer)
	{
		// All the time history getters share the same x axis, Time, and differ only in which field
		// of TimeHistoryData supplies the y value.
		return GetTimeHistoryChartData(motion, layer, d => d.Time, d => d.Accel);
	}

	/// <inheritdoc />
	public IList<ChartDoubleData> GetVelocityData(IMotion motion, ISelectableLayer layer)
	{
		return GetTimeHistoryChartData(motion, layer, d => d.Time, d => d.Vel);
	}

	/// <inheritdoc />
	public IList<ChartDoubleData> GetDisplacementData(IMotion motion, ISelectableLayer layer)
	{
		return GetTimeHistoryChartData(motion, layer, d => d.Time, d => d.Disp);
	}

	/// <inheritdoc />
	public IList<ChartDoubleData> GetAriasData(IMotion motion, ISelectableLayer layer)
	{
		return GetTimeHistoryChartData(motion, layer, d => d.Time, d => d.Arias);
	}

	/// <inheritdoc />
	public IList<ChartDoubleData> GetShearStrainData(IMotion motion, ISelectableLayer layer)
	{
		return GetTimeHistoryChartData(motion, layer, d => d.Time, d => d.Strain);
	}

	/// <inheritdoc />
	public IList<ChartDoubleData> GetShearStressRatioData(IMotion motion, ISelectableLayer layer)
	{
		return GetTimeHistoryChartData(motion, layer, d => d.Time, d => d.Stress);
	}

	/// <inheritdoc />
	public IList<ChartDoubleData> GetPWPRatioData(IMotion motion, ISelectableLayer layer)
	{
		return GetTimeHistoryChartData(motion, layer, d => d.Time, d => d.PWP);
	}

	/// <inheritdoc />
	public IList<ChartDoubleData> GetEffectiveVerticalStressHistoryData(IMotion motion, ISelectableLayer layer)
	{
		return GetTimeHistoryChartData(motion, layer, d => d.Time, d => d.EffectiveVerticalStress);
	}

	/// <inheritdoc />
	public IList<ChartDoubleData> GetRSData(IMotion motion, ISelectableLayer layer)
	{
		// Response spectra are plotted with Period as the x value, while the Fourier spectra below
		// use Frequency.
		return GetResponseSpectraChartData(motion, layer, d => d.Period, d => d.RS);
	}

	/// <inheritdoc />
	public IList<ChartDoubleData> GetFASData(IMotion motion, ISelectableLayer layer)
	{
		return GetFourierAmplitudeSpectraChartData(motion, layer, d => d.Frequency, d => d.FAS);
	}

	/// <inheritdoc />
	public IList<ChartDoubleData> GetFASRatioData(IMotion motion, ISelectableLayer layer)
	{
		return GetFourierAmplitudeSpectraChartData(motion, layer, d => d.Frequency, d => d.FASRatio);
	}

	/// <inheritdoc />
	public IList<ChartDoubleData> GetPGAData(IMotion motion)
	{
		// PGA and PGD are plotted against the depth at the top of each layer. The strain, stress,
		// pore pressure and effective stress profiles below use the depth at the middle of each
		// layer instead.
		return GetProfileChartData(motion, d => d.DepthLayerTop, d => d.PGATotal);
	}

	/// <inheritdoc />
	public IList<ChartDoubleData> GetPGDData(IMotion motion)
	{
		return GetProfileChartData(motion, d => d.DepthLayerTop, d => d.MaxAbsDisp);
	}

	/// <inheritdoc />
	public IList<ChartDoubleData> GetMaxStrainData(IMotion motion)
	{
		return GetProfileChartData(motion, d => d.DepthLayerMid, d => d.MaxStrain);
	}

	/// <inheritdoc />
	public IList<ChartDoubleData> GetMaxStressData(IMotion motion)
	{
		return GetProfileChartData(motion, d => d.DepthLayerMid, d => d.MaxStressRatio);
	}

	/// <inheritdoc />
	public IList<ChartDoubleData> GetMaxPWPRatioData(IMotion motion)
	{
		return GetProfileChartData(motion, d => d.DepthLayerMid, d => d.MaxPWPRatio);
	}

	/// <inheritdoc />
	public IList<ChartDoubleData> GetEfectiveStressData(IMotion motion)
	{
		return GetProfileChartData(motion, d => d.DepthLayerMid, d => d.InitialEffectiveStress);
	}

	/// <inheritdoc />
	public IList<ChartDoubleData> GetMobilizedStressData(IMotion motion)
	{
		return GetMoblizedStressData(motion, d => d.Depth, d => d.MobilizedStress);
	}

	/// <inheritdoc />
	public IList<ChartDoubleData> GetNormalizedStressData(IMotion motion)
	{
		return GetMoblizedStressData(motion, d => d.Depth, d => d.NormalizedStress);
	}

	/// <inheritdoc />
	public IList<ChartDoubleData> GetMobilizedFrictionAngleData(IMotion motion)
	{
		return GetMoblizedStressData(motion, d => d.Depth, d => d.MobilizedFrictionAngle);
	}	

	/// <inheritdoc />
	public IList<IRealTimeDisplacementChartData> GetRealTimeDisplacementData(IMotion motion)
	{
		if (motion == null)
		{
			throw new ArgumentNullException($"One or more inputs to {nameof(GetProfileChartData)} are null.");
		}

		var motionKey = MotionKey.Create(motion);

		// A missing motion returns an empty list, not null. The stored list itself is returned
		// rather than a copy, so changes the caller makes are seen by later calls.
		return _realTimeDisplacementDataByMotion.TryGetValue(motionKey, out IList<IRealTimeDisplacementChartData> value) ? value : [];
	}
	
	/// <inheritdoc />
	public IList<List<double>> GetStrainConvergenceData(IMotion motion)
	{
		if (motion == null)
		{
			throw new ArgumentNullException($"One or more inputs to {nameof(GetProfileChartData)} are null.");
		}

		var motionKey = MotionKey.Create(motion);

		// As with the displacement data, the stored lists are returned as they are, and a missing
		// motion gives an empty list.
		return _strainConvergenceDataByMotion.TryGetValue(motionKey, out IList<List<double>> value) ? value : [];
	}

	/* ------------*
	 * Convenience *
	 * ------------*/
	internal bool TryGetTimeHistoryData(IMotion motion, ISelectableLayer layer, out IList<TimeHistoryData> data)
	{
		data = null;

		// The Try methods never throw on null inputs. They return false and leave data null, so
		// callers can test for results without guarding first.
		if (motion == null || layer == null)
		{
			return false;
		}

		var motionKey = MotionKey.Create(motion);
		var layerKey = LayerKey.Create(layer);

		// A stored null counts as not found, so a true result always comes with a usable list.
		return _timeHistoryDataByMotionAndLayer.TryGetNestedValue(motionKey, layerKey, out data) && data != null;
	}

	internal bool TryGetProfileData(IMotion motion, out IList<ProfileData> data)
	{
		data = null;

		if (motion == null)
		{
			return false;
		}

		var motionKey = MotionKey.Create(motion);

		return _profileDataByMotion.TryGetValue(motionKey, out data) && data != null;
	}

	internal bool TryGetFourierAmplitudeSpectraData(IMotion motion, ISelectableLayer layer, out IList<FourierAmplitudeSpectraData> data)
	{
		data = null;

		if (motion == null || layer == null)
		{
			return false;
		}

		var motionKey = MotionKey.Create(motion);
		var layerKey = LayerKey.Create(layer);

		return _fourierAmplitudeSpectraDataByMotionAndLayer.TryGetNestedValue(motionKey, layerKey, out data) && data != null;
	}

	/* -------------------*
	 * Private Convenience 
	 * -------------------*/
	private IList<ChartDoubleData> GetTimeHistoryChartData(IMotion motion, ISelectableLayer layer, Func<TimeHistoryData, double> argumentSelector,
		Func<TimeHistoryData, double> valueSelector)
	{
		return GetData(_timeHistoryDataByMotionAndLayer, motion, layer, argumentSelector, valueSelector);
	}

	private IList<ChartDoubleData> GetResponseSpectraChartData(IMotion motion, ISelectableLayer layer, Func<ResponseSpectraData, double> argumentSelector,
		Func<ResponseSpectraData, double> valueSelector)
	{
		return GetData(_responseSpectraDataByMotionAndLayer, motion, layer, argumentSelector, valueSelector);
	}

	private IList<ChartDoubleData> GetFourierAmplitudeSpectraChartData(IMotion motion, ISelectableLayer layer,
		Func<FourierAmplitudeSpectraData, double> argumentSelector, Func<FourierAmplitudeSpectraData, double> valueSelector)
	{
		return GetData(_fourierAmplitudeSpectraDataByMotionAndLayer, motion, layer, argumentSelector, valueSelector);
	}

	private IList<ChartDoubleData> GetProfileChartData(IMotion motion, Func<ProfileData, double> argumentSelector,
		Func<ProfileData, double> valueSelector)
	{
		return GetData(_profileDataByMotion, motion, argumentSelector, valueSelector);
	}

	private IList<ChartDoubleData> GetMoblizedStressData(IMotion motion, Func<MobilizedStressData, double> argumentSelector, Func<MobilizedStressData, double> valueSelector)
	{
		return GetData(_mobilizedStressByMotion, motion, argumentSelector, valueSelector);
	}

	private void SetData<TValue>(Dictionary<MotionKey, Dictionary<LayerKey, TValue>> target, IMotion motion, ISelectableLayer layer, TValue data)
	{
		// All three inputs are required. A null argument is reported through
		// ArgumentNullException, and the nested maps only ever receive non-null lists.
		if (motion == null || layer == null || data is null)
		{
			throw new ArgumentNullException($"One or more inputs to {nameof(SetData)} are null.");
		}

		var motionKey = MotionKey.Create(motion);
		var layerKey = LayerKey.Create(layer);

		// Only the entry for this one motion and layer is written. Other layers stored under the
		// same motion are left as they are.
		target.SetNestedValue(motionKey, layerKey, data);
	}

	private void SetData<TValue>(Dictionary<MotionKey, TValue> target, IMotion motion, TValue data)
	{
		if (motion == null || data is null)
		{
			throw new ArgumentNullException($"One or more inputs to {nameof(SetData)} are null.");
		}

		var motionKey = MotionKey.Create(motion);

		// Setting data for a motion that already has data replaces the whole list for that motion
		// and does not merge with it.
		target[motionKey] = data;
	}

	private IList<ChartDoubleData> GetData<TValue>(Dictionary<MotionKey, Dictionary<LayerKey, IList<TValue>>> dataMap, IMotion motion,
		ISelectableLayer layer, Func<TValue, double> xValueSelector, Func<TValue, double> yValueSelector)
	{
		if (motion == null || layer == null)
		{
			throw new ArgumentNullException($"One or more inputs to {nameof(GetFourierAmplitudeSpectraChartData)} are null.");
		}

		var motionKey = MotionKey.Create(motion);
		var layerKey = LayerKey.Create(layer);

		// A key pair that was never set yields an empty list rather than an exception, so a chart
		// can ask for a layer or motion that has no results yet. The null check on the stored list
		// covers a null value that came in through TryGetNestedValue.
		if(!dataMap.TryGetNestedValue(motionKey, layerKey, out var data) || data is null)
		{
			return [];
		}
		
		// Each call builds a new list of points from the stored data, so a caller can change the
		// returned list without affecting the stored results.
		return data.Select(d => new ChartDoubleData(xValueSelector(d), yValueSelector(d))).ToList();
	}

	private IList<ChartDoubleData> GetData<TValue>(Dictionary<MotionKey, IList<TValue>> dataMap, IMotion motion, Func<TValue, double> xValueSelector, Func<TValue, double> yValueSelector)
	{
		if (motion == null)
		{
			throw new ArgumentNullException($"One or more inputs to {nameof(GetProfileChartData)} are null.");
		}

		var motionKey = MotionKey.Create(motion);

		// Unlike the nested overload, this one does not check for a stored null. The setters
		// reject null data, so only a value that bypassed them could be null here.
		if (!dataMap.TryGetValue(motionKey, out var data))
		{
			return [];
		}
		
		// Each call projects the stored per-motion data into a new list of points, in stored
		// order, using the selectors for the x and y values.
		return data.Select(d => new ChartDoubleData(xValueSelector(d), yValueSelector(d))).ToList();
	}
}

/// <summary>
/// Container class for Real Time Displacement Chart Data.
/// </summary>
public class RealTimeDisplacementChartData : IRealTimeDisplacementChartData
{
	public double Time { get; }
	public List<double> Displacements { get; }

	/// <summary>
	/// The list passed in is stored as the same reference, so the caller and this object share it.
	/// </summary>
	public RealTimeDisplacementChartData(double time, List<double> displacements)
	{
		Time = time;
		Displacements = displacements;
	}
}
