/*
 * Turns a parking-type flag byte into readable text for one-way WPF binding. Each set flag adds
 * its name, with "|" between names, in the order GATE, RAMP, CARGO, DOCK, which differs from the
 * numeric order. ConvertBack throws, so the binding cannot write back.
 */
using AITrafficEditor.Utility;
using System;
using System.Windows.Data;

namespace AITrafficEditor.Data
{
    public sealed class ParkingTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Unboxing needs an actual boxed byte; a boxed int or a null value throws here.
            byte byteValue = (byte)value;
            string parkingType = string.Empty;

            if ((byteValue & Constant.ParkingType.GATE) == Constant.ParkingType.GATE)
            {
                parkingType = "GATE";
            }
            if ((byteValue & Constant.ParkingType.RAMP) == Constant.ParkingType.RAMP)
            {
                // A separator goes in only once a name is already present, so no leading "|"
                // appears.
                if (!string.IsNullOrEmpty(parkingType))
                    parkingType += "|";

                parkingType += "RAMP";
            }
            // CARGO (8) is tested before DOCK (4): a value of 13 (1+4+8) yields "GATE|CARGO|DOCK".
            if ((byteValue & Constant.ParkingType.CARGO) == Constant.ParkingType.CARGO)
            {
                if (!string.IsNullOrEmpty(parkingType))
                    parkingType += "|";

                parkingType += "CARGO";
            }
            if ((byteValue & Constant.ParkingType.DOCK) == Constant.ParkingType.DOCK)
            {
                if (!string.IsNullOrEmpty(parkingType))
                    parkingType += "|";

                parkingType += "DOCK";
            }

            // Zero, or a value with only undefined bits such as 16, returns an empty string.
            return parkingType;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
