/*
 * Logs the library's product of 3 and 5 at start and appends it to debugdll.txt.
 */
using UnityEngine;

public class usedll : MonoBehaviour
{
    void Start()
    {
        float good=TestCSharpLibrary.TestCSharpLibrary.SharpMultiply(3,5);
        Debug.Log(good);
        using(System.IO.StreamWriter file = new System.IO.StreamWriter("debugdll.txt", true)) {
         file.WriteLine (good);
        }

    }

    void Update()
    {
    }
}
