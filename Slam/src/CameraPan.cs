using UnityEngine;
using UnityEngine.EventSystems;

public class CameraPan : MonoBehaviour {

    Vector3 myPreviousPos;
    bool once = false;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
    Vector3 savedMousePosition = Vector3.zero;
	void LateUpdate ()
    {
        // Pans by the mouse movement since the last frame, scaled by frame time and moved opposite
        // to the drag.
        if (Input.GetMouseButton(0))
        {
            // uses the saved mouse position, to not have it change constantly.
            // this way it measures distance from when the pan was initialized

            if (!once)
            {
                // Resets the reference on the first held frame, so the pan does not jump from an
                // old position.
                once = true;

                savedMousePosition = Input.mousePosition;
            }

            Vector3 curPos = Input.mousePosition;

            // get delta mouse position in pixels
            curPos -= savedMousePosition;

            // convert mouse pos to world pos
            transform.position += transform.TransformDirection(Vector3.left * curPos.x * Time.deltaTime);
            transform.position += transform.TransformDirection(Vector3.down * curPos.y * Time.deltaTime);

            savedMousePosition = Input.mousePosition;
        }
        else
        {
            once = false;
        }

        // A takes priority when both A and D are held, at 10 units per second.
        if (Input.GetKey(KeyCode.A))
        {
            transform.Translate(Vector3.left * 10.0f * Time.deltaTime);
        }
        else if (Input.GetKey(KeyCode.D))
        {
            transform.Translate(Vector3.right * 10.0f * Time.deltaTime);
        }
    }
}
