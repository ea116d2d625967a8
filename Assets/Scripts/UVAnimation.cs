using UnityEngine; 
[System.Serializable]

public partial class UVAnimation : MonoBehaviour
{

    // Use this for initialization
    public UVAnimation()
    {

    }

    // Update is called once per frame
    public void  Update ()
    {
        // Offset grows with elapsed time and is negated, so positive speeds scroll the texture
        // backwards along each axis.
        float offsetX = -Time.time * scrollSpeedX;
        float offsetY = -Time.time * scrollSpeedY;

        renderer.material.SetTextureOffset ("_MainTex", new Vector2(offsetX, offsetY));
    }
    public void Main()
    {

    }
}
