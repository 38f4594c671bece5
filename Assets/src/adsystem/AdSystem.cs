/*
 * Drives a Java-side ad system object from Unity on Android through raw JNI calls.
 * CreateAdSystemInstance builds the Java singleton for a chosen market and runs its OnCreate. It
 * then queues a full-screen layout on the Android UI thread, and that layout becomes the root view
 * for ads. SetRectForBanners later queues a second layout inside that root, holding a sized and
 * positioned container that is handed to Java for banners. ExecuteCallbacks, OnApplicationPause
 * and OnApplicationQuit look up the singleton through GetInstance and forward to its methods, so
 * CreateAdSystemInstance has to run first.
 */
using System;
using UnityEngine;

namespace adsystem
{
    public static class AdSystem
    {
        /// <summary>
        /// Name of the native bridge library; Banners passes it to DllImport to reach its callback
        /// registration function.
        /// </summary>
        internal const string DLL_FILE_NAME = "AdSystem_Android_Bridge";

        public static void Assert(bool cond)
        {
        }

        public static void Assert(bool cond, string message)
        {
        }

        private static void Fail(string message)
        {
            System.Diagnostics.StackTrace tr = new System.Diagnostics.StackTrace(true);
            System.Diagnostics.StackFrame fr = tr.GetFrame(1);
            string info = @"Message: " + message + "\n"
                        + @"Filename: " + fr.GetFileName() +"\n"
                        + @"Method: " + fr.GetMethod() + "\n"
                        + @"Line: " + fr.GetFileLineNumber();
            UnityEngine.Debug.Break();
            UnityEngine.Debug.Log(info);
        }

        /// <summary>
        /// Calls the Java static factory CreateAdSystemInstance(Activity, EMarket, int) with
        /// Unity's current activity, the Java enum constant matching market, and callbacksCount. It
        /// then calls OnCreate on the instance returned and schedules the root view setup.
        /// </summary>
        public static void CreateAdSystemInstance(EMarket market, int callbacksCount)
        {
            // Every JNI call below needs the calling thread attached to the Java VM; for an
            // already attached thread this adds nothing, which is why each entry point repeats it.
            AndroidJNI.AttachCurrentThread();

            IntPtr clazz = AndroidJNI.FindClass("com/dortarex/adsystem/AdSystem");

            IntPtr mID = AndroidJNI.GetStaticMethodID(clazz, "CreateAdSystemInstance", "(Landroid/app/Activity;Lcom/dortarex/adsystem/AdSystem$EMarket;I)Lcom/dortarex/adsystem/AdSystem;");

            IntPtr fieldClass = AndroidJNI.FindClass("com/dortarex/adsystem/AdSystem$EMarket");
            // The Java enum constant is read by field name: EMarket.GOOGLE maps to GOOGLE, and any
            // other value maps to AMAZON.
            IntPtr fieldID = AndroidJNI.GetStaticFieldID(fieldClass, (market == EMarket.GOOGLE ? "GOOGLE" : "AMAZON"),
                                                         @"Lcom/dortarex/adsystem/AdSystem$EMarket;");
            IntPtr marketObject = AndroidJNI.GetStaticObjectField(fieldClass, fieldID);

            IntPtr unityPayerClass = AndroidJNI.FindClass("com/unity3d/player/UnityPlayer");
            IntPtr fid = AndroidJNI.GetStaticFieldID(unityPayerClass, "currentActivity", "Landroid/app/Activity;");
            // UnityPlayer.currentActivity is the activity hosting the Unity player; it is the
            // context for the factory here and for every view built later.
            IntPtr activity = AndroidJNI.GetStaticObjectField(unityPayerClass, fid);
            jvalue[] args = new jvalue[3];
            args[0].l = activity;
            args[1].l = marketObject;
            // jvalue is a union, so each slot sets only the member matching the Java parameter
            // type: l for object references, i for the int.
            args[2].i = callbacksCount;
            IntPtr adSystemInstance = AndroidJNI.CallStaticObjectMethod(clazz, mID, args);

            mID = AndroidJNI.GetMethodID(clazz, "OnCreate", "()V");
            AndroidJNI.CallVoidMethod(adSystemInstance, mID, new jvalue[0]);

            // Local references are released because the JNI local reference table is limited and a
            // thread that stays attached does not free them by itself.
            AndroidJNI.DeleteLocalRef(adSystemInstance);
            AndroidJNI.DeleteLocalRef(activity);
            AndroidJNI.DeleteLocalRef(marketObject);
            AndroidJNI.DeleteLocalRef(fieldClass);
            AndroidJNI.DeleteLocalRef(clazz);

            // Returns before the root view exists: SetMainViewObject only posts its work to the UI
            // thread, so the root appears once that thread runs it.
            SetMainViewObject();
        }

        /// <summary>
        /// Fetches the Java singleton through GetInstance and returns the int from its
        /// ExecuteCallbacks unchanged; the C# side gives the value no meaning of its own.
        /// </summary>
        public static int ExecuteCallbacks()
        {
            AndroidJNI.AttachCurrentThread();

            IntPtr clazz = AndroidJNI.FindClass("com/dortarex/adsystem/AdSystem");

            IntPtr mID = AndroidJNI.GetStaticMethodID(clazz, "GetInstance", "()Lcom/dortarex/adsystem/AdSystem;");
            IntPtr instanceMethodID = AndroidJNI.GetMethodID(clazz, "ExecuteCallbacks", "()I");
            IntPtr instance = AndroidJNI.CallStaticObjectMethod(clazz, mID, new jvalue[0]);

            int result = AndroidJNI.CallIntMethod(instance, instanceMethodID, new jvalue[0]);

            AndroidJNI.DeleteLocalRef(instance);
            AndroidJNI.DeleteLocalRef(clazz);

            return result;
        }

        /// <summary>
        /// pos and dim are layout pixels: dim is the banner container's width and height, pos its
        /// left and bottom margins. gravity packs the horizontal choice in bits 0-1 and the
        /// vertical one in bits 2-3. The root view from CreateAdSystemInstance must be set first.
        /// </summary>
        public static void SetRectForBanners(Vector2 pos, Vector2 dim, int gravity)
        {
            SetBannerViewObject(pos, dim, gravity);
        }

        public static void OnApplicationPause(bool pauseStatus)
        {
            // Pairs keep Android lifecycle order in the loop below: pausing calls OnPause then
            // OnStop, resuming calls OnStart then OnResume.
            string[] methodNames = new string[2] { (pauseStatus ? "OnPause" : "OnStart"), (pauseStatus ? "OnStop" : "OnResume") };

            AndroidJNI.AttachCurrentThread();

            IntPtr clazz = AndroidJNI.FindClass("com/dortarex/adsystem/AdSystem");

            IntPtr mID = AndroidJNI.GetStaticMethodID(clazz, "GetInstance", "()Lcom/dortarex/adsystem/AdSystem;");
            IntPtr instance = AndroidJNI.CallStaticObjectMethod(clazz, mID, new jvalue[0]);

            // A zero reference means GetInstance returned null, as before CreateAdSystemInstance;
            // then no lifecycle method is called and only the class reference is freed.
            if (instance != System.IntPtr.Zero)
            {
                foreach (string name in methodNames)
                {
                    IntPtr method = AndroidJNI.GetMethodID(clazz, name, "()V");
                    AndroidJNI.CallVoidMethod(instance, method, new jvalue[0]);
                }

                AndroidJNI.DeleteLocalRef(instance);
            }

            AndroidJNI.DeleteLocalRef(clazz);
        }

        public static void OnApplicationQuit()
        {
            AndroidJNI.AttachCurrentThread();

            IntPtr clazz = AndroidJNI.FindClass("com/dortarex/adsystem/AdSystem");

            IntPtr mID = AndroidJNI.GetStaticMethodID(clazz, "GetInstance", "()Lcom/dortarex/adsystem/AdSystem;");
            IntPtr instance = AndroidJNI.CallStaticObjectMethod(clazz, mID, new jvalue[0]);

            if (instance != System.IntPtr.Zero)
            {
                IntPtr method = AndroidJNI.GetMethodID(clazz, "OnDestroy", "()V");
                AndroidJNI.CallVoidMethod(instance, method, new jvalue[0]);

                AndroidJNI.DeleteLocalRef(instance);
            }

            AndroidJNI.DeleteLocalRef(clazz);
        }

        /// <summary>
        /// Wraps a C# delegate in a Java Runnable and passes it to Activity.runOnUiThread, so the
        /// delegate runs on the Android UI thread, the thread allowed to touch views. Called from
        /// another thread, the work is posted and runs later, in order with other posted work.
        /// </summary>
        internal static void RunOnJavaUiThread(AndroidJavaRunnable action)
        {
            AndroidJNI.AttachCurrentThread();

            IntPtr unityPlayerClass = AndroidJNI.FindClass("com/unity3d/player/UnityPlayer");
            IntPtr activityField = AndroidJNI.GetStaticFieldID(unityPlayerClass, "currentActivity", "Landroid/app/Activity;");
            IntPtr activity = AndroidJNI.GetStaticObjectField(unityPlayerClass, activityField);

            IntPtr activityClass = AndroidJNI.FindClass("android/app/Activity");
            IntPtr runOnUiMethod = AndroidJNI.GetMethodID(activityClass, "runOnUiThread", "(Ljava/lang/Runnable;)V");
            IntPtr runnable = AndroidJNIHelper.CreateJavaRunnable(action);

            jvalue[] args = new jvalue[1];
            args[0].l = runnable;
            AndroidJNI.CallVoidMethod(activity, runOnUiMethod, args);

            AndroidJNI.DeleteLocalRef(runnable);
            AndroidJNI.DeleteLocalRef(activityClass);
            AndroidJNI.DeleteLocalRef(activity);
            AndroidJNI.DeleteLocalRef(unityPlayerClass);
        }

        /// <summary>
        /// Builds a RelativeLayout on the current activity with the given Android gravity for its
        /// children, plus ViewGroup.LayoutParams that make it fill its parent. Returns { layout,
        /// params } as local references the caller owns and must delete. It does not attach the
        /// thread, because its callers already run inside delegates posted to the UI thread.
        /// </summary>
        private static IntPtr[] CreateFullScreenViewObject(int gravity)
        {
            IntPtr unityPlayerClass = AndroidJNI.FindClass("com/unity3d/player/UnityPlayer");
            IntPtr fid = AndroidJNI.GetStaticFieldID(unityPlayerClass, "currentActivity", "Landroid/app/Activity;");
            IntPtr activity = AndroidJNI.GetStaticObjectField(unityPlayerClass, fid);

            IntPtr viewClass = AndroidJNI.FindClass("android/widget/RelativeLayout");
            IntPtr mID = AndroidJNI.GetMethodID(viewClass, "<init>", "(Landroid/content/Context;)V");
            jvalue[] args = new jvalue[1];
            args[0].l = activity;
            IntPtr frameLayout = AndroidJNI.NewObject(viewClass, mID, args);

            IntPtr setGravityMethod = AndroidJNI.GetMethodID(viewClass, "setGravity", "(I)V");
            args = new jvalue[1];
            args[0].i = gravity;
            AndroidJNI.CallVoidMethod(frameLayout, setGravityMethod, args);

            IntPtr layoutParamsClass = AndroidJNI.FindClass("android/view/ViewGroup$LayoutParams");
            mID = AndroidJNI.GetMethodID(layoutParamsClass, "<init>", "(II)V");
            args = new jvalue[2];
            args[0].i = -1; //width; - MATCH_PARENT
            args[1].i = -1; //height; - MATCH_PARENT
            // The params are returned, not applied; the caller passes them when adding the layout
            // to a parent.
            IntPtr frameLayoutParams = AndroidJNI.NewObject(layoutParamsClass, mID, args);
            AndroidJNI.DeleteLocalRef(layoutParamsClass);

            AndroidJNI.DeleteLocalRef(viewClass);
            AndroidJNI.DeleteLocalRef(activity);
            AndroidJNI.DeleteLocalRef(unityPlayerClass);

            return new IntPtr[2] { frameLayout, frameLayoutParams };
        }

        /// <summary>
        /// Posts UI-thread work that overlays a full-screen, centred RelativeLayout on the activity
        /// window. It also registers that layout with the Java singleton as the root view, which
        /// SetBannerViewObject later reads back through GetRootView.
        /// </summary>
        private static void SetMainViewObject()
        {
            RunOnJavaUiThread(() => {
                    IntPtr[] bannerViewObject = CreateFullScreenViewObject(17); // CENTER

                    IntPtr unityPlayerClass = AndroidJNI.FindClass("com/unity3d/player/UnityPlayer");
                    IntPtr fid = AndroidJNI.GetStaticFieldID(unityPlayerClass, "currentActivity", "Landroid/app/Activity;");
                    IntPtr activity = AndroidJNI.GetStaticObjectField(unityPlayerClass, fid);

                    IntPtr activityClass = AndroidJNI.FindClass("android/app/Activity");
                    IntPtr getWindowMethod = AndroidJNI.GetMethodID(activityClass, "getWindow", "()Landroid/view/Window;");
                    IntPtr unityWindowObject = AndroidJNI.CallObjectMethod(activity, getWindowMethod, new jvalue[0]);

                    IntPtr windowClass = AndroidJNI.FindClass("android/view/Window");
                    IntPtr addContentViewMethod = AndroidJNI.GetMethodID(windowClass, "addContentView", "(Landroid/view/View;Landroid/view/ViewGroup$LayoutParams;)V");

                    jvalue[] args = new jvalue[2];
                    args[0].l = bannerViewObject[0];
                    args[1].l = bannerViewObject[1];
                    // Window.addContentView adds the layout beside the existing content instead of
                    // replacing it, so the Unity view stays in place underneath.
                    AndroidJNI.CallVoidMethod(unityWindowObject, addContentViewMethod, args);

                    IntPtr adsClass = AndroidJNI.FindClass("com/dortarex/adsystem/AdSystem");
                    IntPtr gtsInstanceMethodID = AndroidJNI.GetStaticMethodID(adsClass, "GetInstance", "()Lcom/dortarex/adsystem/AdSystem;");
                    IntPtr srvMethodID = AndroidJNI.GetMethodID(adsClass, "SetRootView", "(Landroid/widget/RelativeLayout;)V");
                    IntPtr instance = AndroidJNI.CallStaticObjectMethod(adsClass, gtsInstanceMethodID, new jvalue[0]);
                    args = new jvalue[1];
                    args [0].l = bannerViewObject[0];
                    // Hands the same layout to Java as the root view; banner layers are attached
                    // inside it from then on.
                    AndroidJNI.CallVoidMethod(instance, srvMethodID, args);
                    AndroidJNI.DeleteLocalRef(instance);

                    AndroidJNI.DeleteLocalRef(adsClass);
                    AndroidJNI.DeleteLocalRef(windowClass);
                    AndroidJNI.DeleteLocalRef(unityWindowObject);
                    AndroidJNI.DeleteLocalRef(activityClass);
                    AndroidJNI.DeleteLocalRef(activity);
                    AndroidJNI.DeleteLocalRef(unityPlayerClass);
                    // Both references from CreateFullScreenViewObject are deleted here by their
                    // owner; the view itself stays alive because the window now holds it.
                    AndroidJNI.DeleteLocalRef(bannerViewObject[0]);
                    AndroidJNI.DeleteLocalRef(bannerViewObject[1]);
                });
        }

        /// <summary>
        /// Posts UI-thread work that builds one more full-screen layer, a RelativeLayout with
        /// BOTTOM | LEFT gravity, and adds it to the root view. Inside that layer goes a dim.x by
        /// dim.y LinearLayout container, offset pos.x from the left edge and pos.y from the bottom,
        /// which aligns its own children by the packed gravity. The container is then given to Java
        /// through SetBannersLayout.
        /// </summary>
        private static void SetBannerViewObject(Vector2 pos, Vector2 dim, int gravity)
        {
            RunOnJavaUiThread(() => {
                    IntPtr[] bannerViewObject = CreateFullScreenViewObject(83); // BOTTOM | LEFT

                    IntPtr unityPlayerClass = AndroidJNI.FindClass("com/unity3d/player/UnityPlayer");
                    IntPtr fid = AndroidJNI.GetStaticFieldID(unityPlayerClass, "currentActivity", "Landroid/app/Activity;");
                    IntPtr activity = AndroidJNI.GetStaticObjectField(unityPlayerClass, fid);

                    IntPtr bannersClass = AndroidJNI.FindClass("android/widget/LinearLayout");
                    IntPtr mID = AndroidJNI.GetMethodID(bannersClass, "<init>", "(Landroid/content/Context;)V");
                    jvalue[] args = new jvalue[1];
                    args[0].l = activity;
                    IntPtr bannersSocket = AndroidJNI.NewObject(bannersClass, mID, args);

                    // Create layout params {
                    IntPtr relativeLayoutParamsClass = AndroidJNI.FindClass("android/widget/RelativeLayout$LayoutParams");
                    mID = AndroidJNI.GetMethodID(relativeLayoutParamsClass, "<init>", "(II)V");
                    args = new jvalue[2];
                    // Casting the floats to int truncates toward zero: a dim of (320.7, 50.2)
                    // becomes 320 by 50.
                    args[0].i = (int)dim.x;
                    args[1].i = (int)dim.y;
                    IntPtr bannersSocketRelativeLayoutParams = AndroidJNI.NewObject(relativeLayoutParamsClass, mID, args);
                    //} Create layout params

                    // Set margins {
                    IntPtr marginLayoutParamsClass = AndroidJNI.FindClass("android/view/ViewGroup$MarginLayoutParams");
                    // leftMargin and bottomMargin are declared on ViewGroup.MarginLayoutParams,
                    // which RelativeLayout.LayoutParams extends, so field IDs from the superclass
                    // work on this object.
                    IntPtr leftMarginID = AndroidJNI.GetFieldID(marginLayoutParamsClass, "leftMargin", "I");
                    IntPtr bottomMarginID = AndroidJNI.GetFieldID(marginLayoutParamsClass, "bottomMargin", "I");
                    AndroidJNI.SetIntField(bannersSocketRelativeLayoutParams, leftMarginID, (int)pos.x);
                    AndroidJNI.SetIntField(bannersSocketRelativeLayoutParams, bottomMarginID, (int)pos.y);
                    //} Set margins 

                    // Apply layout params to view {
                    IntPtr setLayoutParamsMethod = AndroidJNI.GetMethodID(bannersClass, "setLayoutParams", "(Landroid/view/ViewGroup$LayoutParams;)V");
                    args = new jvalue[1];
                    args[0].l = bannersSocketRelativeLayoutParams;
                    // The params are set before the container is added, because the
                    // single-argument addView further down keeps a child's existing layout params.
                    AndroidJNI.CallVoidMethod(bannersSocket, setLayoutParamsMethod, args);
                    //} Apply layout params to view

                    // Set gravity flags {
                    int bannerGravity = 0;

                    int[] gravityH = new int[4] { 3, 1, 5, 0}; // LEFT, CENTER_HORIZONTAL, RIGHT
                    int[] gravityV = new int[4] { 48, 16, 80, 0}; // TOP, CENTER_VERTICAL, BOTTOM
                    // Bits 0-1 pick the horizontal flag and bits 2-3 the vertical one; index 3 in
                    // either table adds nothing, and higher bits are ignored. For gravity 6: 6 & 3
                    // = 2 gives RIGHT (5) and (6 >> 2) & 3 = 1 gives CENTER_VERTICAL (16), so
                    // bannerGravity is 21.
                    bannerGravity |= gravityH[gravity & 3];
                    bannerGravity |= gravityV[(gravity >> 2) & 3];

                    IntPtr setGravityMethod = AndroidJNI.GetMethodID(bannersClass, "setGravity", "(I)V");
                    args = new jvalue[1];
                    args[0].i = bannerGravity;
                    AndroidJNI.CallVoidMethod(bannersSocket, setGravityMethod, args);
                    //} Set gravity flags

                    IntPtr adsClass = AndroidJNI.FindClass("com/dortarex/adsystem/AdSystem");
                    IntPtr gtsInstanceMethodID = AndroidJNI.GetStaticMethodID(adsClass, "GetInstance", "()Lcom/dortarex/adsystem/AdSystem;");
                    IntPtr instance = AndroidJNI.CallStaticObjectMethod(adsClass, gtsInstanceMethodID, new jvalue[0]);
                    IntPtr gbsMethodID = AndroidJNI.GetMethodID(adsClass, "GetRootView", "()Landroid/widget/RelativeLayout;");
                    // Reads back the layout that SetMainViewObject stored through SetRootView; the
                    // new layer is added to it.
                    IntPtr bannersRootView = AndroidJNI.CallObjectMethod(instance, gbsMethodID, new jvalue[0]);

                    // Add child views {
                    IntPtr viewGroupClass = AndroidJNI.FindClass("android/view/ViewGroup");
                    IntPtr addViewMethod = AndroidJNI.GetMethodID(viewGroupClass, "addView", "(Landroid/view/View;Landroid/view/ViewGroup$LayoutParams;)V");
                    args = new jvalue[2];
                    args[0].l = bannerViewObject[0];
                    args[1].l = bannerViewObject[1];
                    AndroidJNI.CallVoidMethod(bannersRootView, addViewMethod, args);

                    IntPtr viewClass = AndroidJNI.FindClass("android/view/View");
                    IntPtr bringToFrontMethod = AndroidJNI.GetMethodID(viewClass, "bringToFront", "()V");
                    // Raises the new layer above the root view's other children, including layers
                    // added by earlier calls.
                    AndroidJNI.CallVoidMethod(bannerViewObject[0], bringToFrontMethod, new jvalue[0]);

                    addViewMethod = AndroidJNI.GetMethodID(viewGroupClass, "addView", "(Landroid/view/View;)V");
                    args = new jvalue[1];
                    args[0].l = bannersSocket;
                    AndroidJNI.CallVoidMethod(bannerViewObject[0], addViewMethod, args);
                    AndroidJNI.CallVoidMethod(bannersSocket, bringToFrontMethod, new jvalue[0]);
                    //} Add child views

                    IntPtr slbMethodID = AndroidJNI.GetMethodID(adsClass, "SetBannersLayout", "(Landroid/widget/LinearLayout;)V");
                    // args still holds the container from the addView call above, so
                    // SetBannersLayout receives bannersSocket.
                    AndroidJNI.CallVoidMethod(instance, slbMethodID, args);

                    // Deleting these local references does not destroy the views; they stay
                    // attached to the view tree.
                    AndroidJNI.DeleteLocalRef(viewClass);
                    AndroidJNI.DeleteLocalRef(viewGroupClass);
                    AndroidJNI.DeleteLocalRef(bannersRootView);
                    AndroidJNI.DeleteLocalRef(instance);
                    AndroidJNI.DeleteLocalRef(adsClass);
                    AndroidJNI.DeleteLocalRef(marginLayoutParamsClass);
                    AndroidJNI.DeleteLocalRef(bannersSocketRelativeLayoutParams);
                    AndroidJNI.DeleteLocalRef(relativeLayoutParamsClass);
                    AndroidJNI.DeleteLocalRef(bannersSocket);
                    AndroidJNI.DeleteLocalRef(bannersClass);
                    AndroidJNI.DeleteLocalRef(activity);
                    AndroidJNI.DeleteLocalRef(unityPlayerClass);
                    AndroidJNI.DeleteLocalRef(bannerViewObject[0]);
                    AndroidJNI.DeleteLocalRef(bannerViewObject[1]);
                });
        }
    }
}
