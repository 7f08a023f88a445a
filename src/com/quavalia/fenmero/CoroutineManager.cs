/*
 * Lets static callers run coroutines on the singleton instance and provides a delay coroutine that
 * invokes a callback afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace com.quavalia.fenmero
{
    public class CoroutineManager : Singleton<CoroutineManager>
    {
        /// <summary>
        /// Does nothing when Instance is null, so the coroutine is dropped without running.
        /// </summary>
        public static void Excute(IEnumerator coroutine)
        {
            if (null != Instance) {
                Instance.StartCoroutine(coroutine);
            }
        }

        public static IEnumerator Wait(float time, Action callback)
        {
            yield return new WaitForSeconds(time);
            callback();
        }
    }
}
