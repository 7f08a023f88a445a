/*
 * Schedules download Task objects through a priority-ordered waiting list and a processing list,
 * both static so every instance shares them. Download enqueues a task once, and Update then starts
 * waiting tasks in order until DownloadThreadsCount are running. Each task's finish handler
 * removes it from both lists. Pause and Unpause forward to running tasks and gate Update, while
 * StopAndClean stops running tasks and empties both lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.quavalia.fenmero
{
    public class DownloadManager : Singleton<DownloadManager>
    {
        static private List<Task> _processingTask = new List<Task>();
        static private List<Task> _waitingTask = new List<Task>();
        public List<Task> WaitingTask { get { return _waitingTask; } }
        public List<Task> ProcessingTask { get { return _processingTask; } }

        private bool _isPaused = false;
        public bool IsPaused { get { return _isPaused; } private set { _isPaused = value; } }

        [SerializeField]
        int _downloadThreadsCount = 6;
        public int DownloadThreadsCount { get { return _downloadThreadsCount; } set { _downloadThreadsCount = value; } }

        void Update()
        {
            if (IsPaused) return;

            // A started task stays in WaitingTask until it finishes, so the scan steps past
            // entries already in ProcessingTask instead of removing them.
            int taskIdx = 0;
            while (ProcessingTask.Count < DownloadThreadsCount && taskIdx < WaitingTask.Count)
            {
                Task currentTask = WaitingTask[taskIdx];
                taskIdx++;
                if (ProcessingTask.Contains(currentTask)) continue;
                // Each start adds a finish handler that detaches itself. The handler removes the
                // task from both lists and frees unused assets.
                Task.FinishedHandler onFinished = null;
                onFinished = (value) =>
                {
                    // Detaching first means a task started again later carries only the handler
                    // added by that start.
                    currentTask.onFinished -= onFinished;
                    WaitingTask.Remove(currentTask);
                    ProcessingTask.Remove(currentTask);

                    Resources.UnloadUnusedAssets();
                };
                currentTask.onFinished += onFinished;
                currentTask.Start();
                ProcessingTask.Add(currentTask);
            }
        }

        public void Pause()
        {
            foreach (Task task in ProcessingTask) 
            {
                task.Pause();
            }
            IsPaused = true;
        }

        public void Unpause()
        {
            foreach (Task task in ProcessingTask) 
            {
                task.Unpause();
            }
            IsPaused = false;
        }

        /// <summary>
        /// Both lists are cleared after stopping, so queued tasks that never started are dropped
        /// without Stop being called on them.
        /// </summary>
        public void StopAndClean()
        {
            //remove all downloads in fact
            foreach (Task task in ProcessingTask) 
            {
                task.Stop();
            }
            WaitingTask.Clear();
            ProcessingTask.Clear();
        }

        /// <summary>
        /// Ignores a task that is already queued or running, compared by reference.
        /// </summary>
        public void Download(Task task)
        {
            if (_IsDownloading(task)) {
                return;
            }

            _AddTaskToWaitingList(task);
        }

        private bool _IsInWaitingList(Task task)
        {
            foreach (var waitTask in WaitingTask) {
                if (waitTask == task) {
                    return true;
                }
            }
            return false;
        }   

        private void _AddTaskToWaitingList(Task task)
        {
            if (_IsInWaitingList(task)) {
                return;
            }
            // Inserts before the first task of strictly lower priority, so higher priorities start
            // first and equal priorities keep arrival order: priorities 5, 3, 3, 1 plus a new 3
            // gives 5, 3, 3, new 3, 1. With no lower priority, the task goes last.
            int insertIdx = WaitingTask.FindIndex(x => x.Priority < task.Priority);
            insertIdx = insertIdx != -1 ? insertIdx : WaitingTask.Count;
            WaitingTask.Insert(insertIdx, task);
        }

        private bool _IsDownloading(Task task)
        {
            foreach (var waitTask in WaitingTask) {
                if (waitTask == task) {
                    return true;
                }
            }
            return ProcessingTask.Contains(task);
        }
    }
}
