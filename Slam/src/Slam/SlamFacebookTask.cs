/*
 * Abstract base for Facebook tasks: subclasses implement Update and may override OnEnter and
 * OnExit, while the base holds the manager, the completion callback and a classification of
 * network errors. Coroutines are launched through the game singleton, because the task itself
 * cannot run them.
 */
using System;

/** ******** SlamFacebookTask.cs ********
 **  Description: Parent class for each task, will be iterated per frame
 *********************** **/


namespace Slam
{
    public abstract class SlamFacebookTask
    {
        public delegate void OnTaskComplete(bool success);

        public SlamFacebookManager Manager { get; protected set; }
        protected bool returnFlag;
        protected string taskName;
        protected OnTaskComplete taskCompleteCallback;
        protected string noInternet = "Could not resolve host";
        protected string serverDown = "couldn't connect to host";
        /// <summary>
        /// Starts true and is changed only by HandleWWWError.
        /// </summary>
        protected bool internetDown = true;

        public SlamFacebookTask(SlamFacebookManager manager, OnTaskComplete callback = null)
        {
            Manager = manager;
            this.taskCompleteCallback = callback;
        }

        public abstract bool Update();
        public virtual void OnEnter() {}
        public virtual void OnExit() {}

        public void StartCoR( SlamGame.RemoteCoroutine remoteCoroutine )
        {
            SlamGame.Instance.LaunchCoroutine( remoteCoroutine );
        }

        /// <summary>
        /// Matching is by case-sensitive substring: the resolve-host text sets internetDown, the
        /// connect-to-host text clears it, and any other error leaves it as it was.
        /// </summary>
        protected void HandleWWWError(string error)
        {
            if(error.Contains(noInternet))
            {
                internetDown = true;
            }
            else if(error.Contains(serverDown))
            {
                internetDown = false;
            }
        }
    }
}
