/*
 * Hides objects only once the Animation component on this object has stopped playing. The two
 * public methods just set flags. Update polls every frame and acts only while no animation plays:
 * it first switches off the listed objects and restores the parent captured in Start, then hides
 * this object.
 */
using UnityEngine;
using System.Collections.Generic;

public class Animation_Deactivate : MonoBehaviour {

    private bool mySetInactive;
    private bool myDeactivateOtherObjects;
    public List<GameObject> myObjectsToDeactivate;
    private Transform myParent;

    public void EndAnimationCallback()
    {
        mySetInactive = true;
        myDeactivateOtherObjects = true;
    }

    public void DeactivateOtherObjectsOnly()
    {
        myDeactivateOtherObjects = true;
    }

    void Start()
    {
        myParent = this.gameObject.transform.parent;
    }

    // Update is called once per frame
    void Update()
    {
        if (!GetComponent<Animation>().isPlaying)
        {
            if (myDeactivateOtherObjects)
            { 
                DeactivateObjects();
            }

            if (mySetInactive)
            {
                mySetInactive = false;
				gameObject.SetActive(false);
            }
        }
    }

    void DeactivateObjects()
    {
        for (int i = 0; i < myObjectsToDeactivate.Count;++i )
        {
            myObjectsToDeactivate[i].SetActive(false);
        }
        myDeactivateOtherObjects = false;
        // Puts the object back under the parent recorded in Start, in case it was moved while
        // animating.
        this.gameObject.transform.parent = myParent;
    }
}
