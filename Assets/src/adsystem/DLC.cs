/*
 * Wraps Android Java DLC objects over JNI so the program can download remote content files and
 * query their local state. The static constructor registers nine static delegates with the native
 * bridge once per type. Native code calls them with a listener pointer that holds the GCHandle of
 * the managed IDLC, and each delegate forwards to the matching IDLC method. The instance
 * constructor builds a Java listener carrying that handle and a Java DLC object wired to the
 * communicator, the listener and a parameters map, and keeps global references to both. Every
 * other method asserts the instance is live, attaches the thread, looks up a Java method by name
 * and signature, calls it, then deletes the local references it created.
 */
using System;
using System.Runtime.InteropServices;
using AOT;
using UnityEngine;

namespace adsystem {
	// DOCS: DLC is resposible for downloading remote content files and checking their local state.
	public class DLC {
		/// <summary>
		/// Global reference to the Java DLC object. A non-zero value is what CheckNativePointer
		/// treats as live, and Release sets it back to zero.
		/// </summary>
		IntPtr nativeRef = IntPtr.Zero; // Reference to native DLC instance
		/// <summary>
		/// Global reference to the Java listener object from com/dortarex/adsystemnative/DLC. That
		/// object is constructed with the GCHandle value so native callbacks can find the managed
		/// listener.
		/// </summary>
		IntPtr nativeListenerRef = IntPtr.Zero; // Reference to native DLC.IDLC instance
		/// <summary>
		/// Keeps the managed IDLC reachable while native code holds its handle value. It is null
		/// when no listener was given, and then zero is passed to Java instead.
		/// </summary>
		GCHandle? listenerRef = null; // Reference to local listener instance kept alive

		/// <summary>
		/// The bridge receives the nine delegates in this parameter order, so the order must match
		/// the native entry point's.
		/// </summary>
		[DllImport("AdSystem_Android_Bridge",
			EntryPoint = "DLC_Callbacks")]
		static extern void DLC_Callbacks(
			AdSystemOnDlcListUpdated c1,
			AdSystemOnDlcListLoadedFromCache c2,
			AdSystemOnDlcFileUpdateStart c3,
			AdSystemOnDlcFileUpdateProgress c4,
			AdSystemOnDlcFileUpdateComplete c5,
			AdSystemOnDlcFileUpdateCanceled c6,
			AdSystemOnDlcFileUpdateFailed c7,
			AdSystemOnDlcFileUpdateUpToDate c8,
			AdSystemOnDlcIsFileUpToDate c9);

		// Delegates handed to native code are kept alive for the lifetime of the program
		static AdSystemOnDlcListUpdated cbListUpdated = AdSystemOnDlcListUpdated;
		static AdSystemOnDlcListLoadedFromCache cbListLoadedFromCache = AdSystemOnDlcListLoadedFromCache;
		static AdSystemOnDlcFileUpdateStart cbFileUpdateStart = AdSystemOnDlcFileUpdateStart;
		static AdSystemOnDlcFileUpdateProgress cbFileUpdateProgress = AdSystemOnDlcFileUpdateProgress;
		static AdSystemOnDlcFileUpdateComplete cbFileUpdateComplete = AdSystemOnDlcFileUpdateComplete;
		static AdSystemOnDlcFileUpdateCanceled cbFileUpdateCanceled = AdSystemOnDlcFileUpdateCanceled;
		static AdSystemOnDlcFileUpdateFailed cbFileUpdateFailed = AdSystemOnDlcFileUpdateFailed;
		static AdSystemOnDlcFileUpdateUpToDate cbFileUpdateUpToDate = AdSystemOnDlcFileUpdateUpToDate;
		static AdSystemOnDlcIsFileUpToDate cbIsFileUpToDate = AdSystemOnDlcIsFileUpToDate;

		/// <summary>
		/// Runs once before the first use of DLC, so the callbacks are registered before any
		/// instance creates Java objects that could raise events.
		/// </summary>
		static DLC () {
			DLC_Callbacks (
				cbListUpdated,
				cbListLoadedFromCache,
				cbFileUpdateStart,
				cbFileUpdateProgress,
				cbFileUpdateComplete,
				cbFileUpdateCanceled,
				cbFileUpdateFailed,
				cbFileUpdateUpToDate,
				cbIsFileUpToDate);
		}

		/// <summary>
		/// Callbacks are static and marked MonoPInvokeCallback so native code can call them under
		/// AOT. The managed listener is recovered from the handle, and a zero handle is ignored.
		/// The handle's target must be an IDLC, or the as-cast yields null and the call throws.
		/// </summary>
		[MonoPInvokeCallback (typeof(AdSystemOnDlcListUpdated))]
		static void AdSystemOnDlcListUpdated (IntPtr listener) {
			if (listener != System.IntPtr.Zero)
				(GCHandle.FromIntPtr (listener).Target as IDLC).OnDlcListUpdated ();

		}

		[MonoPInvokeCallback (typeof(AdSystemOnDlcListLoadedFromCache))]
		static void AdSystemOnDlcListLoadedFromCache (IntPtr listener) {
			if (listener != System.IntPtr.Zero)
				(GCHandle.FromIntPtr (listener).Target as IDLC).OnDlcListLoadedFromCache ();
		}

		[MonoPInvokeCallback (typeof(AdSystemOnDlcFileUpdateStart))]
		static void AdSystemOnDlcFileUpdateStart (IntPtr listener, int id, long size) {
			if (listener != System.IntPtr.Zero)
				(GCHandle.FromIntPtr (listener).Target as IDLC).OnDlcFileUpdateStart (id, size);
		}

		[MonoPInvokeCallback (typeof(AdSystemOnDlcFileUpdateProgress))]
		static void AdSystemOnDlcFileUpdateProgress (IntPtr listener, int id, long current, long total) {
			if (listener != System.IntPtr.Zero)
				(GCHandle.FromIntPtr (listener).Target as IDLC).OnDlcFileUpdateProgress (id, current, total);
		}

		[MonoPInvokeCallback (typeof(AdSystemOnDlcFileUpdateComplete))]
		static void AdSystemOnDlcFileUpdateComplete (IntPtr listener, int id, string path) {
			if (listener != System.IntPtr.Zero)
				(GCHandle.FromIntPtr (listener).Target as IDLC).OnDlcFileUpdateComplete (id, path);
		}

		[MonoPInvokeCallback (typeof(AdSystemOnDlcFileUpdateCanceled))]
		static void AdSystemOnDlcFileUpdateCanceled (IntPtr listener, int id) {
			if (listener != System.IntPtr.Zero)
				(GCHandle.FromIntPtr (listener).Target as IDLC).OnDlcFileUpdateCanceled (id);
		}

		[MonoPInvokeCallback (typeof(AdSystemOnDlcFileUpdateFailed))]
		static void AdSystemOnDlcFileUpdateFailed (IntPtr listener, int id, int error) {
			// The native int is cast straight to EDLCError, so a value with no named member
			// reaches the listener as that bare number.
			if (listener != System.IntPtr.Zero)
				(GCHandle.FromIntPtr (listener).Target as IDLC).OnDlcFileUpdateFailed (id, (EDLCError)error);
		}

		[MonoPInvokeCallback (typeof(AdSystemOnDlcFileUpdateUpToDate))]
		static void AdSystemOnDlcFileUpdateUpToDate (IntPtr listener, int id) {
			if (listener != System.IntPtr.Zero)
				(GCHandle.FromIntPtr (listener).Target as IDLC).OnDlcFileUpdateUpToDate (id);
		}

		[MonoPInvokeCallback (typeof(AdSystemOnDlcIsFileUpToDate))]
		static void AdSystemOnDlcIsFileUpToDate (IntPtr listener, int id, bool upToDate) {
			if (listener != System.IntPtr.Zero)
				(GCHandle.FromIntPtr (listener).Target as IDLC).OnDlcIsFileUpToDate (id, upToDate);
		}

		// Construction of native DLC.IDLC instance
		public DLC(Communicator communicator, IDLC listener, Parameters parameters) {
			// Initializing IDLC listener
			if (listener == null) listenerRef = null;
			else listenerRef = GCHandle.Alloc(listener);

			// Allocating native DLC.IDLC instance
			AndroidJNI.AttachCurrentThread();

			IntPtr class1 = AndroidJNI.FindClass("com/dortarex/adsystemnative/DLC");
			// The "(J)V" signature is a constructor taking one Java long. That long is the
			// GCHandle value Java later hands back to the callbacks.
			IntPtr constructor1 = AndroidJNI.GetMethodID(class1, "<init>", "(J)V");
			jvalue[] args1 = new jvalue[1];
			// Casting the GCHandle to IntPtr yields the value that GCHandle.FromIntPtr reverses in
			// the callbacks. Without a listener the value is zero.
			args1[0].l = (listenerRef != null) ? (IntPtr)listenerRef : IntPtr.Zero;
			IntPtr localListenerRef = AndroidJNI.NewObject(class1, constructor1, args1);

			// A global reference stays valid after this call returns and on other threads, unlike
			// the local reference deleted below.
			nativeListenerRef = AndroidJNI.NewGlobalRef(localListenerRef);

			// Allocating native DLC instance
			IntPtr class2 = AndroidJNI.FindClass("com/dortarex/adsystem/DLC");
			// The signature requires a Communicator, a DLC$IDLC listener and a java.util.Map, in
			// that order. The three arguments below follow the same order.
			IntPtr constructor2 = AndroidJNI.GetMethodID(class2, "<init>", "(Lcom/dortarex/adsystem/Communicator;Lcom/dortarex/adsystem/DLC$IDLC;Ljava/util/Map;)V");
			args1 = new jvalue[3];
			// Communicator.GetRef asserts the communicator is still initialised, so it must not
			// have been released before this DLC is built.
			args1[0].l = communicator.GetRef();
			args1[1].l = nativeListenerRef;
			args1[2].l = parameters.GetRef();
			IntPtr localRef = AndroidJNI.NewObject(class2, constructor2, args1);

			nativeRef = AndroidJNI.NewGlobalRef(localRef);

			// FindClass and NewObject return local references. They are deleted only after the
			// global references exist, so the two objects stay reachable.
			AndroidJNI.DeleteLocalRef(class1); 
			AndroidJNI.DeleteLocalRef(localListenerRef);
			AndroidJNI.DeleteLocalRef(class2); 
			AndroidJNI.DeleteLocalRef(localRef);
		}

		// Method releases native DLC.IDLC instance and removes all local assignments (Missing call results in memory leak)
		public void Release () {
			// The Java DLC is released and its global reference deleted first. Then the Java
			// listener is released, and the managed handle is freed last.
			AdSystem.Assert (CheckNativePointer (), "DLC module is not initialised!");

			// Releasing DLC instance itself
			AndroidJNI.AttachCurrentThread ();

			IntPtr class1 = AndroidJNI.GetObjectClass (nativeRef);
			IntPtr method1 = AndroidJNI.GetMethodID (class1, "Release", "()V");
			AndroidJNI.CallVoidMethod (nativeRef, method1, new jvalue[] {});

			// Considering AttachCurrentThread() leaks POSSIBLE memory leak
			AndroidJNI.DeleteLocalRef (class1);
			AndroidJNI.DeleteGlobalRef (nativeRef);

			class1 = AndroidJNI.GetObjectClass (nativeListenerRef);
			method1 = AndroidJNI.GetMethodID (class1, "Release", "()V");
			AndroidJNI.CallVoidMethod (nativeListenerRef, method1, new jvalue[] {});

			// Considering AttachCurrentThread() leaks POSSIBLE memory leak
			AndroidJNI.DeleteLocalRef (class1);
			AndroidJNI.DeleteGlobalRef (nativeListenerRef);

			nativeListenerRef = IntPtr.Zero;
			// Releasing local assignments IDLC
			if (listenerRef != null) listenerRef.Value.Free ();
			listenerRef = null;

			// Zeroing nativeRef makes CheckNativePointer false, so later calls on this instance
			// hit the assert.
			nativeRef = IntPtr.Zero;
		}

		// Method starts downloading DLC to local files.
		public int UpdateDlcFile (string name, bool forceUpdate) {
			// Passes one name as both the original and the custom file name.
			return UpdateDlcFile (name, name, forceUpdate);
		}
		// Method starts downloading DLC to local files with original name of file and custom file name.
		public int UpdateDlcFile (string originalName, string customName, bool forceUpdate) {
			AdSystem.Assert (CheckNativePointer (), "DLC module is not initialised!");

			AndroidJNI.AttachCurrentThread ();
			IntPtr class1 = AndroidJNI.GetObjectClass (nativeRef);
			// The Java method takes the original name, the custom name and a force flag, and
			// returns an int that is passed back unchanged.
			IntPtr method1 = AndroidJNI.GetMethodID (class1, "UpdateDlcFile", "(Ljava/lang/String;Ljava/lang/String;Z)I");
			jvalue[] args1 = new jvalue[3]; 
			// NewStringUTF creates local Java strings. The line after the call deletes them, so
			// repeated calls do not pile up local references.
			args1[0].l = AndroidJNI.NewStringUTF (originalName); args1[1].l = AndroidJNI.NewStringUTF (customName); args1[2].z = forceUpdate;
			int retVal = AndroidJNI.CallIntMethod (nativeRef, method1, args1);
			AndroidJNI.DeleteLocalRef (args1[0].l); AndroidJNI.DeleteLocalRef (args1[1].l);
			AndroidJNI.DeleteLocalRef (class1); // Considering AttachCurrentThread() leaks POSSIBLE memory leak

			return retVal;
		}

		// Method cancels update of file if its being downloaded.
		public void CancelDlcUpdate (int id) {
			AdSystem.Assert (CheckNativePointer (), "DLC module is not initialised!");

			AndroidJNI.AttachCurrentThread ();
			IntPtr class1 = AndroidJNI.GetObjectClass (nativeRef);
			IntPtr method1 = AndroidJNI.GetMethodID (class1, "CancelDlcUpdate", "(I)V");
			jvalue[] args1 = new jvalue[1]; 
			// The id goes in the int slot of jvalue to match the "(I)V" signature.
			args1[0].i = id;
			AndroidJNI.CallVoidMethod (nativeRef, method1, args1);
			AndroidJNI.DeleteLocalRef (class1); // Considering AttachCurrentThread() leaks POSSIBLE memory leak
		}

		// Method checks if file is downloaded locally.
		public bool DlcFileExists (string name) {
			AdSystem.Assert (CheckNativePointer (), "DLC module is not initialised!");

			AndroidJNI.AttachCurrentThread ();
			IntPtr class1 = AndroidJNI.GetObjectClass (nativeRef);
			IntPtr method1 = AndroidJNI.GetMethodID (class1, "DlcFileExists", "(Ljava/lang/String;)Z");
			jvalue[] args1 = new jvalue[1]; 
			args1[0].l = AndroidJNI.NewStringUTF (name);
			bool retVal = AndroidJNI.CallBooleanMethod (nativeRef, method1, args1);
			AndroidJNI.DeleteLocalRef (args1[0].l);
			AndroidJNI.DeleteLocalRef (class1); // Considering AttachCurrentThread() leaks POSSIBLE memory leak

			return retVal;
		}

		// Method checks if local file is up to date. Beta.
		public int DlcFileUpToDate (string name) {
			// As in the single-name update, one name serves as both the original and the custom
			// name.
			return DlcFileUpToDate (name, name);
		}
		//Method checks if local file is up to date with custom file name. Beta
		public int DlcFileUpToDate (string originalName, string customName) {
			AdSystem.Assert (CheckNativePointer (), "DLC module is not initialised!");

			AndroidJNI.AttachCurrentThread ();
			IntPtr class1 = AndroidJNI.GetObjectClass (nativeRef);
			IntPtr method1 = AndroidJNI.GetMethodID (class1, "DlcFileUpToDate", "(Ljava/lang/String;Ljava/lang/String;)I");
			jvalue[] args1 = new jvalue[2]; 
			args1[0].l = AndroidJNI.NewStringUTF (originalName);
			args1[1].l = AndroidJNI.NewStringUTF (customName);
			int retVal = AndroidJNI.CallIntMethod (nativeRef, method1, args1);
			AndroidJNI.DeleteLocalRef (args1[0].l); AndroidJNI.DeleteLocalRef (args1[1].l);
			AndroidJNI.DeleteLocalRef (class1); // Considering AttachCurrentThread() leaks POSSIBLE memory leak

			return retVal;
		}

		// Method returns local file size.
		public int DlcFileSize (string name) {
			AdSystem.Assert (CheckNativePointer (), "DLC module is not initialised!");

			AndroidJNI.AttachCurrentThread ();
			IntPtr class1 = AndroidJNI.GetObjectClass (nativeRef);
			// The size comes back as a Java int and is returned unchanged.
			IntPtr method1 = AndroidJNI.GetMethodID (class1, "DlcFileSize", "(Ljava/lang/String;)I");
			jvalue[] args1 = new jvalue[1]; 
			args1[0].l = AndroidJNI.NewStringUTF (name);
			int retVal = AndroidJNI.CallIntMethod (nativeRef, method1, args1);
			AndroidJNI.DeleteLocalRef (args1[0].l);
			AndroidJNI.DeleteLocalRef (class1); // Considering AttachCurrentThread() leaks POSSIBLE memory leak

			return retVal;
		}

		// Method returns DLC storage path.
		public string GetPathToDlcFolder() {
			AdSystem.Assert (CheckNativePointer (), "DLC module is not initialised!");

			AndroidJNI.AttachCurrentThread ();
			IntPtr class1 = AndroidJNI.GetObjectClass (nativeRef);
			IntPtr method1 = AndroidJNI.GetMethodID (class1, "GetPathToDlcFolder", "()Ljava/lang/String;");
			// CallStringMethod returns a managed string, so the class reference is the only local
			// reference left to delete.
			string retVal = AndroidJNI.CallStringMethod (nativeRef, method1, new jvalue[] {});
			AndroidJNI.DeleteLocalRef (class1); // Considering AttachCurrentThread() leaks POSSIBLE memory leak

			return retVal;
		}

		// Returns if native DLC instance is present
		private bool CheckNativePointer () {
			// Only nativeRef is tested; nativeListenerRef is set and cleared at the same points.
			return nativeRef != IntPtr.Zero;
		}
	}
}
