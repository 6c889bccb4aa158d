using System;
using System.Linq;
using System.Numerics;
using MathNet.Numerics.IntegralTransforms;

namespace DeepSoilProject.Helpers;

public static class FourierTransformsHelper
{
    /// <summary>
    /// Computes the Fast Fourier Transform (FFT) of a real-valued input array, mimicking the legacy FFTW-based behavior.
    /// </summary>
    /// <param name="input">Array of real scalars in time domain of length n</param>
    /// <param name="numElem">Number of points that will be FFTed (skip the zero padding part)</param>
    /// <param name="NFFT">The number of FFT points - should be the next power of 2</param>
    /// <param name="scale"> A custom scaling factor</param>
    public static Complex[] FFT(double[] input, int numElem, int NFFT, double scale = 1.0)
    {
        // Zero-padded complex buffer of NFFT points
        var complexInput = new Complex[NFFT];

        // Copy the first numElem input values
        for (int i = 0; i < numElem; i++)
        {
            complexInput[i] = new Complex(input[i], 0);
        }

        // Perform FFT
        Fourier.Forward(complexInput, FourierOptions.AsymmetricScaling);
        
        // Mimic FFTW behavior
        // Keep only the first NFFT/2 complex values (FFT of real-valued data)
        var fftOutput = new Complex[NFFT / 2];
        // The buffer always holds NFFT points.
        Array.Copy(complexInput, fftOutput, NFFT / 2);
        
        // Mimic FFTW's scaling
        // FFTW's forward transforms do not scale the data, so we need to manually apply the multiplication factor
        // in post-processing if required for normalization, such as for the Fourier Amplitude Spectrum.
        for (int i = 0; i < fftOutput.Length; i++)
        {
            fftOutput[i] *= scale;
        }

        return fftOutput;
    }
    
    /// <summary>
    /// Computes the Inverse Fast Fourier Transform (IFFT) of a complex Fourier spectrum.
    /// </summary>
    /// <param name="input">Complex Fourier Spectrum of length n</param>
    /// <param name="numElem">Number of points that will be FFTed (skip the zero padding part)</param>
    /// <param name="NIFFT">The number of FFT points - should be the next power of 2</param>
    /// <param name="scale">A custom scaling factor</param>
    /// <param name="truncate">An optional number of points to truncate the resulting time series to</param>
    public static double[] IFFT(Complex[] input, int numElem, int NIFFT, double scale = 1.0, int? truncate = null)
    {
        var fftOutput = new Complex[numElem];
        Array.Copy(input, fftOutput, numElem);
        
        // AsymmetricScaling divides the inverse transform by numElem.
        Fourier.Inverse(fftOutput, FourierOptions.AsymmetricScaling);
        
        // Mimic FFTW's behavior
        var iFftOutput = new double[NIFFT];
        for (int i = 0; i < Math.Min(NIFFT, numElem); i++)
        {
            iFftOutput[i] = fftOutput[i].Real;
        }
        
        for (int i = 0; i < iFftOutput.Length; i++)
        {
            // This multiplies by scale·NIFFT·2, on top of the 1/numElem already applied by the
            // inverse.
            iFftOutput[i] *= scale * NIFFT * 2;
        }

        if (truncate != null)
        {
            // Truncation can also lengthen the array, and any added entries are zeros.
            Array.Resize(ref iFftOutput, (int)truncate);
        }
        
        return iFftOutput;
    }

    /// <summary>
    /// Performs a direct real-to-complex 1D DFT of the input array, returning the FFTW-style half-spectrum.
    /// </summary>
    public static Complex[] FFT_R2C(double[] input, int numElem, int NFFT, double scale = 1.0)
    {
        // --- Sanity check: copy only real data, zero pad to NFFT ---
        double[] paddedInput = new double[NFFT];
        // Data beyond NFFT is dropped, and the space past numElem stays zero as padding.
        Array.Copy(input, paddedInput, Math.Min(numElem, NFFT));

        // Convert real to complex for MathNET
        var complexInput = new Complex[NFFT];
        for (int i = 0; i < NFFT; i++)
            complexInput[i] = new Complex(paddedInput[i], 0.0);

        // --- MathNET FFT ---
        Fourier.Forward(complexInput, FourierOptions.NoScaling);

        // --- FFTW R2C equivalent: return first NFFT/2 + 1 complex outputs ---
        int outSize = NFFT / 2 + 1;
        var halfSpectrum = new Complex[outSize];
        for (int i = 0; i < outSize; ++i)
            halfSpectrum[i] = complexInput[i] * scale;

        return halfSpectrum;
    }
}
