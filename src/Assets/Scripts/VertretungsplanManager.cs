/*
 * Keeps one static flag, vertretungsplanIsLoaded, shared by all code and false at start.
 */
using UnityEngine;

public class VertretungsplanManager : MonoBehaviour
{
    public static bool vertretungsplanIsLoaded;
}
