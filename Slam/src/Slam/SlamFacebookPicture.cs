/*
 * Holds one user's profile picture and drives a two-stage load: if no URL is known it first asks
 * the owning manager to resolve one, then asks the manager to download the image into a material.
 * The constructor starts that load at once. GetProfileSprite either answers straight away from a
 * ready picture or parks one callback, which SetPicture invokes when the download ends. Unload
 * destroys the Unity objects and resets the flags, so the next GetProfileSprite starts a fresh
 * load.
 */
using UnityEngine;
using System;

/** ******** SlamFacebookPicture.cs ********
 **  Description: A container to manage a player's
 ***   facebook profile picture
 *********************** **/

namespace Slam
{
    /// <summary>
    /// This represents a profile picture for a Facebook user.
    /// </summary>
    public class SlamFacebookPicture
    {
        // Delegate to send information back to requester
        private System.Action<Sprite> pictureCallback = null;
        private Sprite sprite = null;
        private WWW currentRequest = null;
        /// <summary>
        /// The two flags give three states: loading, ready, or neither (not started, failed or
        /// unloaded). LoadPicture checks the loading flag so that a second load never starts while
        /// one is in flight.
        /// </summary>
        private bool pictureIsReady;
        private bool pictureIsLoading;
        private SlamFacebookTask currentTask;

        /// <summary>
        /// Initializes a new instance of the <see cref="Slam.SlamFacebookPicture"/> class.
        /// </summary>
        public SlamFacebookPicture(string userID, string url, SlamFacebookPictureManager owner)
        {
            PictureManager = owner;
            UserID = userID;
            URL = url;
            pictureIsLoading = false;
            pictureIsReady = false;
            LoadPicture();
        }

        public bool IsLoading { get { return pictureIsLoading; } }
        public bool IsDone { get { return pictureIsReady; } }

        public string UserID { get; set; }
        public string URL { get; set; }
        public Material Picture { get; set; }
        public Sprite Sprite 
        { 
            get
            {
                // The sprite is built lazily and cached until Unload, which forgets it with the
                // texture.
                if (sprite == null && Picture != null)
                {
                    Texture2D texture = Picture.mainTexture as Texture2D;
                    if (texture != null)
                    {
                        Rect rect = new Rect(0f, 0f, texture.width, texture.height);
                        // The rect covers the whole texture and the pivot is its centre, so a
                        // 100x100 texture gives a 100x100 sprite centred on its origin.
                        sprite = Sprite.Create(texture, rect, new Vector2(0.5f, 0.5f));
                    }
                }                     
                return sprite; 
            } 
        }

        public SlamFacebookPictureManager PictureManager { get; set; }

        public void GetProfileSprite(Action<Sprite> callback)
        {
            if ( pictureIsReady )
            {
                callback(Sprite);
            }
            else if ( pictureIsLoading )
            {
                // Only one callback is kept, so a second caller during the same load replaces the
                // first and only the last one is notified.
                this.pictureCallback = callback;
            }
            else
            {
                this.pictureCallback = callback;
                // Reached after a failed load or after Unload; a URL resolved earlier is reused,
                // so the lookup step is skipped.
                LoadPicture();
            }
        }

        private void LoadPicture()
        {
            if ( !pictureIsLoading )
            {
                pictureIsLoading = true;

                // An empty URL means the URL lookup must run first, and SetURL then chains into
                // the download.
                if(string.IsNullOrEmpty(URL))
                {
                    PictureManager.GetProfilePictureURL(UserID, SetURL);
                }
                else
                {
                    PictureManager.TryLoadPicture(URL, SetPicture);
                }
            }
        }

        private void SetURL(string url)
        {
            URL = url;
            PictureManager.TryLoadPicture(URL, SetPicture);
        }

        private void SetPicture(Material material, bool success)
        {
            CustomUtility.Log("***PICTURE RECIEVED?*** " + success);
            if(success)
            {
                Picture = material;
                pictureIsReady = true;
            }
            else
            {
                // The callback fires on failure too; it then gets whatever the Sprite getter
                // yields, which is null unless a picture from an earlier load is still held.
                pictureIsReady = false;
            }

            // The flag is cleared before the callback, so a callback that calls GetProfileSprite
            // after a failure starts a new load instead of only re-registering.
            pictureIsLoading = false;
            if ( this.pictureCallback != null )
            {
                this.pictureCallback(Sprite);
            }
        }

        public void Unload()
        {
            UnloadAsset();
            // Picture is nulled after its assets are destroyed so the Sprite getter cannot rebuild
            // a sprite from the destroyed material.
            Picture = null;
            if ( sprite != null )
            {
                UnityEngine.Object.Destroy(sprite);
            }
            sprite = null;
            pictureIsLoading = false;
            pictureIsReady = false;
        }

        public void UnloadAsset()
        {
            if ( Picture != null )
            {
                // The texture and the material are destroyed explicitly because dropping the
                // references alone does not release them.
                UnityEngine.Object.Destroy(Picture.mainTexture);
                Picture.mainTexture = null;
                UnityEngine.Object.Destroy(Picture);
            }
        }

    }
}
