// Stand-in of Unity's AndroidJavaClass and AndroidJavaObject. The device's Java side is not here:
// each Call prints one line naming the object, the method and its arguments
// ("Android: com.unity3d.player.UnityPlayer.currentActivity.OpenURL(http://…)").
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        internal readonly string name;

        internal AndroidJavaObject(string name) { this.name = name; }

        public void Call(string methodName, params object[] args)
        {
            Console.WriteLine("Android: " + name + "." + methodName + "(" + string.Join(", ", args) + ")");
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            return (FieldType)(object)new AndroidJavaObject(name + "." + fieldName);
        }
    }
}
