/*
 * Blocks the main thread for the set milliseconds every frame.
 */
using UnityEngine;
using System.Threading;

public class Slowdown : MonoBehaviour
{
    public int milliseconds;
    
    void Update()
    {
        Thread.Sleep(milliseconds);
     }
}
