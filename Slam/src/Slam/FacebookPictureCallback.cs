#region using

using UnityEngine;
using UnityEngine.UI;
using Slam;
using Facebook.Unity;

#endregion

namespace Slam
{
    //Used to call when a Facebook Picture is Loaded in Material format.
    public delegate void FacebookPictureCallback(Material material, bool successFlag);
}
