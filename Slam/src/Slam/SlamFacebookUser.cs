/*
 * Serializable record of the local player: Unity's serializer saves the public fields but not the
 * auto-properties. GetDisplayName turns the guest placeholder key into localized text and returns
 * any other name unchanged.
 */
using UnityEngine;

/** ******** SlamFacebookUser.cs ********
 **  Description: Local container for facebook gamer data
 *********************** **/

namespace Slam
{
    [System.Serializable]
    public class SlamFacebookUser
    {
        public bool FBGameInstalled = false;
        public bool IsUsingGameCenterID = false;
        public bool IsUsingFacebookID = false;
        public string UserID = string.Empty;
        public string UserSecret = string.Empty;
        public string DeviceID = string.Empty;
        public string DisplayName = string.Empty;
        public int TempBaseFans { get; set; }
        public string TempDisplayName { get; set; }
        public string ProfilePictureType { get; set; }
        public string ProfilePictureURL { get; set; }

        public SlamFacebookUser()
        {

        }

        /// <summary>
        /// This only sets the flag; nothing here clears it.
        /// </summary>
        public void IsGameCenter()
        {
            IsUsingGameCenterID = true;
        }

        public string GetDisplayName()
        {
            if(DisplayName.Equals("EDITPROFILE_GUEST"))
            {
                return Language.Get(DisplayName);
            }
            return DisplayName;
        }
    }
}
