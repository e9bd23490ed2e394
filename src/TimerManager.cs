/*
 * Keeps a list of timers that are ticked each frame with the frame's delta time, plus a dictionary
 * from key to the same timer objects so that each key is added only once. Adding a key that
 * already exists extends or restarts the stored timer instead of adding a new one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
/// <summary>
/// 计时器管理类
/// </summary>
public class TimerManager : SingleMonoBehaviour<TimerManager>
{
    private List<Timer> _timers;
    private Dictionary<string, Timer> _timerDict;
    private void Awake()
    {
        _timers = new List<Timer>();
        _timerDict = new Dictionary<string, Timer>();
    }
    private void Update()
    {
        // Timers tick in list order, which is the order they were added.
        for (int i = 0; i < _timers.Count; i++)
        {
            _timers[i].OnUpdate(Time.deltaTime);
        }
    }
    /// <summary>
    /// 添加计时器，key只是为了保证计时器的唯一性
    /// </summary>
    /// <param name="key"></param>
    /// <param name="timer"></param>
    /// <param name="isReturn">是否返回重新计时</param>
    public void AddTimer(string key, Timer timer, bool isReturn = false)
    {
        // For a known key the passed timer is ignored; with LeftTime 2 and Duration 5, isReturn
        // false gives 7 and isReturn true gives 5.
        if (_timerDict.ContainsKey(key))
        {
            if (!isReturn)
                _timerDict[key].LeftTime += _timerDict[key].Duration;
            else
                _timerDict[key].LeftTime = _timerDict[key].Duration;
            return;
        }
        _timerDict.Add(key, timer);
        _timers.Add(timer);
    }
    public void RemoveTimer(string key)
    {
        if (!_timerDict.ContainsKey(key))
            return;
        Timer timer = _timerDict[key];
        if (timer != null)
        {
            if (_timers.Contains(timer))
                _timers.Remove(timer);
            if (_timerDict.ContainsKey(key))
                _timerDict.Remove(key);
        }
    }
    public bool ContainsTimer(string key)
    {
        return _timerDict.ContainsKey(key);
    }
    public void ReMoveAllTimer()
    {
        // Fresh collections replace the old ones, so every earlier timer stops being ticked.
        _timers = new List<Timer>();
        _timerDict = new Dictionary<string, Timer>();
    }
}
