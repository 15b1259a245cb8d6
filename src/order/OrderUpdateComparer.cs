/*
 * Sorts OrderUpdateObj items by ascending updatetime, placing nulls before every non-null item and
 * treating two nulls as equal.
 */
using System;
using System.Collections.Generic;

namespace WcfSolvalioLibrary.order
{
	public class OrderUpdateComparer:IComparer<OrderUpdateObj>
	{
		public Int32 Compare(OrderUpdateObj obj1, OrderUpdateObj obj2) {
			Int32 ret= 0; // nulls first
			
			if(obj1!=null && obj2==null) ret=1;
			else if(obj1==null && obj2!=null) ret=-1;
			else if(obj1!=null && obj2!=null) {
				ret=obj1.updatetime.CompareTo(obj2.updatetime);
			}
			
			return ret;
		}
	}
}
