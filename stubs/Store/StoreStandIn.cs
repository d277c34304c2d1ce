// Stand-in for the app store (billing): every purchase goes unpaid unless a test has called Pay(true).
using System;
using System.Collections.Generic;

namespace Store
{
	public class StoreTransaction
	{
		public string Id;
		public string ProductId;
		public string Receipt;
		public DateTime Date;
	}

	public static class StoreStandIn
	{
		static readonly List<StoreTransaction> pending = new List<StoreTransaction>();
		static bool paying;
		static int count;

		// For tests only: from now on purchases are paid (or unpaid again).
		public static void Pay(bool pay)
		{
			paying = pay;
		}

		// A paid purchase stays pending until Finish; an unpaid one gives no transaction id.
		public static string Purchase(string productId)
		{
			lock (pending) {
				if (!paying) return null;
				count++;
				StoreTransaction t = new StoreTransaction { Id = "T" + count, ProductId = productId, Receipt = "receipt-T" + count + "-" + productId, Date = DateTime.UtcNow };
				pending.Add(t);
				return t.Id;
			}
		}

		public static StoreTransaction Pending
		{
			get { lock (pending) return pending.Count > 0 ? pending[0] : null; }
		}

		public static void Finish(string transactionId)
		{
			lock (pending) pending.RemoveAll(t => t.Id == transactionId);
		}
	}
}
