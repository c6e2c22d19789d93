// Stand-in for the Tapjoy ad SDK's currency calls: the user's virtual currency balance is kept in memory.
using UnityEngine;

namespace TapjoyUnity
{
	public static class Tapjoy
	{
		public const string CurrencyName = "Coins";
		public static int balance;

		public static void GetCurrencyBalance()
		{
			Debug.Log("Tapjoy: " + CurrencyName + " balance " + balance);
		}

		public static void SpendCurrency(int amount)
		{
			if (amount > balance)
			{
				Debug.Log("Tapjoy: cannot spend " + amount + " " + CurrencyName + ", balance " + balance);
				return;
			}
			balance -= amount;
			Debug.Log("Tapjoy: spent " + amount + " " + CurrencyName + ", balance " + balance);
		}
	}
}
