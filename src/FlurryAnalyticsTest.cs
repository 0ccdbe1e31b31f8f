/*
 * Draws a debug panel of six immediate-mode buttons, each sending one test call to the
 * FlurryAnalytics singleton, and quits the app on Escape. Every event name has the running
 * platform appended, so events from one session can be told apart by platform. The timed-event
 * start and end buttons build the same name string, so an end call matches a start made on the
 * same platform.
 */
#pragma warning disable 0168 // variable declared but not used.
#pragma warning disable 0219 // variable assigned but not used.
#pragma warning disable 0414 // private field assigned but not used.

using System.Collections.Generic;
using UnityEngine;

public class FlurryAnalyticsTest : MonoBehaviour
{
    /// <summary>
    /// A third of the shorter screen side less 40 pixels, which fits three columns with 10-pixel
    /// gaps; e.g. a 1080x1920 screen gives (1080-40)/3 ≈ 346.7. It is computed once at field
    /// initialization, so later resizes don't change it.
    /// </summary>
    private float _buttonWidth = (Mathf.Min(Screen.height,Screen.width) - 40)/3;
    private float _buttonHeight = 60;

    private void OnGUI()
    {
        if (GUI.Button(new Rect(10, 100, _buttonWidth, _buttonHeight), "Log Event"))
        {
            FlurryAnalytics.Instance().LogEvent("TEST_EVENT_NO_PARAMS_" + Application.platform.ToString());
        }

        // Columns sit at x = 10, 20 + w and 30 + 2w, leaving a 10-pixel margin before each button;
        // the two rows sit at y = 100 and y = 200.
        if (GUI.Button(new Rect(20 + _buttonWidth, 100, _buttonWidth, _buttonHeight), "Log Event\n(With params)"))
        {
            Dictionary<string, string> paramMap = new Dictionary<string, string>
            {
                {"key0", "val0"},
                {"key1", "val1"},
                {"key2", "val2"}
            };
            
            FlurryAnalytics.Instance().LogEvent("TEST_EVENT_WITH_PARAMS_" + Application.platform.ToString(), paramMap, false);
        }

        if (GUI.Button(new Rect(30 + 2 * _buttonWidth, 100, _buttonWidth, _buttonHeight), "Log Timed Event"))
        {
			FlurryAnalytics.Instance().LogTimedEvent("TEST_EVENT_TIMED_" + Application.platform.ToString());
        }

        if (GUI.Button(new Rect(10, 200, _buttonWidth, _buttonHeight), "Log Timed Event\n(With params)"))
        {
            Dictionary<string, string> paramMap = new Dictionary<string, string>
            {
                {"key0", "val0"},
                {"key1", "val1"},
                {"key2", "val2"}
            };
            FlurryAnalytics.Instance().LogTimedEvent("TEST_EVENT_TIMED_" + Application.platform.ToString(), paramMap);
        }

        if (GUI.Button(new Rect(20 + _buttonWidth, 200, _buttonWidth, _buttonHeight), "End Timed Event"))
        {
			FlurryAnalytics.Instance().EndTimedEvent("TEST_EVENT_TIMED_" + Application.platform.ToString());
        }

        // The end parameters use their own end_ keys, so they can be told apart from the start
        // parameters on the same timed event.
        if (GUI.Button(new Rect(30 + 2 * _buttonWidth, 200, _buttonWidth, _buttonHeight), "End Timed Event\n(With params)"))
        {
            Dictionary<string, string> paramMap = new Dictionary<string, string>
            {
                {"end_key0", "end_val0"},
                {"end_key1", "end_val1"},
                {"end_key2", "end_val2"}
            };
			FlurryAnalytics.Instance().EndTimedEvent("TEST_EVENT_TIMED_" + Application.platform.ToString(), paramMap);
        }


    }

    #region MonoBehaviour callbacks

    private void Update()
    {
        // On Android the back button also reports as Escape, so it quits the app too.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }
    #endregion
}
