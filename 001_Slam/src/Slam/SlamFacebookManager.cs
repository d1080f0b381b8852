using System.Collections.Generic;
using UnityEngine;

namespace Slam
{
    public class SlamFacebookManager : MonoBehaviour
    {
        public class FriendList
        {
            public void SetFriends(IDictionary<string, object> aResult)
            {
            }
        }

        public FriendList Friends = new FriendList();
    }
}
