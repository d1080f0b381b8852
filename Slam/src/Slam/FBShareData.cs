#region using

using UnityEngine;
using UnityEngine.UI;
using Slam;
using Facebook.Unity;

#endregion

namespace Slam
{
    //Contains Title, Caption and Description to be shared on Facebook.
    public struct FBShareData
    {
        /// <summary>
        /// Plain text fields; a default struct leaves all three null.
        /// </summary>
        public string Description;
        public string Caption;
        public string Name;
    }
}
