/*
 * Holds a single shared payment record, a history list plus a count and sum summary, reached
 * through the static data field.
 */
using UnityEngine;

using System.Collections.Generic;


public class PaymentData {
	
	public List<History> history;
	public Info info;

	/// <summary>
	/// Null until Init runs; getTotal, or any other access through data before that, throws
	/// NullReferenceException.
	/// </summary>
	static public PaymentData data = null;

	public class History {
		private string prudouct_id;
		private int price;
		private int curency_num;
		private System.DateTime datetime;

		public string Prudouct_id {
			set { prudouct_id = value; }
			get { return prudouct_id; }
		}
		public int Price {
			set { price = value; }
			get { return price; }
		}
		public int Curency_num {
			set { curency_num = value; }
			get { return curency_num; }
		}
		public System.DateTime Datetime {
			set { datetime = value; }
			get { return datetime; }
		}
	};

	public class Info {
		private int count;
		private int sum;

		public int Count {
			set { count = value; }
			get { return count; }
		}
		public int Sum {
			set { sum = value; }
			get { return sum; }
		}
	};

	/// <summary>
	/// Replaces any earlier record, so its history is discarded.
	/// </summary>
	static public void Init() {
		data = new PaymentData();
		data.history = new List<History>();
		data.info = new Info();
		data.info.Count = 0;
		data.info.Sum = 0;
	}

	static public int getTotal() {
		// Returns info.Sum, which Init sets to 0.
		return data.info.Sum;
	}
}
