/*
 * Wraps the Facebook Unity SDK for the game: it covers initialization, login with read
 * permissions, sending the user's id and email to the game server through SocketServerLink,
 * logout, and feed shares built from localized text. There are two paths to the server, and both
 * end in OnLoggedIn. Init leads to OnInitComplete when a session already exists, and LogIn leads
 * to LoginCallback. OnLoggedIn sends a Graph API request, and OnUserDataLoaded passes the reply
 * on. The facebookreward flag is set by a server event subscribed in Awake, and it stops the
 * registration calls. On platforms other than iOS and Android, Init and LogIn return at once and
 * IsAuth reports true.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;

using Facebook.Unity;

public class SAFacebook :  MonoBehaviour {
	public delegate void OnEventDgt();
	/// <summary>
	/// OnLogout is raised by LogOut after the SDK logout, and OnPostEvent by OnPost when a share
	/// returns no error; both are checked for null before being invoked.
	/// </summary>
	public OnEventDgt OnLogout, OnPostEvent;
	
	/// <summary>
	/// Instance_ is the public handle set in Awake, while Current records which object
	/// AwakeInternal keeps across scene loads.
	/// </summary>
	private static SAFacebook Instance_;
	private static SAFacebook Current;
	
	static public SAFacebook Instance {
		get	{
			return Instance_;
		}
	}
	
	public  bool IsAuth	{
		get	{
			// Off iOS and Android, Init never starts the SDK, so the user counts as authorized
			// there.
			if(!NativePlugin.IsIOS() && !NativePlugin.IsAndroid()) return true;
			return FB.IsLoggedIn;
		}
	}
	
	public bool facebookreward                      = false;
	private bool _isAuthInProgress					= false;		// YES - if authorization is in progress
    
	public  bool IsAuthInProgress {
		get	{
			return _isAuthInProgress;
		}
	}	
	 /// <summary>
	 /// The first object is kept across scene loads; a later, different object destroys the earlier
	 /// object's GameObject and takes its place, so the newest one survives.
	 /// </summary>
	 private void AwakeInternal(){
        if (Current == null)
        {			
            DontDestroyOnLoad(gameObject);
            Current = this;
        }
        else if (Current != this)
        {
            DestroyImmediate(Current.gameObject);
            Current = this;			
            DontDestroyOnLoad(gameObject);
        }
    }
	
	void Awake(){
		AwakeInternal();
		
		// Reassigned on every Awake, so it follows the most recently awakened object.
		Instance_ = GetComponent<SAFacebook>();

		// Once the server raises this event, OnLoggedIn stops sending the login and registration
		// calls.
		SocketServerLink.Instance.OnFacebookReward += OnFacebookReward;
	}
	
	public void Init(){
		if(!NativePlugin.IsIOS() && !NativePlugin.IsAndroid()) return;
		// OnInitComplete runs when the SDK has finished initializing; no hide-unity handler is
		// passed.
		FB.Init(OnInitComplete, null);
	}
	
	public void OnInitComplete(){
		// Logs an app activation, then picks up an existing session without prompting the user.
		FB.ActivateApp();
		
    	if (FB.IsLoggedIn){
			if (SniperArena.APP_DEBUGMODE) Debug.Log("Facebook - already logged in");
			OnLoggedIn();
    	}
    }

	void OnApplicatiobPause(bool pause){
		// Logs an app activation when called with pause set to false.
		if(!pause)FB.ActivateApp();
    }
    
	public void LogIn(){
		if(!NativePlugin.IsIOS() && !NativePlugin.IsAndroid()) return;
		// LoginCallback clears this flag whatever the result, including a cancelled login.
		_isAuthInProgress = true;
		FB.LogInWithReadPermissions(new string[]{"email","public_profile", "user_friends"}, LoginCallback);
	}
	
	void LoginCallback(ILoginResult result){
		Debug.Log("Logincallback: " + result.RawResult);
		
		// The check reads the SDK state rather than the result, so a failed or cancelled login
		// only clears the progress flag.
		if (FB.IsLoggedIn){
			OnLoggedIn();
		}
		_isAuthInProgress = false;
	}

	void OnLoggedIn() {
		Debug.Log("OnLoggedIn");
		
		// Until the server's reward notice arrives, every login also tells the server and logs the
		// registration app event.
		if(!facebookreward){
			SocketServerLink.Instance.FacebookLogin();
			FB.LogAppEvent("fb_mobile_complete_registration", 0f);
		}
		
		// Requests only the id and email fields, which OnUserDataLoaded forwards to the server.
		FB.API("/me?fields=id,email", HttpMethod.GET, OnUserDataLoaded);
    }
	
	private void OnUserDataLoaded(IGraphResult result) {
        Debug.Log("APICallback");
        if (result.Error != null) {
            Debug.Log(result.Error);
        }
        else {			
			try{
		        Debug.Log("Result: " + result.RawResult);
				// Either the cast or a missing key, for example email when that permission was
				// declined, throws here; the catch logs it and the server is not updated.
				var dictionary = (Dictionary<string, object>)result.ResultDictionary;
				SocketServerLink.Instance.UpdateFacebookData(dictionary["email"].ToString(), dictionary["id"].ToString());
			} catch(Exception e) {
				Debug.Log(e.Message + e.Source + e.StackTrace);
				if(SniperArena.SOCKET_DEBUGMODE)Debug.LogWarning("UpdateFacebookData error, meaby userInfo is not set");
			} 
        }
    }
	
	private void OnPostFailed(){
		if(SniperArena.APP_DEBUGMODE)Debug.LogWarning("Oops, facebook post error");
	}
	
	/// <summary>
	/// Used only by PostStaminaMessage; the other posts give no callback.
	/// </summary>
	private void OnPost(IShareResult result){
		Debug.Log("Text:" + result.RawResult);
		if (result.Error == null){
			if( OnPostEvent != null){
				Debug.Log("OnPostEvent");
				OnPostEvent();
			}			
		} else{
			Debug.LogWarning("FB Error: " + result.Error);
		}
	}
	
	private void OnFacebookReward()
	{
		// Nothing in this class resets the flag, so it lasts for the object's lifetime.
		facebookreward = true;
	}
	
    private void OnInit() {
    	if (FB.IsLoggedIn) {
			if (SniperArena.APP_DEBUGMODE) Debug.Log("Facebook user Login == true");
    	} else {
    		if (SniperArena.APP_DEBUGMODE) Debug.Log("Facebook user Login == false");
    	}
    }
	
    public void LogOut() {
		FB.LogOut();
		Debug.Log("Facebook user Login == false");
		if(OnLogout != null)OnLogout();
    }
	
	public void PostStaminaMessage(){
		Debug.Log("PostStaminaMessage");
	    Uri linkUri = new Uri(SniperArena.PLAYMARKETLINK);
        // Shares the store link with a localized name, caption and description and the game logo;
        // OnPost raises OnPostEvent on success.
        FB.FeedShare(string.Empty,// toId
                     linkUri, // link
                     Localization.GetTranslationForWord(Localization.GetWord("FACEBOOK_STAMINA_NAME")), // linkName
                     Localization.GetTranslationForWord(Localization.GetWord("FACEBOOK_STAMINA_CAPTION")), // linkCaption
                     Localization.GetTranslationForWord(Localization.GetWord("FACEBOOK_STAMINA_DESCRIPTION")), // linkDescription
                     new Uri(SniperArena.FILESERVERADRESS + "/design/images/SniperArenaLogo.png"), // picture
                     string.Empty, // mediaSource
                     OnPost );
	}
	
	public void PostLevelUpMessage(){
	    Uri linkUri = new Uri(SniperArena.PLAYMARKETLINK);
        FB.FeedShare(string.Empty,// toId
                     linkUri, // link
					 Localization.GetTranslationForWord(Localization.GetWord("FACEBOOK_LEVELUP_NAME")), // linkName
                     Localization.GetTranslationForWord(Localization.GetWord("FACEBOOK_LEVELUP_CAPTION")), // linkCaption
                     string.Format(Localization.GetTranslationForWord(Localization.GetWord("FACEBOOK_LEVELUP_DESCRIPTION")), Experience.GetLevel(Experience.Value)), // linkDescription
                     new Uri(SniperArena.FILESERVERADRESS + "/design/images/SniperArenaLogo.png"), // picture
                     string.Empty); // mediaSource
	}
	
	public void PostQuestCompleteMessage(string description){
	    Uri linkUri = new Uri(SniperArena.PLAYMARKETLINK);
        FB.FeedShare(string.Empty,// toId
                     linkUri, // link
					 Localization.GetTranslationForWord(Localization.GetWord("FACEBOOK_QUEST_COMPLETE_NAME")), // linkName
                     Localization.GetTranslationForWord(Localization.GetWord("FACEBOOK_LEVELUP_CAPTION")), // linkCaption
                     description, // linkDescription
                     new Uri(SniperArena.FILESERVERADRESS + "/design/images/SniperArenaLogo.png"), // picture
                     string.Empty); // mediaSource
	}
	
	public void PostRankUpMessage(){
	    Uri linkUri = new Uri(SniperArena.PLAYMARKETLINK);
        FB.FeedShare(string.Empty,// toId
                     linkUri, // link
                     Localization.GetTranslationForWord(Localization.GetWord("FACEBOOK_RANKUP_NAME")), // linkName
                     Localization.GetTranslationForWord(Localization.GetWord("FACEBOOK_RANKUP_CAPTION")), // linkCaption
                     string.Format(Localization.GetTranslationForWord(Localization.GetWord("FACEBOOK_RANKUP_DESCRIPTION")), Localization.GetTranslationForWord(Localization.GetWord(Title.GetName(Rankpoints.Value))).ToUpper()), // linkDescription
                     new Uri(SniperArena.FILESERVERADRESS + "/design/images/SniperArenaLogo.png"), // picture
                     string.Empty); // mediaSource
	}
	
	public void PostBattleScreenshot(){
		Debug.Log("PostBattleScreenshot");

		// The name is the MD5 hash of the device id, an underscore, and the Unix time in seconds,
		// so two posts from one device in the same second get the same name.
		string fileNameString = SAUser.DEVICE_ID;
		using(MD5 md5Hash = MD5.Create())
		{
			fileNameString = SAMD5Hash.GetMd5Hash(md5Hash, fileNameString);
		}
		fileNameString = fileNameString + "_" + Util.GetUTCUnixTimeSecsLikeInt().ToString();
		StartCoroutine(UploadScreenshot(fileNameString, SniperArena.FILESERVERADRESS + "/screenshot/index/"));
	}

	IEnumerator UploadScreenshot(string filename, string uploadURL)
	{
		// Waits until rendering finishes so the screenshot shows the completed frame.
		yield return new WaitForEndOfFrame();
		byte[] snap = NativePlugin.TakeScreenshot();
        WWWForm postForm = new WWWForm();
        postForm.AddBinaryData("screenshot", snap, filename, "image/png");

        WWW upload = new WWW(uploadURL, postForm);
        // Suspends the coroutine until the upload request completes.
        yield return upload;
        
        // The view link and picture URL use the same file name that was sent in the form.
        Uri linkUri = new Uri(SniperArena.FILESERVERADRESS + "/screenshot/view/?id=" + filename);
        FB.FeedShare(string.Empty,// toId
                     linkUri, // link
                     Localization.GetTranslationForWord(Localization.GetWord("FACEBOOK_BATTLE_NAME")), // linkName
                     Localization.GetTranslationForWord(Localization.GetWord("FACEBOOK_BATTLE_CAPTION")), // linkCaption
                     Localization.GetTranslationForWord(Localization.GetWord("FACEBOOK_BATTLE_DESCRIPTION")), // linkDescription
                     new Uri(SniperArena.FILESERVERADRESS + "/files/screenshots/" + filename + ".png"), // picture
                     string.Empty, // mediaSource
                     null);
        
		// The upload result is only logged; the share above has already been sent either way.
		if (upload.error == null)
		{
			if(SniperArena.APP_DEBUGMODE)Debug.Log("Upload done :" + upload.text);
		}
		else
		{
			if(SniperArena.APP_DEBUGMODE)Debug.Log("Error during upload: " + upload.error);
		}
	}
}
