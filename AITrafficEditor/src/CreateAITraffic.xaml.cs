/*
 * A window for composing AI traffic, meaning aircraft chosen from the type catalogue, each with
 * its own schedules. It can save that traffic as XAML (.ait) or build a .bgl through an external
 * builder. Both the list and the traffic object exist before InitializeComponent, and the grids
 * bind to them afterwards. Add and remove actions work on the selected aircraft, and schedule
 * actions also need a selected schedule. The build writes three CSV files into a fresh temporary
 * folder and runs the builder on them. It reports the builder's exit code and output.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Markup;
using Microsoft.Win32;
using AITrafficEditor.Data;
using AITrafficEditor.Utility;

namespace AITrafficEditor
{
    public partial class CreateAITraffic : Window
    {
        /// <summary>
        /// The catalogue is both the pick list for new aircraft and the source of AircraftTypes.csv
        /// on build.
        /// </summary>
        private Aircrafts aircraftTypes;
        /// <summary>
        /// Its Aircraft collection is what gets saved to .ait and written to Airplanes.csv and
        /// Flightplans.csv.
        /// </summary>
        private AITraffic traffic;

        /// <summary>
        /// A null source starts an empty traffic; otherwise its entries, read from an .ait file,
        /// are added.
        /// </summary>
        public CreateAITraffic(Aircrafts aircraftTypes, AirCraftInformations source)
        {
            this.aircraftTypes = aircraftTypes;
            traffic = new AITraffic(aircraftTypes);

            if (source != null)
            {
                foreach (AircraftInformation item in source)
                {
                    // The source's own objects are added, not copies, so edits here change those
                    // entries.
                    traffic.Aircrafts.Add(item);
                }
            }

            InitializeComponent();
            dataAircraftTypes.ItemsSource = aircraftTypes;
            // TimeZoneConverter gives positions in this same list.
            dataTimeZones.ItemsSource = TimeZoneInfo.GetSystemTimeZones();
            // The DataContext is set after the item sources, once the traffic is fully filled.
            DataContext = traffic;
        }

        private void OnAddAircraft(object sender, RoutedEventArgs e)
        {
            Aircraft type = dataAircraftTypes.SelectedItem as Aircraft;

            if (type == null)
            {
                return;
            }

            // If a setter throws ArgumentException, for example on an empty Title, the error is
            // shown and nothing is added, because Add comes after every setter.
            try
            {
                AircraftInformation item = new AircraftInformation();
                item.TypeKey = type.TypeKey;
                item.Title = type.Title;
                item.Thumbail = type.Thumbnail;
                traffic.Aircrafts.Add(item);
                // Selecting the new row makes the schedule buttons act on it at once.
                dataAircrafts.SelectedItem = item;
            }
            catch (ArgumentException ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void OnRemoveAircraft(object sender, RoutedEventArgs e)
        {
            AircraftInformation item = dataAircrafts.SelectedItem as AircraftInformation;

            if (item != null)
            {
                // With no selection this does nothing.
                traffic.Aircrafts.Remove(item);
            }
        }

        private void OnAddSchedule(object sender, RoutedEventArgs e)
        {
            AircraftInformation item = dataAircrafts.SelectedItem as AircraftInformation;

            if (item != null)
            {
                // The new schedule starts with its defaults, such as flight level 100.
                item.Schedules.Add(new Schedule());
            }
        }

        private void OnRemoveSchedule(object sender, RoutedEventArgs e)
        {
            AircraftInformation item = dataAircrafts.SelectedItem as AircraftInformation;
            Schedule schedule = dataSchedules.SelectedItem as Schedule;

            if (item != null && schedule != null)
            {
                item.Schedules.Remove(schedule);
            }
        }

        private void OnSave(object sender, RoutedEventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "A.I. Traffic Files (*.ait)|*.ait";

            // ShowDialog returns a nullable bool, so both false and null count as cancel.
            if (saveFileDialog.ShowDialog(this) != true)
            {
                return;
            }

            try
            {
                // FileMode.Create truncates an existing file, and FileShare.None keeps other
                // processes out while it is written.
                using (FileStream fs = new FileStream(saveFileDialog.FileName, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    // Only the aircraft collection is serialized, not the AITraffic wrapper.
                    XamlWriter.Save(traffic.Aircrafts, fs);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Failed to save the A.I. Traffic file", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Writes the aircraft types, airplanes and flight plans into a temporary folder and runs the
        /// SDK's Traffic Database Builder on them, which writes the chosen .bgl file.
        /// </summary>
        private void OnBuild(object sender, RoutedEventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "Traffic Files (*.bgl)|*.bgl";
            saveFileDialog.InitialDirectory = MSFsxPaths.WorldScenery;

            if (saveFileDialog.ShowDialog(this) != true)
            {
                return;
            }

            try
            {
                // A random name under the temp path gives each build its own folder.
                string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                Directory.CreateDirectory(dir);
                string aircraftTypesFile = Path.Combine(dir, "AircraftTypes.csv");
                string airplanesFile = Path.Combine(dir, "Airplanes.csv");
                string flightPlansFile = Path.Combine(dir, "Flightplans.csv");

                // The catalogue goes out in the layout the builder reads as /AircraftTypes.
                aircraftTypes.SaveFsxCSV(aircraftTypesFile);

                // Both writers are disposed, which flushes and closes them, before the builder
                // starts, so it reads complete files.
                using (StreamWriter airplanes = File.CreateText(airplanesFile))
                using (StreamWriter flightPlans = File.CreateText(flightPlansFile))
                {
                    foreach (AircraftInformation item in traffic.Aircrafts)
                    {
                        // This writes one Airplanes line per aircraft. The registration written
                        // here is the key that links it to its flight plan lines.
                        airplanes.WriteLine("{0},{1},{2},{3},{4}", item.TypeKey, item.Registration, item.TrafficDensity, item.FlightRules, item.RepeatEvery);

                        foreach (Schedule schedule in item.Schedules)
                        {
                            // This writes one flight plan line per schedule, keyed by the
                            // aircraft's registration. The time column is whatever AdjustTime
                            // returns for that schedule, not the raw schedule value.
                            flightPlans.WriteLine("{0},{1},{2},{3},{4},{5},{6}", item.Registration, schedule.FlightNumber, item.AdjustTime(schedule), schedule.CircuitTime, schedule.FlightLevel, schedule.SourceAirport, schedule.DestinationAirport);
                        }
                    }
                }

                // Every path is quoted so a path with spaces stays one argument.
                ProcessStartInfo startInfo = new ProcessStartInfo(MSFsxPaths.TrafficDatabaseBuilderExePath,
                    string.Format("/Airports \"{0}\" /CountriesRegions \"{1}\" /AircraftTypes \"{2}\" /Airplanes \"{3}\" /Flightplans \"{4}\" /Output \"{5}\"",
                        MSFsxPaths.AirportCSVPath, MSFsxPaths.CountriesRegionCSVPath, aircraftTypesFile, airplanesFile, flightPlansFile, saveFileDialog.FileName));
                // Redirecting the standard streams requires UseShellExecute to be false.
                startInfo.UseShellExecute = false;
                startInfo.CreateNoWindow = true;
                startInfo.RedirectStandardOutput = true;
                startInfo.RedirectStandardError = true;

                using (Process builder = Process.Start(startInfo))
                {
                    // Standard error is read asynchronously while standard output is read
                    // synchronously. Otherwise a full pipe could block the builder and hang this
                    // window.
                    Task<string> errors = builder.StandardError.ReadToEndAsync();
                    string output = builder.StandardOutput.ReadToEnd() + errors.Result;
                    // This waits after both streams reach their end, so ExitCode is available.
                    builder.WaitForExit();

                    // Only exit code 0 counts as success. Any other code is shown together with
                    // the combined output.
                    if (builder.ExitCode == 0)
                    {
                        MessageBox.Show("The A.I. Traffic was built into " + saveFileDialog.FileName, "Build", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    else
                    {
                        MessageBox.Show(string.Format("The Traffic Database Builder failed with exit code {0}.{1}{2}", builder.ExitCode, Environment.NewLine, output), "Build", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
            }
            catch (Exception ex)
            {
                // This also catches failures outside the builder's exit code, such as folder
                // creation, CSV writing or Process.Start failing on a missing executable.
                MessageBox.Show(ex.Message, "Failed to build the A.I. Traffic", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void OnClose(object sender, RoutedEventArgs e)
        {
            // The window closes without any prompt, and unsaved traffic is dropped.
            Close();
        }
    }
}
