/*
 * Plain data object for one route. It holds a list of Dispatch_Apply jobs, driver, vehicle and
 * trailer ids, a name and notes, scheduled_start_ms, scheduled_end_ms and scheduled_meters, and
 * the start location as address, address id, coordinates and name. Every value except
 * dispatch_jobs is a string, and every accessor just stores and returns its field. Nothing is
 * parsed, checked or given a default here.
 */
using System.Collections.Generic;

namespace WcfSolvalioLibrary.samsara
{
    public class Route_Apply
    {
        /// <summary>
        /// dispatch_jobs starts null, so a list must be assigned before jobs can be added.
        /// </summary>
        List<Dispatch_Apply> _dispatch_jobs;
        public List<Dispatch_Apply> dispatch_jobs
        {
            get
            {
                return _dispatch_jobs;
            }
            set
            {
                _dispatch_jobs = value;
            }
        }

        /// <summary>
        /// An unset id stays null; nothing ties driver_id to vehicle_id or trailer_id.
        /// </summary>
        string _driver_id;
        public string driver_id
        {
            get
            {
                return _driver_id;
            }
            set
            {
                _driver_id = value;
            }
        }

        string _name;
        public string name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }


        string _notes;
        public string notes
        {
            get
            {
                return _notes;
            }
            set
            {
                _notes = value;
            }
        }

        /// <summary>
        /// The scheduled values are text, so no number format and no start-before-end order is
        /// enforced. Callers must parse them before comparing or doing arithmetic.
        /// </summary>
        string _scheduled_end_ms;
        public string scheduled_end_ms
        {
            get
            {
                return _scheduled_end_ms;
            }
            set
            {
                _scheduled_end_ms = value;
            }
        }

        /// <summary>
        /// scheduled_meters is kept exactly as given, so an empty string and null stay different.
        /// </summary>
        string _scheduled_meters;
        public string scheduled_meters
        {
            get
            {
                return _scheduled_meters;
            }
            set
            {
                _scheduled_meters = value;
            }
        }

        string _scheduled_start_ms;
        public string scheduled_start_ms
        {
            get
            {
                return _scheduled_start_ms;
            }
            set
            {
                _scheduled_start_ms = value;
            }
        }

        string _start_location_address;
        public string start_location_address
        {
            get
            {
                return _start_location_address;
            }
            set
            {
                _start_location_address = value;
            }
        }

        /// <summary>
        /// start_location_address_id and start_location_address are set independently; filling one
        /// neither fills nor checks the other.
        /// </summary>
        string _start_location_address_id;
        public string start_location_address_id
        {
            get
            {
                return _start_location_address_id;
            }
            set
            {
                _start_location_address_id = value;
            }
        }

        /// <summary>
        /// Latitude and longitude are kept as the producer wrote them, decimal separator included,
        /// since nothing here converts them to numbers.
        /// </summary>
        string _start_location_lat;
        public string start_location_lat
        {
            get
            {
                return _start_location_lat;
            }
            set
            {
                _start_location_lat = value;
            }
        }

        string _start_location_lng;
        public string start_location_lng
        {
            get
            {
                return _start_location_lng;
            }
            set
            {
                _start_location_lng = value;
            }
        }

        string _start_location_name;
        public string start_location_name
        {
            get
            {
                return _start_location_name;
            }
            set
            {
                _start_location_name = value;
            }
        }

        /// <summary>
        /// trailer_id may be left null for a route without a trailer; no accessor rejects null or
        /// an empty string.
        /// </summary>
        string _trailer_id;
        public string trailer_id
        {
            get
            {
                return _trailer_id;
            }
            set
            {
                _trailer_id = value;
            }
        }

        string _vehicle_id;
        public string vehicle_id
        {
            get
            {
                return _vehicle_id;
            }
            set
            {
                _vehicle_id = value;
            }
        }

        


    }
}
