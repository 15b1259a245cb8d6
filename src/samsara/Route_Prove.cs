/*
 * Holds one route as fifteen plain fields, each exposed through a property with a lowercase,
 * underscore-separated name. A reflection-based serializer uses those property names as keys, so
 * renaming a property changes the serialized form while the private field names do not matter.
 * Times, distances and coordinates are all kept as strings, so no parsing, unit conversion or
 * range checking happens in this class.
 */
using System.Collections.Generic;

namespace WcfSolvalioLibrary.samsara
{
    public class Route_Prove
    {
        /// <summary>
        /// Starts as null until assigned, so callers must set a list before adding jobs to it.
        /// </summary>
        private List<Dispatch_Prove> dispatchJobs;
        private string driverId;
        private string routeName;
        private string routeNotes;
        private string scheduledEndMs;
        private string scheduledMeters;
        private string scheduledStartMs;
        private string startLocationAddress;
        private string startLocationAddressId;
        private string startLocationLat;
        private string startLocationLng;
        private string startLocationName;
        private string trailerId;
        private string vehicleId;
        public List<Dispatch_Prove> dispatch_jobs { get => dispatchJobs; set => dispatchJobs = value; }
        public string driver_id { get => driverId; set => driverId = value; }
        public string name { get => routeName; set => routeName = value; }
        public string notes { get => routeNotes; set => routeNotes = value; }
        /// <summary>
        /// Kept as text as given; nothing here checks that it holds a number or that the end comes
        /// after the start.
        /// </summary>
        public string scheduled_end_ms { get => scheduledEndMs; set => scheduledEndMs = value; }
        public string scheduled_meters { get => scheduledMeters; set => scheduledMeters = value; }
        public string scheduled_start_ms { get => scheduledStartMs; set => scheduledStartMs = value; }
        public string start_location_address { get => startLocationAddress; set => startLocationAddress = value; }
        public string start_location_address_id { get => startLocationAddressId; set => startLocationAddressId = value; }
        /// <summary>
        /// Latitude and longitude stay strings, so a malformed value passes through unchanged.
        /// </summary>
        public string start_location_lat { get => startLocationLat; set => startLocationLat = value; }
        public string start_location_lng { get => startLocationLng; set => startLocationLng = value; }
        public string start_location_name { get => startLocationName; set => startLocationName = value; }
        public string trailer_id { get => trailerId; set => trailerId = value; }
        public string vehicle_id { get => vehicleId; set => vehicleId = value; }
    }
}
