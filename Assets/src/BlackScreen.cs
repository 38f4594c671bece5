/*
 * Each frame, fades the sprite's alpha toward 1 or 0 through a four-state machine driven by two
 * one-shot flags, and raises OnShowed once full black is reached. It also has two static helpers:
 * one collects the app's signing certificate bytes through the Android Java bridge, the other
 * turns bytes into an MD5 hex string.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

// A black sprite over the battle: showFlag fades it in (then OnShowed), hideFlag fades it out, each in
// showhideSpeed seconds. The scene starts behind it.
public class BlackScreen : MonoBehaviour
{
    public enum States { hided, showing, showed, hiding }

    public tk2dSprite sprite;
    public bool showFlag;
    public bool hideFlag;
    public float showhideSpeed = 0.5f;
    public States state = States.showed;
    public event Action OnShowed;

    void Update()
    {
        // Each flag is cleared as soon as it is read, so setting it causes one transition; if both
        // are set in the same frame, hiding wins because it is checked second.
        if (showFlag)
        {
            showFlag = false;
            state = States.showing;
        }
        if (hideFlag)
        {
            hideFlag = false;
            state = States.hiding;
        }
        if (state != States.showing && state != States.hiding)
        {
            return;
        }
        Color c = sprite.color;
        // Alpha moves by deltaTime divided by showhideSpeed each frame, so from 0 with a speed of
        // 0.5 it reaches 1 in half a second.
        c.a = Mathf.MoveTowards(c.a, state == States.showing ? 1 : 0, Time.deltaTime / showhideSpeed);
        sprite.color = c;
        if (c.a == 1 && state == States.showing)
        {
            state = States.showed;
            if (OnShowed != null)
            {
                OnShowed();
            }
        }
        else if (c.a == 0 && state == States.hiding)
        {
            state = States.hided;
        }
    }

    // The app's signing certificates, as the device's package manager gives them.
    public static byte[] GSH()
    {
        using (AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject info = activity.Call<AndroidJavaObject>("getPackageManager").Call<AndroidJavaObject>("getPackageInfo", activity.Call<string>("getPackageName"), 64);
            List<byte> bytes = new List<byte>();
            foreach (AndroidJavaObject signature in info.Get<AndroidJavaObject[]>("signatures"))
            {
                // Every signature's bytes are appended in order into one array.
                bytes.AddRange(signature.Call<byte[]>("toByteArray"));
            }
            return bytes.ToArray();
        }
    }

    public static string ComputeHash(byte[] data)
    {
        using (MD5 md5 = MD5.Create())
        {
            StringBuilder hex = new StringBuilder();
            foreach (byte b in md5.ComputeHash(data))
            {
                // Two lowercase hex digits per byte give a 32-character string for MD5's 16 bytes.
                hex.Append(b.ToString("x2"));
            }
            return hex.ToString();
        }
    }
}
