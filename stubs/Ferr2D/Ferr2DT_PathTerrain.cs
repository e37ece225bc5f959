// Stand-in for Ferr2D (Ferr2DT_PathTerrain, global namespace): a terrain component marker; no terrain is built.
using UnityEngine;

public class Ferr2DT_PathTerrain : MonoBehaviour
{
}
