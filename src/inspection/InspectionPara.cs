/*
 * Holds one inspection record for a truck as plain strings: an asset id, two record times, a
 * location with latitude and longitude, the truck maker and plate, two trailer plates and an
 * odometer reading. Each property is a direct get/set over a private backing field, with no
 * validation or conversion. Numbers, coordinates and times therefore stay in whatever text form
 * the caller provides, and unset properties read as null.
 */
namespace WcfSolvalioLibrary.inspection 
{
    public class InspectionPara 
    {
        /// <summary>
        /// Each backing field is read and written only through the property of the same name
        /// without the trailing underscore.
        /// </summary>
        private string Asset_ID_;
        private string Record_UtcTime_;
        private string Record_DateTime_;
        private string Location_;
        private string Loc_Lat_;
        private string Loc_Long_;
        private string Truck_Maker_;
        private string Truck_Plate_;
        private string Trailer1_Plate_;
        private string Trailer2_Plate_;
        private string Odometer_Read_;

        public string Asset_ID
        {
            get { return Asset_ID_; }
            set { Asset_ID_ = value; }
        }

        public string Record_UtcTime
        {
            get { return Record_UtcTime_; }
            set { Record_UtcTime_ = value; }
        }

        public string Record_DateTime
        {
            get { return Record_DateTime_; }
            set { Record_DateTime_ = value; }
        }

        public string Location
        {
            get { return Location_; }
            set { Location_ = value; }
        }

        /// <summary>
        /// Coordinates are kept as text, so no range or format check applies to them here.
        /// </summary>
        public string Loc_Lat
        {
            get { return Loc_Lat_; }
            set { Loc_Lat_ = value; }
        }

        public string Loc_Long
        {
            get { return Loc_Long_; }
            set { Loc_Long_ = value; }
        }

        public string Truck_Maker
        {
            get { return Truck_Maker_; }
            set { Truck_Maker_ = value; }
        }

        public string Truck_Plate
        {
            get { return Truck_Plate_; }
            set { Truck_Plate_ = value; }
        }

        public string Trailer1_Plate
        {
            get { return Trailer1_Plate_; }
            set { Trailer1_Plate_ = value; }
        }

        public string Trailer2_Plate
        {
            get { return Trailer2_Plate_; }
            set { Trailer2_Plate_ = value; }
        }

        public string Odometer_Read
        {
            get { return Odometer_Read_; }
            set { Odometer_Read_ = value; }
        }
    }

    
}
