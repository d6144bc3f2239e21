/*
 * Groups the byte bit-flag values for runway surfaces and parking kinds used by Aircraft and both
 * converters.
 */
namespace AITrafficEditor.Data
{
    public class Constant
    {
        /// <summary>
        /// Each value is a distinct power of two, so flags combine with OR and are tested with AND.
        /// </summary>
        public class RunwayType
        {
            public const byte HARD = 1;
            public const byte SOFT = 2;
            public const byte WATER = 4;
            public const byte SNOW = 8;
        }

        public class ParkingType
        {
            public const byte GATE = 1;
            public const byte RAMP = 2;
            public const byte DOCK = 4;
            public const byte CARGO = 8;
        }
    }
}
