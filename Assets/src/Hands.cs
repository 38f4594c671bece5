/*
 * Keeps one shared hands bundle entry whose model starts null and whose version starts at 1.
 */
using SimpleJSON;
using UnityEngine;

public static class Hands {
	public class BundleOptions {
		public GameObject model;
		public int version = 1;
	}

	public static Hands.BundleOptions hands = new Hands.BundleOptions();
}
