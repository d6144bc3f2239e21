/*
 * Locates the Flight Simulator X install folder and its SDK folder once, the first time any member
 * of MSFsxPaths is used, and exposes them along with file and folder paths built from them. The
 * static constructor opens the application's own registry key and then resolves the simulator path
 * before the SDK path. Each lookup reads the program's registry key first and falls back to the
 * application's stored value. If the result lacks an expected subfolder, it asks the user to pick
 * a folder and saves the choice back to the application's key.
 */
using System;
using System.IO;
using Microsoft.Win32;
using System.Windows;

namespace AITrafficEditor.Utility
{
    public class MSFsxPaths
    {
        /// <summary>
        /// fsxPath and sdkPath stay null when no registry value exists and the user picks no
        /// folder, so their properties can return null.
        /// </summary>
        private static string fsxPath;
        private static string sdkPath;
        /// <summary>
        /// Derived paths start as empty strings and stay empty when their lookup returns early, so
        /// callers get an empty string rather than null.
        /// </summary>
        private static string sdkTrafficToolBoxPath = string.Empty;
        private static string aircraftTypesCSVPath = string.Empty;
        private static string airportCSVPath = string.Empty;
        private static string countriesRegionCSVPath = string.Empty;
        private static string trafficDatabaseBuilderExePath = string.Empty;
        private static string worldScenery = string.Empty;
        private static string airplaneObjects = string.Empty;

        /// <summary>
        /// The application's own key, opened writable. It stays null if the key is absent or access
        /// is refused, and is created later only when a chosen folder must be saved.
        /// </summary>
        private static RegistryKey aiTrafficKey;

        /// <summary>
        /// Runs once, on first use of any static member, so the message boxes and folder dialogs
        /// below appear at that moment.
        /// </summary>
        static MSFsxPaths()
        {
            try
            {
                aiTrafficKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\AITrafficEditor\\1.1", true);
            }
            catch (System.Security.SecurityException)
            {
                aiTrafficKey = null;
            }

            // GetFsxPath runs first; if it creates aiTrafficKey, GetSdkPath reuses it.
            GetFsxPath();
            GetSdkPath();
        }

        private static void GetFsxPath()
        {
            RegistryKey fsxkey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Microsoft Games\\Flight Simulator\\10.0");

            if (fsxkey != null)
            {
                // When this key exists, SetupPath is used and the stored FsxSetupPath is not read,
                // even if SetupPath is missing.
                fsxPath = (string)fsxkey.GetValue("SetupPath");
                fsxkey.Close();
            }
            else if (aiTrafficKey != null)
            {
                fsxPath = (string)aiTrafficKey.GetValue("FsxSetupPath");
            }

            // A path counts as found only if it contains SimObjects\Airplanes.
            if (fsxPath == null || !Directory.Exists(Path.Combine(fsxPath, "SimObjects\\Airplanes")))
            {
                if (MessageBox.Show("Can't find the required Microsoft Flight Simulator X" + Environment.NewLine + "Would you like to search for it?", "Error", MessageBoxButton.YesNo, MessageBoxImage.Error) == MessageBoxResult.No)
                {
                    // Declining keeps fsxPath as read and leaves worldScenery and airplaneObjects
                    // empty.
                    return;
                }
                else
                {
                    System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog();
                    fbd.Description = "Search MS Flight Simulator X Folder";
                    fbd.SelectedPath = @"C:\Program Files";
                    fbd.ShowNewFolderButton = false;

                    if (fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        // The chosen folder is not checked for SimObjects\Airplanes before it is
                        // used and stored.
                        fsxPath = fbd.SelectedPath;

                        try
                        {
                            // Create the subkey the first time the value is failed to be read.
                            if (aiTrafficKey == null)
                            {
                                aiTrafficKey = Registry.LocalMachine.CreateSubKey("SOFTWARE\\AITrafficEditor\\1.1");
                            }

                            // Saving the choice lets the fallback read above find it on the next
                            // start, but only when the simulator's own key is absent.
                            aiTrafficKey.SetValue("FsxSetupPath", fsxPath);
                        }
                        catch (Exception)
                        {
                            // A failed write only warns; fsxPath keeps the chosen folder for this
                            // run.
                            MessageBox.Show("Failed writing to the registry!", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                    }
                }
            }

            // Also reached when the dialog is cancelled.
            if (fsxPath == null)
            {
                return;
            }

            // For example, C:\FSX gives C:\FSX\Scenery\World\Scenery.
            worldScenery = Path.Combine(fsxPath, "Scenery\\World\\Scenery");
            airplaneObjects = Path.Combine(fsxPath, "SimObjects\\Airplanes");
        }

        private static void GetSdkPath()
        {
            RegistryKey sdkkey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Microsoft Games\\Flight Simulator X SDK");

            if (sdkkey != null)
            {
                // Same precedence as the simulator lookup: SdkRootdir wins over the stored
                // SDKSetupPath.
                sdkPath = (string)sdkkey.GetValue("SdkRootdir");
                sdkkey.Close();
            }
            else if (aiTrafficKey != null)
            {
                sdkPath = (string)aiTrafficKey.GetValue("SDKSetupPath");
            }

            // Accepted only if it holds Environment Kit\Traffic Toolbox SDK, the folder all
            // derived SDK paths are built from.
            if (sdkPath == null || !Directory.Exists(Path.Combine(sdkPath, "Environment Kit\\Traffic Toolbox SDK")))
            {
                if (MessageBox.Show("Can't find the required Microsoft Flight Simulator SDK" + Environment.NewLine + "Would you like to search for it?", "Error", MessageBoxButton.YesNo, MessageBoxImage.Error) == MessageBoxResult.No)
                {
                    return;
                }
                else
                {

                    System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog();
                    fbd.Description = "Search MS Flight Simulator SDK Folder";
                    fbd.SelectedPath = @"C:\Program Files";
                    fbd.ShowNewFolderButton = false;

                    if (fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        sdkPath = fbd.SelectedPath;

                        try
                        {
                            // Create the subkey the first time the value is failed to be read.
                            if (aiTrafficKey == null)
                            {
                                aiTrafficKey = Registry.LocalMachine.CreateSubKey("SOFTWARE\\AITrafficEditor\\1.1");
                            }

                            // Stored under its own value name, so one key holds both saved
                            // folders.
                            aiTrafficKey.SetValue("SDKSetupPath", sdkPath);
                        }
                        catch (Exception)
                        {
                            MessageBox.Show("Failed writing to the registry!", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                    }
                }
            }

            if (sdkPath == null)
            {
                return;
            }

            // With sdkPath C:\SDK this yields C:\SDK\Environment Kit\Traffic Toolbox SDK, and each
            // path below is that folder plus a fixed file name.
            sdkTrafficToolBoxPath = Path.Combine(sdkPath, "Environment Kit\\Traffic Toolbox SDK");
            aircraftTypesCSVPath = Path.Combine(sdkTrafficToolBoxPath, "fs10.AircraftTypes.csv");
            airportCSVPath = Path.Combine(sdkTrafficToolBoxPath, "fs10.Airports.dat");
            countriesRegionCSVPath = Path.Combine(sdkTrafficToolBoxPath, "countries_regions.csv");
            trafficDatabaseBuilderExePath = Path.Combine(sdkTrafficToolBoxPath, "TrafficDatabaseBuilder.exe");
        }

        #region Properties

        /// <summary>
        /// Each accessor returns the value fixed during static construction, with no re-check of
        /// the disk.
        /// </summary>
        public static string FsxPath
        {
            get { return fsxPath; }
        }

        public static string SdkPath
        {
            get { return sdkPath; }
        }

        public static string SdkTrafficToolBoxPath
        {
            get { return sdkTrafficToolBoxPath; }
        }

        public static string AircraftTypesCSVPath
        {
            get { return aircraftTypesCSVPath; }
        }

        public static string AirportCSVPath
        {
            get { return airportCSVPath; }
        }

        public static string CountriesRegionCSVPath
        {
            get { return countriesRegionCSVPath; }
        }

        public static string TrafficDatabaseBuilderExePath
        {
            get { return trafficDatabaseBuilderExePath; }
        }

        public static string WorldScenery
        {
            get { return worldScenery; }
        }

        public static string AirplaneObjects
        {
            get { return airplaneObjects; }
        }

        #endregion
    }
}
