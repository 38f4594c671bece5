/*
 * Holds the player's dollar and crystal balances, each spread over a randomly sized array of parts
 * whose sum is the balance, and raises a change event on each assignment. CanPay and Pay check and
 * deduct through these properties, so a payment re-splits the balance and fires the event.
 */
using System;
using UnityEngine;

public static class Money {
	public enum MoneyTypes : int { Dollars = 0, Crystals = 1, Experience = 2, Rankpoints = 3, Boosters = 4 };

	public delegate void OnDollarsChangeDeligate();
	public delegate void OnCryChangeDeligate();
	
	public static OnDollarsChangeDeligate OnDollarsChange;
	public static OnCryChangeDeligate OnCryChange;

	private static int[] _dollarsArr = new int[3];
	private static int[] _cryArr = new int[3];
	
	public static int Dollars {
		get {
			int c = 0;
			foreach(int i in _dollarsArr) {
				c += i;
			}
			return c;
		} set {
			// Negative amounts are clamped to 0, and the array gets 2 to 9 parts.
			if(value<0) value=0;
			_dollarsArr = new int[UnityEngine.Random.Range(2, 10)];
			int remains = value;
			int val = 0;
			for(int i=0; i<_dollarsArr.Length; i++) {
				// Each part takes a random share below what remains, so a positive value always
				// leaves a remainder that the last part absorbs: 10 split as 4 then 5 leaves 1, so
				// the last part becomes 6 and the sum is 10.
				val = UnityEngine.Random.Range(0, remains);
				if(remains - val >= 0) {
					_dollarsArr[i] = val;
					remains -= val;
				} else
					_dollarsArr[i] = 0;
			}
			if(remains > 0) {
				val = 0;
				foreach(int i in _dollarsArr)
					val += i;
				_dollarsArr[_dollarsArr.Length-1] += value - val;
			}
			// Listeners run after the new parts are stored, so they read the new total.
			if(value>=0 && OnDollarsChange!=null)
				OnDollarsChange();
		}
	}
	
	public static int Cry {
		get {
			int c = 0;
			foreach(int i in _cryArr) {
				c += i;
			}
			return c;
		} set {
			if(value<0) value=0;
			_cryArr = new int[UnityEngine.Random.Range(2, 10)];
			int remains = value;
			int val = 0;
			for(int i=0; i<_cryArr.Length; i++) {
				val = UnityEngine.Random.Range(0, remains);
				if(remains - val >= 0) {
					_cryArr[i] = val;
					remains -= val;
				} else
					_cryArr[i] = 0;
			}
			if(remains > 0) {
				val = 0;
				foreach(int i in _cryArr)
					val += i;
				_cryArr[_cryArr.Length-1] += value - val;
			}
			if(value>=0 && OnCryChange!=null)
				OnCryChange();
		}
	}

	/// <summary>
	/// Only dollars and crystals are payable; every other money type returns false.
	/// </summary>
	public static bool CanPay(int value, MoneyTypes type) {
		if(type == MoneyTypes.Dollars) {
			if (Dollars - value >= 0)
				return true;
			else
				return false;
		}
		else if(type == MoneyTypes.Crystals) {
			if (Cry - value >= 0)
				return true;
			else
				return false;
		}
		else
			return false;
	}

	public static bool Pay(int value, MoneyTypes type) {
		if(type == MoneyTypes.Dollars) {
			if (Dollars - value >= 0) {
				// Goes through the setter, so the balance is re-split and OnDollarsChange fires
				// before the sound plays.
				Dollars -= value;
				Sounds.menu.PlaySound("waste_money");
				return true;
			}
			else {
				return false;
			}
		}
		else if(type == MoneyTypes.Crystals) {
			if (Cry - value >= 0) {
				Cry -= value;
				Sounds.gameMenu.PlaySound("waste_gems");
				return true;
			}
			else {
				return false;
			}
		}
		else
			return false;
	}
}
