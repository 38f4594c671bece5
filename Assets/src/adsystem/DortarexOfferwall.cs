/*
 * Wraps a Java offerwall object through AndroidJNI and copies its game ads into managed
 * DortarexOfferwallAd values. Construction and Release follow the interstitial wrapper's pattern:
 * a pinned listener handle goes to a Java listener object, and that object's global reference is
 * passed to the main Java object. Load events reach the IDortarexOfferwall listener through two
 * delegates registered once in the static constructor. GetAdByIndex reads one Java GameAd's fields
 * by name. Both GetAdByIndex and the native ad builder reject an ad with no link or a zero texture
 * type.
 */
using System;
using System.Runtime.InteropServices;
using AOT;
using UnityEngine;

namespace adsystem {
	/// <summary>
	/// Data holder whose fields are internal, so code in this assembly such as GetAdByIndex and
	/// AdSystemDortarexOfferwallAdBuild fills them. The getters return the fields unchanged.
	/// </summary>
	public sealed class DortarexOfferwallAd {
		internal string gameTitle;
		internal string gameDescription;
		internal string texturePath;
		internal ETextureTypes textureType;
		/// <summary>
		/// Stays null only if a builder leaves it unset, and both builders return no ad in that
		/// case.
		/// </summary>
		internal Uri link;
		
		public DortarexOfferwallAd() {
		}
		
		public string GetTitle() {
			return this.gameTitle;
		}
		
		public string GetDescription() {
			return this.gameDescription;
		}
		
		public string GetPath() {
			return this.texturePath;
		}
		
		public ETextureTypes GetTextureType() {
			return this.textureType;
		}
		
		public Uri GetLink() {
			return this.link;
		}
	}

	public class DortarexOfferwall {
		private IntPtr nativeRef, nativeListenerRef;
		/// <summary>
		/// These fields have the same roles as in the interstitial wrapper: a non-zero nativeRef
		/// means usable, and listenerRef keeps the listener alive for callbacks.
		/// </summary>
		private GCHandle? listenerRef;
		
		[DllImport("AdSystem_Android_Bridge")]
		private static extern void DortarexOfferwall_Callbacks(AdSystemOnDortarexOfferwallLoaded c1, AdSystemOnDortarexOfferwallLoadFailed c2);
		
		private static readonly AdSystemOnDortarexOfferwallLoaded loadedCallback = new AdSystemOnDortarexOfferwallLoaded(AdSystemOnDortarexOfferwallLoaded);
		private static readonly AdSystemOnDortarexOfferwallLoadFailed loadFailedCallback = new AdSystemOnDortarexOfferwallLoadFailed(AdSystemOnDortarexOfferwallLoadFailed);
		
		static DortarexOfferwall() {
			DortarexOfferwall_Callbacks(loadedCallback, loadFailedCallback);
		}
		
		/// <summary>
		/// count is passed straight to the listener. Like the load-failed callback, it does nothing
		/// when the handle pointer is zero.
		/// </summary>
		[MonoPInvokeCallback(typeof(AdSystemOnDortarexOfferwallLoaded))]
		private static void AdSystemOnDortarexOfferwallLoaded(IntPtr listener, int count) {
			if (listener != IntPtr.Zero) {
				(GCHandle.FromIntPtr(listener).Target as IDortarexOfferwall).OnDortarexOfferwallLoaded(count);
			}
		}
		[MonoPInvokeCallback(typeof(AdSystemOnDortarexOfferwallLoadFailed))]
		private static void AdSystemOnDortarexOfferwallLoadFailed(IntPtr listener) {
			if (listener != IntPtr.Zero) {
				(GCHandle.FromIntPtr(listener).Target as IDortarexOfferwall).OnDortarexOfferwallLoadFailed();
			}
		}
		/// <summary>
		/// Builds an ad from native values and returns a new GCHandle pointer to it. It returns
		/// IntPtr.Zero when textureType is 0 or when texturePath or link is null or empty; for
		/// example, textureType 1 with an empty link returns Zero without allocating. The handle is
		/// not freed here, so the ad stays alive until whoever receives the pointer frees it. A
		/// link that new Uri cannot parse as an absolute URI makes it throw.
		/// </summary>
		[MonoPInvokeCallback(typeof(AdSystemDortarexOfferwallAdBuild))]
		private static IntPtr AdSystemDortarexOfferwallAdBuild(int textureType, string texturePath, string link, string gameTitle, string gameDescription) {
			if (textureType == 0 || string.IsNullOrEmpty(texturePath) || string.IsNullOrEmpty(link)) {
				return IntPtr.Zero;
			}
			DortarexOfferwallAd ad = new DortarexOfferwallAd();
			ad.gameTitle = gameTitle;
			ad.gameDescription = gameDescription;
			ad.texturePath = texturePath;
			ad.textureType = (ETextureTypes)textureType;
			ad.link = new Uri(link);
			return ad.link != null ? GCHandle.ToIntPtr(GCHandle.Alloc(ad)) : IntPtr.Zero;
		}
		
		/// <summary>
		/// communicator and parameters are dereferenced without null checks, while listener may be
		/// null.
		/// </summary>
		public DortarexOfferwall(Communicator communicator, IDortarexOfferwall listener, Parameters parameters) {
			this.nativeRef = IntPtr.Zero;
			this.nativeListenerRef = IntPtr.Zero;
			if (listener != null) {
				this.listenerRef = GCHandle.Alloc(listener);
			} else {
				this.listenerRef = null;
			}
			
			AndroidJNI.AttachCurrentThread();
			
			IntPtr javaClass, construct, javaObject;
			IntPtr listenerClass, listenerConstruct, listenerObject;
			
			jvalue[] args;
			
			// The Java listener object comes first because the main constructor takes its global
			// reference.
			listenerClass = AndroidJNI.FindClass("com/dortarex/adsystemnative/DortarexOfferwall");
			listenerConstruct = AndroidJNI.GetMethodID(listenerClass, "<init>", "(J)V");
			
			jvalue[] args1 = new jvalue[1];
			args1[0].l = this.listenerRef.HasValue ? GCHandle.ToIntPtr(this.listenerRef.Value) : IntPtr.Zero;
			
			listenerObject = AndroidJNI.NewObject(listenerClass, listenerConstruct, args1);
			this.nativeListenerRef = AndroidJNI.NewGlobalRef(listenerObject);
			
			javaClass = AndroidJNI.FindClass("com/dortarex/adsystem/DortarexOfferwall");
			construct = AndroidJNI.GetMethodID(javaClass, "<init>", "(Lcom/dortarex/adsystem/Communicator;Lcom/dortarex/adsystem/DortarexOfferwall$IDortarexOfferwall;Ljava/util/Map;)V");
			
			args = new jvalue[3];
			args[0].l = communicator.GetRef();
			args[1].l = this.nativeListenerRef;
			args[2].l = parameters.GetRef();
			
			javaObject = AndroidJNI.NewObject(javaClass, construct, args);
			this.nativeRef = AndroidJNI.NewGlobalRef(javaObject);
			
			AndroidJNI.DeleteLocalRef(listenerClass);
			AndroidJNI.DeleteLocalRef(listenerObject);
			AndroidJNI.DeleteLocalRef(javaClass);
			AndroidJNI.DeleteLocalRef(javaObject);
		}
		
		/// <summary>
		/// Teardown runs in a fixed order: the main object, then the listener object, then the
		/// GCHandle. Both references are zeroed, so later calls get a false assert.
		/// </summary>
		public void Release() {
			AdSystem.Assert(CheckNativePointer(), "Dortarex Offerwall module is not initialised!");
			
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
		/// Returns null when Java returns no ad for index. Field names and JNI type signatures must
		/// match the Java GameAd class exactly, because every lookup is by string.
		/// </summary>
		public DortarexOfferwallAd GetAdByIndex(int index) {
			AdSystem.Assert(CheckNativePointer(), "Dortarex Offerwall module is not initialised!");
			
			AndroidJNI.AttachCurrentThread();
			
			IntPtr javaClass = AndroidJNI.GetObjectClass(this.nativeRef);
			IntPtr method = AndroidJNI.GetMethodID(javaClass, "GetAdByIndex", "(I)Lcom/dortarex/adsystem/DortarexOfferwall$GameAd;");
			
			jvalue[] args = new jvalue[1];
			args[0].i = index;
			IntPtr adNativeRef = AndroidJNI.CallObjectMethod(this.nativeRef, method, args);
			
			AndroidJNI.DeleteLocalRef(javaClass);
			
			if (adNativeRef == IntPtr.Zero) {
				return null;
			}
			
			DortarexOfferwallAd result = new DortarexOfferwallAd();
			
			javaClass = AndroidJNI.GetObjectClass(adNativeRef);
			IntPtr gameTitleField = AndroidJNI.GetFieldID(javaClass, "gameTitle", "Ljava/lang/String;");
			IntPtr gameDescriptionField = AndroidJNI.GetFieldID(javaClass, "gameDescription", "Ljava/lang/String;");
			IntPtr texturePathField = AndroidJNI.GetFieldID(javaClass, "texturePath", "Ljava/lang/String;");
			IntPtr textureTypeField = AndroidJNI.GetFieldID(javaClass, "textureType", "I");
			IntPtr linkField = AndroidJNI.GetFieldID(javaClass, "link", "Ljava/net/URL;");
			
			result.gameTitle = AndroidJNI.GetStringField(adNativeRef, gameTitleField);
			result.gameDescription = AndroidJNI.GetStringField(adNativeRef, gameDescriptionField);
			result.texturePath = AndroidJNI.GetStringField(adNativeRef, texturePathField);
			result.textureType = (ETextureTypes)AndroidJNI.GetIntField(adNativeRef, textureTypeField);
			
			// link is a java.net.URL, so toExternalForm turns it into text before it is parsed
			// into a Uri. A null Java link leaves urlString, and so result.link, null.
			IntPtr linkUrl = AndroidJNI.GetObjectField(adNativeRef, linkField);
			IntPtr urlClass = IntPtr.Zero;
			string urlString = null;
			if (linkUrl != IntPtr.Zero) {
				urlClass = AndroidJNI.GetObjectClass(linkUrl);
				IntPtr urlToExternalForm = AndroidJNI.GetMethodID(urlClass, "toExternalForm", "()Ljava/lang/String;");
				urlString = AndroidJNI.CallStringMethod(linkUrl, urlToExternalForm, new jvalue[0]);
			}
			result.link = urlString == null ? null : new Uri(urlString);
			
			// All local references from this method are released before returning. linkUrl and
			// urlClass are still IntPtr.Zero when the Java link was null.
			AndroidJNI.DeleteLocalRef(adNativeRef);
			AndroidJNI.DeleteLocalRef(javaClass);
			AndroidJNI.DeleteLocalRef(linkUrl);
			AndroidJNI.DeleteLocalRef(urlClass);
			
			// Applies the builder's rejection rule. For example, a GameAd with textureType 0 and a
			// valid URL still yields null, as does one with a non-zero type and no link.
			return (result.link == null || (int)result.textureType == 0) ? null : result;
		}
		
		public int GetAdCount() {
			AdSystem.Assert(CheckNativePointer(), "Dortarex Offerwall module is not initialised!");
			
			AndroidJNI.AttachCurrentThread();
			
			IntPtr javaClass = AndroidJNI.GetObjectClass(this.nativeRef);
			IntPtr method = AndroidJNI.GetMethodID(javaClass, "GetAdCount", "()I");
			
			int result = AndroidJNI.CallIntMethod(this.nativeRef, method, new jvalue[0]);
			
			AndroidJNI.DeleteLocalRef(javaClass);
			
			return result;
		}
		
		public void RefreshAdsList() {
			AdSystem.Assert(CheckNativePointer(), "Dortarex Offerwall module is not initialised!");
			
			AndroidJNI.AttachCurrentThread();
			
			IntPtr javaClass = AndroidJNI.GetObjectClass(this.nativeRef);
			IntPtr method = AndroidJNI.GetMethodID(javaClass, "RefreshAdsList", "()V");
			
			AndroidJNI.CallVoidMethod(this.nativeRef, method, new jvalue[0]);
			
			AndroidJNI.DeleteLocalRef(javaClass);
		}
		
		private bool CheckNativePointer() {
			return this.nativeRef != IntPtr.Zero;
		}
	}

}
