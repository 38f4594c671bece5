using System;
using System.Runtime.InteropServices;
using AOT;
using UnityEngine;

namespace adsystem {
	// DOCS: Communicator is resposible for session management and data exchange between servers.
	public class Communicator {
		IntPtr nativeRef = IntPtr.Zero; // Reference to native Communicator instance
		IntPtr nativeListenerRef = IntPtr.Zero; // Reference to native Communicator.ICommunicator instance
		GCHandle? listenerRef = null; // Reference to local listener instance kept alive
		// Communicator utilised thru pure JNI calls

		[DllImport("AdSystem_Android_Bridge",
			EntryPoint = "Communicator_Callbacks")]
		static extern void Communicator_Callbacks(AdSystemOnCommunicatorResponseReceived c1, AdSystemOnCommunicatorResponseReceiveFailed c2, AdSystemOnCommunicatorDeviceIdLoaded c3);

		/// <summary>
		/// These delegates are held in static fields so that the copies given to native code stay
		/// alive.
		/// </summary>
		static readonly AdSystemOnCommunicatorResponseReceived responseReceivedCallback = new AdSystemOnCommunicatorResponseReceived(AdSystemOnCommunicatorResponseReceived);
		static readonly AdSystemOnCommunicatorResponseReceiveFailed responseReceiveFailedCallback = new AdSystemOnCommunicatorResponseReceiveFailed(AdSystemOnCommunicatorResponseReceiveFailed);
		static readonly AdSystemOnCommunicatorDeviceIdLoaded deviceIdLoadedCallback = new AdSystemOnCommunicatorDeviceIdLoaded(AdSystemOnCommunicatorDeviceIdLoaded);

		/// <summary>
		/// Registers the three callbacks once, before the first instance is built.
		/// </summary>
		static Communicator() {
			Communicator_Callbacks(responseReceivedCallback, responseReceiveFailedCallback, deviceIdLoadedCallback);
		}

        [MonoPInvokeCallback(typeof(AdSystemOnCommunicatorResponseReceived))]
        static void AdSystemOnCommunicatorResponseReceived(IntPtr listener) {
            // Turns the handle value that was given to the Java listener object back into the
            // ICommunicator.
            if (listener != IntPtr.Zero) (GCHandle.FromIntPtr(listener).Target as ICommunicator).OnCommunicatorResponseReceived();
        }

		[MonoPInvokeCallback(typeof(AdSystemOnCommunicatorResponseReceiveFailed))]
		static void AdSystemOnCommunicatorResponseReceiveFailed(IntPtr listener) {
			if (listener != IntPtr.Zero) (GCHandle.FromIntPtr(listener).Target as ICommunicator).OnCommunicatorResponseReceiveFailed();
		}

		[MonoPInvokeCallback(typeof(AdSystemOnCommunicatorResponseReceiveFailed))]
		static void AdSystemOnCommunicatorDeviceIdLoaded(IntPtr listener) {
			if (listener != IntPtr.Zero) (GCHandle.FromIntPtr(listener).Target as ICommunicator).OnCommunicatorDeviceIdLoaded();
		}

		// Construction of native Communicator.ICommunicator instance
		public Communicator(ICommunicator listener, Parameters parameters) {
			// Initializing ICommunicator listener
			if (listener == null) listenerRef = null;
			else listenerRef = GCHandle.Alloc(listener);

			// Allocating native Communicator.ICommunicator instance
			AndroidJNI.AttachCurrentThread();

			IntPtr class1 = AndroidJNI.FindClass("com/dortarex/adsystemnative/Communicator");
			IntPtr constructor1 = AndroidJNI.GetMethodID(class1, "<init>", "(J)V");
			jvalue[] args1 = new jvalue[1];
			// The value is zero when there is no listener, and the callbacks then ignore events
			// for this instance.
			args1[0].l = (listenerRef != null) ? (IntPtr)listenerRef : IntPtr.Zero;
			IntPtr localListenerRef = AndroidJNI.NewObject(class1, constructor1, args1);

			// Promoted to a global ref because the Java Communicator keeps it beyond this call.
			nativeListenerRef = AndroidJNI.NewGlobalRef(localListenerRef);

			// Allocating native Communicator instance
			IntPtr class2 = AndroidJNI.FindClass("com/dortarex/adsystem/Communicator");
			// This takes nativeListenerRef and the ref from parameters, so the listener object
			// must be created first.
			IntPtr constructor2 = AndroidJNI.GetMethodID(class2, "<init>", "(Lcom/dortarex/adsystem/Communicator$ICommunicator;Ljava/util/Map;)V");
			args1 = new jvalue[2];
			args1[0].l = nativeListenerRef;
			args1[1].l = parameters.GetRef();
			IntPtr localRef = AndroidJNI.NewObject(class2, constructor2, args1);
			
			nativeRef = AndroidJNI.NewGlobalRef(localRef);
			
			// Only local refs are dropped here. The two global refs live until Release.
			AndroidJNI.DeleteLocalRef(class1); 
			AndroidJNI.DeleteLocalRef(localListenerRef);
			AndroidJNI.DeleteLocalRef(class2); 
			AndroidJNI.DeleteLocalRef(localRef);
		}

		// Method releases native Communicator.ICommunicator instance and removes all local assignments (Missing call results in memory leak)
		public void Release() {
			// Calling Release twice, or calling any method after it, fails this assert because
			// nativeRef is reset to zero.
			AdSystem.Assert(CheckNativePointer(), "Communicator is not initialised!");

			// Releasing Communicator instance itself
			AndroidJNI.AttachCurrentThread();
			
			IntPtr class1 = AndroidJNI.GetObjectClass(nativeRef);
			IntPtr method1 = AndroidJNI.GetMethodID(class1, "Release", "()V");
			// The release order is the Java Communicator, then its listener object, then the GC
			// handle.
			AndroidJNI.CallVoidMethod(nativeRef, method1, new jvalue[] {});
			
			AndroidJNI.DeleteLocalRef(class1); // Considering AttachCurrentThread() leaks POSSIBLE memory leak
			AndroidJNI.DeleteGlobalRef(nativeRef);

			class1 = AndroidJNI.GetObjectClass(nativeListenerRef);
			method1 = AndroidJNI.GetMethodID(class1, "Release", "()V");
			AndroidJNI.CallVoidMethod(nativeListenerRef, method1, new jvalue[] {});

			AndroidJNI.DeleteLocalRef(class1); // Considering AttachCurrentThread() leaks POSSIBLE memory leak
			AndroidJNI.DeleteGlobalRef(nativeListenerRef);

			nativeListenerRef = IntPtr.Zero;
			// Releasing local assignments ICommunicator
			if (listenerRef != null) listenerRef.Value.Free();
			listenerRef = null;
			
			nativeRef = IntPtr.Zero;
		}

		// Method starts communicator's logic to resolve session.
		public void Start() {
			// Every call reattaches the thread and looks up the method id again, so it is valid
			// from any thread.
			AdSystem.Assert(CheckNativePointer(), "Communicator is not initialised!");

			// Starting Communicator instance
			AndroidJNI.AttachCurrentThread();
			
			IntPtr class1 = AndroidJNI.GetObjectClass(nativeRef);
			IntPtr method1 = AndroidJNI.GetMethodID(class1, "Start", "()V");
			AndroidJNI.CallVoidMethod(nativeRef, method1, new jvalue[] {});
			
			AndroidJNI.DeleteLocalRef(class1); // Considering AttachCurrentThread() leaks POSSIBLE memory leak
		}

		// Returns if device is recognised as one used for internal tests
		public bool IsTestMode() {
			AdSystem.Assert(CheckNativePointer(), "Communicator is not initialised!");

			AndroidJNI.AttachCurrentThread();
			IntPtr class1 = AndroidJNI.GetObjectClass(nativeRef);
			IntPtr method1 = AndroidJNI.GetMethodID(class1, "IsTestMode", "()Z");
			bool retVal = AndroidJNI.CallBooleanMethod(nativeRef, method1, new jvalue[] { });
			AndroidJNI.DeleteLocalRef(class1); // Considering AttachCurrentThread() leaks POSSIBLE memory leak
			return retVal;
		}

		public long GetTimeStamp() {

			AdSystem.Assert(CheckNativePointer(), "Communicator is not initialised!");

			AndroidJNI.AttachCurrentThread();
			IntPtr class1 = AndroidJNI.GetObjectClass(nativeRef);
			IntPtr method1 = AndroidJNI.GetMethodID(class1, "GetTimeStamp", "()J");

			// Returns the Java long unchanged.
			long retVal = AndroidJNI.CallLongMethod(nativeRef, method1, new jvalue[] { });
			AndroidJNI.DeleteLocalRef(class1); // Considering AttachCurrentThread() leaks POSSIBLE memory leak
			return retVal;
		}

		public long GetServerTime() {

			AdSystem.Assert(CheckNativePointer(), "Communicator is not initialised!");

			AndroidJNI.AttachCurrentThread();
			IntPtr class1 = AndroidJNI.GetObjectClass(nativeRef);
			IntPtr method1 = AndroidJNI.GetMethodID(class1, "GetServerTime", "()J");

			long retVal = AndroidJNI.CallLongMethod(nativeRef, method1, new jvalue[] { });
			AndroidJNI.DeleteLocalRef(class1); // Considering AttachCurrentThread() leaks POSSIBLE memory leak
			return retVal;
		}

		public string GetDeviceID() {

			AdSystem.Assert(CheckNativePointer(), "Communicator is not initialised!");

			AndroidJNI.AttachCurrentThread();
			IntPtr class1 = AndroidJNI.GetObjectClass(nativeRef);
			IntPtr method1 = AndroidJNI.GetMethodID(class1, "GetDeviceID", "()Ljava/lang/String;");

			string retVal = AndroidJNI.CallStringMethod(nativeRef, method1, new jvalue[] { });
			AndroidJNI.DeleteLocalRef(class1); // Considering AttachCurrentThread() leaks POSSIBLE memory leak
			return retVal;
		}

		public void SetLanguage(string lang) {

			AdSystem.Assert(CheckNativePointer(), "Communicator is not initialised!");

			AndroidJNI.AttachCurrentThread();
			IntPtr class1 = AndroidJNI.GetObjectClass(nativeRef);
			IntPtr method1 = AndroidJNI.GetMethodID(class1, "SetLanguage", "(Ljava/lang/String;)V");
			jvalue[] args1 = new jvalue[1];
			// The Java string is a local ref and is deleted after the call, so repeated calls
			// don't fill the local reference table.
			args1[0].l = AndroidJNI.NewStringUTF(lang);
			AndroidJNI.CallVoidMethod(nativeRef, method1, args1);
			AndroidJNI.DeleteLocalRef(args1[0].l);
			AndroidJNI.DeleteLocalRef(class1); // Considering AttachCurrentThread() leaks POSSIBLE memory leak
		}

		public void ReportError(string message, bool block) {
			AdSystem.Assert(CheckNativePointer(), "Communicator is not initialised!");

			AndroidJNI.AttachCurrentThread();
			IntPtr class1 = AndroidJNI.GetObjectClass(nativeRef);
			IntPtr method1 = AndroidJNI.GetMethodID(class1, "ReportError", "(Ljava/lang/String;Z)V");
			jvalue[] args1 = new jvalue[2];
			args1[0].l = AndroidJNI.NewStringUTF(message);
			// block is sent as the Z argument of the "(Ljava/lang/String;Z)V" signature.
			args1[1].z = block;
			AndroidJNI.CallVoidMethod(nativeRef, method1, args1);
			AndroidJNI.DeleteLocalRef(args1[0].l);
			AndroidJNI.DeleteLocalRef(class1); // Considering AttachCurrentThread() leaks POSSIBLE memory leak
		}

		// Base system method (used by AdSystem to get references to native instances)
		internal IntPtr GetRef() {
			// Banners passes this ref to its Java constructor, so a Communicator must be
			// constructed, and not yet released, before any Banners is created.
			AdSystem.Assert(CheckNativePointer(), "Communicator is not initialised!");
			return nativeRef;
		}

		// Returns if native Communicator instance is present
		private bool CheckNativePointer() {
			return nativeRef != IntPtr.Zero;
		}
	}
}
