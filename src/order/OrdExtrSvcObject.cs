/*
 * Carries one order's extra-service values, such as tailgate, lumper charge or detention, as plain
 * get/set string properties with no parsing or checks.
 */
using System;

namespace WcfSolvalioLibrary.order
{
	/// <summary>
	/// Every value, charges included, is stored as text, so callers convert and validate numbers
	/// themselves. An unset property is null, not empty.
	/// </summary>
	public class OrdExtrSvcObject
	{
		private String orderId;
		private String tailgate;
		private String pomp_truck;
		private String private_residence;
		private String inside_pd;
		private String detention_driver;
		private String lumper_charge;

        public String OrderId
        {
            get { return orderId; }
            set { orderId=value; }
        }

        public String Tailgate
        {
            get { return tailgate; }
            set { tailgate=value; }
        }
		
		public String Pomp_truck
        {
            get { return pomp_truck; }
            set { pomp_truck=value; }
        }

        public String Private_residence
        {
            get { return private_residence; }
            set { private_residence=value; }
        }

        public String Inside_pd
        {
            get { return inside_pd; }
            set { inside_pd=value; }
        }

        public String Detention_driver
        {
            get { return detention_driver; }
            set { detention_driver=value; }
        }

        public String Lumper_charge
        {
            get { return lumper_charge; }
            set { lumper_charge=value; }
        }
	}
}
