// Stand-in for the Unity engine's player: its settings and its player loop. Each line on standard
// input is one event: "click X Y" clicks that GUI point in the next OnGUI; "quit" or the end of the
// input quits. Every frame whose drawn text differs from the last printed is printed.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine
{
    public static class Application
    {
        public static int targetFrameRate = 60;
        public static bool runInBackground;
        static volatile bool quitting;

        public static string dataPath
        {
            get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\') + "/launcher_Data"; }
        }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            quitting = true;
        }

        // The player loop: Start before the first frame, then FixedUpdate and OnGUI every frame.
        public static void Run()
        {
            MainThreadContext context = new MainThreadContext();
            SynchronizationContext.SetSynchronizationContext(context);
            BlockingCollection<string> input = new BlockingCollection<string>();
            new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null)
                    input.Add(line);
                input.Add("quit");
            }) { IsBackground = true }.Start();

            SendToAll("Start");
            string printed = null;
            for (int frame = 1; !quitting; frame++)
            {
                string line;
                string[] words = input.TryTake(out line) ? line.Split(' ') : new string[0];
                Event.current.type = EventType.Repaint;
                if (words.Length == 3 && words[0] == "click")
                {
                    Event.current.type = EventType.MouseDown;
                    Event.current.mousePosition = new Vector2(float.Parse(words[1]), float.Parse(words[2]));
                }
                context.RunPosted();
                SendToAll("FixedUpdate");
                GUI.drawn.Clear();
                SendToAll("OnGUI");
                if (GUI.drawn.ToString() != printed)
                {
                    printed = GUI.drawn.ToString();
                    Debug.Log("frame " + frame + ":\n" + printed.TrimEnd('\n'));
                }
                if (line == "quit")
                    quitting = true;
                Thread.Sleep(1000 / targetFrameRate);
            }
        }

        static void SendToAll(string methodName)
        {
            foreach (GameObject gameObject in GameObject.all.ToArray())
                foreach (MonoBehaviour component in gameObject.components.ToArray())
                    Guard(() => component.Call(methodName, null));
        }

        // As in Unity, an exception is logged and the loop goes on.
        static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.Log(e.InnerException ?? e);
            }
        }

        // Unity runs the callbacks that other threads post (WebClient's events among them) on its main thread.
        class MainThreadContext : SynchronizationContext
        {
            readonly ConcurrentQueue<KeyValuePair<SendOrPostCallback, object>> posted = new ConcurrentQueue<KeyValuePair<SendOrPostCallback, object>>();

            public override void Post(SendOrPostCallback callback, object state)
            {
                posted.Enqueue(new KeyValuePair<SendOrPostCallback, object>(callback, state));
            }

            public void RunPosted()
            {
                KeyValuePair<SendOrPostCallback, object> item;
                while (posted.TryDequeue(out item))
                    Guard(() => item.Key(item.Value));
            }
        }
    }
}
