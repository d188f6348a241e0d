using UnityEngine;
using UnityEngine.Events;

// A count-down shown over an object: OnTimerComplete when its time has run out; it can be paused.
public class CountDownTimer : MonoBehaviour
{
    private float _timeLeft;
    private bool _isRunning;
    private bool _isPaused;

    public UnityEvent OnTimerComplete { get; } = new UnityEvent();

    public void StartTimer(float time)
    {
        _timeLeft = time;
        _isRunning = true;
    }

    public void Pause()
    {
        _isPaused = true;
    }

    public void Unpause()
    {
        _isPaused = false;
    }

    private void Update()
    {
        if (!_isRunning || _isPaused)
        {
            return;
        }
        _timeLeft -= Time.deltaTime;
        if (_timeLeft <= 0)
        {
            _isRunning = false;
            OnTimerComplete.Invoke();
        }
    }
}
