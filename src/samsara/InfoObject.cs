/*
 * Holds one record of company, order, type, contact, ids, timestamps and a sent marker as plain
 * get/set string properties, with no logic of its own.
 */
using System;

namespace WcfSolvalioLibrary.samsara
{
	/// <summary>
	/// Dates and the sent marker are kept as text exactly as given, so callers must parse and
	/// compare them themselves. Every property is null until set.
	/// </summary>
	public class InfoObject
	{
		private String id;
		private String company;
		private String order;
		private String type;
		private String contact;
		private String samsara_id;
		private String createDatetime;
		private String updateDatetime;
		private String sent;

        public String ID
        {
            get { return id; }
            set { id=value; }
        }

        public String Company
        {
            get { return company; }
            set { company=value; }
        }

        public String Order
        {
            get { return order; }
            set { order=value; }
        }

        public String Type
        {
            get { return type; }
            set { type=value; }
        }

        public String Contact
        {
            get { return contact; }
            set { contact=value; }
        }

        public String Samsara_ID
        {
            get { return samsara_id; }
            set { samsara_id=value; }
        }

        public String CreateDatetime
        {
            get { return createDatetime; }
            set { createDatetime=value; }
        }

        public String UpdateDatetime
        {
            get { return updateDatetime; }
            set { updateDatetime=value; }
        }

        public String Sent
        {
            get { return sent; }
            set { sent=value; }
        }
	}
}
