/// <summary>
/// Integer animation identifiers held as static readonly fields, numbered zero through four.
/// </summary>
public struct AS_AniID {
    public static readonly int STAND = 0;
    public static readonly int ATTACK = 1;
    public static readonly int RUN = 2;
    public static readonly int GET_HIT = 3;
    public static readonly int WIN = 4;
}
