/*
 * Fits a two-part normalized shear-modulus curve and then a damping reduction factor to measured
 * points by exhaustive grid search, and samples the fitted curves for charting. FitYee first scans
 * a, b and a transition strain c, using 1/(1+(γ/b)^a) below c and a hyperbolic extension above c
 * whose stress levels off toward Tmax. It then repeats that scan at one-tenth steps around the
 * best coarse point. The fitted curve is evaluated on a grid five times denser than the input, and
 * its Masing damping, scaled by the chosen reduction factor, is fitted to the measured damping in
 * the same coarse-then-fine way. Both curves are then evaluated on a fixed 66-point strain table
 * and written, with the parameters, into a 46-slot output list.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace DeepSoilProject
{
  public static class DSCurveYee
  {
    /// <summary>
    /// Turns iteration counts into a 0–100 progress scale, multiplies every damping ratio, and
    /// rescales b and c back to input strain units in the output.
    /// </summary>
    private const double SCALE_FACTOR = 100;
    /// <summary>
    /// Three 13-value blocks (strain, normalized modulus, damping), one repeated damping value, and
    /// six fitted parameters.
    /// </summary>
    public const int YEE_OUTPUT_SIZE = 46;

    /// <summary>
    /// Needs numPoints ≥ 1, and strainIn, gIn and dampingIn with at least numPoints entries;
    /// dampingIn[0] is read even when no reduction factor is used. With numPoints 0, the writes to
    /// strainVec2[1..5] overrun its single slot. Returns 0 when done, or -1 if isCancelled reports
    /// true during the modulus search. Both callbacks may be null.
    /// </summary>
    public static int FitYee(
        int numPoints, double[] strainIn, double[] gIn, double[] dampingIn,
        Int16 reductionFactorType, double Gmax, double Tmax,
        out IList<double> output,
        Action<int> reportProgress = null, Func<bool> isCancelled = null)
    {
      // Allocated before any work, so a cancelled run still leaves a 46-slot list, all zeros.
      output = new List<double>(new double[YEE_OUTPUT_SIZE]);

      double aLowerLim = 0.1;
      double aUpperLim = 2.0;
      double aStep = 0.1;
      double bLowerLim = 0.0001;
      double bUpperLim = 0.0010;
      double bStep = 0.0001;
      // The names are used as they stand: aFinal (0.0001) is the initial transition strain, bFinal
      // (0.01) is the exclusive upper bound for c, and aAccurateStep (0.0001) is c's coarse step.
      double aFinal = bLowerLim;
      double bFinal = 10.0 * bUpperLim;
      double aAccurateStep = bStep;
      double alphaLowerLim = 0.1;
      double alphaUpperLim = 1.0;
      double alphaStep = 0.045;
      double betaLowerLim = 0.05;
      double betaUpperLim = 1.0;
      double betaStep = 0.05;
      double paramLowerLim = 0.5;
      double paramUpperLim = 50.0;
      double paramStep = 0.05;

      double[] strainOut = new double[numPoints];
      for (int i = 0; i < numPoints; i++)
      {
        // Input strains are divided by 100 before fitting. The output multiplies b and c by 100 to
        // return them in input units.
        strainOut[i] = 0.01 * strainIn[i];
      }

      double aFit = aLowerLim;
      double bFit = bLowerLim;
      double aAccurateFit = aFinal;
      // Holds the best root-sum-square error. It is shared by the coarse and fine passes, so the
      // fine pass only replaces the coarse result when it finds a strictly lower error.
      double residualSumSquare = double.PositiveInfinity;
      // Approximate number of a values, used only to scale progress. Floating-point accumulation
      // in the loop can make the actual count differ by one.
      int totalCount = (int)((aUpperLim - aLowerLim) / aStep);
      int phase1Count = 0;

      // Estimate a and b using a fitting with a
      // curve-fit model: g = 1 / (1 + (strain / b)^a)
      // Step 1: Coarse curve
      for (double a = aLowerLim; a < aUpperLim; a += aStep)
      {
        // Cancellation is checked once per outer a value; the damping fit further down has no
        // cancellation or progress checks.
        if (isCancelled != null && isCancelled()) return -1;
        int curCount = Interlocked.Increment(ref phase1Count);
        int progress = (int)(SCALE_FACTOR * curCount / totalCount);
        if (reportProgress != null) { reportProgress(progress); }

        for (double b = bLowerLim; b < bUpperLim; b += bStep)
        {
          // c is the strain where the model switches from the power form to the hyperbolic
          // extension. It runs from the current b up to bFinal, so every (a, b) pair is tried with
          // many switch points.
          for (double c = b; c < bFinal; c += aAccurateStep)
          {
            double residual = 0;
            for (int i = 0; i < numPoints; i++)
            {
              // Points below c use the power form directly; the rest use the extension anchored at
              // c.
              if (strainOut[i] < c)
              {
                // G at/below strain c is based on curve-fit model
                residual += Math.Pow(1 / (1 + Math.Pow((strainOut[i] / b), a)) - gIn[i], 2);
              }
              else
              {
                // G above strain c is based on a modified hyperbolic model
                double G0 = Gmax * c / (1 + Math.Pow((c / b), a));
                // G0 is the stress Gmax·c/(1+x) at strain c, and deltaG is the tangent slope of τ
                // = Gmax·γ/(1+(γ/b)^a) there, i.e. Gmax(1+(1−a)x)/(1+x)^2 with x = (c/b)^a.
                // Together they make the extension continuous in value and slope.
                double deltaG = Gmax * ((1 + (1 - a) * Math.Pow((c / b), a))
                                         / Math.Pow(1 + Math.Pow((c / b), a), 2));

                double deltaGamma = strainOut[i] - c;
                // gFail is the strain increment at which the tangent line would reach Tmax.
                double gFail = Math.Abs((Tmax - G0) / deltaG);
                // This hyperbola starts with slope deltaG and approaches G0 + deltaG·gFail, which
                // equals Tmax when Tmax > G0 and deltaG > 0. Example: G0 = 10, deltaG = 1000, Tmax
                // = 20 gives gFail = 0.01, and Δγ = 0.01 gives 10 + 10/2 = 15.
                double tauCalc = G0 + deltaG * (deltaGamma / (1 + deltaGamma / gFail));

                // Converts the stress back to a normalized modulus τ/(Gmax·γ) so it compares with
                // gIn. Here γ ≥ c, so γ is nonzero whenever c is.
                residual += Math.Pow(tauCalc / (Gmax * strainOut[i]) - gIn[i], 2);
              }
            }
            // Because the comparison is strict, the first parameter set reaching a given error
            // wins ties.
            residual = Math.Sqrt(residual);
            if (residual < residualSumSquare)
            {
              aFit = a;
              bFit = b;
              aAccurateFit = c;
              residualSumSquare = residual;
            }
          }
        }
      }

      // Fine-tune coarsely determined a and b
      // Step 2: Fine tuning
      double aLow = aFit;
      double bLow = bFit;
      double acLow = aAccurateFit;
      // About 20 fine a values (±one coarse step at a tenth of the step), used only for progress,
      // which restarts from zero for this pass.
      int fineTotalCount = (int)(2.0 * aStep / (aStep * 0.1));
      int phase2Count = 0;
      // Searches ±aStep around the coarse a at 0.01 steps and ±bStep around the coarse b at
      // 0.00001 steps. c runs from b up to bFinal at 0.00001 steps, so this pass is much heavier
      // than the coarse one.
      for (double a = (aFit - aStep); a < (aFit + aStep); a += (aStep * 0.1))
      {
        if (isCancelled != null && isCancelled()) return -1;
        int curCount = Interlocked.Increment(ref phase2Count);
        int progress = (int)(SCALE_FACTOR * curCount / fineTotalCount);
        if (reportProgress != null) { reportProgress(progress); }

        for (double b = (bFit - bStep); b < (bFit + bStep); b += (bStep * 0.1))
        {
          for (double c = b; c < bFinal; c += (aAccurateStep * 0.1))
          {
            double residual = 0;
            for (int i = 0; i < numPoints; i++)
            {
              if (strainOut[i] < c)
              {
                // G at/below strain c is based on curve-fit model
                residual += Math.Pow(1 / (1 + Math.Pow((strainOut[i] / b), a)) - gIn[i], 2);
              }
              else
              {
                // G above strain c is based on a modified hyperbolic model
                double G0 = Gmax * c / (1 + Math.Pow((c / b), a));
                double deltaG = Gmax * ((1 + (1 - a) * Math.Pow((c / b), a))
                                         / Math.Pow(1 + Math.Pow((c / b), a), 2));

                double deltaGamma = strainOut[i] - c;
                double gFail = Math.Abs((Tmax - G0) / deltaG);
                double tauCalc = G0 + deltaG * (deltaGamma / (1 + deltaGamma / gFail));

                residual += Math.Pow(tauCalc / (Gmax * strainOut[i]) - gIn[i], 2);
              }
            }
            residual = Math.Sqrt(residual);
            if (residual < residualSumSquare)
            {
              aLow = a;
              bLow = b;
              acLow = c;
              residualSumSquare = residual;
            }
          }
        }
      }

      // USE THESE RESULTS FOR THE VERY SAME CALCULATION
      // BUT WITH SMALLER STEP INCREMENTS
      int m = 5 * numPoints + 1;

      // Initialize vectors to strain values
      double[] strainVec2 = new double[m];
      // Each input interval is split into five equal steps, starting from zero strain. Input point
      // k lands at index 5k+5. Example: strainIn = {0.001, 0.01} gives 0, 2e-6 … 1e-5, then 2.8e-5
      // … 1e-4.
      strainVec2[0] = 0;
      double strainIncr = .01 * strainIn[0] / 5;
      strainVec2[1] = strainIncr;
      strainVec2[2] = 2 * strainIncr;
      strainVec2[3] = 3 * strainIncr;
      strainVec2[4] = 4 * strainIncr;
      strainVec2[5] = 5 * strainIncr;
      // j is 1-based here: interval j runs from input j−2 to input j−1, filling indices 5j−4
      // through 5j.
      for (int j = 2; j <= (numPoints); j++)
      {
        strainIncr = .01 * (strainIn[j - 1] - strainIn[j - 2]) / 5;
        strainVec2[(5 * j - 4)] = .01 * strainIn[j - 2] + strainIncr;
        strainVec2[(5 * j - 3)] = .01 * strainIn[j - 2] + 2 * strainIncr;
        strainVec2[(5 * j - 2)] = .01 * strainIn[j - 2] + 3 * strainIncr;
        strainVec2[(5 * j - 1)] = .01 * strainIn[j - 2] + 4 * strainIncr;
        strainVec2[(5 * j)] = .01 * strainIn[j - 2] + 5 * strainIncr;
      }

      // Calculate normalized shear modulus using a, b, c values determined above
      double[] gOut = new double[strainVec2.Length];
      // The denser curve uses only the fine-tuned aLow, bLow and acLow, and the same two-part
      // model as the search.
      for (int i = 0; i < strainVec2.Length; i++)
      {
        // G at/below strain c is based on curve-fit model
        if (strainVec2[i] < (acLow))
        {
          gOut[i] = 1 / (1 + Math.Pow((strainVec2[i] / bLow), aLow));
        }
        // G above strain c is based on a modified hyperbolic model
        else
        {
          double G0 = Gmax * acLow / (1 + Math.Pow((acLow / bLow), aLow));
          double deltaG = Gmax * ((1.0 + (1.0 - aLow) * Math.Pow((acLow / bLow), aLow)) / Math.Pow(1 + Math.Pow((acLow / bLow), aLow), 2));
          double deltaGamma = strainVec2[i] - acLow;
          double gFail = Math.Abs((Tmax - G0) / deltaG);
          double tauCalc = G0 + deltaG * deltaGamma / (1 + deltaGamma / gFail);
          gOut[i] = tauCalc / (Gmax * strainVec2[i]);
        }
      }

      // Estimate alpha and beta using a fitting alpha
      // Calculate damping ratio using a, alpha, beta and shear modulus curve fit
      double[] dampingOut = new double[strainVec2.Length];
      // These lower limits remain the final alpha, beta and param when reductionFactorType ≤ 0
      // skips fitting. param also stays at 0.5 for type 1.
      double alphaUlt = alphaLowerLim;
      double betaUlt = betaLowerLim;
      double paramUlt = paramLowerLim;
      double alphaFit = alphaLowerLim;
      double betaFit = betaLowerLim;
      double paramFit = paramLowerLim;
      // Reused as the reduction factor that multiplies the Masing damping at each point.
      double targetDamping = 1;
      residualSumSquare = double.PositiveInfinity;

      // Calculate control point values (to reduce number of calcs)
      if (reductionFactorType > 0) // Do only if reduction factor applied
      {
        // Coarse grid: alpha 0.1–1.0 by 0.045, beta 0.05–1.0 by 0.05 and, for type 2 only, param
        // 0.5–50 by 0.05. Each combination recomputes the whole damping curve.
        for (double alpha = alphaLowerLim; alpha < alphaUpperLim; alpha += alphaStep)
        {
          for (double beta = betaLowerLim; beta < betaUpperLim; beta += betaStep)
          {
            // Type 2 uses alpha − beta·(1−g)^param. Every other positive type is fitted with
            // alpha·g^beta.
            if (reductionFactorType == 2) // GQ/H reduction factor
            {
              for (double param = paramLowerLim; param < paramUpperLim; param += paramStep)
              {
                double modulus = 0;
                double shearStress = Gmax * gOut[0] * strainVec2[0];
                // At index 0 the strain is zero, so this start term is zero and dampingOut[0]
                // becomes 0/0. The residual never reads index 0.
                double energyDissipated = 0.5 * shearStress * strainVec2[0];
                targetDamping = (alpha - beta * Math.Pow(1 - gOut[0], param));
                // Masing damping (4/π)·W/(τ·γ) − 2/π, where W is the area under the backbone up to
                // γ, scaled by SCALE_FACTOR and by the reduction factor.
                dampingOut[0] = SCALE_FACTOR * (4.0 / Math.PI * energyDissipated / (shearStress * strainVec2[0]) - 2.0 / Math.PI)
                            * targetDamping;
                for (int i = 1; i < strainVec2.Length; i++)
                {
                  double shearStress1 = Gmax * gOut[i] * strainVec2[i];
                  // Trapezoid rule for the backbone area. modulus holds the previous point's
                  // stress, not a modulus.
                  energyDissipated += 0.5 * (modulus + shearStress1) * (strainVec2[i] - strainVec2[i - 1]);
                  targetDamping = (alpha - beta * Math.Pow(1 - gOut[i], param));
                  dampingOut[i] = SCALE_FACTOR * (4.0 / Math.PI * energyDissipated / (shearStress1 * strainVec2[i]) - 2.0 / Math.PI)
                              * targetDamping;
                  modulus = shearStress1;
                }

                double residual = 0;
                // The curve is shifted so that its index-4 value equals the first measured
                // damping. Only the shape is fitted, not the offset.
                double constant = dampingIn[0] - dampingOut[4];
                // Compares dampingIn[i−1] with refined entries 4, 9, 14 …, one entry below each 5i
                // index.
                for (int i = 1; i < (numPoints + 1); i++)
                {
                  residual += Math.Pow((dampingIn[i - 1] - (dampingOut[5 * i - 1] + constant)), 2);
                }
                residual = Math.Sqrt(residual);
                if (residual < residualSumSquare)
                {
                  alphaFit = alpha;
                  betaFit = beta;
                  paramFit = param;
                  residualSumSquare = residual;
                }
              }
            }
            else // SQUARE reduction factor
            {
              // Same computation as the type 2 branch, except for the power-form reduction factor;
              // param is not searched.
              double modulus = 0;
              double shearStress = Gmax * gOut[0] * strainVec2[0];
              double energyDissipated = 0.5 * shearStress * strainVec2[0];
              targetDamping = alpha * Math.Pow(gOut[0], beta);
              dampingOut[0] = SCALE_FACTOR * (4.0 / Math.PI * energyDissipated / (shearStress * strainVec2[0]) - 2.0 / Math.PI)
                          * targetDamping;
              for (int i = 1; i < strainVec2.Length; i++)
              {
                double shearStress1 = Gmax * gOut[i] * strainVec2[i];
                energyDissipated += 0.5 * (modulus + shearStress1) * (strainVec2[i] - strainVec2[i - 1]);
                targetDamping = alpha * Math.Pow(gOut[i], beta);
                dampingOut[i] = SCALE_FACTOR * (4.0 / Math.PI * energyDissipated / (shearStress1 * strainVec2[i]) - 2.0 / Math.PI)
                            * targetDamping;
                modulus = shearStress1;
              }

              double residual = 0;
              double constant = dampingIn[0] - dampingOut[4];
              for (int i = 1; i < (numPoints + 1); i++)
              {
                residual += Math.Pow(dampingIn[i - 1] - (dampingOut[5 * i - 1] + constant), 2);
              }
              residual = Math.Sqrt(residual);
              if (residual < residualSumSquare)
              {
                alphaFit = alpha;
                betaFit = beta;
                residualSumSquare = residual;
              }
            }
          }
        }

        // Fine-tune coarsely determined alpha and beta
        double alphaLow = alphaFit;
        // Starts from the coarse winners. Since residualSumSquare carries over, the coarse values
        // stay unless a fine candidate is strictly better.
        double betaLow = betaFit;
        double paramLow = paramFit;
        // Fine windows are ±one coarse step at a tenth of the step: alpha by 0.0045, beta by
        // 0.005.
        for (double alpha = (alphaFit - alphaStep); alpha < (alphaFit + alphaStep); alpha += (alphaStep * 0.1))
        {
          for (double beta = (betaFit - betaStep); beta < (betaFit + betaStep); beta += (betaStep * 0.1))
          {
            if (reductionFactorType == 2) // GQ/H reduction factor
            {
              // param is refined from −0.05 to +0.05 around its coarse value in steps of 0.005.
              for (double param = (paramFit - paramStep); param < (paramFit + paramStep); param += (paramStep * 0.1))
              {
                double modulus = 0;
                double shearStress = Gmax * gOut[0] * strainVec2[0];
                double energyDissipated = 0.5 * shearStress * strainVec2[0];
                targetDamping = (alpha - beta * Math.Pow(1 - gOut[0], param));
                dampingOut[0] = SCALE_FACTOR * (4.0 / Math.PI * energyDissipated / (shearStress * strainVec2[0]) - 2.0 / Math.PI)
                            * targetDamping;
                for (int i = 1; i < strainVec2.Length; i++)
                {
                  double shearStress1 = Gmax * gOut[i] * strainVec2[i];
                  energyDissipated += 0.5 * (modulus + shearStress1) * (strainVec2[i] - strainVec2[i - 1]);
                  targetDamping = (alpha - beta * Math.Pow(1 - gOut[i], param));
                  dampingOut[i] = SCALE_FACTOR * (4.0 / Math.PI * energyDissipated / (shearStress1 * strainVec2[i]) - 2.0 / Math.PI)
                              * targetDamping;
                  modulus = shearStress1;
                }

                double residual = 0;
                double constant = dampingIn[0] - dampingOut[4];
                for (int i = 1; i < (numPoints + 1); i++)
                {
                  residual += Math.Pow((dampingIn[i - 1] - (dampingOut[5 * i - 1] + constant)), 2);
                }
                residual = Math.Sqrt(residual);
                if (residual < residualSumSquare)
                {
                  alphaLow = alpha;
                  betaLow = beta;
                  paramLow = param;
                  residualSumSquare = residual;
                }
              }
            }
            else // SQUARE reduction factor
            {
              double modulus = 0;
              double shearStress = Gmax * gOut[0] * strainVec2[0];
              double energyDissipated = 0.5 * shearStress * strainVec2[0];
              targetDamping = alpha * Math.Pow(gOut[0], beta);
              dampingOut[0] = SCALE_FACTOR * (4.0 / Math.PI * energyDissipated / (shearStress * strainVec2[0]) - 2.0 / Math.PI)
                          * targetDamping;
              for (int i = 1; i < strainVec2.Length; i++)
              {
                // This branch reuses shearStress for each point's stress; the computation matches
                // the type 2 branch.
                shearStress = Gmax * gOut[i] * strainVec2[i];
                energyDissipated += 0.5 * (modulus + shearStress) * (strainVec2[i] - strainVec2[i - 1]);
                targetDamping = alpha * Math.Pow(gOut[i], beta);
                dampingOut[i] = SCALE_FACTOR * (4.0 / Math.PI * energyDissipated / (shearStress * strainVec2[i]) - 2.0 / Math.PI)
                            * targetDamping;
                modulus = shearStress;
              }

              double residual = 0;
              double constant = dampingIn[0] - dampingOut[4];
              for (int i = 1; i < (numPoints + 1); i++)
              {
                residual += Math.Pow(dampingIn[i - 1] - (dampingOut[5 * i - 1] + constant), 2);
              }
              residual = Math.Sqrt(residual);
              if (residual < residualSumSquare)
              {
                alphaLow = alpha;
                betaLow = beta;
                residualSumSquare = residual;
              }
            }
          }
        }

        // CALCULATE FINAL FITTED CURVE DATA
        alphaUlt = alphaLow;
        // Only reached when a reduction factor was fitted; otherwise the defaults set above stand.
        betaUlt = betaLow;
        paramUlt = paramLow;
      }

      // Initialize vectors to values used by the GYQ program
      double[] strain = new double[] { 0, 0.00002, 0.00004, 0.00006, 0.00008, 0.0001, 0.00014, 0.00018, 0.00022, 0.00026, 0.0003, 0.00044, 0.00058, 0.00072, 0.00086, 0.001, 0.0014, 0.0018, 0.0022, 0.0026, 0.003, 0.0044, 0.0058, 0.0072, 0.0086, 0.01, 0.014, 0.018, 0.022, 0.026, 0.03, 0.044, 0.058, 0.072, 0.086, 0.1, 0.14, 0.18, 0.22, 0.26, 0.3, 0.38, 0.46, 0.54, 0.62, 0.7, 0.76, 0.82, 0.88, 0.94, 1.0, 1.4, 1.8, 2.2, 2.6, 3.0, 3.8, 4.6, 5.4, 6.2, 7.0, 7.6, 8.2, 8.8, 9.4, 10.0 };
      // gmax holds normalized modulus, not Gmax. Index 0 is set directly because zero strain would
      // give 0/0.
      double[] gmax = new double[strain.Length];
      gmax[0] = 1.0;
      double[] dampingOut2 = new double[strain.Length];
      dampingOut2[0] = 0.0;
      double energyDissipated2 = 0.0;
      double modulus2 = 0;
      double shearStress2;
      // Modulus, stress, accumulated area and damping are built in one pass. Energy at point i
      // depends on modulus2 from point i−1, so the order cannot change.
      for (int i = 1; i < strain.Length; i++)
      {
        // G at/below strain c is based on curve-fit model
        if (0.01 * strain[i] < acLow)
        {
          // The table is scaled by 0.01 the same way as the inputs.
          gmax[i] = 1 / (1 + Math.Pow(0.01 * strain[i] / bLow, aLow));
        }
        // G above strain c is based on a modified hyperbolic model
        else
        {
          double G0 = Gmax * acLow / (1 + Math.Pow((acLow / bLow), aLow));
          double deltaG = Gmax * ((1.0 + (1.0 - aLow) * Math.Pow((acLow / bLow), aLow)) / Math.Pow(1 + Math.Pow((acLow / bLow), aLow), 2));
          double deltaGamma = 0.01 * strain[i] - acLow;
          double gFail = Math.Abs((Tmax - G0) / deltaG);
          double tauCalc = G0 + deltaG * deltaGamma / (1 + deltaGamma / gFail);
          gmax[i] = tauCalc / (Gmax * strain[i] * 0.01);
        }
        shearStress2 = Gmax * gmax[i] * 0.01 * strain[i];
        // The strain increment is scaled by 0.01 to match the stress units.
        energyDissipated2 += 0.5 * (modulus2 + shearStress2) * 0.01 * (strain[i] - strain[i - 1]);
        // Type 0 applies no reduction and type 1 uses the power form. Any other type, including
        // negatives, takes the last formula with whatever alphaUlt, betaUlt and paramUlt hold.
        if (reductionFactorType == 0)
          targetDamping = 1.0; // none
        else if (reductionFactorType == 1)
          targetDamping = alphaUlt * Math.Pow(gmax[i], betaUlt);
        else // DEFAULT
          targetDamping = (alphaUlt - betaUlt * Math.Pow(1 - gmax[i], paramUlt));
        dampingOut2[i] = SCALE_FACTOR * (4.0 / Math.PI * energyDissipated2 / (shearStress2 * 0.01 * strain[i]) - 2.0 / Math.PI)
                    * targetDamping;
        modulus2 = shearStress2;
      }
      // Offset taken at table index 4 (strain 0.00008) so that point's damping equals
      // dampingIn[0].
      double constant2 = dampingIn[0] - dampingOut2[4];

      // FINAL OUTPUT (TO CHART)
      for (int i = 0; i < 13; i++)
      {
        // Indices 5, 10 … 65 pick the 13 strains 0.0001, 0.0003, 0.001 … 7.0, 10.0. Strains are
        // returned as table values, without the 0.01 scaling.
        output[i] = strain[5 * i + 5];
        output[i + 13] = gmax[5 * i + 5];
        output[i + 26] = dampingOut2[5 * i + 5] + constant2;
      }
      // Slot 39 repeats the first damping value.
      output[39] = output[26];
      output[40] = aLow;
      // b and c are multiplied by 100 to undo the input scaling.
      output[41] = SCALE_FACTOR * bLow;
      output[42] = SCALE_FACTOR * acLow;
      // Parameters that were not fitted are reported as NaN. param needs type 2 or higher.
      output[43] = reductionFactorType > 0 ? alphaUlt : Double.NaN;
      output[44] = reductionFactorType > 0 ? betaUlt : Double.NaN;
      output[45] = reductionFactorType > 1 ? paramUlt : Double.NaN;

      // Reached only when the search was not cancelled.
      return 0;
    }
  }
}
