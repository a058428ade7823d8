/*
 * Counts a delay down each frame after Init, then either deactivates its GameObject or passes the
 * GameObject to the callback, once. Stop cancels the countdown.
 */
using UnityEngine;
using System;
using XLua;

[LuaCallCSharp]
public class AutoHide : MonoBehaviour
{
    private float _time;
    public void Init(float time)
    {
        _time = time;
        _isStart = true;
        // Clears any callback left by an earlier Init, so the default deactivation runs again.
        _callBack = null;
    }

    Action<GameObject> _callBack;
    public void Init(float time, Action<GameObject> callBack)
    {
        _callBack = callBack;
        _time = time;
        _isStart = true;
    }

    private bool _isStart;
    public void Stop()
    {
        _isStart = false;
    }

    void Update()
    {
        if (_isStart)
        {
            _time -= Time.deltaTime;
            // With time 0.5 at 60 fps, this fires around the 30th frame. A zero or negative time
            // fires on the first frame.
            if (_time <= 0)
            {
                if (_callBack == null)
                {
                    gameObject.SetActive(false);
                }
                else
                {
                    _callBack(gameObject);
                }
                _isStart = false;
            }
        }
    }
}
