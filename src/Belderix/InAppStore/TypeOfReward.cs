/*
 * Two reward kinds, Cash at zero and Coin at one.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Belderix.InAppStore
{
	public enum TypeOfReward
	{
		Cash,
		Coin
	}
}
