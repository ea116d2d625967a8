using UnityEngine; 
[System.Serializable]
public class LookAtPoint : MonoBehaviour
{
    public Vector3 lookAtPoint;
    // Use this for initialization
    public LookAtPoint()
    {
        // Defaults to the world origin, so the object faces there until a value is set in the
        // inspector.
        lookAtPoint = Vector3.zero;
    }

    // Update is called once per frame
    public void  Update ()
    {
        transform.LookAt(lookAtPoint);
    }
    public void Main()
    {

    }
}
