using System;
using System.Collections.Generic;
using UnityEngine;

namespace Slam
{
    /// <summary>
    /// The player's Facebook friends, and the Facebook tasks, run one at a time: OnEnter, then Update
    /// each frame until it returns true, then OnExit.
    /// </summary>
    public class SlamFacebookManager : MonoBehaviour
    {
        public class FriendList : List<SlamFacebookUser>
        {
            /// <summary>
            /// Keeps the ID and name of each friend in the Graph result's "data" list, in place of the
            /// earlier friends.
            /// </summary>
            public void SetFriends(IDictionary<string, object> aResult)
            {
                Clear();
                object data;
                if (aResult == null || !aResult.TryGetValue("data", out data) || !(data is IList<object>))
                {
                    return;
                }
                foreach (object item in (IList<object>)data)
                {
                    IDictionary<string, object> friend = item as IDictionary<string, object>;
                    object id;
                    object name;
                    if (friend != null && friend.TryGetValue("id", out id) && friend.TryGetValue("name", out name))
                    {
                        Add(new SlamFacebookUser { UserID = Convert.ToString(id), DisplayName = Convert.ToString(name) });
                    }
                }
            }
        }

        public FriendList Friends = new FriendList();

        private Queue<SlamFacebookTask> myTasks = new Queue<SlamFacebookTask>();
        private SlamFacebookTask myCurrentTask;

        public void AddTask(SlamFacebookTask aTask)
        {
            myTasks.Enqueue(aTask);
        }

        void Update()
        {
            if (myCurrentTask == null)
            {
                if (myTasks.Count == 0)
                {
                    return;
                }
                myCurrentTask = myTasks.Dequeue();
                myCurrentTask.OnEnter();
            }
            if (myCurrentTask.Update())
            {
                SlamFacebookTask task = myCurrentTask;
                myCurrentTask = null;
                task.OnExit();
            }
        }
    }
}
