/*
 * Holds the editable model for scheduled AI aircraft traffic and the WPF value converters that
 * present it. AITraffic owns a collection of AircraftInformation entries, and each entry holds a
 * Schedules collection of Schedule legs. Most setters validate their input and raise
 * PropertyChanged only when the value differs. A departure time is a string of four digits (HHMM),
 * optionally prefixed by one day digit from 0 for Monday to 6 for Sunday. The Get*Converter
 * classes parse that format for display, and AdjustTime reuses two of them to shift a leg from the
 * entry's time zone to UTC.
 */
using System;
using System.Text;

using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using System.Windows.Data;
using System.Windows.Forms;
using System.IO;

namespace AITrafficEditor.Data
{
    /// <summary>
    /// The order matters: VFR is 0 and IFR is 1, the same numbers FlightRulesConverter compares its
    /// string parameter against.
    /// </summary>
    public enum FlightRules
    {
        VFR,
        IFR
    }

    /// <summary>
    /// RepeatOptionConverter maps these to indexes 0-7 in exactly this declaration order, so adding
    /// or reordering a member means updating both of its switches.
    /// </summary>
    public enum RepeatOption
    {
        ONE_HOUR, TWO_HOURS, FOUR_HOURS, SIX_HOURS, EIGHT_HOURS, TWELVE_HOURS, ONE_DAY, ONE_WEEK
    }

    /// <summary>
    /// The entry list that AITraffic exposes through its Aircrafts property; it adds nothing to
    /// ObservableCollection, so add, remove and replace notifications come from the base class.
    /// </summary>
    public class AirCraftInformations : ObservableCollection<AircraftInformation>
    {

    }

    /// <summary>
    /// One aircraft entry. A rejected value throws ArgumentException before the field is touched,
    /// so a failed set leaves the previous value in place.
    /// </summary>
    public class AircraftInformation : INotifyPropertyChanged, ICloneable
    {
        private string typeKey;
        private string title;
        private string thumbnail;
        private string registration;
        /// <summary>
        /// Kept within 1-100 by the setter; the constructor starts it at 1 and Clone copies the
        /// field directly.
        /// </summary>
        private int trafficDensity;

        private Schedules schedules;

        private RepeatOption repeatEvery;
        private FlightRules flightRules;
        /// <summary>
        /// Plain storage with no validation and no change notification.
        /// </summary>
        private int fileVersion;
        /// <summary>
        /// A system time zone id, defaulting to the local zone; AdjustTime passes it to
        /// FindSystemTimeZoneById, which throws TimeZoneNotFoundException for an id the machine
        /// doesn't know.
        /// </summary>
        private string currentTimeZone;
        
        #region Public Properties

        public int FileVersion
        {
            get 
            {
                return this.fileVersion;
            } 
            set
            {
                this.fileVersion = value;
            }
        }

        public string TypeKey
        {
            get
            {
                return this.typeKey;
            }  
            set
            {
                // The equality test comes before the emptiness check, so assigning null while the
                // field is still null is a silent no-op rather than an error; any other null or
                // empty value throws.
                if (this.typeKey != value)
                {
                    if (string.IsNullOrEmpty(value))
                    {
                        throw new ArgumentException("Typekey should not be empty");
                    }

                    this.typeKey = value;
                    this.OnPropertyChanged("TypeKey");
                }
            }
        }

        

        public string Title
        {
            get
            {
                return this.title;
            }
            set
            {
                // Same order as TypeKey: null over a null title is ignored, while an empty title
                // throws.
                if (this.title != value)
                {
                    if (string.IsNullOrEmpty(value))
                    {
                        throw new ArgumentException("Title should not be empty");
                    }

                    this.title = value; 
                    this.OnPropertyChanged("Title");
                }
            }
        }
        
        public string Thumbail
        {
            get
            {
                return this.thumbnail;
            }
            set
            { 
                // Compares the incoming path with the stored one, which may be the fallback rather
                // than what was last assigned; assigning the same missing path twice therefore
                // stores the fallback again and raises PropertyChanged each time.
                if (this.thumbnail != value)
                {
                    if (string.IsNullOrEmpty(value))
                    {
                        throw new ArgumentException("Thumbail should not be empty");
                    }

                    // The path is checked on disk at set time: a path to a missing file is stored
                    // as thumbnail.jpg in the application's startup folder, so reading the
                    // property back can return a different string than the one assigned.
                    if (!File.Exists(value))
                    {
                        this.thumbnail = Path.Combine(Application.StartupPath, "thumbnail.jpg");
                    }
                    else
                    {
                        this.thumbnail = value;
                    }
                    this.OnPropertyChanged("Thumbail");
                }
            }
        }

        public string Registration
        {
            get
            {
                return this.registration;
            }
            set
            {
                // The comparison uses the raw value while the field holds the upper-cased form, so
                // assigning "abc" when "ABC" is stored still passes this test and raises
                // PropertyChanged with no visible change.
                if (this.registration != value)
                {
                    if (string.IsNullOrEmpty(value))
                    {
                        throw new ArgumentException("Registration should not be empty");
                    }

                    // Stored upper-cased, e.g. "n123ab" becomes "N123AB".
                    this.registration = value.ToUpper();
                    this.OnPropertyChanged("Registration");
                }
            }
        }

        public int TrafficDensity
        {
            get
            {
                return this.trafficDensity;
            }
            set
            {
                // Since only in-range values are ever stored, the range check runs just for a
                // different value; 0 or 101 throw, while 1 and 100 pass.
                if (this.trafficDensity != value)
                {
                    if (value < 1 || value > 100)
                    {
                        throw new ArgumentException("Traffic density should be 1-100");
                    }

                    this.trafficDensity = value;
                    this.OnPropertyChanged("TrafficDensity");
                }
            }
        }

        public RepeatOption RepeatEvery
        {
            get
            {
                return this.repeatEvery;
            }
            set
            {
                // No validation: any RepeatOption value, including a cast number outside the
                // declared members, is stored as given.
                if (this.repeatEvery != value)
                {
                    this.repeatEvery = value;
                    this.OnPropertyChanged("RepeatEvery");
                }
            }
        }

        public FlightRules FlightRules
        {
            get
            {
                return this.flightRules;
            }
            set
            {
                if (this.flightRules != value)
                {
                    this.flightRules = value;
                    this.OnPropertyChanged("FlightRules");
                }
            }
        }

        public Schedules Schedules
        {
            get
            {
                return this.schedules;
            }
            set
            {
                // A collection of exactly one schedule is rejected here; an empty one (as every new
                // entry starts with) or one of two or more is taken. A null value throws
                // NullReferenceException before the check.
                if (value.Count == 1)
                {
                    throw new ArgumentException("Schedules should be at least 2");
                }
                // Unlike the other setters there is no equality test, so assigning the same
                // instance still raises PropertyChanged.
                this.schedules = value;
                this.OnPropertyChanged("Schedules");
            }
        }

        public string CurrentTimeZone
        {
            get
            {
                return this.currentTimeZone;
            }
            set
            {
                if (this.currentTimeZone != value)
                {
                    this.currentTimeZone = value;
                    this.OnPropertyChanged("CurrentTimeZone");
                }
            }
        }
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Copies the delegate to a local first so a handler removed between the null test and the
        /// call can't leave a null to invoke.
        /// </summary>
        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// TypeKey, Title and Registration stay null here until a caller fills them through the
        /// validating setters.
        /// </summary>
        public AircraftInformation()
        {
            this.trafficDensity = 1;
            // Every new entry starts with an empty schedule list, set directly because the
            // Schedules setter only accepts two or more schedules.
            this.schedules = new Schedules();
            // Writes the fallback path straight to the field, bypassing the existence check the
            // Thumbail setter performs.
            this.thumbnail = Path.Combine(Application.StartupPath, "thumbnail.jpg");
            // Each entry starts in the machine's local zone, which AdjustTime converts from until
            // CurrentTimeZone is changed.
            this.currentTimeZone = TimeZoneInfo.Local.Id;
        }

        /// <summary>
        /// Text fields and RepeatEvery go through the public setters, so their validation runs
        /// again: a null in the source stays null in the copy, and the thumbnail is re-checked on
        /// disk, falling back to the default if the file has gone. TrafficDensity, FlightRules and
        /// the time zone are copied straight to the fields. The schedule list is deep-copied and
        /// set on the field, so a source list of any size is accepted.
        /// </summary>
        public Object Clone()
        {
            // The new instance starts from constructor defaults and has no PropertyChanged
            // subscribers of its own.
            AircraftInformation cloned = new AircraftInformation();
            cloned.TypeKey = this.typeKey;
            cloned.Title = this.title;
            cloned.Thumbail = this.thumbnail;
            cloned.Registration = this.registration;
            cloned.trafficDensity = this.trafficDensity;
            cloned.flightRules = this.flightRules;
            cloned.currentTimeZone = this.currentTimeZone;
            cloned.RepeatEvery = this.repeatEvery;
            cloned.schedules = this.schedules.Clone() as Schedules;

            return cloned;
        }

        /// <summary>
        /// Adjust Time Zone for Schedule
        /// </summary>
        public string AdjustTime(Schedule schedule)
        {
            // Returned unchanged when the time part doesn't parse; e.g. "2560" yields "25:60",
            // which DateTime.TryParse rejects.
            string result = schedule.DepartureTime;

            GetTimeOnlyConverter getTimeConverter = new GetTimeOnlyConverter();
            GetDayConverter getDayConverter = new GetDayConverter();

            // The converters are used directly as parsers. getTimeStr is "HH:mm", or "00:00" when
            // the string doesn't match the format. getDayInt is 1-7 for a day digit 0-6, or 0 when
            // there is no day prefix (daily).
            string getTimeStr = (string)getTimeConverter.Convert(schedule.DepartureTime, typeof(String), null, null);
            int getDayInt = (int)getDayConverter.Convert(schedule.DepartureTime, typeof(String), null, null);
            DateTime dt;

            // TryParse on a time-only string fills in today's date, so the UTC offset applied is
            // the one in effect today in the entry's zone, not on the schedule's weekday.
            if (DateTime.TryParse(getTimeStr, out dt))
            {
                // dt has an unspecified kind, so it is read as a wall-clock time in the entry's
                // zone. A time that falls in that zone's daylight-saving gap today makes
                // ConvertTimeToUtc throw ArgumentException.
                DateTime t = TimeZoneInfo.ConvertTimeToUtc(dt, TimeZoneInfo.FindSystemTimeZoneById(this.currentTimeZone));
                // The day digit (getDayInt - 1) moves with a shift that crosses midnight, wrapping
                // within 0-6. Example: "20130" is day 2 at 01:30, and with a zone at UTC+2 the
                // result is "12330".
                result = string.Format("{0}{1:00}{2:00}",
                                        getDayInt == 0 ? string.Empty : ((getDayInt - 1 + (t.Date - dt.Date).Days + 7) % 7).ToString(),
                                        t.Hour,
                                        t.Minute);
            }

            // A daily time loses any date change: "0130" in a UTC+2 zone comes back as "2330" with
            // no day digit. With a day digit the shift wraps across the week: "61900" (Sunday
            // 19:00) in a UTC-5 zone becomes "00000", Monday 00:00, since (7 - 1 + 1 + 7) % 7 is
            // 0.
            return result;
        }

        /// <summary>
        /// Follows the ShouldSerialize&lt;Property&gt; naming pattern that XmlSerializer and the
        /// Windows Forms designer recognise; returning false keeps CurrentTimeZone out of their
        /// output.
        /// </summary>
        public bool ShouldSerializeCurrentTimeZone()
        {
            return false;
        }
    }    

    /// <summary>
    /// Observable list of one entry's legs. Clone copies each Schedule in turn and keeps the order;
    /// each copy gets a new Guid, so the copied list's guids differ from the source's.
    /// </summary>
    public class Schedules : ObservableCollection<Schedule>, ICloneable
    {
        public Object Clone()
        {
            Schedules s = new Schedules();

            foreach (Schedule schedule in this)
            {
                s.Add(schedule.Clone() as Schedule);
            }

            return s;
        }
    }

    /// <summary>
    /// One leg of an entry's timetable. Airport codes and the flight number are stored upper-cased.
    /// The Guid is fixed at construction and identifies this instance, not its content.
    /// </summary>
    public class Schedule : INotifyPropertyChanged, ICloneable
    {
        /// <summary>
        /// Either "HHMM" for a daily departure or "DHHMM" with a leading day digit 0-6
        /// (Monday-Sunday), as read by the Get*Converter classes; the setter stores any string
        /// without checking it.
        /// </summary>
        private string departureTime;
        /// <summary>
        /// Free text with no validation; starts empty.
        /// </summary>
        private string circuitTime;
        private string destinationAirportCode;
        private int flightLevel;
        private string flightNumber;
        private string sourceAirportCode;
        private string localTimeZone;

        /// <summary>
        /// Created once per instance in the constructor and exposed only through GetGuid.
        /// </summary>
        private Guid guid;
        

        public string DepartureTime
        {
            get
            {
                return this.departureTime;
            }
            set
            {
                if (this.departureTime != value)
                {
                    this.departureTime = value;
                    this.OnPropertyChanged("DepartureTime");
                }
            }
        }

        public string CircuitTime
        {
            get
            {
                return this.circuitTime;
            }
            set
            {
                if (this.circuitTime != value)
                {
                    this.circuitTime = value;
                    this.OnPropertyChanged("CircuitTime");
                }
            }
        }

        public string DestinationAirport
        {
            get
            {
                return this.destinationAirportCode;
            }
            set
            {
                // Null over null is a silent no-op, as with the other checked setters. Otherwise
                // null or empty throws ArgumentNullException, and a valid code is stored
                // upper-cased.
                if (this.destinationAirportCode != value)
                {
                    if (string.IsNullOrEmpty(value))
                    {
                        throw new ArgumentNullException("Invalid Airport ICAO Code");
                    }

                    this.destinationAirportCode = value.ToUpper();
                    this.OnPropertyChanged("DestinationAirport");
                }
            }
        }

        public string FlightNumber
        {
            get
            {
                return this.flightNumber;
            }
            set
            {
                // No emptiness check: an empty string is stored, and a null assigned over a
                // non-null number throws NullReferenceException from ToUpper.
                if (this.flightNumber != value)
                {
                    this.flightNumber = value.ToUpper();
                    this.OnPropertyChanged("FlightNumber");
                }
            }
        }

        public int FlightLevel
        {
            get
            {
                return this.flightLevel;
            }
            set
            {
                // A level outside 1-999 throws before the field changes; the default of 100 is
                // within range.
                if (this.flightLevel != value)
                {
                    if (value > 999 || value < 1)
                    {
                        throw new ArgumentNullException("Flight level must be 1-999");
                    }

                    this.flightLevel = value;
                    this.OnPropertyChanged("FlightLevel");
                }
            }
        }

        public string SourceAirport
        {
            get
            {
                return this.sourceAirportCode;
            }
            set
            {
                // The field starts as "--" and never holds null, so assigning null always reaches
                // ToUpper and throws NullReferenceException; an empty string is accepted.
                if (this.sourceAirportCode != value)
                {
                    this.sourceAirportCode = value.ToUpper();
                    this.OnPropertyChanged("SourceAirport");
                }
            }
        }

        /// <summary>
        /// Returns the identity created in the constructor; Clone doesn't carry it over, so a copy
        /// and its source have different guids.
        /// </summary>
        public Guid GetGuid()
        {
            return this.guid;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Same local-copy pattern as AircraftInformation.OnPropertyChanged.
        /// </summary>
        protected void OnPropertyChanged(string name)
        {
            
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// Defaults describe a daily departure at midnight at level 100 with no source airport yet;
        /// the destination and flight number stay null until set.
        /// </summary>
        public Schedule()
        {
            this.departureTime = "0000";
            this.circuitTime = string.Empty;
            this.flightLevel = 100;
            this.sourceAirportCode = "--";
            this.localTimeZone = TimeZoneInfo.Local.Id;

            this.guid = Guid.NewGuid();
        }

        /// <summary>
        /// Goes through the public setters, so values are re-validated. A null destination or
        /// flight number stays null in the copy, and the departure and circuit strings are taken as
        /// they are. The copy keeps its own constructor-made Guid.
        /// </summary>
        public Object Clone()
        {
            Schedule cloned = new Schedule();

            cloned.DepartureTime = this.departureTime;
            cloned.CircuitTime = this.circuitTime;
            cloned.DestinationAirport = this.destinationAirportCode;
            cloned.FlightNumber = this.flightNumber;
            cloned.FlightLevel = this.flightLevel;
            cloned.SourceAirport = this.sourceAirportCode;

            return cloned;
        }
    }

    /// <summary>
    /// Top-level container. The entry list is created in the constructor and Aircrafts has no
    /// setter, so callers change its contents, never the reference.
    /// </summary>
    public class AITraffic : INotifyPropertyChanged
    {
        private AirCraftInformations aircrafts;
        private Aircrafts aircraftTypes;
       

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// All available aircrafts
        /// </summary>
        public AirCraftInformations Aircrafts
        {
            get
            {
                return this.aircrafts;
            }
        }


        public AITraffic(Aircrafts aircraftTypes)
        {
            this.aircraftTypes = aircraftTypes;
            this.aircrafts = new AirCraftInformations();
        }

        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

    }

    /// <summary>
    /// Two-way converter between a departure string and a TimeSpan of its hours and minutes.
    /// </summary>
    public sealed class GetTimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            TimeSpan time;
            // The optional first group takes a day digit only when exactly four more digits follow
            // before the end, so "HHMM" and "DHHMM" both match; the hour and minute groups accept
            // any two digits, not just valid clock values.
            Regex regex = new Regex(@"^([0-9](?=[0-9]{2,2}[0-9]{2,2}))?(?<hour>[0-9]{2,2})(?<minute>[0-9]{2,2})$");
            
            if (value != null && regex.IsMatch((string)value))
            {
                try
                {
                    Match match = regex.Match((string)value);
                    // TimeSpan normalises out-of-range parts: "2590" gives 25 h 90 min, i.e. 1 day
                    // 02:30. Null or non-matching input yields a zero TimeSpan.
                    time = new TimeSpan(System.Convert.ToInt32(match.Groups["hour"].Value),
                                        System.Convert.ToInt32(match.Groups["minute"].Value),
                                        0);
                }
                catch
                {
                    time = new TimeSpan(0, 0, 0, 0);
                }
            }
            else
            {
                time = new TimeSpan(0, 0, 0, 0);
            }

            return time;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            TimeSpan time = (TimeSpan)value;

            // Writes only Hours and Minutes as four digits, e.g. 7 h 5 min becomes "0705"; the
            // Days part and any day prefix of the original string are not restored.
            string formatted = string.Format("{0:00}{1:00}", time.Hours, time.Minutes);

            return formatted;
        }
    }

    /// <summary>
    /// Reads the leading day digit of a departure string and returns it as 1-7, keeping 0 for no
    /// day, so callers such as AdjustTime can tell a daily time apart.
    /// </summary>
    public sealed class GetDayConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int result = 0;

            // Unlike the time regex this one has no end anchor and matches a first digit followed
            // by at least four digits, so "0130" (only three after the 0) counts as daily, while
            // "20130" yields day digit 2.
            Regex regex = new Regex(@"^[0-9](?=[0-9]{2,2}[0-9]{2,2})");

            if (value != null && regex.IsMatch((string)value))
            {
                try
                {
                    Match match = regex.Match((string)value);

                    // Digits 0 to 6 map to 1 to 7; the digits 7-9 fall through to 0 and are
                    // treated like a daily time.
                    switch (match.Value)
                    {
                        case "0":
                            {
                                result = 1;
                                break;
                            }
                        case "1":
                            {
                                result = 2;
                                break;
                            }
                        case "2":
                            {
                                result = 3;
                                break;
                            }
                        case "3":
                            {
                                result = 4;
                                break;
                            }
                        case "4":
                            {
                                result = 5;
                                break;
                            }
                        case "5":
                            {
                                result = 6;
                                break;
                            }
                        case "6":
                            {
                                result = 7;
                                break;
                            }
                        default:
                            {
                                result = 0;
                                break;
                            }
                    }

                }
                catch
                {
                    result = 0;
                }
            }

            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// One-way converter that shows the time part of a departure string as "HH:mm", e.g. "31545"
    /// becomes "15:45"; anything that doesn't match the format shows "00:00".
    /// </summary>
    public sealed class GetTimeOnlyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string time = "00:00";
            Regex regex = new Regex(@"^([0-9](?=[0-9]{2,2}[0-9]{2,2}))?(?<hour>[0-9]{2,2})(?<minute>[0-9]{2,2})$");

            if (value != null && regex.IsMatch((string)value))
            {
                try
                {
                    Match match = regex.Match((string)value);
                    time = match.Groups["hour"].Value + ":" + match.Groups["minute"].Value;
                }
                catch
                {

                }
            }

            return time;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// One-way converter from the day digit of a departure string to an English day name; no digit,
    /// or a digit 7-9, shows "Daily".
    /// </summary>
    public sealed class GetDayOnlyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string result = "Daily";

            Regex regex = new Regex(@"^[0-9](?=[0-9]{2,2}[0-9]{2,2})");

            if (value != null && regex.IsMatch((string)value))
            {
                try
                {
                    Match match = regex.Match((string)value);

                    // Uses the same numbering, 0 = Monday through 6 = Sunday, as GetDayConverter,
                    // which returns these as 1-7.
                    switch (match.Value)
                    {
                        case "0":
                            {
                                result = "Monday";
                                break;
                            }
                        case "1":
                            {
                                result = "Tuesday";
                                break;
                            }
                        case "2":
                            {
                                result = "Wednesday";
                                break;
                            }
                        case "3":
                            {
                                result = "Thursday";
                                break;
                            }
                        case "4":
                            {
                                result = "Friday";
                                break;
                            }
                        case "5":
                            {
                                result = "Saturday";
                                break;
                            }
                        case "6":
                            {
                                result = "Sunday";
                                break;
                            }
                        default:
                            {
                                result = "Daily";
                                break;
                            }
                    }

                }
                catch
                {
                    
                }
            }

            return result;

        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

    }

    /// <summary>
    /// Maps RepeatOption to its position in the enum declaration and back: ONE_HOUR is 0,
    /// TWELVE_HOURS 5, ONE_WEEK 7.
    /// </summary>
    public sealed class RepeatOptionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int result = 0;
            // Null, ONE_HOUR and any undeclared numeric value all give 0.
            if (value != null)
            {
                RepeatOption repeatOption = (RepeatOption)value;
                switch (repeatOption)
                {
                    case RepeatOption.TWO_HOURS:
                        {
                            result = 1;
                            break;
                        }
                    case RepeatOption.FOUR_HOURS:
                        {
                            result = 2;
                            break;
                        }
                    case RepeatOption.SIX_HOURS:
                        {
                            result = 3;
                            break;
                        }
                    case RepeatOption.EIGHT_HOURS:
                        {
                            result = 4;
                            break;
                        }
                    case RepeatOption.TWELVE_HOURS:
                        {
                            result = 5;
                            break;
                        }
                    case RepeatOption.ONE_DAY:
                        {
                            result = 6;
                            break;
                        }
                    case RepeatOption.ONE_WEEK:
                        {
                            result = 7;
                            break;
                        }
                    default:
                        {
                            result = 0;
                            break;
                        }
                }
            }
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any index outside 0-7, such as -1, comes back as ONE_HOUR, and so does a null value.
            RepeatOption result = RepeatOption.ONE_HOUR;
            if (value != null)
            {
                int intValue = (int)value;
                switch (intValue)
                {
                    case 0:
                        {
                            result = RepeatOption.ONE_HOUR;
                            break;
                        }
                    case 1:
                        {
                            result = RepeatOption.TWO_HOURS;
                            break;
                        }
                    case 2:
                        {
                            result = RepeatOption.FOUR_HOURS;
                            break;
                        }
                    case 3:
                        {
                            result = RepeatOption.SIX_HOURS;
                            break;
                        }
                    case 4:
                        {
                            result = RepeatOption.EIGHT_HOURS;
                            break;
                        }
                    case 5:
                        {
                            result = RepeatOption.TWELVE_HOURS;
                            break;
                        }
                    case 6:
                        {
                            result = RepeatOption.ONE_DAY;
                            break;
                        }
                    case 7:
                        {
                            result = RepeatOption.ONE_WEEK;
                            break;
                        }
                    default:
                        {
                            result = RepeatOption.ONE_HOUR;
                            break;
                        }
                }
            }
            return result;
        }
    }

    /// <summary>
    /// Turns FlightRules into a bool for one choice at a time; the converter parameter, a string
    /// "0" or "1", names the rule the bool stands for.
    /// </summary>
    public sealed class FlightRulesConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool result = false;

            FlightRules flightRules = (FlightRules)value;
            int p = System.Convert.ToInt32((string)parameter);

            // Example: value IFR with parameter "1" gives true, while with parameter "0" it gives
            // false. A parameter other than "0" or "1" always gives false.
            if (p == 0 && flightRules == FlightRules.VFR)
            {
                result = true;
            }
            else if (p == 1 && flightRules == FlightRules.IFR)
            {
                result = true;
            }

            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            FlightRules result = FlightRules.VFR;
            bool t = (bool)value;
            int p = System.Convert.ToInt32((string)parameter);

            // true with "0" yields VFR and true with "1" yields IFR; a false for either parameter
            // falls back to VFR.
            if (p == 0 && t != false)
            {
                result = FlightRules.VFR;
            }
            else if (p == 1)
            {
                if (t == true)
                {
                    result = FlightRules.IFR;
                }
            }

            return result;
        }
    }

    /// <summary>
    /// Translates a time zone id to its position in the list from TimeZoneInfo.GetSystemTimeZones
    /// and back, so both directions assume that list comes back in the same order each time.
    /// </summary>
    public sealed class TimeZoneConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int position = -1;

            // An id that isn't found, or a null value, gives -1.
            foreach (TimeZoneInfo timeZone in TimeZoneInfo.GetSystemTimeZones())
            {
                position++;

                if ((string)value == timeZone.Id)
                    return position;
            }

            return -1;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int index = (int)value;

            // A negative index falls back to the machine's local zone id; an index past the end of
            // the list throws ArgumentOutOfRangeException.
            if (index < 0)
                return TimeZoneInfo.Local.Id;

            return TimeZoneInfo.GetSystemTimeZones()[index].Id;
        }
    }
}
