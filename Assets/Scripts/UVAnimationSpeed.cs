/// <summary>
/// The scroll speeds of UVAnimation, in texture (UV) units a second, set in the inspector.
/// </summary>
public partial class UVAnimation
{
    public float scrollSpeedX;
    public float scrollSpeedY;
}
