using UnityEngine;

public static class GameObjectHelper  {

	//Instantiates a GameObject at the origin with no rotation
	public static GameObject Instantiate(string prefab)	{
		// The path is relative to a Resources folder. A missing asset or one that is not a
		// GameObject becomes null, and the overload below returns null.
		return Instantiate(Resources.Load(prefab) as GameObject, Vector3.zero, Quaternion.identity);
	}
	
	//Instantiates a game GameObject at a given positon and angle
	public static GameObject Instantiate(string prefab, Vector3 pos, Quaternion rot)	{
		return Instantiate(Resources.Load(prefab) as GameObject, pos, rot);
	}

    public static GameObject Instantiate(GameObject prefab, Vector3 pos, Quaternion rot)	{
        // A null prefab returns null rather than reaching Unity's Instantiate.
        if (prefab != null)	{
            return GameObject.Instantiate(prefab, pos, rot) as GameObject;
        }
        return null;
    }

	///<summary>
	///Spawn entity and nversion
	///</summary>
	public static T InstantiateComponent<T>(string prefab) where T:MonoBehaviour {
		return InstantiateComponent<T>(prefab, Vector3.zero, Quaternion.identity);
	}
	
	///<summary>
	///Spawn entity and nversion
	///</summary>
	public static T InstantiateComponent<T>(GameObject prefab) where T:MonoBehaviour {
		return InstantiateComponent<T>(prefab, Vector3.zero, Quaternion.identity);
	}
	
	///<summary>
	///Spawn entity and nversion
	///</summary>
	public static T InstantiateComponent<T>(T prefab) where T:MonoBehaviour {
		// prefab must not be null, since its gameObject is read before any check.
		return InstantiateComponent<T>(prefab.gameObject, Vector3.zero, Quaternion.identity);
	}
	
	///<summary>
	///Spawn entity and nversion
	///</summary>
	public static T InstantiateComponent<T>(GameObject prefab, Vector3 pos, Quaternion rot) where T:MonoBehaviour {
		GameObject go = GameObjectHelper.Instantiate(prefab, pos, rot);
		if (go != null) {
			// Adds T when the prefab lacked it, so a successful spawn always yields a component.
			return go.AddMissingComponent<T>();
		}
		// Null when the prefab was null or could not be loaded.
		return default(T);
	}
	
	///<summary>
	///Spawn entity and nversion
	///</summary>
	public static T InstantiateComponent<T>(T prefab, Vector3 pos, Quaternion rot) where T:MonoBehaviour {
		return InstantiateComponent<T>(prefab.gameObject, pos, rot);
	}
	
	///<summary>
	///Spawn entity and nversion
	///</summary>
	public static T InstantiateComponent<T>(string prefab, Vector3 pos, Quaternion rot) where T:MonoBehaviour {
		GameObject go = GameObjectHelper.Instantiate(prefab, pos, rot);
		if (go != null) {
			return go.AddMissingComponent<T>();
		}
		return default(T);
	}
}
