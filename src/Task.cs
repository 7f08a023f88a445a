/*
 * Wraps a TaskManager.TaskState coroutine. The constructor creates the state from an IEnumerator,
 * subscribes to its finish event, and starts it unless autoStart is false. Start, Stop, Pause and
 * Unpause, along with the Running and Paused flags, pass straight through to the state.
 */
using UnityEngine;
using System.Collections;

public class Task
{
    public delegate void FinishedHandler(bool manual);
    public event FinishedHandler onFinished;

    private TaskManager.TaskState task;

    public Task(IEnumerator c, bool autoStart = true)
    {
        task = TaskManager.CreateTask(c);
        task.onFinished += new TaskManager.TaskState.FinishedHandler(TaskFinished);
        if (autoStart)
            Start();
    }

    public bool Running
    { get { return task.Running; } }

    public bool Paused
    { get { return task.Paused; } }

    public void Start()
    { task.Start(); }

    public void Stop()
    { task.Stop(); }

    public void Pause()
    { task.Pause(); }

    public void Unpause()
    { task.Unpause(); }

    /// <summary>
    /// Relays the manual flag to this wrapper's own subscribers; with none attached, the finish is
    /// ignored.
    /// </summary>
    private void TaskFinished(bool manual)
    { if (onFinished != null) onFinished(manual); }

    public int Priority { get; set; }
}
