// Stands in for the solver of the compute engines soil64.exe and FEM_soil64.exe: a linear
// viscoelastic 1-D wave response of horizontal layers over a rigid or elastic base, computed in the
// frequency domain (complex modulus G(1 + 2i damping), up- and down-going waves per layer).
using System.Numerics;

namespace DeepSoilEngine;

public class Layer
{
    public double Thickness, UnitWeight, Vs, Damping, Modulus;
    public string Model = "";
    public double ReferenceStrain, Beta = 1, S = 1;
    public List<double> CurveStrain = new(), CurveModulus = new(), CurveDamping = new();

    /// <summary>
    /// Modulus ratio and damping at a strain (ratio): from the layer's discrete curves, from the
    /// MKZ backbone, or the small-strain values otherwise.
    /// </summary>
    public (double ModulusRatio, double Damping) AtStrain(double strain)
    {
        if (CurveStrain.Count > 1 && CurveModulus.Any(x => x != 1))
            return (Interpolate(CurveStrain, CurveModulus, strain), Interpolate(CurveStrain, CurveDamping, strain));
        if (Model == "MKZ" && ReferenceStrain > 0)
            return (1 / (1 + Beta * Math.Pow(strain / ReferenceStrain, S)), Damping);
        return (1, Damping);
    }

    private static double Interpolate(List<double> x, List<double> y, double at)
    {
        if (at <= x[0]) return y[0];
        for (int i = 1; i < x.Count; i++)
        {
            if (at > x[i]) continue;
            double x0 = Math.Log(Math.Max(x[i - 1], 1e-12)), x1 = Math.Log(x[i]);
            return y[i - 1] + (y[i] - y[i - 1]) * (Math.Log(at) - x0) / (x1 - x0);
        }
        return y[^1];
    }
}

public class Site
{
    public List<Layer> Layers = new();
    public double Gravity = 9.81, WaterUnitWeight = 9.81, WaterTableDepth = double.PositiveInfinity;
    public bool ElasticBase;
    public double BaseUnitWeight, BaseVs, BaseDamping;
    public double TimeStep;
    public double[] Accel = [];
    public double SpectrumDamping = 0.05;
    /// <summary>
    /// Rayleigh damping frequencies in Hz; zero keeps the damping frequency independent.
    /// </summary>
    public double RayleighF1, RayleighF2;

    public double DampingScale(double frequency) => RayleighF1 <= 0 ? 1
        : (RayleighF1 * RayleighF2 / frequency + frequency) / (RayleighF1 + RayleighF2);

    public double FundamentalFrequency => 1 / (4 * Layers.Sum(x => x.Thickness / x.Vs));

    public double[] DepthTop()
    {
        var result = new double[Layers.Count];
        for (int i = 1; i < Layers.Count; i++) result[i] = result[i - 1] + Layers[i - 1].Thickness;
        return result;
    }

    /// <summary>
    /// Initial vertical effective stress at the middle of each layer.
    /// </summary>
    public double[] EffectiveStressMid()
    {
        var result = new double[Layers.Count];
        double total = 0, depth = 0;
        for (int i = 0; i < Layers.Count; i++)
        {
            double mid = depth + Layers[i].Thickness / 2;
            result[i] = total + Layers[i].UnitWeight * Layers[i].Thickness / 2 - WaterUnitWeight * Math.Max(0, mid - WaterTableDepth);
            total += Layers[i].UnitWeight * Layers[i].Thickness;
            depth += Layers[i].Thickness;
        }
        return result;
    }
}

/// <summary>
/// Per layer: acceleration at the layer top (g), velocity and displacement there relative to the
/// base, shear strain (%) and stress at the layer middle; plus spectra of the input and each top.
/// </summary>
public class Response
{
    public double[][] Accel = [], Velocity = [], Displacement = [], Strain = [], Stress = [], Arias = [];
    public double[][] Spectra = [], Fourier = [], FourierRatio = [];
    public double[] BaseAccel = [], InputSpectrum = [], InputFourier = [], Frequencies = [];
    public static readonly double[] Periods = Enumerable.Range(0, 61).Select(i => 0.01 * Math.Pow(10, i / 20.0)).ToArray();
}

public static class Solver
{
    public static Response Solve(Site site, double[] modulusRatio, double[] damping)
    {
        int n = site.Layers.Count, count = site.Accel.Length, size = 1;
        while (size < 2 * count) size <<= 1;
        var input = new Complex[size];
        for (int i = 0; i < count; i++) input[i] = site.Accel[i];
        Transform(input, false);

        Complex[][] accel = New(n, size), disp = New(n, size), strain = New(n, size), stress = New(n, size);
        var baseAccel = new Complex[size];
        var ratio = new double[n][];
        for (int m = 0; m < n; m++) ratio[m] = new double[size / 2 + 1];
        var impedance = new Complex[n + 1];
        var wave = new Complex[n];
        var modulus = new Complex[n];
        for (int k = 1; k <= size / 2; k++)
        {
            double frequency = k / (size * site.TimeStep), w = 2 * Math.PI * frequency, scale = site.DampingScale(frequency);
            for (int m = 0; m < n; m++)
            {
                var layer = site.Layers[m];
                double density = layer.UnitWeight / site.Gravity;
                modulus[m] = layer.Modulus * modulusRatio[m] * new Complex(1, 2 * damping[m] * scale);
                wave[m] = w * Complex.Sqrt(density / modulus[m]);
                impedance[m] = Complex.Sqrt(density * modulus[m]);
            }
            double baseDensity = site.BaseUnitWeight / site.Gravity;
            impedance[n] = site.ElasticBase
                ? Complex.Sqrt(baseDensity * baseDensity * site.BaseVs * site.BaseVs * new Complex(1, 2 * site.BaseDamping * scale))
                : Complex.Zero;

            // Free surface: equal up- and down-going amplitudes at the top of layer 1.
            var up = new Complex[n + 1];
            var down = new Complex[n + 1];
            up[0] = down[0] = 1;
            for (int m = 0; m < n; m++)
            {
                Complex alpha = impedance[n] == Complex.Zero && m == n - 1 ? 0 : impedance[m] / impedance[m + 1];
                Complex e = Complex.Exp(Complex.ImaginaryOne * wave[m] * site.Layers[m].Thickness);
                up[m + 1] = 0.5 * (up[m] * (1 + alpha) * e + down[m] * (1 - alpha) / e);
                down[m + 1] = 0.5 * (up[m] * (1 - alpha) * e + down[m] * (1 + alpha) / e);
            }
            // Elastic base: the input is an outcrop motion (twice the up-going wave); rigid base:
            // the input is the motion at the base.
            Complex within = up[n] + down[n], reference = site.ElasticBase ? 2 * up[n] : within;
            Complex displacementIn = -input[k] * site.Gravity / (w * w);
            baseAccel[k] = input[k] * within / reference;
            for (int m = 0; m < n; m++)
            {
                Complex transfer = (up[m] + down[m]) / reference;
                Complex half = Complex.Exp(Complex.ImaginaryOne * wave[m] * site.Layers[m].Thickness / 2);
                accel[m][k] = input[k] * transfer;
                disp[m][k] = (up[m] + down[m] - within) / reference * displacementIn;
                strain[m][k] = Complex.ImaginaryOne * wave[m] * (up[m] * half - down[m] / half) / reference * displacementIn;
                stress[m][k] = modulus[m] * strain[m][k];
                ratio[m][k] = transfer.Magnitude;
            }
        }

        var result = new Response
        {
            Accel = accel.Select(x => Spectrum.Inverse(x, count)).ToArray(),
            Displacement = disp.Select(x => Spectrum.Inverse(x, count)).ToArray(),
            Velocity = disp.Select(x => Spectrum.Inverse(Derive(x, site.TimeStep), count)).ToArray(),
            Strain = strain.Select(x => Spectrum.Inverse(x, count).Select(v => v * 100).ToArray()).ToArray(),
            Stress = stress.Select(x => Spectrum.Inverse(x, count)).ToArray(),
            BaseAccel = Spectrum.Inverse(baseAccel, count),
            Frequencies = Enumerable.Range(1, size / 2).Select(k => k / (size * site.TimeStep)).ToArray(),
            InputSpectrum = Spectrum.PseudoAcceleration(input, site),
            InputFourier = Fourier(input, site.TimeStep),
            Spectra = accel.Select(x => Spectrum.PseudoAcceleration(x, site)).ToArray(),
            Fourier = accel.Select(x => Fourier(x, site.TimeStep)).ToArray(),
            FourierRatio = ratio.Select(x => x.Skip(1).ToArray()).ToArray(),
        };
        result.Arias = result.Accel.Select(a =>
        {
            double sum = 0;
            return a.Select(v => sum += Math.PI * site.Gravity / 2 * v * v * site.TimeStep).ToArray();
        }).ToArray();
        return result;
    }

    private static Complex[][] New(int n, int size) => Enumerable.Range(0, n).Select(_ => new Complex[size]).ToArray();

    private static double[] Fourier(Complex[] spectrum, double dt) =>
        Enumerable.Range(1, spectrum.Length / 2).Select(k => spectrum[k].Magnitude * dt).ToArray();

    private static Complex[] Derive(Complex[] spectrum, double dt) =>
        spectrum.Select((x, k) => Complex.ImaginaryOne * 2 * Math.PI * k / (spectrum.Length * dt) * x).ToArray();

    /// <summary>
    /// Radix-2 fast Fourier transform in place; the inverse is scaled by 1/length.
    /// </summary>
    public static void Transform(Complex[] data, bool inverse)
    {
        int n = data.Length;
        for (int i = 1, j = 0; i < n; i++)
        {
            int bit = n >> 1;
            for (; (j & bit) != 0; bit >>= 1) j ^= bit;
            j ^= bit;
            if (i < j) (data[i], data[j]) = (data[j], data[i]);
        }
        for (int length = 2; length <= n; length <<= 1)
        {
            double angle = 2 * Math.PI / length * (inverse ? 1 : -1);
            var step = new Complex(Math.Cos(angle), Math.Sin(angle));
            for (int i = 0; i < n; i += length)
            {
                Complex w = 1;
                for (int k = 0; k < length / 2; k++)
                {
                    Complex a = data[i + k], b = data[i + k + length / 2] * w;
                    data[i + k] = a + b;
                    data[i + k + length / 2] = a - b;
                    w *= step;
                }
            }
        }
        if (inverse)
            for (int i = 0; i < n; i++) data[i] /= n;
    }
}

public static class Spectrum
{
    /// <summary>
    /// Real time history of a one-sided spectrum (bins 0 to size/2), first count samples.
    /// </summary>
    public static double[] Inverse(Complex[] halfSpectrum, int count)
    {
        int size = halfSpectrum.Length;
        var full = new Complex[size];
        for (int k = 1; k <= size / 2; k++)
        {
            full[k] = halfSpectrum[k];
            if (k < size / 2) full[size - k] = Complex.Conjugate(halfSpectrum[k]);
        }
        Solver.Transform(full, true);
        return full.Take(count).Select(x => x.Real).ToArray();
    }

    /// <summary>
    /// Pseudo-spectral acceleration (g) of a single-degree-of-freedom oscillator per period.
    /// </summary>
    public static double[] PseudoAcceleration(Complex[] accel, Site site)
    {
        int size = accel.Length;
        return Response.Periods.Select(t => 2 * Math.PI / t).Select(wn =>
        {
            var response = new Complex[size];
            for (int k = 1; k <= size / 2; k++)
            {
                double w = 2 * Math.PI * k / (size * site.TimeStep);
                response[k] = -accel[k] * wn * wn / (wn * wn - w * w + Complex.ImaginaryOne * 2 * site.SpectrumDamping * wn * w);
            }
            return Inverse(response, size).Max(Math.Abs);
        }).ToArray();
    }
}
