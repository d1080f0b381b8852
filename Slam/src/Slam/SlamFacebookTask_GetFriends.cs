/*
 * Fetches the user's Facebook friends list as a task. OnEnter starts a coroutine that waits for
 * the end of the frame and then sends a Graph API GET request. The callback stores the results
 * through Manager.Friends and sets returnFlag. Update returns that flag, which stays false until
 * the callback has run. OnExit passes successFlag to the optional completion callback.
 */
using UnityEngine;
using Facebook.Unity;
using System.Collections;
using System.Collections.Generic;

namespace Slam
{
    public class SlamFacebookTask_GetFriends : SlamFacebookTask
    {
        /// <summary>
        /// Only the request callback sets this, so it is still false if OnExit runs before a
        /// response arrives.
        /// </summary>
        private bool successFlag = false;
        private string friendsURL = "/me/friends?fields=name,id";

        public SlamFacebookTask_GetFriends (SlamFacebookManager manager, OnTaskComplete callback = null) : base (manager, callback)
        {
            taskName = "SlamFacebookTask_GetFriendsState";
        }

        public override void OnEnter ()
        {
            CustomUtility.Log ("OnEnter:" +  taskName);

            SlamGame.Instance.LaunchCoroutine (GetFriends);
        }

        public override bool Update ()
        {
            return returnFlag;
        }

        public override void OnExit ()
        {
            CustomUtility.Log ("OnExit: " + taskName);

            if (taskCompleteCallback != null)
                taskCompleteCallback (successFlag);
        }
    
        //Calls Facebook API to get friends list.
        IEnumerator GetFriends ()
        {
            yield return new WaitForEndOfFrame ();

            FB.API (friendsURL, HttpMethod.GET, GetFriendsCallback);
        }

        private void GetFriendsCallback (IGraphResult result)
        {
            // A result counts as a success only if it has no error text and was not cancelled;
            // only then is its dictionary handed to Manager.Friends.
            if (string.IsNullOrEmpty (result.Error) && !result.Cancelled)
            {
                successFlag = true;

                IDictionary<string, object> dict = result.ResultDictionary;
                Manager.Friends.SetFriends (dict);
            }
            else
            {
                successFlag = false;
                CustomUtility.Log ("Friends request failed: " + result.Error);
            }

            // This is set on both outcomes, so Update reports the task as finished whether or not
            // the request succeeded.
            returnFlag = true;
        }
    }
}
