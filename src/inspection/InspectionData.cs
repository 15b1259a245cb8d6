/*
 * Holds one inspection item's id and, for the truck and for each of two trailers, a defect text
 * and a repair text. The public names with underscores are the ones exposed. The private fields
 * only back them, without checks, so any string or null is accepted.
 */
namespace WcfSolvalioLibrary.inspection
{
    public class InspectionData
    {
        private string inspItemId;
        private string defectTruck;
        private string repairTruck;
        private string defectTrailer1;
        private string repairTrailer1;
        private string defectTrailer2;
        private string repairTrailer2;

        public string InspItem_ID { get => inspItemId; set => inspItemId = value; }
        public string Defect_Truck { get => defectTruck; set => defectTruck = value; }
        public string Repair_Truck { get => repairTruck; set => repairTruck = value; }
        public string Defect_Trailer1 { get => defectTrailer1; set => defectTrailer1 = value; }
        public string Repair_Trailer1 { get => repairTrailer1; set => repairTrailer1 = value; }
        public string Defect_Trailer2 { get => defectTrailer2; set => defectTrailer2 = value; }
        public string Repair_Trailer2 { get => repairTrailer2; set => repairTrailer2 = value; }
    }
}
