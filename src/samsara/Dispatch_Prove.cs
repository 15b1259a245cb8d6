/*
 * Holds one dispatch job record as string properties whose snake_case names, such as job_state and
 * arrived_at_ms, can match JSON keys directly when deserialized by name.
 */
using System.Collections.Generic;

namespace WcfSolvalioLibrary.samsara
{
    public class Dispatch_Prove
    {
        public string id { get; set; }
        public string group_id { get; set; }
        public string driver_id { get; set; }
        public string vehicle_id { get; set; }
        /// <summary>
        /// Times ending in _ms and the coordinates are kept as strings, so callers convert them to
        /// numbers themselves.
        /// </summary>
        public string arrived_at_ms { get; set; }
        public string completed_at_ms { get; set; }
        public string dispatch_route_id { get; set; }
        public string en_route_at_ms { get; set; }
        public string estimated_arrival_ms { get; set; }
        public string fleet_viewer_url { get; set; }
        public string job_state { get; set; }
        public string skipped_at_ms { get; set; }
        public string destination_address { get; set; }
        public string destination_address_id { get; set; }
        public string destination_lat { get; set; }
        public string destination_lng { get; set; }
        public string destination_name { get; set; }
        public string notes { get; set; }
        public string scheduled_arrival_time_ms { get; set; }
        public string scheduled_departure_time_ms { get; set; }
        /// <summary>
        /// Stays null unless the input supplies it.
        /// </summary>
        public List<Document> documents { get; set; }
    }
}
