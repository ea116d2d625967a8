/*
 * Each frame, even in edit mode, turns this object to match the rotation of the object named
 * 3DBGCamera, after setting local Z scale to one.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AS_QuadBillboard : MonoBehaviour {

	private GameObject bgCameraObj;
	private float scaleZ = 1.0f;

	void Awake()
	{
		bgCameraObj = GameObject.Find("3DBGCamera");

		transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, scaleZ );
	}

	void Update () 
	{
		// Aiming at a point along that object's forward copies its forward and up axes, rather
		// than pointing at its position.
		transform.LookAt(transform.position + bgCameraObj.transform.rotation * Vector3.forward,
						bgCameraObj.transform.rotation * Vector3.up);
	}

}
