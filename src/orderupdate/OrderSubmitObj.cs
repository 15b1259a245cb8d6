/*
 * Carries four text properties for one submitted order value, with no behavior or validation.
 */
namespace WcfSolvalioLibrary.orderupdate
{
    public class OrderSubmitObj
    {
        public string OD_ID{get; set;}
        public string OSI_ID{get; set;}
        public string OSD_Value{get; set;}
        public string OSD_UpateTime{get; set;}

    }

}
