/*
 * Wraps two Facebook SDK sharing actions. The invite class sends a mobile app invite from its
 * constructor, only for users flagged as using a Facebook ID, and does nothing with the result.
 * The share class stores a caption and description; ShareLink then posts a fixed link and image
 * and reports true or false to the caller's callback.
 */
using UnityEngine;
using Facebook.Unity;
using System;

/** ******** SlamFacebookPost.cs ********
 **  Description: Controls posts made to user's facebook feed
 *********************** **/

namespace Slam
{
    public class SlamFacebookPost_Invite
    {
        // These links are necessary to get the gamer to install the game
        private string appLinkURL = "https://apps.example/app/id000000000";
        private string appImageURL = "https://images.example/icon_512.png";

        public SlamFacebookPost_Invite(SlamFacebookUser user, string description, string caption, string friendID)
        {
            // Users without a Facebook ID get no invite.
            if ( user.IsUsingFacebookID )
            {
                FB.Mobile.AppInvite(  new Uri(appLinkURL), new Uri(appImageURL), AppInviteCallback);
            }
        }

        void AppInviteCallback (IAppInviteResult result) 
        {
        }
    }

    public class SlamFacebookPost_Share
    {
        /// <summary>
        /// This is overwritten on each ShareLink call, so ShareLinkCallback always reports to the
        /// most recently supplied callback.
        /// </summary>
        private Action<bool> shareCallback = null;
        private string contentURL = "http://www.game-site.example/";
        private string imageURL = "https://www.game-site.example/images/icon_256.png";
        private string caption = string.Empty;
        private string description = string.Empty;

        public SlamFacebookPost_Share(string fbCaption, string fbDescription)
        {
            caption = fbCaption;
            description = fbDescription;
        }


        public void ShareLink(Action<bool> callback)
        {
            shareCallback = callback;
            FB.ShareLink( new Uri(contentURL), caption, description, new Uri(imageURL), ShareLinkCallback);
        }

        private void ShareLinkCallback(IShareResult result)
        {
            bool success = false;
            // Cancellation or any error counts as failure; otherwise the share counts as a success
            // whether or not a post ID came back.
            if (result.Cancelled || !String.IsNullOrEmpty(result.Error))
            {
                CustomUtility.Log("ShareLink Error: " + result.Error);
            }
            else if (!String.IsNullOrEmpty(result.PostId))
            {
                CustomUtility.Log(result.PostId);
                success = true;
            }
            else
            {
                CustomUtility.Log("ShareLink success!");
                success = true;
            }

            if ( shareCallback != null )
            {
                shareCallback(success);
            }
        }
    }
}
