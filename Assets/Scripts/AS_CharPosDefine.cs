/*
 * Plain data record pairing an id with position and scale vectors and a shadow toggle.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class AS_CharPosDefine
{
    public int id;
    public Vector3 Pos;
    public Vector3 PosShd;
    public Vector3 PosBG;
    public Vector3 Scale;
    public Vector3 ScaleShd;
    public bool ShadowEnable;
}
