/*
 * Turns the object to face a camera every frame, using the main camera if none is set. Start puts
 * a new container, placed at the renderer's bounds centre, between the object and its old parent.
 */
using UnityEngine;

public class CameraFacingBillboard : MonoBehaviour
{
    public Camera facingCamera;
    public Vector3 objectInitialOrientation = Vector3.back;

    private GameObject myContainer;
    
	void Awake()
    {
        gameObject.isStatic = false;
    }

	// Use this for initialization
    void Start()
    {
        if (facingCamera == null)
        {
            facingCamera = Camera.main;
        }
    
        myContainer = new GameObject();
        myContainer.name = "rot_" + gameObject.name;
        myContainer.transform.position = GetComponent<Renderer>().bounds.center;
        myContainer.transform.parent = this.transform.parent;

        this.transform.parent = myContainer.transform;
    }

    // Update is called once per frame
    void Update()
    {
        this.transform.LookAt(facingCamera.transform);
    }
}
