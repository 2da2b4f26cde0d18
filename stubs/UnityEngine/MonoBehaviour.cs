// A stand-in for the Unity engine: scripts, Invoke, coroutines and the frame loop.
// Written from what the game's scripts, the example and the tests call; not Unity's own code.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        class Pending
        {
            public MonoBehaviour owner;
            public string method;
            public IEnumerator routine;
            public float due;
        }

        static readonly List<Pending> pending = new List<Pending>();
        internal bool started;

        internal static void Call(Component target, string methodName, object value = null)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                foreach (var method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var parameters = method.GetParameters();
                    if (method.Name != methodName || parameters.Length > 1)
                    {
                        continue;
                    }
                    object[] args = new object[parameters.Length];
                    if (parameters.Length == 1)
                    {
                        var type1 = parameters[0].ParameterType;
                        args[0] = value == null ? (parameters[0].HasDefaultValue ? parameters[0].DefaultValue : null)
                            : type1.IsInstanceOfType(value) ? value : System.Convert.ChangeType(value, type1);
                    }
                    // A Start or other method written as an IEnumerator is only invoked here, so
                    // its body never runs, whereas Unity runs such a Start as a coroutine.
                    method.Invoke(target, args);
                    return;
                }
            }
        }

        internal void Wake()
        {
            // Only Awake is sent; Unity also sends OnEnable right after it, which never happens in
            // this stub.
            Call(this, "Awake");
        }

        public void Invoke(string methodName, float time)
        {
            pending.Add(new Pending { owner = this, method = methodName, due = Time.time + time });
        }

        public bool IsInvoking(string methodName) => pending.Exists(p => p.owner == this && p.method == methodName);

        public void CancelInvoke()
        {
            pending.RemoveAll(p => p.owner == this && p.method != null);
        }

        /// <summary>
        /// Returns nothing here, where Unity returns a Coroutine.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Pending { owner = this, routine = routine };
            if (Resume(coroutine))
            {
                pending.Add(coroutine);
            }
        }

        /// <summary>
        /// Runs a coroutine to its next yield and sets when it goes on; false once it has ended.
        /// </summary>
        static bool Resume(Pending coroutine)
        {
            if (!coroutine.routine.MoveNext())
            {
                return false;
            }
            // Any yield other than WaitForSeconds, a nested routine included, just resumes on the
            // next Step, whereas Unity waits for a yielded coroutine to finish.
            var wait = coroutine.routine.Current as WaitForSeconds;
            coroutine.due = Time.time + (wait == null ? 0 : wait.seconds);
            return true;
        }

        /// <summary>
        /// Advances one frame of dt seconds in Unity's order: Start, FixedUpdate and the physics
        /// step once for each fixed step of Time.fixedDeltaTime now due, Update, then the Invokes
        /// and coroutines that are due.
        /// </summary>
        public static void Step(float dt)
        {
            Time.deltaTime = Time.smoothDeltaTime = dt;
            Time.time += dt;
            GameObject.all.RemoveAll(go => go.destroyed);
            var scripts = FindObjectsOfType<MonoBehaviour>();
            foreach (var script in scripts)
            {
                if (!script.started && Alive(script))
                {
                    script.started = true;
                    Call(script, "Start");
                }
            }
            scripts = FindObjectsOfType<MonoBehaviour>();
            for (; Time.fixedTime <= Time.time + 0.0001f; Time.fixedTime += Time.fixedDeltaTime)
            {
                foreach (var script in scripts)
                {
                    if (Alive(script))
                    {
                        Call(script, "FixedUpdate");
                    }
                }
                Rigidbody2D.Simulate(Time.fixedDeltaTime);
            }
            foreach (var script in scripts)
            {
                if (Alive(script))
                {
                    Call(script, "Update");
                }
            }
            foreach (var item in pending.ToArray())
            {
                if (!pending.Contains(item) || item.due >= Time.time)
                {
                    continue;
                }
                if (item.owner.destroyed || item.owner.gameObject.destroyed || (item.routine != null && !item.owner.gameObject.activeInHierarchy))
                {
                    pending.Remove(item);
                }
                else if (item.routine == null)
                {
                    pending.Remove(item);
                    Call(item.owner, item.method);
                }
                else if (!Resume(item))
                {
                    pending.Remove(item);
                }
            }
            Input.EndFrame();
        }

        /// <summary>
        /// Clears the scene, the clock, the keys and the stored prefs, for a new game.
        /// </summary>
        public static void ResetAll()
        {
            GameObject.all.Clear();
            pending.Clear();
            Time.time = Time.fixedTime = 0;
            Input.held.Clear();
            Input.EndFrame();
            PlayerPrefs.DeleteAll();
        }

        static bool Alive(MonoBehaviour script)
        {
            return script.enabled && !script.destroyed && script.gameObject.inScene;
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
