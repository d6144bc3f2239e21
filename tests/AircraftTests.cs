/*
 * Checks three things about Aircraft and Aircrafts. Property setters refuse bad values before
 * storing or notifying, Clone gives a catalogue whose edits stay apart from the original, and
 * SaveFsxCSV writes lines in the column layout that LoadFsxCSV parses.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using AITrafficEditor.Data;
using Xunit;

namespace AITrafficEditor.Tests
{
    public class AircraftTests
    {
        /// <summary>
        /// Each pair is a property name and a value its setter must refuse. MaxAltitude 1000 is
        /// refused here, while 999 is accepted in the next test, which marks the upper edge.
        /// </summary>
        public static IEnumerable<object[]> RefusedValues()
        {
            yield return new object[] { "CruiseSpeed", 0d };
            yield return new object[] { "MinRange", -1d };
            yield return new object[] { "MaxRange", 0d };
            yield return new object[] { "MinAltitude", 0d };
            yield return new object[] { "MaxAltitude", 0d };
            yield return new object[] { "MaxAltitude", -5d };
            yield return new object[] { "MaxAltitude", 1000d };
            yield return new object[] { "MinRunwayLength", 0d };
            yield return new object[] { "Radius", -1d };
        }

        [Theory]
        [MemberData(nameof(RefusedValues))]
        public void RefusedValueThrowsKeepsOldValueAndRaisesNoChange(string property, double value)
        {
            Aircraft aircraft = new Aircraft();
            // Setting through reflection lets one theory cover every property. Reflection wraps
            // the setter's exception, which is why TargetInvocationException is expected and its
            // inner exception is checked.
            PropertyInfo info = typeof(Aircraft).GetProperty(property);
            object before = info.GetValue(aircraft);
            List<string> changed = new List<string>();
            aircraft.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            TargetInvocationException ex = Assert.Throws<TargetInvocationException>(() => info.SetValue(aircraft, value));

            Assert.IsType<ArgumentException>(ex.InnerException);
            // An unchanged value and no change events show that validation happens before both
            // assignment and notification.
            Assert.Equal(before, info.GetValue(aircraft));
            Assert.Empty(changed);
        }

        [Fact]
        public void MaxAltitudeBelowOneThousandIsStored()
        {
            Aircraft aircraft = new Aircraft();
            List<string> changed = new List<string>();
            aircraft.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            aircraft.MaxAltitude = 999;

            Assert.Equal(999, aircraft.MaxAltitude);
            // Exactly one event carrying the property's name is expected, with no extra or
            // duplicate notifications.
            Assert.Equal(new[] { "MaxAltitude" }, changed);
        }

        [Fact]
        public void EditingACloneOfTheCatalogueLeavesTheOriginalAlone()
        {
            Aircrafts catalogue = new Aircrafts();
            catalogue.Add(new Aircraft("A", "Jet", 450, 200, 2400, 250, 350, 5600, 1, 17, 3, 100, true, false, "jet.jpg"));

            // The clone must be deep: changing its element and adding to it must leave the
            // original's element and count alone. The Title check confirms that the copied element
            // still carries data.
            Aircrafts clone = (Aircrafts)catalogue.Clone();
            clone[0].CruiseSpeed = 300;
            clone.Add(new Aircraft());

            Assert.Equal(450, catalogue[0].CruiseSpeed);
            Assert.Single(catalogue);
            Assert.Equal("Jet", clone[0].Title);
        }

        [Fact]
        public void SavedTypeListReadsBackInLoadFsxCsvLayout()
        {
            Aircrafts catalogue = new Aircrafts();
            catalogue.Add(new Aircraft("AI_Traffic-1", "Jet Blue", 450.5, 200, 2400, 250, 350, 5600, 0x05, 17, 0x09, 100, true, false, "jet.jpg"));
            catalogue.Add(new Aircraft("AI_Traffic-2", "Prop", 140, 50, 600, 20, 120, 2000, 0x0A, 6, 0x06, 50, false, true, "prop.jpg"));
            // GetTempFileName creates an empty file, so the two-line count shows exactly what
            // SaveFsxCSV wrote.
            string path = Path.GetTempFileName();

            catalogue.SaveFsxCSV(path);

            // The pattern LoadFsxCSV reads each line with.
            Regex regex = new Regex(@"(?<TypeKey>[^,]+),(?<Title>[^,]+),(?<CruiseSpeed>[^,]+),(?<MinRange>[^,]+),(?<MaxRange>[^,]+),(?<MinAltitude>[^,]+),(?<MaxAltitude>[^,]+),(?<MinRunwayLength>[^,]+),(?<RunwayType>[^,]+),(?<Radius>[^,]+),(?<ParkingType>[^,]+),(?<IfrUsagePercentage>[^,]+),(?<IsAutoRoute>[^,]+),(?<IsTouchAndGo>[^,]+)");
            string[] lines = File.ReadAllLines(path);
            // The file is removed before the asserts, so a failing assert leaves nothing behind.
            File.Delete(path);
            Assert.Equal(2, lines.Length);
            Match jet = regex.Match(lines[0]);
            Match prop = regex.Match(lines[1]);
            Assert.True(jet.Success && prop.Success);
            Assert.Equal("AI_Traffic-1", jet.Groups["TypeKey"].Value);
            Assert.Equal("Jet Blue", jet.Groups["Title"].Value);
            // The speed must be written with a dot. A comma decimal separator would split the
            // field and shift every later column.
            Assert.Equal(450.5, double.Parse(jet.Groups["CruiseSpeed"].Value, CultureInfo.InvariantCulture));
            Assert.Equal("2400", jet.Groups["MaxRange"].Value);
            Assert.Equal("350", jet.Groups["MaxAltitude"].Value);
            Assert.Equal("17", jet.Groups["Radius"].Value);
            // Flag values are expected as pipe-joined names, for example 0x05 gives HARD|WATER and
            // 0x09 gives GATE|CARGO.
            Assert.Equal("HARD|WATER", jet.Groups["RunwayType"].Value);
            Assert.Equal("GATE|CARGO", jet.Groups["ParkingType"].Value);
            // Booleans are written as yes and no, not true and false.
            Assert.Equal("yes", jet.Groups["IsAutoRoute"].Value);
            Assert.Equal("no", jet.Groups["IsTouchAndGo"].Value);
            Assert.Equal("SOFT|SNOW", prop.Groups["RunwayType"].Value);
            Assert.Equal("RAMP|DOCK", prop.Groups["ParkingType"].Value);
            Assert.Equal("50", prop.Groups["IfrUsagePercentage"].Value);
            Assert.Equal("no", prop.Groups["IsAutoRoute"].Value);
            Assert.Equal("yes", prop.Groups["IsTouchAndGo"].Value);
        }
    }
}
