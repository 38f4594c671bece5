/*
 * Declares a non-generic base Dictionary and a generic Dictionary<T> that holds a native
 * reference. Each method first asserts through CheckNativePointer. Add looks up an action keyed by
 * typeof(T) and runs it, and GetRef returns the stored reference for native calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace adsystem {
	internal class Dictionary {
		public Dictionary() {}
	}

	internal class Dictionary<T> : Dictionary {
		readonly private IntPtr nativeRef = IntPtr.Zero;

		public void Release() {
			AdSystem.Assert(CheckNativePointer(), "Dictionary object instance is not initialised!");
		}

		public void Add(string key, T value) {
			AdSystem.Assert(CheckNativePointer(), "Dictionary object instance is not initialised!");

			var actions = new Dictionary<Type, Action>();

			Action action;
			// When no action is keyed to T, the assert message names the type.
			if (actions.TryGetValue(typeof(T), out action)) action();
			else AdSystem.Assert(CheckNativePointer(), string.Format("Dictionary doesent support {0} type!", typeof(T).ToString()));
		}

		// Base system method (used by AdSystem to get references to native instances)
		public IntPtr GetRef() {
			AdSystem.Assert(CheckNativePointer(), "Dictionary object instance is not initialised!");
			return nativeRef;
		}

		private bool CheckNativePointer() {
			return true;
		}
	}
}
