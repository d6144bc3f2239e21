/*
 * Holds one aircraft type's editable traffic settings and notifies bound views when any value
 * changes. Each property setter compares the new value with the stored field first, so
 * re-assigning the current value neither validates nor raises PropertyChanged. Numeric setters
 * reject values outside their allowed range with ArgumentException. The constructors write fields
 * directly without those checks or events, and Clone rebuilds a copy through the full constructor.
 */
using System;
using System.ComponentModel;

namespace AITrafficEditor.Data
{
    public class Aircraft : INotifyPropertyChanged, ICloneable
    {
        private string typeKey;
        private string title;
        private double cruiseSpeed;
        private double minRange;
        private double maxRange;
        private double minAltitude;
        private double maxAltitude;
        private double minRunwayLength;
        /// <summary>
        /// Bit flags from Constant.RunwayType, so one aircraft can accept several surfaces at once.
        /// </summary>
        private byte runwayType;
        private double radius;
        /// <summary>
        /// Bit flags from Constant.ParkingType, combined with bitwise OR.
        /// </summary>
        private byte parkingType;
        private double ifrUsagePercentage;
        private bool isAutoRoute;
        private bool isTouchAndGo;
        private string thumbnail;

        /// <summary>
        /// Raised after a setter stores a changed value, carrying that property's name.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public string TypeKey
        {
            get { return typeKey; }
            set
            {
                // The check comes before any validation, so setting a value equal to the stored
                // one returns quietly even if it would otherwise be rejected.
                if (value != typeKey)
                {
                    typeKey = value; OnPropertyChanged("TypeKey");
                }
            }
        }
        public string Title
        {
            get { return title; }
            set
            {
                if (value != title)
                {
                    title = value; OnPropertyChanged("Title");
                }
            }
        }
        public double CruiseSpeed
        {
            get { return cruiseSpeed; }
            set
            {
                if (value != cruiseSpeed)
                {
                    // Zero or negative throws before the field changes, so a failed set leaves the
                    // old value and raises no event.
                    if (value <= 0) throw new ArgumentException("Cruise speed not set!");
                    cruiseSpeed = value; OnPropertyChanged("CruiseSpeed");
                }
            }
        }
        public double MinRange
        {
            get { return minRange; }
            set
            {
                if (value != minRange)
                {
                    if (value <= 0) throw new ArgumentException("Minimum range not set!");
                    minRange = value; OnPropertyChanged("MinRange");
                }
            }
        }
        public double MaxRange
        {
            get { return maxRange; }
            set
            {
                if (value != maxRange)
                {
                    if (value <= 0) throw new ArgumentException("Maximum range not set!");
                    maxRange = value; OnPropertyChanged("MaxRange");
                }
            }
        }
        public double MinAltitude
        {
            get { return minAltitude; }
            set
            {
                if (value != minAltitude)
                {
                    if (value <= 0) throw new ArgumentException("Minimum altitude not set!");
                    minAltitude = value; OnPropertyChanged("MinAltitude");
                }
            }
        }

        public double MaxAltitude
        {
            get { return maxAltitude; }
            set
            {
                if (value != maxAltitude)
                {
                    // The valid range excludes both ends: 0 and 1000 throw, while 0.5 or 999.9 are
                    // stored.
                    if ((value <= 0) || (value >= 1000)) throw new ArgumentException("Maximum altitude not set!");
                    maxAltitude = value; OnPropertyChanged("MaxAltitude");
                }
            }
        }
        public double MinRunwayLength
        {
            get { return minRunwayLength; }
            set
            {
                if (value != minRunwayLength)
                {
                    if (value <= 0) throw new ArgumentException("Minimum runway length not set!");
                    minRunwayLength = value; OnPropertyChanged("MinRunwayLength");
                }
            }
        }

        public byte RunwayType
        {
            get { return runwayType; }
            set
            {
                // No range check here, so 0 or bits outside the four defined runway flags are
                // stored as given.
                if (value != runwayType)
                {
                    runwayType = value; OnPropertyChanged("RunwayType");
                }
            }
        }
        public double Radius
        {
            get { return radius; }
            set
            {
                if (value != radius)
                {
                    if (value <= 0) throw new ArgumentException("Radius not set!");
                    radius = value; OnPropertyChanged("Radius");
                }
            }
        }

        public byte ParkingType
        {
            get { return parkingType; }
            set
            {
                if (value != parkingType)
                {
                    parkingType = value; OnPropertyChanged("ParkingType");
                }
            }
        }
        public double IfrUsagePercentage
        {
            get { return ifrUsagePercentage; }
            set
            {
                // No range check, so values outside 0 to 100 are accepted.
                if (value != ifrUsagePercentage)
                {
                    ifrUsagePercentage = value; OnPropertyChanged("IfrUsagePercentage");
                }
            }
        }
        public bool IsAutoRoute
        {
            get { return isAutoRoute; }
            set
            {
                if (value != isAutoRoute)
                {
                    isAutoRoute = value; OnPropertyChanged("IsAutoRoute");
                }
            }
        }
        public bool IsTouchAndGo
        {
            get { return isTouchAndGo; }
            set
            {
                if (value != isTouchAndGo)
                {
                    isTouchAndGo = value; OnPropertyChanged("IsTouchAndGo");
                }
            }
        }
        public string Thumbnail
        {
            get { return thumbnail; }
            set
            {
                if (value != thumbnail)
                {
                    thumbnail = value; OnPropertyChanged("Thumbnail");
                }
            }
        }
        /// <summary>
        /// Fields are assigned directly, so none of the setters' checks run and no PropertyChanged
        /// fires; zero or negative values passed in are kept.
        /// </summary>
        public Aircraft(string typeKey, string title, 
            double cruiseSpeed, double minRange, double maxRange, double minAltitude, double maxAltitude, 
            double minRunwayLength, byte runwayType, double radius, byte parkingType, double ifrUsagePercentage, 
            bool isAutoRoute, bool isTouchAndGo, string thumbnail)
        {
            this.typeKey = typeKey;
            this.title = title;

            this.cruiseSpeed = cruiseSpeed;
            this.minRange = minRange;
            this.maxRange = maxRange;
            this.minAltitude = minAltitude;
            this.maxAltitude = maxAltitude;

            this.minRunwayLength = minRunwayLength;
            this.runwayType = runwayType;

            this.radius = radius;
            this.parkingType = parkingType;

            this.ifrUsagePercentage = ifrUsagePercentage;

            this.isAutoRoute = isAutoRoute;
            this.isTouchAndGo = isTouchAndGo;

            this.thumbnail = thumbnail;
        }

        /// <summary>
        /// Defaults are chosen to pass every setter check, so a new aircraft is valid before any
        /// editing.
        /// </summary>
        public Aircraft() 
        {
            typeKey = title = string.Empty;

            cruiseSpeed = 100;
            minRange = 100; maxRange = 100; minAltitude = 1; maxAltitude = 200;

            minRunwayLength = 100; runwayType = Constant.RunwayType.HARD;

            radius = 10;
            // GATE (1) OR RAMP (2) gives 3, which the parking converter shows as "GATE|RAMP".
            parkingType = Constant.ParkingType.GATE | Constant.ParkingType.RAMP;

            ifrUsagePercentage = 100;

            isAutoRoute = true; isTouchAndGo = true;

            thumbnail = string.Empty;
        }

        protected void OnPropertyChanged(string name)
        {
            // Copying the delegate to a local means a subscriber removed after the null check
            // cannot turn the call into a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        #region Methods
        public object Clone()
        {
            // The copy gets the same values but no PropertyChanged subscribers, since the
            // constructor never touches the event; strings are shared, which is harmless because
            // they are immutable.
            return new Aircraft(this.typeKey, this.title,
                this.cruiseSpeed, this.minRange, this.maxRange, this.minAltitude, this.maxAltitude,
                this.minRunwayLength, this.runwayType, this.radius, this.parkingType,
                this.ifrUsagePercentage, this.isAutoRoute, this.IsTouchAndGo, this.thumbnail);
        }
        #endregion
    }
}
