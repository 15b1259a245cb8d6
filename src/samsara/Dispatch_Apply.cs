/*
 * Holds one dispatch stop (destination address and its id, latitude, longitude, name, notes, and
 * scheduled arrival and departure) as strings behind snake_case properties, with no conversion or
 * validation.
 */
namespace WcfSolvalioLibrary.samsara
{
    public class Dispatch_Apply
    {
        private string destinationAddress;
        private string destinationAddressId;
        private string destinationLat;
        private string destinationLng;
        private string destinationName;
        private string notesText;
        /// <summary>
        /// Times are kept as text, and nothing here parses them or checks that departure follows
        /// arrival.
        /// </summary>
        private string scheduledArrivalTimeMs;    /* apply time MS */
        private string scheduledDepartureTimeMs;   /* apply time MS +1 */

        public string destination_address { get => destinationAddress; set => destinationAddress = value; }
        public string destination_address_id { get => destinationAddressId; set => destinationAddressId = value; }
        public string destination_lat { get => destinationLat; set => destinationLat = value; }
        public string destination_lng { get => destinationLng; set => destinationLng = value; }
        public string destination_name { get => destinationName; set => destinationName = value; }
        public string notes { get => notesText; set => notesText = value; }
        public string scheduled_arrival_time_ms { get => scheduledArrivalTimeMs; set => scheduledArrivalTimeMs = value; }
        public string scheduled_departure_time_ms { get => scheduledDepartureTimeMs; set => scheduledDepartureTimeMs = value; }
    }
}
