// Stand-in for the billing service: serves the game's product list, answers purchases unpaid a second later, restores nothing.
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Store
{
	/// <summary>The store: products by id, purchases answered through StoreEvents.</summary>
	public static class SoomlaStore
	{
		private static readonly Dictionary<string, MarketItem> items = new Dictionary<string, MarketItem>();
		private static bool answerPaid;

		public static bool Initialized { get; private set; }

		public static void Initialize(IEnumerable<MarketItem> products)
		{
			items.Clear();
			foreach (MarketItem item in products)
			{
				items[item.productId] = item;
			}
			Initialized = true;
		}

		/// <summary>The billing connection needs no work here.</summary>
		public static void StartIabServiceInBg()
		{
		}

		public static void StopIabServiceInBg()
		{
		}

		public static MarketItem GetMarketItem(string productId)
		{
			items.TryGetValue(productId, out MarketItem item);
			return item;
		}

		/// <summary>Answers about one second later: paid only after SetAnswerPaid(true), and never for an unknown id.</summary>
		public static void BuyMarketItem(string productId)
		{
			GameObject answerObject = new GameObject("SoomlaStore purchase answer");
			Object.DontDestroyOnLoad(answerObject);
			PurchaseAnswer answer = answerObject.AddComponent<PurchaseAnswer>();
			answer.productId = productId;
			answer.paid = answerPaid && items.ContainsKey(productId);
			answer.answerTime = Time.time + 1f;
		}

		/// <summary>Nothing was ever paid here, so nothing comes back.</summary>
		public static void RestoreTransactions()
		{
			Debug.Log("SoomlaStore: no purchases to restore");
		}

		/// <summary>Makes later purchases answer paid. Only a test's own call may set it; the game never does.</summary>
		public static void SetAnswerPaid(bool paid)
		{
			answerPaid = paid;
		}

		/// <summary>Waits for the answer time, raises the purchase's outcome, then removes its object.</summary>
		private class PurchaseAnswer : MonoBehaviour
		{
			public string productId;
			public bool paid;
			public float answerTime;

			private void Update()
			{
				if (Time.time < answerTime)
				{
					return;
				}
				Debug.Log("SoomlaStore: purchase of " + productId + " answered " + (paid ? "paid" : "cancelled"));
				if (paid)
				{
					StoreEvents.OnMarketPurchase?.Invoke(productId);
				}
				else
				{
					StoreEvents.OnMarketPurchaseCancelled?.Invoke(productId);
				}
				Destroy(gameObject);
			}
		}
	}
}
