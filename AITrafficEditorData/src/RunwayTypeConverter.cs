/*
 * Turns a runway-type flag byte into readable text for one-way WPF binding. Flags are tested in
 * the order HARD, SOFT, SNOW, WATER, each adding its name after a "|" when text already exists.
 * ConvertBack throws, so only display is supported.
 */
using AITrafficEditor.Utility;
using System;
using System.Windows.Data;

namespace AITrafficEditor.Data
{
    public sealed class RunwayTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string runwayType = string.Empty;

            // Unboxing needs an actual boxed byte; a boxed int or null throws here.
            byte byteValue = (byte)value;

            if ((byteValue & Constant.RunwayType.HARD) == Constant.RunwayType.HARD)
            {
                runwayType = "HARD";
            }
            if ((byteValue & Constant.RunwayType.SOFT) == Constant.RunwayType.SOFT)
            {
                if (!string.IsNullOrEmpty(runwayType))
                    runwayType += "|";

                runwayType += "SOFT";
            }
            // SNOW (8) is checked before WATER (4), so 12 gives "SNOW|WATER" and 5 gives
            // "HARD|WATER".
            if ((byteValue & Constant.RunwayType.SNOW) == Constant.RunwayType.SNOW)
            {
                if (!string.IsNullOrEmpty(runwayType))
                    runwayType += "|";

                runwayType += "SNOW";
            }
            if ((byteValue & Constant.RunwayType.WATER) == Constant.RunwayType.WATER)
            {
                if (!string.IsNullOrEmpty(runwayType))
                    runwayType += "|";

                runwayType += "WATER";
            }

            // A value of zero, or one with only bits above 8, comes back as an empty string.
            return runwayType;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
