// Stand-in for Unity's Android bridge and the game's Android activity with its ad, billing, sign-in and
// leaderboard services. It prints and records each call; it shows no ad, signs nobody in and never pays.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        // Each call: the method name, then its arguments.
        public static readonly List<object[]> calls = new List<object[]>();
        // Answers of Call<string> by method name; only a test fills it, so the answer is null otherwise.
        public static readonly Dictionary<string, string> replies = new Dictionary<string, string>();

        public void Call(string methodName, params object[] args)
        {
            calls.Add(new object[] { methodName }.Concat(args).ToArray());
            Console.WriteLine("activity: " + string.Join(" ", calls.Last()));
            // A watched video is reported back with its tag, as UnitySendMessage does.
            if (methodName == "showVideo") GameObject.Find("FunctionInterface")?.SendMessage("VideoCompleted", args[0]);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            Call(methodName, args);
            string reply;
            replies.TryGetValue(methodName, out reply);
            return (T)(object)reply;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }

        // The only static asked for is UnityPlayer's currentActivity.
        public T GetStatic<T>(string fieldName) { return (T)(object)new AndroidJavaObject(); }
    }
}
