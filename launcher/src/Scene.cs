using UnityEngine;

// The start: does the part of the launcher's Unity scene, which made these objects, then runs the player loop.
public static class Scene
{
    static void Main()
    {
        GameObject main = new GameObject("Main");
        main.AddComponent<Main>();
        main.AddComponent<WEB>();
        main.AddComponent<usedll>();
        new GameObject("WebUIPopup").AddComponent<WebUIPopup>();
        Application.Run();
    }
}
