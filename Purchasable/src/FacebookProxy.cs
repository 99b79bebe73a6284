/*
 * Wraps the Facebook Unity SDK behind static members for start-up, login and logout, reading the
 * signed-in user's name, email, gender and friends, canvas payments and app requests.
 * InitializePlugin runs after the first scene loads. When settings allow it, InitializePlugin may
 * first subscribe a friends-and-name fetch to OnFacebookLogin and then calls Init. Init clears the
 * cached user data and starts FB.Init, whose callback can call Login before raising
 * OnFacebookInitComplete. Login requests the permissions in Scope, raises OnFacebookLogin and then
 * runs OnAfterLogin for optional name and email fetches. The cached name, email and friend list
 * are shared static state that OnInitStaticVariables resets at init and logout.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;

public static class FacebookProxy
{
	/// <summary>
	/// One friend from the Graph friends list, with a picture that GetFriends may download later.
	/// </summary>
	public class FacebookFriend
	{
		public string 	ID;
		public string 	Name;
		public Texture2D Image;
        private Sprite sprite;

        public Sprite Sprite {
            get {
                // Built on the first read after Image is set and then cached, so assigning a
                // different Image later still returns the first sprite.
                if(sprite == null && Image) {
                    sprite = Sprite.Create(
                        Image,
                        new Rect( 0, 0, Image.width, Image.height ),
                        new Vector2( 0.5f, 0.5f )
                    );
                }  
                return sprite;
            }
        }
    }

	/// <summary>
	/// Every event starts with an empty delegate, so each can be raised without a null check.
	/// </summary>
	public static event Action OnFacebookInitComplete = delegate{};
	public static event Action<IResult> OnFacebookLogin = delegate{};
	public static event Action OnFacebookLogout = delegate{};
	public static event Action OnFacebookNameReceived = delegate{};
	public static event Action<string> OnFacebookEmailReceived	 = delegate{};

	static string currentName = string.Empty;
	public static string CurrentName {
		get {
			return currentName;
		}
		set {
			currentName = value;
		}
	}

	static string currentEmail;
	public static string CurrentEmail {
		get {
			return currentEmail;
		}
		set {
			currentEmail = value;
		}
	}

	public static List<FacebookProxy.FacebookFriend> Friends;

	/// <summary>
	/// Builds a new array on each read; the friends permission is added only when friends are
	/// fetched after login.
	/// </summary>
	public static string[] Scope
	{
		get {
			if(Loader<FacebookProxySettings>.Instance.GetFriendsAfterLogin)
				return new string[]{ "public_profile", "email", "user_friends" };
			else
				return new string[]{ "public_profile", "email" };
		}
	}

	public static int OnFacebookLoginCount {
		get {
			// Includes the empty placeholder delegate, so one real subscriber gives a count of 2.
			return OnFacebookLogin.GetInvocationList().Length;
		}
	}		

	/// <summary>
	/// Given to FB.Init as its hide-Unity callback; the flag is ignored.
	/// </summary>
	public static void OnHideUnity (bool param) 
	{
		
	}



	[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
	public static void InitializePlugin()
	{
		Debug.Log( "FacebookProxy: InitializePlugin: " + Loader<FacebookProxySettings>.Instance.Allowed + 
			" " + Loader<FacebookProxySettings>.Instance.Enabled);

		if (Loader<FacebookProxySettings>.Instance.Allowed)
		{
			// Subscribed before Init so the handler is in place if the init callback logs in
			// straight away.
			if( Loader<FacebookProxySettings>.Instance.GetFriendsAfterLogin )
			{				
				OnFacebookLogin += delegate(Facebook.Unity.IResult result) {
					// The event also fires after failed or cancelled logins, hence the check.
					if( IsLoggedIn )
					{
						GetFriends(true);
						// If GetNameAfterLogin is also set, OnAfterLogin requests the name a
						// second time.
						GetCurrentUserName();
					}
				};
			}

			Init();
		}
	}

	public static bool IsInitialized
	{
		get{ 
			return 
			#pragma warning disable CS0618 // Type or member is obsolete
				FB.IsInitialized; 
			#pragma warning restore CS0618 // Type or member is obsolete
		}
	}

	public static bool IsLoggedIn
	{
		get{ 
			return FB.IsLoggedIn; 
		}
	}

	/// <summary>
	/// True only while a LogInWithReadPermissions request is pending; Login returns early during
	/// that time.
	/// </summary>
	public static bool IsLoggingIn
	{
		get;
		set;
	}

	public static void Init()
	{
		Debug.Log("Facebook Plugin Init Was Called! IsInitialized: " + FacebookProxy.IsInitialized);
		// Start Facebook if has not been started already
		if (!FacebookProxy.IsInitialized) 
		{
			// Initialize the Facebook SDK
			Debug.Log("Calling FB Init");
			// Clears cached user data before the SDK starts; this runs only when the SDK is not
			// yet initialized.
			OnInitStaticVariables();
			FB.Init(delegate()
				{
					Debug.Log("Facebook Plugin Init Ended");
					// Login is called before OnFacebookInitComplete is raised, so init subscribers
					// run once the login request has started.
					if (Loader<FacebookProxySettings>.Instance.InitAndLogin)
					{
						Login();
					}

					OnFacebookInitComplete();
				}, 
				OnHideUnity);

			Debug.Log("Calling FB Init End");
		}

		Debug.Log("IsInitialized: " + FacebookProxy.IsInitialized);
	}

	public static void Login()
	{		
		Debug.Log("Facebook Plugin Login Was Called: " + FB.IsLoggedIn);
		// Drops repeated calls while a login dialog is open; no event is raised for them.
		if (IsLoggingIn) 
		{
			return;
		}
		
		if (!FB.IsLoggedIn) 
		{
			IsLoggingIn = true;
			Debug.Log("Trying to log in");
			FB.LogInWithReadPermissions(Scope, delegate(ILoginResult result)
				{
					Debug.Log("Facebook Plugin Login Ended.  Forwarding actions: " + OnFacebookLoginCount);
					IsLoggingIn = false;
					Debug.Log(result.Error);
					Debug.Log(result.RawResult);
					// Raised whether the login succeeded, failed or was cancelled, so subscribers
					// must check IsLoggedIn themselves.
					OnFacebookLogin(result);									
					OnAfterLogin();

					if (!FB.IsLoggedIn) 
					{
						var warning = new Warning ();
						// Shows the SDK error text, or a fixed fallback when Error is null, as
						// with a cancelled login.
						warning.AddLine(result.Error ?? "Unkown error");
						warning.AddButton("Close", delegate () {
						});
						WarningGUI.Show (warning);
					}
				});
		} 
		else 
		{
			IsLoggingIn = false;
			Debug.Log("Already Logged in. Forwarding actions: " + OnFacebookLoginCount);
			// Subscribers get a null result on this path and must handle it.
			OnFacebookLogin(null);
			OnAfterLogin();
		}
	}

	public static void OnAfterLogin()
	{
		if (FB.IsLoggedIn) 
		{	
			if(Loader<FacebookProxySettings>.Instance.GetNameAfterLogin)
			{
				GetCurrentUserName();
			}

			if (Loader<FacebookProxySettings>.Instance.GetEmailAfterLogin) 
			{
				GetCurrentEmail();
			}
		}
	}

	public static void Logout()
	{			
		Debug.Log("Facebook Plugin Logout Was Called: " + FB.IsLoggedIn);
		// When not logged in, nothing is cleared and OnFacebookLogout is not raised.
		if (FB.IsLoggedIn) 
		{
			Debug.Log("Trying to log out");
			FB.LogOut();
			OnInitStaticVariables();
			OnFacebookLogout();
		} 
		else 
		{
			Debug.Log("Not Logged in no need to log out. Forwarding actions: " + OnFacebookLoginCount);
		}			
	}

	public static void OnInitStaticVariables()
	{
		CurrentEmail = string.Empty;
		CurrentName = string.Empty;
		// The list is emptied in place rather than replaced, so callers holding a reference see it
		// empty; a null list stays null.
		if(Friends != null)
		{			
			Friends.Clear();
		}
	}

	public static void GetCurrentUserName()
	{
		FB.API("me?fields=name", HttpMethod.GET, delegate(IGraphResult result){
			object value;
			string currentName;
			// A failed request or a missing field leaves the name empty, but the event is still
			// raised.
			if(result.ResultDictionary != null && result.ResultDictionary.TryGetValue("name", out value))
			{				
				currentName = (string)value;
			}
			else
			{
				currentName = string.Empty;
			}
			CurrentName = currentName;
            // Also copies the name into the global user name.
            Global.UserName = CurrentName;
			OnFacebookNameReceived();
		}, null);
	}

	public static void GetCurrentUserGender(Action<string> callback)
	{
		FB.API("me?fields=gender", HttpMethod.GET, delegate(IGraphResult result){			
			object value;
			string val;
			if(result.ResultDictionary != null && result.ResultDictionary.TryGetValue("gender", out value))
			{				
				val = (string)value;
			}
			else
			{
				val = string.Empty;
			}
			// The callback is invoked on every response, with an empty string when the field is
			// absent.
			callback(val);
		}, null);
	}

	public static void GetCurrentEmail()
	{
		FB.API("me?fields=email", HttpMethod.GET, delegate(IGraphResult result){
			object value;
			string currentEmail;
			if(result.ResultDictionary != null && result.ResultDictionary.TryGetValue("email", out value))
			{				
				currentEmail = (string)value;
			}
			else
			{
				currentEmail = string.Empty;
			}
			CurrentEmail = currentEmail;
			// Raised even when no email came back, with an empty string.
			OnFacebookEmailReceived(CurrentEmail);
		}, null);
	}		

	public static void GetFriends(bool needPicture = true, Action OnFinish = null)
	{
		// When not logged in, only an error is logged and OnFinish is never called.
		if (FB.IsLoggedIn) 
		{
			FB.API("me/friends", HttpMethod.GET, delegate(IGraphResult result){    
				// Expects "data", when present, to be a list of dictionaries. Any other shape
				// throws inside the callback.
				object data;
				// On a failed request OnFinish is called once and Friends keeps its previous
				// value.
				if (result.ResultDictionary == null || !result.ResultDictionary.TryGetValue("data", out data))
				{
					Debug.LogError("GetFriends: " + result.Error);
					if (OnFinish != null)
					{
						OnFinish();
					}
					return;
				}
				var dictionary = (List<System.Object>)data;    
				// Replaces the list rather than clearing it; each entry must carry "id" and "name"
				// or the cast or lookup throws.
				Friends = new List<FacebookProxy.FacebookFriend>();
				for(int i = 0, imax = dictionary.Count; i < imax; i++ )
				{
					var obj = (Dictionary<string, System.Object>)dictionary[i];
					Friends.Add(new FacebookProxy.FacebookFriend(){
						ID = (string)obj["id"],
						Name = (string)obj["name"],
					});
				}

				// OnFinish then runs once per finished picture request plus once below; with 3
				// friends it runs 4 times, the first usually before any picture has arrived.
				if (needPicture)
				{
					for (int i = 0, imax = Friends.Count; i < imax; i++)
					{
						// Copies the loop index so each download callback writes to its own
						// friend.
						var _i = i;
						NetworkController.GET("https://graph.facebook.com/" + Friends[i].ID + "/picture?type=large", delegate(bool b, WWW www) 
							{
								// A failed download leaves Image null but still triggers OnFinish.
								if (b)
								{
									Friends[_i].Image = www.texture;
									Debug.Log(Friends[_i].Name + " image done!");
								}

								if (OnFinish != null)
								{
									OnFinish();
								}
							});
					}
				}

				if (OnFinish != null) 
				{
					OnFinish();
				}
			 }, null );
		} 
		else 
		{
			Debug.LogError("GetFriends: Not logged in yet.");
		}
	}
		
	/// <summary>
	/// Three request action names: send, askfor and turn.
	/// </summary>
	public enum ShareActionEnum 
	{
		send,
		askfor,
		turn,
	}

	public static void Pay(string productID, FacebookDelegate<IPayResult> buyResultDelegate = null)
	{
		FacebookDelegate<IPayResult> realDelegate = buyResultDelegate;
		// Always buys a quantity of 1 with the "purchaseitem" action; all other payment options
		// are left null.
		FB.Canvas.Pay(productID, "purchaseitem", 1, null, null, null, null, null, realDelegate);
	} 

	public static void Invite( string message, FacebookDelegate<IAppRequestResult> callback = null ) 
	{
		// Sends a plain app request with only the message; recipients, filters, exclusions, data
		// and title are left null.
		FB.AppRequest(
			message,
			null,
			null,
			null,
			null,
			null,
			null,
			callback);
	}	

	/// <summary>
	/// Same as the message-only request, but also forwards a limit on the number of recipients.
	/// </summary>
	public static void Invite(string message, int? maxRecepient, FacebookDelegate<IAppRequestResult> callback = null ) 
	{
		FB.AppRequest(
			message,
			null,
			null,
			null,
			maxRecepient,
			null,
			null,
			callback);
	}

	/// <summary>
	/// Adds a title; the default empty title is forwarded as-is.
	/// </summary>
	public static void Invite(string message, int? maxRecepient = null, string title = "", FacebookDelegate<IAppRequestResult> callback = null ) 
	{
		FB.AppRequest(
			message,
			null,
			null,
			null,
			maxRecepient,
			null,
			title,
			callback);
	}

	/// <summary>
	/// Forwards message, recipient limit, data and title; a default empty string is sent for each
	/// of data and title.
	/// </summary>
	public static void Invite( string message, int? maxRecepient = null, string title = "", string data = "", FacebookDelegate<IAppRequestResult> callback = null ) 
	{
		FB.AppRequest(
			message,
			null,
			null,
			null,
			maxRecepient,
			data,
			title,
			callback);
	}

	public static void AskFor( string message, string objectID, int? maxRecepient, FacebookDelegate<IAppRequestResult> callback = null ) 
	{
		// Uses the ask-for action type with the given object id, and leaves recipients and filters
		// null.
		FB.AppRequest(
			message,
			OGActionType.ASKFOR,
			objectID,
			null,
			null,
			maxRecepient,
			null,
			null,
			callback);
	}

	public static void AskFor( string message, string objectID, int? maxRecepient, string data, FacebookDelegate<IAppRequestResult> callback = null ) 
	{
		// Like the ask-for request above, but also forwards the data string.
		FB.AppRequest(
			message,
			OGActionType.ASKFOR,
			objectID,
			null,
			null,
			maxRecepient,
			data,
			null,
			callback);
	}


	public static void AskFor( string message, string objectID, int? maxRecepient = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null ) 
	{
		// Also forwards a title; data and title default to empty strings, not null.
		FB.AppRequest(
			message,
			OGActionType.ASKFOR,
			objectID,
			null,
			null,
			maxRecepient,
			data,
			title,
			callback);
	}

	public static void Send( string message, string objectID, int? maxRecepient, FacebookDelegate<IAppRequestResult> callback = null ) 
	{
		// Same request shape as AskFor, but with the send action type.
		FB.AppRequest(
			message,
			OGActionType.SEND,
			objectID,
			null,
			null,
			maxRecepient,
			null,
			null,
			callback);
	}

	public static void Send( string message, string objectID, int? maxRecepient, string data, FacebookDelegate<IAppRequestResult> callback = null ) 
	{
		// Like the send request above, but also forwards the data string.
		FB.AppRequest(
			message,
			OGActionType.SEND,
			objectID,
			null,
			null,
			maxRecepient,
			data,
			null,
			callback);
	}

	public static void Send( string message, string objectID, int? maxRecepient = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null ) 
	{
		// Also forwards a title; data and title default to empty strings.
		FB.AppRequest(
			message,
			OGActionType.SEND,
			objectID,
			null,
			null,
			maxRecepient,
			data,
			title,
			callback);
	}

}
