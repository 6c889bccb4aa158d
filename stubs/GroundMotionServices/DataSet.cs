// Data set of the ground-motion service replacements: a few events, stations and the records that
// join them, as the CESMD and ESM replacements serve them. Each record's three acceleration
// components are built from its own parameters (peak accelerations, predominant period), the same
// samples on every request.
namespace GroundMotionServices;

internal record Station(string Code, string Name, string Network, double Lat, double Lon, double Elevation, double Vs30, string Country, string State);

internal record Quake(string Id, string Name, string Time, double Lat, double Lon, double Depth, double Mag, string Country, string State);

/// <summary>
/// Unlike the recordings CESMD and ESM serve, a record here holds no measured samples.
/// Accelerations synthesizes 20 s of motion (2000 points at 0.01 s) and scales each component so
/// its largest absolute value equals the given peak exactly.
/// </summary>
internal record Recording(Quake Event, Station Station, double EpiDist, double Pga1, double Pga2, double Period)
{
    public const double Dt = 0.01;
    public const int Points = 2000;
    public const double G = 980.665;

    /// <summary>
    /// Horizontal 1, horizontal 2 and vertical accelerations in cm/s², peaking at Pga1, Pga2 and
    /// 0.6 Pga1 (g): sines spread around the predominant period under a build-up, strong-motion and
    /// decay envelope.
    /// </summary>
    public double[][] Accelerations()
    {
        int seed = 17;
        foreach (char c in Event.Id + Station.Code)
            seed = seed * 31 + c;
        var random = new Random(seed);
        return new[] { Component(random, Pga1, Period), Component(random, Pga2, Period), Component(random, 0.6 * Pga1, Period / 2) };
    }

    private static double[] Component(Random random, double pga, double period)
    {
        var acc = new double[Points];
        for (int k = 0; k < 12; k++)
        {
            double f = 0.2 * Math.Pow(100, k / 11.0), phase = random.NextDouble() * 2 * Math.PI;
            double weight = Math.Exp(-Math.Pow(Math.Log(f * period), 2) / 0.8) + 0.05;
            for (int i = 0; i < Points; i++)
                acc[i] += weight * Math.Sin(2 * Math.PI * f * i * Dt + phase);
        }
        for (int i = 0; i < Points; i++)
        {
            double t = i * Dt;
            acc[i] *= t < 2 ? t * t / 4 : t < 8 ? 1 : Math.Exp(-(t - 8) / 3);
        }
        double peak = acc.Max(Math.Abs);
        return acc.Select(a => a / peak * pga * G).ToArray();
    }
}

internal static class DataSet
{
    static readonly Quake Ridgecrest = new("ci38457511", "Ridgecrest", "2019-07-06T03:19:53", 35.77, -117.60, 8.0, 7.1, "US", "CA");
    static readonly Quake Napa = new("nc72282711", "South Napa", "2014-08-24T10:20:44", 38.22, -122.31, 11.1, 6.0, "US", "CA");
    static readonly Quake Borrego = new("ci37374687", "Borrego Springs", "2016-06-10T08:04:38", 33.43, -116.44, 12.3, 5.2, "US", "CA");
    static readonly Quake Norcia = new("EMSC-20161030_0000029", "Central Italy", "2016-10-30T06:40:17", 42.83, 13.11, 9.2, 6.5, "IT", "Umbria");
    static readonly Quake Amatrice = new("EMSC-20160824_0000006", "Central Italy", "2016-08-24T01:36:32", 42.70, 13.23, 8.1, 6.0, "IT", "Lazio");
    static readonly Quake Petrinja = new("EMSC-20201229_0000082", "Petrinja", "2020-12-29T11:19:54", 45.40, 16.21, 10.0, 6.4, "HR", "Sisak-Moslavina");

    static readonly Station ChinaLake = new("57959", "China Lake Naval Air Station", "CE", 35.69, -117.67, 670, 353, "US", "CA");
    static readonly Station Trona = new("33680", "Trona Hospital", "CE", 35.76, -117.38, 515, 282, "US", "CA");
    static readonly Station NapaFire = new("1765", "Napa Fire Station 3", "NC", 38.30, -122.28, 18, 331, "US", "CA");
    static readonly Station Vallejo = new("68206", "Vallejo Hwy 37", "CE", 38.12, -122.26, 4, 213, "US", "CA");
    static readonly Station Anza = new("PFO", "Pinon Flat Observatory", "AZ", 33.61, -116.46, 1280, 750, "US", "CA");
    static readonly Station NorciaSt = new("NRC", "Norcia", "IT", 42.79, 13.10, 603, 498, "IT", "Umbria");
    static readonly Station AmatriceSt = new("AMT", "Amatrice", "IT", 42.63, 13.29, 950, 670, "IT", "Lazio");
    static readonly Station Cascia = new("CSC", "Cascia", "IV", 42.72, 13.01, 624, 523, "IT", "Umbria");
    static readonly Station PetrinjaSt = new("PTJ", "Petrinja", "CR", 45.44, 16.28, 110, 240, "HR", "Sisak-Moslavina");
    static readonly Station Zagreb = new("ZAG", "Zagreb", "CR", 45.83, 15.99, 150, 330, "HR", "Grad Zagreb");

    public static readonly Recording[] Cesmd =
    {
        new(Ridgecrest, ChinaLake, 17.4, 0.42, 0.36, 0.35),
        new(Ridgecrest, Trona, 29.1, 0.22, 0.25, 0.50),
        new(Napa, NapaFire, 9.3, 0.41, 0.38, 0.30),
        new(Napa, Vallejo, 11.0, 0.12, 0.13, 0.90),
        new(Borrego, Anza, 19.8, 0.06, 0.05, 0.10),
    };

    public static readonly Recording[] Esm =
    {
        new(Norcia, NorciaSt, 4.6, 0.36, 0.48, 0.25),
        new(Norcia, AmatriceSt, 26.4, 0.14, 0.12, 0.60),
        new(Norcia, Cascia, 11.8, 0.29, 0.25, 0.40),
        new(Amatrice, AmatriceSt, 8.5, 0.38, 0.41, 0.20),
        new(Amatrice, NorciaSt, 15.4, 0.20, 0.21, 0.35),
        new(Petrinja, PetrinjaSt, 6.8, 0.44, 0.39, 0.30),
        new(Petrinja, Zagreb, 49.1, 0.06, 0.07, 1.00),
    };
}
