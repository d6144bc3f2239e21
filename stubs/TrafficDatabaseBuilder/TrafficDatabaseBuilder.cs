// Stand-in for the FSX SDK's Traffic Database Builder, a host program that is not rebuilt here.
// It builds no traffic: it checks that each input named on its command line exists and writes to
// /Output a short text with the counts of aircraft types, airplanes and flight plans it read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

class TrafficDatabaseBuilder
{
    static int Main(string[] args)
    {
        Dictionary<string, string> options = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            options[args[i]] = args[i + 1];
        }

        foreach (string name in new[] { "/Airports", "/CountriesRegions", "/AircraftTypes", "/Airplanes", "/Flightplans" })
        {
            string path;

            if (!options.TryGetValue(name, out path) || !File.Exists(path))
            {
                Console.Error.WriteLine("Missing input {0} {1}", name, path);
                return 1;
            }
        }

        string output;

        if (!options.TryGetValue("/Output", out output))
        {
            Console.Error.WriteLine("Missing /Output");
            return 1;
        }

        string report = string.Format("Stand-in traffic database{0}Aircraft types: {1}{0}Airplanes: {2}{0}Flight plans: {3}{0}",
            Environment.NewLine, CountLines(options["/AircraftTypes"]), CountLines(options["/Airplanes"]), CountLines(options["/Flightplans"]));
        File.WriteAllText(output, report);
        Console.Write(report);
        return 0;
    }

    static int CountLines(string path)
    {
        return File.ReadAllLines(path).Count(line => line.Trim().Length > 0 && !line.StartsWith("#"));
    }
}
