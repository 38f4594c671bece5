/*
 * Wraps a Java offers object through AndroidJNI and forwards its offer events to a managed IOffers
 * listener. The static constructor registers three delegates with the native bridge once and holds
 * them in static fields, so native code can keep calling them. Each instance pins its listener
 * with a GCHandle and hands the pointer to a Java listener object. It then builds the main Java
 * object from the Communicator and that listener's global reference, with no Parameters map.
 * Release undoes this in reverse and clears nativeRef, which every later assert checks.
 */
using System;
using System.Runtime.InteropServices;
using AOT;
using UnityEngine;

namespace adsystem {
	public class Offers {
		private IntPtr nativeRef, nativeListenerRef;
		private GCHandle? listenerRef;
		
		[DllImport("AdSystem_Android_Bridge")]
		private static extern void Offers_Callbacks(AdSystemOnOffersUpdate c1, AdSystemOnOffersUpdateNext c2, AdSystemOnOffersExpired c3);
		
		private static readonly AdSystemOnOffersUpdate updateCallback = new AdSystemOnOffersUpdate(AdSystemOnOffersUpdate);
		private static readonly AdSystemOnOffersUpdateNext updateNextCallback = new AdSystemOnOffersUpdateNext(AdSystemOnOffersUpdateNext);
		private static readonly AdSystemOnOffersExpired expiredCallback = new AdSystemOnOffersExpired(AdSystemOnOffersExpired);
		
		static Offers() {
			Offers_Callbacks(updateCallback, updateNextCallback, expiredCallback);
		}
		
		/// <summary>
		/// All four values, including the data string, are passed to the listener unchanged.
		/// Nothing happens when the handle pointer is zero.
		/// </summary>
		[MonoPInvokeCallback(typeof(AdSystemOnOffersUpdate))]
		private static void AdSystemOnOffersUpdate(IntPtr listener, int id, int type, int timeLeft, string data) {
			if (listener != IntPtr.Zero) {
				(GCHandle.FromIntPtr(listener).Target as IOffers).OnOffersUpdate(id, type, timeLeft, data);
			}
		}
		/// <summary>
		/// Receives only type and timeUntilStart, with no id or data.
		/// </summary>
		[MonoPInvokeCallback(typeof(AdSystemOnOffersUpdateNext))]
		private static void AdSystemOnOffersUpdateNext(IntPtr listener, int type, int timeUntilStart) {
			if (listener != IntPtr.Zero) {
				(GCHandle.FromIntPtr(listener).Target as IOffers).OnOffersUpdateNext(type, timeUntilStart);
			}
		}
		/// <summary>
		/// Carries no values beyond the handle pointer and is skipped when that pointer is zero.
		/// </summary>
		[MonoPInvokeCallback(typeof(AdSystemOnOffersExpired))]
		private static void AdSystemOnOffersExpired(IntPtr listener) {
			if (listener != IntPtr.Zero) {
				(GCHandle.FromIntPtr(listener).Target as IOffers).OnOffersExpired();
			}
		}
		
		/// <summary>
		/// The Java constructor here takes only the communicator and the listener, so its signature
		/// has two parameters where the other wrappers have three. communicator is dereferenced
		/// without a null check, while listener may be null.
		/// </summary>
		public Offers(Communicator communicator, IOffers listener) {
			this.nativeRef = IntPtr.Zero;
			this.nativeListenerRef = IntPtr.Zero;
			if (listener != null) {
				this.listenerRef = GCHandle.Alloc(listener);
			} else {
				this.listenerRef = null;
			}
			
			// The current thread must be attached to the Java VM before any of the JNI lookups and
			// constructions below.
			AndroidJNI.AttachCurrentThread();
			
			IntPtr javaClass, construct, javaObject;
			IntPtr listenerClass, listenerConstruct, listenerObject;
			
			jvalue[] args;
			
			listenerClass = AndroidJNI.FindClass("com/dortarex/adsystemnative/Offers");
			listenerConstruct = AndroidJNI.GetMethodID(listenerClass, "<init>", "(J)V");
			
			jvalue[] args1 = new jvalue[1];
			args1[0].l = this.listenerRef.HasValue ? GCHandle.ToIntPtr(this.listenerRef.Value) : IntPtr.Zero;
			
			listenerObject = AndroidJNI.NewObject(listenerClass, listenerConstruct, args1);
			// The local listener reference dies with the JNI frame, so a global one is kept for
			// the main constructor and for Release.
			this.nativeListenerRef = AndroidJNI.NewGlobalRef(listenerObject);
			
			javaClass = AndroidJNI.FindClass("com/dortarex/adsystem/Offers");
			construct = AndroidJNI.GetMethodID(javaClass, "<init>", "(Lcom/dortarex/adsystem/Communicator;Lcom/dortarex/adsystem/Offers$IOffers;)V");
			
			args = new jvalue[2];
			args[0].l = communicator.GetRef();
			args[1].l = this.nativeListenerRef;
			
			javaObject = AndroidJNI.NewObject(javaClass, construct, args);
			this.nativeRef = AndroidJNI.NewGlobalRef(javaObject);
			
			AndroidJNI.DeleteLocalRef(listenerClass);
			AndroidJNI.DeleteLocalRef(listenerObject);
			AndroidJNI.DeleteLocalRef(javaClass);
			AndroidJNI.DeleteLocalRef(javaObject);
		}
		
		/// <summary>
		/// Teardown reverses construction: the main Java object, then the listener object, then the
		/// GCHandle. A second call gets a false assert because nativeRef is zeroed.
		/// </summary>
		public void Release() {
			AdSystem.Assert(CheckNativePointer(), "Offers module is not initialised!");
		
			AndroidJNI.AttachCurrentThread();
			
			IntPtr javaClass = AndroidJNI.GetObjectClass(this.nativeRef);
			IntPtr release = AndroidJNI.GetMethodID(javaClass, "Release", "()V");
			
			AndroidJNI.CallVoidMethod(this.nativeRef, release, new jvalue[0]);
			
			AndroidJNI.DeleteLocalRef(javaClass);
			AndroidJNI.DeleteGlobalRef(this.nativeRef);
			
			javaClass = AndroidJNI.GetObjectClass(this.nativeListenerRef);
			release = AndroidJNI.GetMethodID(javaClass, "Release", "()V");
			
			AndroidJNI.CallVoidMethod(this.nativeListenerRef, release, new jvalue[0]);
			
			AndroidJNI.DeleteLocalRef(javaClass);
			AndroidJNI.DeleteGlobalRef(this.nativeListenerRef);
			
			this.nativeListenerRef = IntPtr.Zero;
			
			if (this.listenerRef.HasValue) {
				GCHandle handle = this.listenerRef.Value;
				handle.Free();
			}
			this.listenerRef = null;
			this.nativeRef = IntPtr.Zero;
		}
		
		/// <summary>
		/// A non-zero nativeRef means the constructor ran and Release has not.
		/// </summary>
		private bool CheckNativePointer() {
			return this.nativeRef != IntPtr.Zero;
		}
	}



}
