/*
 * Logs the player in through Facebook and then Parse, fills in a new Parse user's profile from
 * Facebook data, and reports the result through the static loginSuccess and loginFailed events.
 * Login hooks LoginCallback to userInfoReceived, which links the Facebook ID and token to Parse.
 * CheckUser then waits for Facebook info if no email is known yet, and CheckUserData saves the
 * profile before DoLoginActions refreshes the player and raises the event on the main thread.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Parse;

public class Facebooker
{
	public delegate void LoginEvent();
	public static event LoginEvent loginSuccess;
	public static event LoginEvent loginFailed;

	/// <summary>
	/// With an existing Parse session, the Facebook login and user check start at once, without
	/// calling Login.
	/// </summary>
	public Facebooker() {
        if(ParseUser.CurrentUser != null){
            FacebookDB.Instance.Login(CheckUser);
            Singleton<Player>.Instance.UpdatePlayerFromServer();
        }
    }

	void DoLoginActions() {
		FacebookDB.CallOnMainThread(delegate() {
			Singleton<Player>.Instance.UpdatePlayerFromServer();
            
			if(loginSuccess != null) {
				loginSuccess();
			}
		});
	}
	
	void DoFailedLoginActions() {
		FacebookDB.CallOnMainThread(delegate() {
			Logger.Error("The username/password combination was incorrect");

			if(loginFailed != null) {
				loginFailed();	
			}
		});
	}
	
	void CheckUserData (Dictionary<string, object> info) {
		// Removes itself first so a later info request doesn't run the profile setup again.
		FacebookDB.InfoRequestSucceeded -= CheckUserData;
        
		// Only a user with no email gets the Facebook fields copied and pro set to false. A failed
		// save is only logged, and login still goes ahead.
		if(string.IsNullOrEmpty(ParseUser.CurrentUser.Email)){
			ParseUser.CurrentUser.Email = FacebookDB.Instance.Email;
			ParseUser.CurrentUser["firstName"] = FacebookDB.Instance.FirstName;
			ParseUser.CurrentUser["lastName"] = FacebookDB.Instance.LastName;
			ParseUser.CurrentUser["fbLink"] = FacebookDB.Instance.Link;
			ParseUser.CurrentUser["gender"] = FacebookDB.Instance.Gender;
			ParseUser.CurrentUser["locale"] = FacebookDB.Instance.Locale;
			ParseUser.CurrentUser["timezone"] = FacebookDB.Instance.Timezone;
			ParseUser.CurrentUser["pro"] = false;
			ParseUser.CurrentUser.SaveAsync().ContinueWith(t => {
				// Handle the possible exceptions
				if(t.Exception != null) {
					Logger.Log(t.Exception);
				}
				DoLoginActions();
			});
		} else {
			DoLoginActions();
		}
	}

	void CheckUser(string dummy = "") {
		if(string.IsNullOrEmpty(FacebookDB.Instance.Email)) {
			FacebookDB.InfoRequestSucceeded += CheckUserData;
		} else {
			CheckUserData(null);
		}
	}
	
	public void Login() {
		FacebookDB.Instance.userInfoReceived += LoginCallback;
		FacebookDB.Instance.Login(null);
	}
	
	void LoginCallback(string error) {
		FacebookDB.Instance.userInfoReceived -= LoginCallback;
		// An error string ends the flow here, and neither login event is raised.
		if(!string.IsNullOrEmpty(error)) {
			return;	
		}
		// Any exception, fault or cancellation from the Parse login raises loginFailed; success
		// goes on to the user check.
		ParseFacebookUtils.LogInAsync(FacebookDB.Instance.FacebookID, FacebookDB.Instance.AccessToken, DateTime.Now).ContinueWith(t => {
			// Handle the possible exceptions
			if(t.Exception != null) {
				DoFailedLoginActions();
				return;
			}
			
			// Check the results
			if(t.IsFaulted || t.IsCanceled) {
				DoFailedLoginActions();
			} else {
                CheckUser();
			}
		});	
	}
}
