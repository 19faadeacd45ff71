// Stand-in for the embedded browser popup and the sign-in pages that it shows, which call back into Main.
// A page navigated to signs in on the next frame with the settings SIGNIN_USER, SIGNIN_KEY and
// SIGNIN_LAUNCHER_KEY (environment); without SIGNIN_USER the sign-in is refused.
using System;
using UnityEngine;

public class WebUIPopup : MonoBehaviour
{
    string page;

    void Navigate(string url)
    {
        Debug.Log("WebUIPopup: Navigate " + url);
        page = url;
    }

    void FixedUpdate()
    {
        if (page == null) return;
        page = null;
        string user = Environment.GetEnvironmentVariable("SIGNIN_USER");
        if (user == null)
        {
            Debug.Log("WebUIPopup: sign-in refused");
            Main.SetState(0);
            return;
        }
        Main.userid = user;
        Main.key = Environment.GetEnvironmentVariable("SIGNIN_KEY");
        Main.launcher_key = Environment.GetEnvironmentVariable("SIGNIN_LAUNCHER_KEY");
        Main.SetState(2);
    }

    void Resize(int mode)
    {
        Debug.Log("WebUIPopup: Resize " + mode);
    }

    void OnResize()
    {
        Debug.Log("WebUIPopup: OnResize");
    }

    void Logout(int mode)
    {
        Debug.Log("WebUIPopup: Logout " + mode);
    }
}
