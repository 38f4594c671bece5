/*
 * Wraps a Java-side interstitial object through Unity's AndroidJNI and routes its events back to a
 * managed IDortarexInterstitial listener. The static constructor hands ten static delegates to the
 * native bridge once for the type. Each delegate receives an IntPtr and turns it back into the
 * listener through GCHandle.FromIntPtr. Each instance pins its listener with a GCHandle, passes
 * the handle's pointer to a Java listener object, and then builds the main Java object around that
 * listener's global reference. Show, Hide, their Custom counterparts and SetButtonTexts forward to
 * Java methods by name. Release tears down both Java objects and the handle, after which the
 * initialisation assert in every other method gets false.
 */
using System;
using System.Runtime.InteropServices;
using AOT;
using UnityEngine;

namespace adsystem {
	public class DortarexInterstitial {
		/// <summary>
		/// Global JNI references to the main Java object and to the Java listener object. Both are
		/// IntPtr.Zero before construction finishes and after Release, and CheckNativePointer
		/// treats a non-zero nativeRef as initialised.
		/// </summary>
		private IntPtr nativeRef, nativeListenerRef;
		/// <summary>
		/// Keeps the managed listener reachable while Java holds its pointer. It is null when no
		/// listener was given, and then the Java listener gets IntPtr.Zero, which every callback
		/// below ignores.
		/// </summary>
		private GCHandle? listenerRef;
		
		/// <summary>
		/// Registers the ten managed callbacks with the native bridge library. The delegates are
		/// positional, so their order here must match the native signature exactly.
		/// </summary>
		[DllImport("AdSystem_Android_Bridge")]
		private static extern void DortarexInterstitial_Callbacks(AdSystemOnDortarexInterstitialShow c1, AdSystemOnDortarexInterstitialClose c2, AdSystemOnDortarexInterstitialButtonWithError c3, AdSystemOnDortarexInterstitialReloaded c4, AdSystemOnDortarexInterstitialRemoved c5, AdSystemOnDortarexInterstitialCustomShow c6, AdSystemOnDortarexInterstitialCustomClose c7, AdSystemOnDortarexInterstitialCustomButtonWithError c8, AdSystemOnDortarexInterstitialCustomReloaded c9, AdSystemOnDortarexInterstitialCustomRemoved c10);
		
		/// <summary>
		/// The delegates are held in static readonly fields so they stay reachable for as long as
		/// native code may invoke them. A delegate created inline in the registration call would
		/// have no managed reference left after the call returned.
		/// </summary>
		private static readonly AdSystemOnDortarexInterstitialShow showCallback = new AdSystemOnDortarexInterstitialShow(AdSystemOnDortarexInterstitialShow);
		private static readonly AdSystemOnDortarexInterstitialClose closeCallback = new AdSystemOnDortarexInterstitialClose(AdSystemOnDortarexInterstitialClose);
		private static readonly AdSystemOnDortarexInterstitialButtonWithError buttonWithErrorCallback = new AdSystemOnDortarexInterstitialButtonWithError(AdSystemOnDortarexInterstitialButtonWithError);
		private static readonly AdSystemOnDortarexInterstitialReloaded reloadedCallback = new AdSystemOnDortarexInterstitialReloaded(AdSystemOnDortarexInterstitialReloaded);
		private static readonly AdSystemOnDortarexInterstitialRemoved removedCallback = new AdSystemOnDortarexInterstitialRemoved(AdSystemOnDortarexInterstitialRemoved);
		private static readonly AdSystemOnDortarexInterstitialCustomShow customShowCallback = new AdSystemOnDortarexInterstitialCustomShow(AdSystemOnDortarexInterstitialCustomShow);
		private static readonly AdSystemOnDortarexInterstitialCustomClose customCloseCallback = new AdSystemOnDortarexInterstitialCustomClose(AdSystemOnDortarexInterstitialCustomClose);
		private static readonly AdSystemOnDortarexInterstitialCustomButtonWithError customButtonWithErrorCallback = new AdSystemOnDortarexInterstitialCustomButtonWithError(AdSystemOnDortarexInterstitialCustomButtonWithError);
		private static readonly AdSystemOnDortarexInterstitialCustomReloaded customReloadedCallback = new AdSystemOnDortarexInterstitialCustomReloaded(AdSystemOnDortarexInterstitialCustomReloaded);
		private static readonly AdSystemOnDortarexInterstitialCustomRemoved customRemovedCallback = new AdSystemOnDortarexInterstitialCustomRemoved(AdSystemOnDortarexInterstitialCustomRemoved);
		
		/// <summary>
		/// Runs once, before the type is first used, so registration happens before any instance
		/// creates its Java objects.
		/// </summary>
		static DortarexInterstitial() {
			DortarexInterstitial_Callbacks(showCallback, closeCallback, buttonWithErrorCallback, reloadedCallback, removedCallback, customShowCallback, customCloseCallback, customButtonWithErrorCallback, customReloadedCallback, customRemovedCallback);
		}
		
		/// <summary>
		/// Each callback treats listener as the GCHandle pointer given to the Java listener object
		/// and skips the call when it is zero. MonoPInvokeCallback marks the static method as
		/// callable from native code under AOT compilation.
		/// </summary>
		[MonoPInvokeCallback(typeof(AdSystemOnDortarexInterstitialShow))]
		private static void AdSystemOnDortarexInterstitialShow(IntPtr listener) {
			if (listener != IntPtr.Zero) {
				(GCHandle.FromIntPtr(listener).Target as IDortarexInterstitial).OnDortarexInterstitialShow();
			}
		}
		/// <summary>
		/// The int is cast to EDortarexInterstitialButton without a range check, so a value with no
		/// named member is passed on as is.
		/// </summary>
		[MonoPInvokeCallback(typeof(AdSystemOnDortarexInterstitialClose))]
		private static void AdSystemOnDortarexInterstitialClose(IntPtr listener, int button) {
			if (listener != IntPtr.Zero) {
				(GCHandle.FromIntPtr(listener).Target as IDortarexInterstitial).OnDortarexInterstitialClose((EDortarexInterstitialButton)button);
			}
		}
		/// <summary>
		/// Both ints are cast unchecked, the first to the button enum and the second to
		/// EDortarexInterstitialError.
		/// </summary>
		[MonoPInvokeCallback(typeof(AdSystemOnDortarexInterstitialButtonWithError))]
		private static void AdSystemOnDortarexInterstitialButtonWithError(IntPtr listener, int button, int error) {
			if (listener != IntPtr.Zero) {
				(GCHandle.FromIntPtr(listener).Target as IDortarexInterstitial).OnDortarexInterstitialButtonWithError((EDortarexInterstitialButton)button, (EDortarexInterstitialError)error);
			}
		}
		[MonoPInvokeCallback(typeof(AdSystemOnDortarexInterstitialReloaded))]
		private static void AdSystemOnDortarexInterstitialReloaded(IntPtr listener) {
			if (listener != IntPtr.Zero) {
				(GCHandle.FromIntPtr(listener).Target as IDortarexInterstitial).OnDortarexInterstitialReloaded();
			}
		}
		/// <summary>
		/// reason is cast unchecked to EDortarexInterstitialRemoveReason, just as button is in the
		/// close callback.
		/// </summary>
		[MonoPInvokeCallback(typeof(AdSystemOnDortarexInterstitialRemoved))]
		private static void AdSystemOnDortarexInterstitialRemoved(IntPtr listener, int reason) {
			if (listener != IntPtr.Zero) {
				(GCHandle.FromIntPtr(listener).Target as IDortarexInterstitial).OnDortarexInterstitialRemoved((EDortarexInterstitialRemoveReason)reason);
			}
		}
		/// <summary>
		/// The Custom callbacks mirror the five above one for one but invoke the listener's Custom
		/// methods.
		/// </summary>
		[MonoPInvokeCallback(typeof(AdSystemOnDortarexInterstitialCustomShow))]
		private static void AdSystemOnDortarexInterstitialCustomShow(IntPtr listener) {
			if (listener != IntPtr.Zero) {
				(GCHandle.FromIntPtr(listener).Target as IDortarexInterstitial).OnDortarexInterstitialCustomShow();
			}
		}
		[MonoPInvokeCallback(typeof(AdSystemOnDortarexInterstitialCustomClose))]
		private static void AdSystemOnDortarexInterstitialCustomClose(IntPtr listener, int button) {
			if (listener != IntPtr.Zero) {
				(GCHandle.FromIntPtr(listener).Target as IDortarexInterstitial).OnDortarexInterstitialCustomClose((EDortarexInterstitialButton)button);
			}
		}
		[MonoPInvokeCallback(typeof(AdSystemOnDortarexInterstitialCustomButtonWithError))]
		private static void AdSystemOnDortarexInterstitialCustomButtonWithError(IntPtr listener, int button, int error) {
			if (listener != IntPtr.Zero) {
				(GCHandle.FromIntPtr(listener).Target as IDortarexInterstitial).OnDortarexInterstitialCustomButtonWithError((EDortarexInterstitialButton)button, (EDortarexInterstitialError)error);
			}
		}
		[MonoPInvokeCallback(typeof(AdSystemOnDortarexInterstitialCustomReloaded))]
		private static void AdSystemOnDortarexInterstitialCustomReloaded(IntPtr listener) {
			if (listener != IntPtr.Zero) {
				(GCHandle.FromIntPtr(listener).Target as IDortarexInterstitial).OnDortarexInterstitialCustomReloaded();
			}
		}
		[MonoPInvokeCallback(typeof(AdSystemOnDortarexInterstitialCustomRemoved))]
		private static void AdSystemOnDortarexInterstitialCustomRemoved(IntPtr listener, int reason) {
			if (listener != IntPtr.Zero) {
				(GCHandle.FromIntPtr(listener).Target as IDortarexInterstitial).OnDortarexInterstitialCustomRemoved((EDortarexInterstitialRemoveReason)reason);
			}
		}
		
		/// <summary>
		/// communicator and parameters are dereferenced without null checks, while listener may be
		/// null.
		/// </summary>
		public DortarexInterstitial(Communicator communicator, IDortarexInterstitial listener, Parameters parameters) {
			this.nativeRef = IntPtr.Zero;
			this.nativeListenerRef = IntPtr.Zero;
			if (listener != null) {
				// GCHandle.Alloc with the default Normal type keeps listener from being collected
				// while only native code refers to it.
				this.listenerRef = GCHandle.Alloc(listener);
			} else {
				this.listenerRef = null;
			}
			
			// JNI calls need the current thread attached to the Java VM, and every public method
			// below repeats this before using AndroidJNI.
			AndroidJNI.AttachCurrentThread();
			
			IntPtr javaClass, construct, javaObject;
			IntPtr listenerClass, listenerConstruct, listenerObject;
			
			// The listener Java object is built first because its global reference is an argument
			// of the main object's constructor.
			listenerClass = AndroidJNI.FindClass("com/dortarex/adsystemnative/DortarexInterstitial");
			listenerConstruct = AndroidJNI.GetMethodID(listenerClass, "<init>", "(J)V");
			
			jvalue[] args1 = new jvalue[1];
			// The handle's pointer travels as the constructor's single long argument, and
			// IntPtr.Zero stands for no listener.
			args1[0].l = this.listenerRef.HasValue ? GCHandle.ToIntPtr(this.listenerRef.Value) : IntPtr.Zero;
			
			listenerObject = AndroidJNI.NewObject(listenerClass, listenerConstruct, args1);
			// NewObject returns a local reference that is only valid within the current JNI frame,
			// so a global reference is taken and stored, and the local one is deleted at the end.
			this.nativeListenerRef = AndroidJNI.NewGlobalRef(listenerObject);
			
			javaClass = AndroidJNI.FindClass("com/dortarex/adsystem/DortarexInterstitial");
			// The constructor signature takes a Communicator, the listener interface and a
			// java.util.Map, so parameters.GetRef must yield a Map reference.
			construct = AndroidJNI.GetMethodID(javaClass, "<init>", "(Lcom/dortarex/adsystem/Communicator;Lcom/dortarex/adsystem/DortarexInterstitial$IDortarexInterstitial;Ljava/util/Map;)V");
			
			jvalue[] args2 = new jvalue[3];
			args2[0].l = communicator.GetRef();
			args2[1].l = this.nativeListenerRef;
			args2[2].l = parameters.GetRef();
			
			javaObject = AndroidJNI.NewObject(javaClass, construct, args2);
			this.nativeRef = AndroidJNI.NewGlobalRef(javaObject);
			
			// Only the class and object local references are deleted; method IDs are not
			// references and need no deletion.
			AndroidJNI.DeleteLocalRef(listenerClass);
			AndroidJNI.DeleteLocalRef(listenerObject);
			AndroidJNI.DeleteLocalRef(javaClass);
			AndroidJNI.DeleteLocalRef(javaObject);
		}
		
		/// <summary>
		/// Releases the main Java object first, then the listener object, and frees the GCHandle
		/// only after both. The handle therefore stays valid while the Java Release calls run. A
		/// second call gets a false assert because nativeRef is cleared at the end.
		/// </summary>
		public void Release() {
			AdSystem.Assert(CheckNativePointer(), "Dortarex Interstitials module is not initialised!");
			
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
		/// Returns the Java Show result unchanged. The method ID is looked up again on every call
		/// rather than cached.
		/// </summary>
		public bool Show() {
			AdSystem.Assert(CheckNativePointer(), "Dortarex Interstitials module is not initialised!");
			
			AndroidJNI.AttachCurrentThread();
			
			IntPtr javaClass = AndroidJNI.GetObjectClass(this.nativeRef);
			IntPtr method = AndroidJNI.GetMethodID(javaClass, "Show", "()Z");
			
			bool result = AndroidJNI.CallBooleanMethod(this.nativeRef, method, new jvalue[0]);
			
			AndroidJNI.DeleteLocalRef(javaClass);
			
			return result;
		}
		
		public void Hide() {
			AdSystem.Assert(CheckNativePointer(), "Dortarex Interstitials module is not initialised!");
			
			AndroidJNI.AttachCurrentThread();
			
			IntPtr javaClass = AndroidJNI.GetObjectClass(this.nativeRef);
			IntPtr method = AndroidJNI.GetMethodID(javaClass, "Hide", "()V");
			
			AndroidJNI.CallVoidMethod(this.nativeRef, method, new jvalue[0]);
			
			AndroidJNI.DeleteLocalRef(javaClass);
		}
		
		public bool ShowCustom() {
			AdSystem.Assert(CheckNativePointer(), "Dortarex Interstitials module is not initialised!");
			
			AndroidJNI.AttachCurrentThread();
			
			IntPtr javaClass = AndroidJNI.GetObjectClass(this.nativeRef);
			IntPtr method = AndroidJNI.GetMethodID(javaClass, "ShowCustom", "()Z");
			
			bool result = AndroidJNI.CallBooleanMethod(this.nativeRef, method, new jvalue[0]);
			
			AndroidJNI.DeleteLocalRef(javaClass);
			
			return result;
		}
		
		public void HideCustom() {
			AdSystem.Assert(CheckNativePointer(), "Dortarex Interstitials module is not initialised!");
			
			AndroidJNI.AttachCurrentThread();
			
			IntPtr javaClass = AndroidJNI.GetObjectClass(this.nativeRef);
			IntPtr method = AndroidJNI.GetMethodID(javaClass, "HideCustom", "()V");
			
			AndroidJNI.CallVoidMethod(this.nativeRef, method, new jvalue[0]);
			
			AndroidJNI.DeleteLocalRef(javaClass);
		}
		
		/// <summary>
		/// Both strings become new local Java strings through NewStringUTF, and those local
		/// references are deleted once the call returns.
		/// </summary>
		public void SetButtonTexts(string install, string noThanks) {
			AdSystem.Assert(CheckNativePointer(), "Dortarex Interstitials module is not initialised!");
			
			AndroidJNI.AttachCurrentThread();
			
			IntPtr javaClass = AndroidJNI.GetObjectClass(this.nativeRef);
			IntPtr method = AndroidJNI.GetMethodID(javaClass, "SetButtonTexts", "(Ljava/lang/String;Ljava/lang/String;)V");
			
			jvalue[] args = new jvalue[2];
			args[0].l = AndroidJNI.NewStringUTF(install);
			args[1].l = AndroidJNI.NewStringUTF(noThanks);
			
			AndroidJNI.CallVoidMethod(this.nativeRef, method, args);
			
			AndroidJNI.DeleteLocalRef(args[0].l);
			AndroidJNI.DeleteLocalRef(args[1].l);
			AndroidJNI.DeleteLocalRef(javaClass);
		}
		
		/// <summary>
		/// This is the only initialisation check the asserts use: a non-zero nativeRef means the
		/// constructor ran and Release has not.
		/// </summary>
		private bool CheckNativePointer() {
			return this.nativeRef != IntPtr.Zero;
		}
	}

}
