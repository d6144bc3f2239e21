/*
 * Keeps a catalogue of AI traffic aircraft types as an observable collection and moves it between
 * three forms: the simulator's comma-separated type list, the aircraft.cfg files found on disk,
 * and a XAML file under the common application data folder. LoadDefaultAircraftFile fills the
 * collection from the saved XAML file, or from the simulator list when no saved file exists yet.
 * Save writes the XAML file back, and SaveFsxCSV exports the simulator layout. GetAllFSXTexture
 * scans the aircraft folders, parses each config file section by section, adds titles not yet
 * known under fresh type keys, and then drops entries the scan did not see, using the shared
 * titles list. Methods that take a dispatcher run Add and Remove through it when one is given.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Markup;
using System.Windows.Threading;
using System.Windows;
using AITrafficEditor.Utility;

namespace AITrafficEditor.Data
{
    /// <summary>
    /// Collection of aircraft types that can also deep-copy itself; Add and Remove raise the usual
    /// collection change notifications.
    /// </summary>
    public class Aircrafts : ObservableCollection<Aircraft>, ICloneable
    {
        /// <summary>
        /// Fallback values for fields that a config section or a simulator list line does not
        /// supply or that fail to parse; ParseFlightInfo and LoadFsxCSV read them.
        /// </summary>
        public class Default
        {
            public const double MinRange = 200;
            public const double MaxRange = 2400;
            public const double MinAltitude = 250;
            public const double MaxAltitude = 350;
            public const byte RunwayType = Constant.RunwayType.HARD;
            /// <summary>
            /// Both flags are set, so a new aircraft may use gates and ramps until an
            /// atc_parking_types line says otherwise.
            /// </summary>
            public const byte ParkingType = Constant.ParkingType.GATE | Constant.ParkingType.RAMP;
            public const byte IFRUsage = 100;
            public const bool IsAutoRoute = true;
            public const bool IsTouchAndGo = true;
            public const double MinRunway = 5600;
            public const double Radius = 10;
            public const double CruiseSpeed = 100;
        }

        /// <summary>
        /// Location of the saved XAML catalogue, fixed by the constructor and used by Save,
        /// LoadDefaultAircraftFile and BackupCSV.
        /// </summary>
        private string aircraftsFilePath;
        /// <summary>
        /// Matches a line whose first non-space characters are two backslashes, which the section
        /// readers treat as a comment and skip.
        /// </summary>
        private Regex commentRegex = new Regex(@"^\s*\\\\");
        /// <summary>
        /// Matches any line that, after optional leading spaces, starts with '[' and has a later
        /// ']'; ParseAirplaneConfig uses it to split a config file into sections.
        /// </summary>
        private Regex configAreaRegex = new Regex(@"^\s*\[.+\](\s*|\\\\.*)?");

        public Aircrafts()
        {
            // The folder is created here so that Save can open its file later without first
            // checking for the directory.
            string parent = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "AITrafficEditor");

            if (!Directory.Exists(parent))
            {
                Directory.CreateDirectory(parent);
            }

            aircraftsFilePath = Path.Combine(parent, "AITraaicraft_types.dat");
        }

        /// <summary>
        /// Returns the highest N among type keys of the form AI_Traffic-N, or 0 when none match.
        /// For example, with keys AI_Traffic-3 and AI_Traffic-12 it returns 12, and
        /// ParseAirplaneConfig then numbers its new entries 13, 14 and so on.
        /// </summary>
        private int GetIndex()
        {
            // The pattern is not anchored, so the number is found anywhere inside a key.
            Regex regex = new Regex("AI_Traffic-(?<index>[0-9]+)");
            int maxIndex = 0;
            int index;

            foreach (Aircraft item in this)
            {
                if (regex.IsMatch(item.TypeKey))
                {
                    Match m = regex.Match(item.TypeKey);
                    index = 0;

                    if (int.TryParse(m.Groups["index"].Value, out index))
                    {
                        if (index > maxIndex)
                        {
                            maxIndex = index;
                        }
                    }
                }
            }

            return maxIndex;
        }

        /// <summary>
        /// Titles of every variant seen during the current scan, duplicates included;
        /// GetAllFSXTexture clears it and RemoveMissing reads it.
        /// </summary>
        IList<string> titles = new List<string>();
        /// <summary>
        /// Reads one aircraft.cfg, collects a variant for each [fltsim.N] section, and returns how
        /// many entries it added or whose thumbnail it changed.
        /// </summary>
        private int ParseAirplaneConfig(string airplaneConfig, Dispatcher dispatcher)
        {
            IList<Aircraft> variants = new List<Aircraft>();
            double cruiseSpeed = 0;
            double radius = 0;
            int numItems = 0;
            // Only a header made of [fltsim.] and digits, as the whole trimmed line, counts as a
            // variant section; letter case is ignored here but not in the two patterns below.
            Regex flightsimRegex = new Regex(@"^\s*(?i)\[fltsim\.[0-9]+\](?-i)$");
            Regex airplaneGeometryRegex = new Regex(@"\[airplane_geometry\](\s*|\\\\.*)?");
            Regex referenceSpeedRegex = new Regex(@"\[Reference Speeds\](\s*|\\\\.*)?");

            using (StreamReader reader = File.OpenText(airplaneConfig))
            {
                string line = reader.ReadLine();

                while (line != null)
                {
                    line = line.Trim();

                    // A header starts a section: the lines up to the next header are copied into a
                    // memory stream so each section parser reads only its own body.
                    if (configAreaRegex.IsMatch(line))
                    {
                        using (MemoryStream stream = new MemoryStream())
                        {
                            StreamWriter writer = new StreamWriter(stream);
                            string area = line;

                            // On leaving this loop, line holds either the next header or null, so
                            // the continue below sends it straight back to the header test without
                            // reading another line.
                            while ((line = reader.ReadLine()) != null)
                            {
                                if (configAreaRegex.IsMatch(line))
                                {
                                    break;
                                }

                                writer.WriteLine(line);
                            }

                            writer.Flush();
                            // The stream is rewound so that the section parser reads from the
                            // first copied line.
                            stream.Seek(0, SeekOrigin.Begin);

                            if (referenceSpeedRegex.IsMatch(area))
                            {

                                // Cruise speed and radius come from whichever sections the file
                                // has, and 0 stays when a section is missing.
                                cruiseSpeed = LookForCruiseSpeed(new StreamReader(stream));
                            }
                            else if (airplaneGeometryRegex.IsMatch(area))
                            {
                                radius = ParseAirplaneGeometry(new StreamReader(stream));
                            }
                            else if (flightsimRegex.IsMatch(area))
                            {
                                variants.Add(ParseFlightInfo(new StreamReader(stream), airplaneConfig));
                            }
                        }

                        continue;
                    }

                    line = reader.ReadLine();
                }
            }

            // All variants of a file are numbered only after the whole file has been read, so a
            // [Reference Speeds] section that follows the fltsim sections still supplies its
            // speed.
            int typeKeyIndex = GetIndex();
            Aircraft item;

            foreach (Aircraft ac in variants)
            {
                // Every parsed title is recorded, including ones already in the collection, so
                // that RemoveMissing keeps them.
                titles.Add(ac.Title);
                item = CheckForDuplicates(this, ac);

                if (item != null)
                {
                    // A title that already exists is not added again; only its thumbnail is
                    // refreshed, compared without regard to case, and that change is counted.
                    if (string.Compare(item.Thumbnail, ac.Thumbnail, true) != 0)
                    {
                        item.Thumbnail = ac.Thumbnail;
                        numItems++;
                    }
                    continue;
                }

                numItems++;
                typeKeyIndex++;
                ac.TypeKey = string.Format("AI_Traffic-{0}", typeKeyIndex);
                // All variants of one config file share the same cruise speed and radius.
                ac.CruiseSpeed = cruiseSpeed;
                ac.Radius = radius;

                if (dispatcher == null)
                {
                    Add(ac);
                }
                else
                {
                    // Invoke runs Add on the dispatcher's thread and waits, so the collection
                    // changes on that thread while parsing goes on here.
                    dispatcher.Invoke((ThreadStart)delegate
                    {
                        Add(ac);
                    });
                }
            }

            return numItems;
        }

        /// <summary>
        /// Matching is by exact, case-sensitive title, and the first match in collection order is
        /// returned.
        /// </summary>
        private Aircraft CheckForDuplicates(Aircrafts aircrafts, Aircraft aircraft)
        {
            foreach (Aircraft item in aircrafts)
            {
                if (aircraft.Title == item.Title)
                {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// Builds one variant from an [fltsim.N] section body, starting from the defaults and
        /// applying title, texture and parking lines as they appear; a later matching line
        /// overwrites an earlier one.
        /// </summary>
        private Aircraft ParseFlightInfo(StreamReader streamReader, string airplaneConfig)
        {
            // The captured value must start with a letter or digit and stops before any backslash,
            // so a trailing comment is cut off.
            Regex titleRegex = new Regex(@"^\s*(?i)title(\s)*=(\s)*(?<data>[a-zA-Z0-9][^\\]*)(?-i)");
            // The value is optional here, so texture= with nothing after it still matches and
            // yields an empty value.
            Regex textureRegex = new Regex(@"^\s*(?i)texture(\s)*=(\s)*(?<data>[a-zA-Z0-9][^\\]*)?(?-i)");
            Regex parkingRegex = new Regex(@"^\s*(?i)atc_parking_types(\s)*=(\s)*(?<data>[a-zA-Z0-9|][^\\]*)(?-i)");
            Aircraft ac = new Aircraft(string.Empty, string.Empty, 0.0d, Default.MinRange, Default.MaxRange, Default.MinAltitude, Default.MaxAltitude, Default.MinRunway, Default.RunwayType, 0.0, Default.ParkingType, Default.IFRUsage, Default.IsAutoRoute, Default.IsTouchAndGo, string.Empty);
            string line;

            while ((line = streamReader.ReadLine()) != null)
            {
                if (string.IsNullOrEmpty(line))
                {
                    continue;
                }

                line = line.Trim();

                if (titleRegex.IsMatch(line))
                {
                    ac.Title = titleRegex.Match(line).Groups["data"].Value.Trim();
                }

                if (textureRegex.IsMatch(line))
                {
                    string tempStr = textureRegex.Match(line).Groups["data"].Value.Trim();
                    string dir = Path.Combine(Path.GetDirectoryName(airplaneConfig), "texture");

                    if (!string.IsNullOrEmpty(tempStr))
                    {
                        // A texture value of 1 gives the folder "texture.1" next to the config
                        // file, while an empty value keeps the plain "texture" folder.
                        tempStr = dir + string.Format(".{0}", tempStr);
                    }
                    else
                    {
                        tempStr = dir;
                    }

                    tempStr = Path.Combine(tempStr, "thumbnail.jpg");

                    if (!File.Exists(tempStr))
                    {
                        // When the variant's own thumbnail.jpg is absent, the one beside the
                        // running program is used instead.
                        tempStr = Path.Combine(System.Windows.Forms.Application.StartupPath, "thumbnail.jpg");
                    }

                    ac.Thumbnail = tempStr;
                }

                if (parkingRegex.IsMatch(line))
                {
                    string parkingType = parkingRegex.Match(line).Groups["data"].Value.Trim();
                    ac.ParkingType = ParseParkingType(parkingType);
                }
            }

            return ac;
        }

        /// <summary>
        /// Reads the [Reference Speeds] body and returns the last cruise_speed value found, or 0 if
        /// there is none.
        /// </summary>
        private double LookForCruiseSpeed(StreamReader reader)
        {
            double cruiseSpeed = 0;
            // The number may have a decimal part, and anything after a space following it is
            // ignored.
            Regex regex = new Regex(@"^\s*(?i)cruise_speed(\s)*=(\s)*(?<data>[0-9]+(\.[0-9]+)?)(\s.*)?(?-i)$");
            string line;

            while ((line = reader.ReadLine()) != null)
            {
                if (string.IsNullOrEmpty(line) || commentRegex.IsMatch(line))
                {
                    continue;
                }

                if (configAreaRegex.IsMatch(line))
                {
                    break;
                }

                if (regex.IsMatch(line))
                {
                    cruiseSpeed = Convert.ToDouble(regex.Match(line).Groups["data"].Value);
                }
            }

            return cruiseSpeed;
        }

        /// <summary>
        /// Reads the [airplane_geometry] body and turns the last wing_span value into a radius in
        /// whole units.
        /// </summary>
        private double ParseAirplaneGeometry(StreamReader reader)
        {
            double radius = 0;
            Regex regex = new Regex(@"^\s*(?i)wing_span(\s*)=(\s*)(?<data>[0-9]+(\.[0-9]+)?)(\s.*)?(?-i)$");
            string line;

            while ((line = reader.ReadLine()) != null)
            {
                if (string.IsNullOrEmpty(line) || commentRegex.IsMatch(line))
                {
                    continue;
                }

                if (configAreaRegex.IsMatch(line))
                {
                    break;
                }

                if (regex.IsMatch(line))
                {
                    radius = Convert.ToDouble(regex.Match(line).Groups["data"].Value);
                    // Half the span, multiplied by 0.3048 and rounded up; for example 117.5
                    // becomes 58.75, then 17.907, then 18.
                    radius /= 2;
                    radius *= 0.3048;
                    radius = Math.Ceiling(radius);
                }
            }

            return radius;
        }

        /// <summary>
        /// Copies the saved catalogue to a time-stamped file beside it and returns that path, or
        /// null when no saved file exists yet.
        /// </summary>
        public string BackupCSV()
        {
            if (!File.Exists(aircraftsFilePath))
            {
                return null;
            }

            string dir = Path.GetDirectoryName(aircraftsFilePath);
            // The name is built from the current local month, day, year, hour, minute and
            // millisecond.
            string fileName = string.Format("CustomAircraft_{0}-{1}-{2}_{3}-{4}.{5}.old", DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Year, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Millisecond);
            string backupFile = Path.Combine(dir, fileName);
            // The final argument permits overwriting, so a second backup with the same stamp
            // replaces the first.
            File.Copy(aircraftsFilePath, backupFile, true);

            return backupFile;
        }

        /// <summary>
        /// Loaded entries are appended to whatever the collection already holds.
        /// </summary>
        public void LoadDefaultAircraftFile(Dispatcher dispatcher)
        {
            if (!File.Exists(aircraftsFilePath))
            {
                // The first run has no saved file, so the collection is filled from the
                // simulator's own type list instead.
                LoadFsxCSV(dispatcher);
                return;
            }

            Aircrafts loaded = null;

            try
            {
                using (FileStream fs = new FileStream(aircraftsFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    loaded = XamlReader.Load(fs) as Aircrafts;
                }
            }
            catch (Exception e)
            {
                // A read or parse error is shown to the user and leaves the collection unchanged.
                MessageBox.Show(e.Message, "Failed to open the aicraft file", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            foreach (Aircraft item in loaded)
            {
                // These Add calls happen on the calling thread; the dispatcher is passed on only
                // to LoadFsxCSV.
                Add(item);
            }
        }

        /// <summary>
        /// Reads the simulator type list line by line, skipping blank lines and lines starting with
        /// '#'.
        /// </summary>
        private void LoadFsxCSV(Dispatcher dispatcher)
        {
            if (!File.Exists(MSFsxPaths.AircraftTypesCSVPath))
            {
                return;
            }

            using (StreamReader reader = File.OpenText(MSFsxPaths.AircraftTypesCSVPath))
            {
                string line;

                while ((line = reader.ReadLine()) != null)
                {
                    if (string.IsNullOrEmpty(line))
                    {
                        continue;
                    }

                    line = line.Trim();

                    if (line.StartsWith("#"))
                    {
                        continue;
                    }

                    // A line is used only if it has at least fourteen comma-separated fields, none
                    // of them empty; fields past the fourteenth are ignored.
                    Regex regex = new Regex(@"(?<TypeKey>[^,]+),(?<Title>[^,]+),(?<CruiseSpeed>[^,]+),(?<MinRange>[^,]+),(?<MaxRange>[^,]+),(?<MinAltitude>[^,]+),(?<MaxAltitude>[^,]+),(?<MinRunwayLength>[^,]+),(?<RunwayType>[^,]+),(?<Radius>[^,]+),(?<ParkingType>[^,]+),(?<IfrUsagePercentage>[^,]+),(?<IsAutoRoute>[^,]+),(?<IsTouchAndGo>[^,]+)");

                    if (!regex.IsMatch(line.Trim()))
                    {
                        continue;
                    }

                    Match m = regex.Match(line.Trim());
                    string typeKey = m.Groups["TypeKey"].Value;
                    string title = m.Groups["Title"].Value;
                    double cruiseSpeed;

                    // Each number that fails to parse falls back to its own default, so a single
                    // bad field does not cause the line to be dropped.
                    if (!double.TryParse(m.Groups["CruiseSpeed"].Value, out cruiseSpeed))
                    {
                        cruiseSpeed = Default.CruiseSpeed;
                    }

                    double minRange;

                    if (!double.TryParse(m.Groups["MinRange"].Value, out minRange))
                    {
                        minRange = Default.MinRange;
                    }

                    double maxRange;

                    if (!double.TryParse(m.Groups["MaxRange"].Value, out maxRange))
                    {
                        maxRange = Default.MaxRange;
                    }

                    double minAlt;

                    if (!double.TryParse(m.Groups["MinAltitude"].Value, out minAlt))
                    {
                        minAlt = Default.MinAltitude;
                    }

                    double maxAlt;

                    if (!double.TryParse(m.Groups["MaxAltitude"].Value, out maxAlt))
                    {
                        maxAlt = Default.MaxAltitude;
                    }

                    double minRunway;

                    if (!double.TryParse(m.Groups["MinRunwayLength"].Value, out minRunway))
                    {
                        minRunway = Default.MinRunway;
                    }

                    byte runwayType = ParseRunwayType(m.Groups["RunwayType"].Value);

                    double radius;

                    if (!double.TryParse(m.Groups["Radius"].Value, out radius))
                    {
                        radius = Default.Radius;
                    }

                    byte parkingType = ParseParkingType(m.Groups["ParkingType"].Value);

                    double ifrUsage;

                    if (!double.TryParse(m.Groups["IfrUsagePercentage"].Value, out ifrUsage))
                    {
                        ifrUsage = Default.IFRUsage;
                    }

                    // Only "yes", in any letter case, gives true; any other value gives false.
                    bool isAutoRoute = TrueOrFalse(m.Groups["IsAutoRoute"].Value);
                    bool isTouchAndGo = TrueOrFalse(m.Groups["IsTouchAndGo"].Value);
                    // Entries from this list always use the placeholder thumbnail beside the
                    // running program.
                    Aircraft newAircraft = new Aircraft(typeKey, title, cruiseSpeed, minRange, maxRange, minAlt, maxAlt, minRunway, runwayType, radius, parkingType, ifrUsage, isAutoRoute, isTouchAndGo, Path.Combine(System.Windows.Forms.Application.StartupPath, "thumbnail.jpg"));

                    if (dispatcher == null)
                    {
                        Add(newAircraft);
                    }
                    else
                    {
                        dispatcher.Invoke((ThreadStart)delegate
                        {
                            Add(newAircraft);
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Writes the catalogue to the given file in the simulator's type list layout that
        /// LoadFsxCSV reads: one line per aircraft, fourteen comma-separated fields.
        /// </summary>
        public void SaveFsxCSV(string path)
        {
            using (StreamWriter writer = File.CreateText(path))
            {
                foreach (Aircraft item in this)
                {
                    // The invariant culture writes numbers with a '.' decimal point, and runway
                    // and parking flags are written as names joined by '|'.
                    writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10},{11},{12},{13}",
                        item.TypeKey, item.Title, item.CruiseSpeed, item.MinRange, item.MaxRange, item.MinAltitude, item.MaxAltitude,
                        item.MinRunwayLength, ParseRunwayType(item.RunwayType), item.Radius, ParseParkingType(item.ParkingType),
                        item.IfrUsagePercentage, TrueOrFalse(item.IsAutoRoute), TrueOrFalse(item.IsTouchAndGo)));
                }
            }
        }

        /// <summary>
        /// Trims and upper-cases the text, then returns true only for "YES".
        /// </summary>
        private bool TrueOrFalse(string trueorfalse)
        {
            trueorfalse = trueorfalse.Trim().ToUpper();

            if (string.Compare(trueorfalse, "YES") == 0)
            {
                return true;
            }

            return false;
        }

        private string TrueOrFalse(bool trueorfalse)
        {
            if (trueorfalse)
            {
                return "yes";
            }

            return "no";
        }

        /// <summary>
        /// Joins the names of the set flags in the fixed order HARD, SOFT, SNOW, WATER; for example
        /// HARD plus WATER gives "HARD|WATER", and no flags gives an empty string.
        /// </summary>
        private string ParseRunwayType(byte runwayType)
        {
            string returnStr = string.Empty;

            if ((runwayType & Constant.RunwayType.HARD) == Constant.RunwayType.HARD)
            {
                returnStr = "HARD";
            }

            if ((runwayType & Constant.RunwayType.SOFT) == Constant.RunwayType.SOFT)
            {
                if (!string.IsNullOrEmpty(returnStr))
                {
                    returnStr += "|";
                }

                returnStr += "SOFT";
            }

            if ((runwayType & Constant.RunwayType.SNOW) == Constant.RunwayType.SNOW)
            {
                if (!string.IsNullOrEmpty(returnStr))
                {
                    returnStr += "|";
                }

                returnStr += "SNOW";
            }

            if ((runwayType & Constant.RunwayType.WATER) == Constant.RunwayType.WATER)
            {
                if (!string.IsNullOrEmpty(returnStr))
                {
                    returnStr += "|";
                }

                returnStr += "WATER";
            }

            return returnStr;
        }

        /// <summary>
        /// Splits on '|' and ORs together one flag per token, without regard to case or spaces; any
        /// unknown or empty token, and so also an empty string, counts as HARD.
        /// </summary>
        private byte ParseRunwayType(string runwayTypeStr)
        {
            byte type = 0;
            string[] tokens = runwayTypeStr.Split(new char[] { '|' });
            string part;

            foreach (string str in tokens)
            {
                part = str.Trim().ToUpper();

                switch (part)
                {
                    case "SOFT":
                        type |= Constant.RunwayType.SOFT;
                        break;
                    case "SNOW":
                        type |= Constant.RunwayType.SNOW;
                        break;
                    case "WATER":
                        type |= Constant.RunwayType.WATER;
                        break;
                    default:
                        type |= Constant.RunwayType.HARD;
                        break;
                }
            }

            return type;
        }

        /// <summary>
        /// Any token other than GATE, DOCK or CARGO, including an empty one, sets RAMP; for example
        /// "gate|ramp" sets GATE and RAMP.
        /// </summary>
        private byte ParseParkingType(string parkingTypeStr)
        {
            byte type = 0;
            string[] tokens = parkingTypeStr.Split(new char[] { '|' });
            string part;

            foreach (string str in tokens)
            {
                part = str.Trim().ToUpper();

                switch (part)
                {
                    case "GATE":
                        type |= Constant.ParkingType.GATE;
                        break;
                    case "DOCK":
                        type |= Constant.ParkingType.DOCK;
                        break;
                    case "CARGO":
                        type |= Constant.ParkingType.CARGO;
                        break;
                    default:
                        type |= Constant.ParkingType.RAMP;
                        break;
                }
            }

            return type;
        }

        /// <summary>
        /// Names are joined by '|' in the order GATE, RAMP, CARGO, DOCK, whatever order was used to
        /// set them.
        /// </summary>
        private string ParseParkingType(byte parkingType)
        {
            string returnStr = string.Empty;

            if ((parkingType & Constant.ParkingType.GATE) == Constant.ParkingType.GATE)
            {
                returnStr = "GATE";
            }

            if ((parkingType & Constant.ParkingType.RAMP) == Constant.ParkingType.RAMP)
            {
                if (!string.IsNullOrEmpty(returnStr))
                {
                    returnStr += "|";
                }

                returnStr += "RAMP";
            }

            if ((parkingType & Constant.ParkingType.CARGO) == Constant.ParkingType.CARGO)
            {
                if (!string.IsNullOrEmpty(returnStr))
                {
                    returnStr += "|";
                }

                returnStr += "CARGO";
            }

            if ((parkingType & Constant.ParkingType.DOCK) == Constant.ParkingType.DOCK)
            {
                if (!string.IsNullOrEmpty(returnStr))
                {
                    returnStr += "|";
                }

                returnStr += "DOCK";
            }

            return returnStr;
        }

        /// <summary>
        /// Builds a new catalogue of item clones; the new instance works out its own file path
        /// through the constructor.
        /// </summary>
        public object Clone()
        {
            Aircrafts aircrafts = new Aircrafts();

            foreach (Aircraft item in this)
            {
                aircrafts.Add(item.Clone() as Aircraft);
            }

            return aircrafts;
        }

        /// <summary>
        /// Returns the number of entries added or given a new thumbnail across all config files,
        /// and hands back the entries removed because no scanned file holds their titles.
        /// </summary>
        public int GetAllFSXTexture(Dispatcher dispatcher, out IList<Aircraft> removedItems)
        {
            int numItems = 0;
            // Only the titles seen by this scan count, so an aircraft removed from disk since an
            // earlier scan is removed too.
            titles.Clear();
            // Searches every folder below the aircraft root for files named aircraft.cfg.
            string[] files = Directory.GetFiles(MSFsxPaths.AirplaneObjects, "aircraft.cfg", SearchOption.AllDirectories);

            foreach (string configFile in files)
            {
                // Configs whose paths contain either of these folder names are not parsed.
                if (configFile.Contains("Normal aircraftCFG") || configFile.Contains("Optional aircraftCFG"))
                {
                    continue;
                }

                numItems += ParseAirplaneConfig(configFile, dispatcher);
            }

            // Removal runs only after every file has been parsed, because it depends on the
            // complete titles list.
            removedItems = RemoveMissing(dispatcher);

            return numItems;
        }

        /// <summary>
        /// Removes each entry whose title the current scan did not record and returns those
        /// entries.
        /// </summary>
        private IList<Aircraft> RemoveMissing(Dispatcher dispatcher)
        {
            IList<Aircraft> removedItems = new List<Aircraft>();

            // Entries are gathered first and removed in a second loop, since removing while
            // enumerating the collection would throw.
            foreach (Aircraft item in this)
            {
                if (!titles.Contains(item.Title))
                {
                    removedItems.Add(item);
                }
            }

            foreach (Aircraft item in removedItems)
            {
                if (dispatcher == null)
                {
                    Remove(item);
                }
                else
                {
                    dispatcher.Invoke((ThreadStart)delegate
                    {
                        Remove(item);
                    });
                }
            }

            return removedItems;
        }

        public void Save()
        {
            // FileMode.Create empties any existing file before the whole collection is written as
            // XAML.
            using (FileStream fs = new FileStream(aircraftsFilePath, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                try
                {
                    XamlWriter.Save(this, fs);
                }
                catch (Exception e)
                {
                    // A write error is only reported in a message box and is not passed on to the
                    // caller.
                    MessageBox.Show(e.Message, "Failed to open the aicraft file", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }
    }
}
