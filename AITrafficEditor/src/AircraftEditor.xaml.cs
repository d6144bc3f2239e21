/*
 * Runs a modal dialog that edits one Aircraft record. SetSource hands the dialog the record and
 * makes it the DataContext for the form's bindings. OnOK copies the text fields and check states
 * back into that record. The runway and parking checkboxes are folded into two byte masks,
 * runwayType and parkingType: OnChecked only adds bits to them, while OnClick both sets and clears
 * them. OnKeyDown and OnKeyUp share the isShiftDown flag to keep typed input numeric, and OnOK
 * runs every check before writing anything, so a failed check leaves the record untouched and the
 * dialog open.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AITrafficEditor.Data;

namespace AITrafficEditor
{
    public partial class AircraftEditor : Window
    {
        /// <summary>
        /// The record being edited, which OnOK writes the parsed values into. SetSource must
        /// therefore be called before the OK button is used.
        /// </summary>
        Aircraft source;
        /// <summary>
        /// Each runway and parking checkbox owns one bit in these masks. OnOK copies the masks to
        /// source.RunwayType and source.ParkingType as they stand; it does not re-read the
        /// checkboxes.
        /// </summary>
        private byte runwayType;
        private byte parkingType;
        /// <summary>
        /// A single flag for the whole window: OnKeyDown sets it when either Shift key goes down,
        /// and OnKeyUp clears it when Shift comes up.
        /// </summary>
        bool isShiftDown = false;

        public AircraftEditor()
        {
            // Both masks start empty, and a bit appears only after its checkbox reports checked to
            // one of the handlers below.
            runwayType = 0;
            parkingType = 0;
            InitializeComponent();
        }

        /// <summary>
        /// The stored record is the one OnOK later writes into, and making it the DataContext lets
        /// the form's bindings show its current values.
        /// </summary>
        public void SetSource(ref Aircraft source)
        {
            this.source = source;
            DataContext = source;
        }

        private void OnClose(object sender, RoutedEventArgs e)
        {
            // false tells the caller of ShowDialog that the edit was cancelled, and nothing is
            // copied into source.
            DialogResult = false;
            Close();
        }

        private void OnOK(object sender, RoutedEventArgs e)
        {
            // cross check to ensure all fields are filled in
            if (string.IsNullOrEmpty(dataCruiseSpeed.Text))
            {
                // Each check shows its own message, moves focus to the empty box and returns. Only
                // the first empty field, in this order, is reported per click.
                MessageBox.Show("Empty Cruise Speed Value", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                dataCruiseSpeed.Focus();
                return;
            }
            if (string.IsNullOrEmpty(dataMinRange.Text))
            {
                MessageBox.Show("Empty Minimum Range Value", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                dataMinRange.Focus();
                return;
            }
            if (string.IsNullOrEmpty(dataMaxRange.Text))
            {
                MessageBox.Show("Empty Maximum Range Value", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                dataMaxRange.Focus();
                return;
            }
            if (string.IsNullOrEmpty(dataMinAltitude.Text))
            {
                MessageBox.Show("Empty Minimum Altitude Value", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                dataMinAltitude.Focus();
                return;
            }
            if (string.IsNullOrEmpty(dataMaxAltitude.Text))
            {
                MessageBox.Show("Empty Maximum Altitude Value", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                dataMaxAltitude.Focus();
                return;
            }
            if (string.IsNullOrEmpty(dataMinRunway.Text))
            {
                MessageBox.Show("Empty Minimum Runway Length Value", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                dataMinRunway.Focus();
                return;
            }
            if (string.IsNullOrEmpty(dataRadius.Text))
            {
                MessageBox.Show("Empty Radius Value", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                dataRadius.Focus();
                return;
            }
            if (string.IsNullOrEmpty(dataIFR.Text))
            {
                MessageBox.Show("Empty IFR Value", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                dataIFR.Focus();
                return;
            }

            // A box counts only when IsChecked is exactly true, so a null (indeterminate) state
            // counts as unticked. At least one parking kind and at least one runway kind must be
            // ticked.
            if (!(dataParkingTypeGate.IsChecked == true) && !(dataParkingTypeRamp.IsChecked == true) && !(dataParkingTypeDock.IsChecked == true) && !(dataParkingTypeCargo.IsChecked == true))
            {
                MessageBox.Show("No Parking Type is selected", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                dataParkingTypeGate.Focus();
                return;
            }
            if (!(dataRunwayTypeHard.IsChecked == true) && !(dataRunwayTypeSoft.IsChecked == true) && !(dataRunwayTypeWater.IsChecked == true) && !(dataRunwayTypeSnow.IsChecked == true))
            {
                MessageBox.Show("No Runway Type is selected", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                dataRunwayTypeHard.Focus();
                return;
            }

            // finalise important data
            source.CruiseSpeed = Convert.ToDouble(dataCruiseSpeed.Text);
            source.MinRange = Convert.ToDouble(dataMinRange.Text);
            source.MaxRange = Convert.ToDouble(dataMaxRange.Text);
            source.MinAltitude = Convert.ToDouble(dataMinAltitude.Text);
            source.MaxAltitude = Convert.ToDouble(dataMaxAltitude.Text);
            source.MinRunwayLength = Convert.ToDouble(dataMinRunway.Text);
            source.Radius = Convert.ToDouble(dataRadius.Text);
            source.IfrUsagePercentage = Convert.ToDouble(dataIFR.Text);
            source.IsAutoRoute = dataAutoRoute.IsChecked.Value;
            source.IsTouchAndGo = dataIsTouchAndGo.IsChecked.Value;
            // The masks come from the checkbox handlers, so they match the ticks on screen only if
            // every change to a box went through those handlers.
            source.RunwayType = runwayType;
            source.ParkingType = parkingType;

            // true tells the caller that the record was updated; it is set only after every field
            // has been written.
            DialogResult = true;
            Close();
        }

        private void OnChecked(object sender, RoutedEventArgs e)
        {
            // The sender is matched by Name against each checkbox, and a match ORs that box's
            // constant into its mask. Nothing here clears a bit, so unticking is handled only by
            // OnClick.
            CheckBox cb = sender as CheckBox;
            if (cb.Name == dataRunwayTypeHard.Name)
            {
                // HasValue guards the read of Value, so a null state adds nothing.
                if ((cb.IsChecked.HasValue) && (cb.IsChecked.Value == true))
                    runwayType |= Constant.RunwayType.HARD;
            }
            if (cb.Name == dataRunwayTypeSoft.Name)
            {
                if ((cb.IsChecked.HasValue) && (cb.IsChecked.Value == true))
                    runwayType |= Constant.RunwayType.SOFT;
            }
            if (cb.Name == dataRunwayTypeWater.Name)
            {
                if ((cb.IsChecked.HasValue) && (cb.IsChecked.Value == true))
                    runwayType |= Constant.RunwayType.WATER;
            }
            if (cb.Name == dataRunwayTypeSnow.Name)
            {
                if ((cb.IsChecked.HasValue) && (cb.IsChecked.Value == true))
                    runwayType |= Constant.RunwayType.SNOW;
            }

            if (cb.Name == dataParkingTypeGate.Name)
            {
                if ((cb.IsChecked.HasValue) && (cb.IsChecked.Value == true))
                    parkingType |= Constant.ParkingType.GATE;
            }
            if (cb.Name == dataParkingTypeRamp.Name)
            {
                if ((cb.IsChecked.HasValue) && (cb.IsChecked.Value == true))
                    parkingType |= Constant.ParkingType.RAMP;
            }
            if (cb.Name == dataParkingTypeCargo.Name)
            {
                if ((cb.IsChecked.HasValue) && (cb.IsChecked.Value == true))
                    parkingType |= Constant.ParkingType.CARGO;
            }
            if (cb.Name == dataParkingTypeDock.Name)
            {
                if ((cb.IsChecked.HasValue) && (cb.IsChecked.Value == true))
                    parkingType |= Constant.ParkingType.DOCK;
            }
        }

        private void OnClick(object sender, RoutedEventArgs e)
        {
            // Uses the same Name matching as OnChecked, but the else branch clears one bit with a
            // fixed AND mask: 0xFE keeps every bit but the lowest, 0xFD all but the second, 0xFB
            // all but the third and 0xF7 all but the fourth. For example, runwayType 0x03 with
            // Soft unticked gives 0x03 & 0xFD = 0x01.
            CheckBox cb = sender as CheckBox;
            if (cb.Name == dataRunwayTypeHard.Name)
            {
                // Ticking ORs the constant in, so ticking the same box again leaves the mask
                // unchanged.
                if ((cb.IsChecked.HasValue) && (cb.IsChecked.Value == true))
                    runwayType |= Constant.RunwayType.HARD;
                else
                    runwayType &= 0xFE;
            }
            if (cb.Name == dataRunwayTypeSoft.Name)
            {
                if ((cb.IsChecked.HasValue) && (cb.IsChecked.Value == true))
                    runwayType |= Constant.RunwayType.SOFT;
                else
                    runwayType &= 0xFD;
            }
            if (cb.Name == dataRunwayTypeWater.Name)
            {
                if ((cb.IsChecked.HasValue) && (cb.IsChecked.Value == true))
                    runwayType |= Constant.RunwayType.WATER;
                else
                    runwayType &= 0xFB;
            }
            if (cb.Name == dataRunwayTypeSnow.Name)
            {
                if ((cb.IsChecked.HasValue) && (cb.IsChecked.Value == true))
                    runwayType |= Constant.RunwayType.SNOW;
                else
                    runwayType &= 0xF7;
            }

            if (cb.Name == dataParkingTypeGate.Name)
            {
                if ((cb.IsChecked.HasValue) && (cb.IsChecked.Value == true))
                    parkingType |= Constant.ParkingType.GATE;
                else
                    parkingType &= 0xFE;
            }
            if (cb.Name == dataParkingTypeRamp.Name)
            {
                if ((cb.IsChecked.HasValue) && (cb.IsChecked.Value == true))
                    parkingType |= Constant.ParkingType.RAMP;
                else
                    parkingType &= 0xFD;
            }
            // For parking, Dock clears the third bit with 0xFB and Cargo clears the fourth with
            // 0xF7.
            if (cb.Name == dataParkingTypeDock.Name)
            {
                if ((cb.IsChecked.HasValue) && (cb.IsChecked.Value == true))
                    parkingType |= Constant.ParkingType.DOCK;
                else
                    parkingType &= 0xFB;
            }
            if (cb.Name == dataParkingTypeCargo.Name)
            {
                if ((cb.IsChecked.HasValue) && (cb.IsChecked.Value == true))
                    parkingType |= Constant.ParkingType.CARGO;
                else
                    parkingType &= 0xF7;
            }
        }

        private void OnKeyUp(object sender, KeyEventArgs e)
        {
            // Releasing either Shift key clears the flag, so digits pass OnKeyDown again.
            if ((e.Key == Key.LeftShift) || (e.Key == Key.RightShift))
            {
                isShiftDown = false;
            }
        }

        /// <summary>
        /// Number filter: Backspace and Delete always pass, a top-row or keypad digit or a decimal
        /// point passes only when Shift is not held, and every other key is marked handled so it
        /// never reaches the box.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if ((e.Key == Key.LeftShift) || (e.Key == Key.RightShift))
            {
                // Returning here leaves e.Handled false, so the Shift press itself passes. It only
                // records that digit keys should now be blocked, since Shift with a top-row digit
                // types a symbol.
                isShiftDown = true;
                return;
            }

            // Backspace and Delete return early so these editing keys skip the final Handled line.
            if ((e.Key == Key.Back) || (e.Key == Key.Delete))
            {
                return;
            }

            // The range checks rely on Key.D0 to Key.D9 and Key.NumPad0 to Key.NumPad9 being
            // consecutive enum values.
            if (((e.Key >= Key.D0) && (e.Key <= Key.D9)) || ((e.Key >= Key.NumPad0) && (e.Key <= Key.NumPad9)) || (e.Key == Key.Decimal) || (e.Key == Key.OemPeriod))
            {
                // For example, typing 12.5 sends D1, D2, OemPeriod and D5, and each one passes.
                // Shift+D2, a letter or the minus key falls through to the Handled line, so
                // negative values cannot be typed.
                if (isShiftDown == false)
                    return;
            }

            e.Handled = true;
        }
    }
}
