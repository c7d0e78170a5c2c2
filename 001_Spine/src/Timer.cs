/*
 * Counts time fed in through Update and, on reaching the delay, clamps to it, marks itself stopped
 * and fires the callback once. Reset restarts the count; its overloads can also swap the delay or
 * callback.
 */
using System;
using UnityEngine;

public class Timer
{
	float _delay;
	float _timer;
	Action _callback;
	bool _triggered;

	public Timer(float delay, Action callback)
	{
		Reset(delay, callback);
	}

	public bool IsStop
	{
		get
		{
			return _triggered;
		}
	}

	public void Reset(float delay, Action callback)
	{
		_delay = delay;
		Reset(callback);
	}

	public void Reset(Action callback)
	{
		_callback = callback;
		Reset();
	}

	public float Value
	{
		get
		{
			return _timer;
		}
	}

	public float CountDown
	{
		get
		{
			return _delay - _timer;
		}
	}

	public float Progress
	{
		get
		{
			// Runs 0 to 1, e.g. 1.5 s of a 3 s delay gives 0.5; a zero delay gives NaN before the
			// first Update.
			return _timer / _delay;
		}
	}

	public void Reset()
	{
		_timer = 0;
		_triggered = false;
	}

	public void Update(float deltaTime)
	{
		if (!_triggered)
		{
			_timer += deltaTime;
			if (_timer >= _delay)
			{
				// Clamping keeps Value no greater than the delay and CountDown at zero after an
				// overshooting frame.
				_timer = _delay;
				Trigger();
			}
		}
	}

	void Trigger()
	{
		_triggered = true;
		if (_callback != null)
		{
			_callback();
		}
	}
}
