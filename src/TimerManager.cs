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
        for (int i = 0; i < _timers.Count; i++)
        {
            _timers[i].OnUpdate(Time.deltaTime);
        }
    }
    /// <summary>
    /// 添加计时器，key只是为了保证计时器的唯一性
    /// </summary>
    /// <param name="str"></param>
    /// <param name="timer"></param>
    /// <param name="isReturn">是否返回重新计时</param>
    public void AddTimer(string str, Timer timer, bool isReturn = false)
    {
        // A repeated key never adds the passed timer. It extends the existing one by Duration, or
        // restarts it when isReturn is set.
        if (_timerDict.ContainsKey(str))
        {
            if (!isReturn)
                _timerDict[str].LeftTime += _timerDict[str].Duration;
            else
                _timerDict[str].LeftTime = _timerDict[str].Duration;
            return;
        }
        _timerDict.Add(str, timer);
        _timers.Add(timer);
    }
    public void RemoveTimer(string str)
    {
        if (!_timerDict.ContainsKey(str))
            return;
        Timer timer = _timerDict[str];
        if (timer != null)
        {
            if (_timers.Contains(timer))
                _timers.Remove(timer);
            if (_timerDict.ContainsKey(str))
                _timerDict.Remove(str);
        }
    }
    public bool ContainsTimer(string key)
    {
        return _timerDict.ContainsKey(key);
    }
    public void ReMoveAllTimer()
    {
        // Replacing both collections stops every timer without calling into them.
        _timers = new List<Timer>();
        _timerDict = new Dictionary<string, Timer>();
    }
}
