/*
 * Keeps one picture object per user ID and does the network work those objects ask for: a Facebook
 * Graph call that resolves a user's picture URL, and a coroutine download that turns the image
 * into an unlit material. Pictures call back into GetProfilePictureURL and TryLoadPicture, and
 * both report through the supplied callback on failure as well as success, with an empty URL or a
 * false flag. Entries are added by AddUser or GetPicture and nothing here removes them;
 * ClearPictures only unloads their assets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using System;
using UnityEngine.Networking;

/** ******** SlamFacebookPictureManager.cs ********
 **  Description: Use to store/query for profile pictures
 *********************** **/

namespace Slam
{
    public class SlamFacebookPictureManager : MonoBehaviour
    {
        public SlamFacebookManager SlamFacebookManager;

        private List<string> entriesToDelete = new List<string>();
        /// <summary>
        /// Keyed by user ID; each entry starts loading as soon as it is constructed.
        /// </summary>
        private Dictionary<string, SlamFacebookPicture> pictures = new Dictionary<string, SlamFacebookPicture>();

        private int count = 0;

        public SlamFacebookPictureManager()
        {

        }

        public void AddUser( string userID, string url )
        {
            SlamFacebookPicture profilePicture = null;
            // An existing user is left untouched, so a later call with a different url does not
            // replace the stored one.
            if (!this.pictures.TryGetValue(userID, out profilePicture))
            {
                profilePicture = new SlamFacebookPicture(userID, url, this);
                this.pictures.Add(userID, profilePicture);
            }
        }

        public bool PictureExists(string userID)
        {
            if(pictures.ContainsKey(userID))
                return true;

            return false;
        }

        public void GetPicture( string userID, string url, Action<Sprite> callback )
        {
            SlamFacebookPicture profilePicture = null;
            if ( this.pictures.TryGetValue(userID, out profilePicture) )
            {
                profilePicture.GetProfileSprite(callback);
            }
            else
            {
                // The constructor has already started the load, so GetProfileSprite only registers
                // the callback here, and the sprite arrives when the picture's SetPicture runs.
                profilePicture = new SlamFacebookPicture( userID, url, this );
                profilePicture.GetProfileSprite(callback);
                this.pictures.Add(userID, profilePicture);
            }
        }

        public void GetProfilePictureURL(string userID, Action<string> callback)
        {
            string request = "/{0}/picture?";
            // Note: type can be square, normal, small, large
            request += "type=square";
            // Both dimensions use profilePicWidth; a width of 128, for example, requests a 128x128
            // square image.
            request += "&width=" + SlamServerInfo.profilePicWidth;
            request += "&height=" + SlamServerInfo.profilePicWidth;
            // redirect=false makes the Graph API answer with JSON holding data.url rather than
            // with the image itself, and PictureURLRequestCallback parses that JSON.
            request += "&redirect=false";
            // A null or empty ID queries the logged-in user, giving a path such as
            // "/me/picture?type=square&width=...".
            string id = ( string.IsNullOrEmpty(userID) )? "me" : userID;
            request = string.Format(request, id);
            CustomUtility.Log("***FB picture URL: " + request);
            FB.API(request, HttpMethod.GET, result => PictureURLRequestCallback(result, callback));
        }

        private void PictureURLRequestCallback(IGraphResult result, Action<string> profilePicCallback)
        {
            string url = string.Empty;
            if( string.IsNullOrEmpty(result.Error) && !result.Cancelled )
            {
                try
                {
                    IDictionary<string, object> resultObj = result.ResultDictionary;
                    var dataObj = resultObj["data"] as IDictionary<string, object>;
                    // A missing key or a data value that is not a dictionary throws here; the
                    // exception is logged, url stays empty, and the finally block still reports
                    // it.
                    url = dataObj["url"] as string;
                    CustomUtility.Log("Picture URL: " + url);
                }
                catch(Exception e)
                {
                    UnityEngine.Debug.LogException(e);
                }
                finally
                {
                    if ( profilePicCallback != null )
                    {
                        profilePicCallback(url);
                    }
                }
            }
            else
            {
                CustomUtility.Log("Picture request failed: " + result.Error);
                if ( profilePicCallback != null )
                {
                    profilePicCallback(url);
                }
            }
        }

        public void TryLoadPicture(string url, Action<Material, bool> callback)
        {
            StartCoroutine(LoadPicture(url, callback));
        }

        private IEnumerator LoadPicture( string URL, Action<Material, bool> callback)
        {
            CustomUtility.Log("****LOADING PICTURE FROM URL****" + URL);
            // The using block disposes the request after the callback has run, on each path
            // through the coroutine.
            using (UnityWebRequest request = UnityWebRequest.GetTexture (URL))
            {
                yield return request.Send ();
                // After the yielded Send, this polls once per frame until the request or its
                // download handler reports done.
                while (!request.isDone && !request.downloadHandler.isDone)
                {
                    yield return new WaitForEndOfFrame ();
                }

                // A network or HTTP error reports a null material with false.
                if (request.isError)
                {
                    CustomUtility.Log ("PICTURE LOAD URL FAILED: " + request.error);
                    callback( null, false );

                }
                else
                {
                    bool success = false;
                    Material pictureMaterial = null;
                    try
                    {
                        Texture texture = DownloadHandlerTexture.GetContent (request);
                        Shader shader = Shader.Find( "Unlit/Texture" );
                        pictureMaterial = new Material(shader);
                        pictureMaterial.mainTexture = texture;
                        pictureMaterial.name = "ProfilePicture";
                        success = true;
                    }
                    catch(Exception e)
                    {
                        UnityEngine.Debug.LogException(e);
                    }
                    finally
                    {
                        // This runs even if extracting the texture or building the material
                        // throws, so the waiting picture always leaves its loading state; success
                        // then stays false.
                        callback(pictureMaterial, success);
                    }

                }
            }
        }

        public void ClearPictures()
        {
            entriesToDelete.Clear();
            // The current user's picture stays loaded. Every other entry is unloaded but kept in
            // the dictionary, so a later GetPicture for that user reloads it from the stored URL.
            string currentUserID = SlamGame.Instance.Data.User.UserID;
            foreach(KeyValuePair<string, SlamFacebookPicture> pair in pictures)
            {
                if(!pair.Key.Equals(currentUserID))
                {
                    entriesToDelete.Add(pair.Key);
                }
            }

            for(int x = 0; x < entriesToDelete.Count; ++x)
            {
                if(pictures.ContainsKey(entriesToDelete[x]))
                    pictures[entriesToDelete[x]].Unload();
            }
            entriesToDelete.Clear();
        }

    }

}
