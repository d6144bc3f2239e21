/*
 * Checks that AircraftInformation and Schedule setters refuse bad input and leave their defaults
 * in place, and that accepted text is upper-cased. Also checks that AITraffic holds entries by
 * reference and that cloning an entry copies its schedules deeply.
 */
using System;
using AITrafficEditor.Data;
using Xunit;

namespace AITrafficEditor.Tests
{
    public class TrafficTests
    {
        [Fact]
        public void AircraftInformationRefusesEmptyKeysAndOutOfRangeDensity()
        {
            AircraftInformation item = new AircraftInformation();

            // Each refused set must leave the defaults, TypeKey null and TrafficDensity 1. The 0
            // and 101 refusals, together with 100 being accepted, bound the density to 1 through
            // 100.
            Assert.Throws<ArgumentException>(() => item.TypeKey = "");
            Assert.Throws<ArgumentException>(() => item.Title = "");
            Assert.Throws<ArgumentException>(() => item.Registration = "");
            Assert.Throws<ArgumentException>(() => item.TrafficDensity = 0);
            Assert.Throws<ArgumentException>(() => item.TrafficDensity = 101);
            Assert.Null(item.TypeKey);
            Assert.Equal(1, item.TrafficDensity);

            item.TrafficDensity = 100;
            item.Registration = "n123ab";

            Assert.Equal(100, item.TrafficDensity);
            // The registration is stored upper-cased, so n123ab becomes N123AB.
            Assert.Equal("N123AB", item.Registration);

            Schedules two = new Schedules { new Schedule(), new Schedule() };
            // A one-schedule collection is refused, while two schedules or none are accepted. The
            // setter keeps the given instance instead of copying it.
            Assert.Throws<ArgumentException>(() => item.Schedules = new Schedules { new Schedule() });
            item.Schedules = two;
            Assert.Same(two, item.Schedules);
            Schedules empty = new Schedules();
            item.Schedules = empty;
            Assert.Same(empty, item.Schedules);
        }

        [Fact]
        public void ScheduleRefusesFlightLevelOutsideRangeAndEmptyDestination()
        {
            Schedule schedule = new Schedule();

            // ThrowsAny also accepts derived exceptions such as ArgumentOutOfRangeException. Here
            // 0 and 1000 are refused while 999 is accepted.
            Assert.ThrowsAny<ArgumentException>(() => schedule.FlightLevel = 0);
            Assert.ThrowsAny<ArgumentException>(() => schedule.FlightLevel = 1000);
            Assert.ThrowsAny<ArgumentException>(() => schedule.DestinationAirport = "");
            Assert.Equal(100, schedule.FlightLevel);

            schedule.FlightLevel = 999;
            schedule.DestinationAirport = "ksea";

            Assert.Equal(999, schedule.FlightLevel);
            Assert.Equal("KSEA", schedule.DestinationAirport);
        }

        [Fact]
        public void NewTrafficTakesEntriesWhoseClonesEditApart()
        {
            AITraffic traffic = new AITraffic(new Aircrafts());
            AircraftInformation item = new AircraftInformation();
            item.TypeKey = "AI_Traffic-1";
            item.Title = "Jet";
            item.Registration = "N100AA";
            Schedule schedule = new Schedule();
            schedule.DestinationAirport = "KPDX";
            schedule.FlightNumber = "aa1";
            item.Schedules.Add(schedule);
            traffic.Aircrafts.Add(item);

            // Editing the clone's registration or first schedule, or adding a schedule to it, must
            // not reach the original. AA1 shows that the normalized flight number is carried into
            // the copy.
            AircraftInformation clone = (AircraftInformation)item.Clone();
            clone.Registration = "N200BB";
            clone.Schedules[0].DestinationAirport = "KSEA";
            clone.Schedules.Add(new Schedule());

            // The traffic holds the very object that was added.
            Assert.Same(item, traffic.Aircrafts[0]);
            Assert.Equal("N100AA", item.Registration);
            Assert.Equal("KPDX", item.Schedules[0].DestinationAirport);
            Assert.Single(item.Schedules);
            Assert.Equal("AA1", clone.Schedules[0].FlightNumber);
        }
    }
}
