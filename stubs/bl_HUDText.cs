// Stand-in for bl_HUDText of the UGUI HUD Text asset, which is not here: the type alone, which the
// boss looks up and never uses.
using UnityEngine;

public class bl_HUDText : MonoBehaviour
{
}
