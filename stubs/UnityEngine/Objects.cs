// A stand-in for the Unity engine: its objects, components and behaviours, with only the members
// that the game's scripts and the example host call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool m_Destroyed;

        public static implicit operator bool(Object obj)
        {
            return obj != null && !obj.m_Destroyed;
        }

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj)
        {
            if (obj)
            {
                // Only a GameObject can be destroyed in this stub: passing a component throws
                // InvalidCastException, whereas Unity removes just that component.
                Engine.s_Destroying.Add((GameObject)obj);
            }
        }

        // Clones the whole object tree: new components, their serialized fields copied, references
        // inside the tree pointed at the clone's counterparts.
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            // Only a GameObject original works here, and no Awake runs during the call: the copies
            // are woken by the next pass of Engine.Frame, whereas Unity runs Awake on active
            // copies inside Instantiate.
            Copy((GameObject)(Object)original, parent, map);

            object Map(object value)
            {
                if (value is Object obj && map.TryGetValue(obj, out Object counterpart))
                    return counterpart;
                if (value is Array array)
                {
                    Array copy = (Array)array.Clone();
                    for (int i = 0; i < copy.Length; i++)
                        copy.SetValue(Map(copy.GetValue(i)), i);
                    return copy;
                }
                if (value is IList list)
                {
                    IList copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                        copy.Add(Map(item));
                    return copy;
                }
                return value;
            }

            foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component).ToList())
            {
                for (Type type = pair.Key.GetType(); type != typeof(Object); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.IsPublic || field.IsDefined(typeof(SerializeField)))
                            field.SetValue(pair.Value, Map(field.GetValue(pair.Key)));
                    }
                }
            }
            return (T)map[original];
        }

        static void Copy(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(original.name);
            copy.m_Active = original.m_Active;
            map[original] = copy;
            foreach (Component component in original.m_Components)
                map[component] = copy.AddComponent(component.GetType());
            copy.transform.parent = parent;
            foreach (Transform child in original.transform.m_Children)
                Copy(child.gameObject, copy.transform, map);
        }

        // Live components active in the hierarchy.
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.s_Components.Where(c => c.gameObject.activeInHierarchy).OfType<T>().ToArray();
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }
    }

    public class GameObject : Object
    {
        internal List<Component> m_Components = new List<Component>();
        internal bool m_Active = true;

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
        }

        public Transform transform => (Transform)m_Components[0];
        public bool activeSelf => m_Active;
        public bool activeInHierarchy => m_Active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        // A Transform added replaces the object's own, as a RectTransform does in Unity.
        internal Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            component.m_GameObject = this;
            if (component is Transform && m_Components.Count > 0)
            {
                Engine.s_Components.Remove(m_Components[0]);
                m_Components[0] = component;
            }
            else
            {
                m_Components.Add(component);
            }
            Engine.s_Components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return m_Components.OfType<T>().FirstOrDefault();
        }

        public void SetActive(bool value)
        {
            // Only prints in this stub; unlike Unity, no OnEnable or OnDisable is called on the
            // object's behaviours.
            if (value != m_Active)
                Engine.Print(name, value ? "shown" : "hidden");
            m_Active = value;
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject.transform;

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        /// <summary>
        /// A plain field that ignores the parent in this stub: moving a parent leaves its
        /// children's positions unchanged, unlike Unity, where position is the world position
        /// derived from the parents.
        /// </summary>
        public Vector3 position;

        private Transform m_Parent;
        internal List<Transform> m_Children = new List<Transform>();

        public Transform parent
        {
            get { return m_Parent; }
            set
            {
                m_Parent?.m_Children.Remove(this);
                m_Parent = value;
                m_Parent?.m_Children.Add(this);
            }
        }

        public int childCount => m_Children.Count;

        public Transform GetChild(int index)
        {
            return m_Children[index];
        }

        public void Translate(Vector3 translation)
        {
            position = new Vector3(position.x + translation.x, position.y + translation.y, position.z + translation.z);
        }

        public void SetAsFirstSibling()
        {
            m_Parent.m_Children.Remove(this);
            m_Parent.m_Children.Insert(0, this);
        }
    }

    public class RectTransform : Transform
    {
    }

    public class MonoBehaviour : Component
    {
        internal bool m_Awoken;
        internal bool m_Started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { m_Owner = this, m_Routine = routine };
            Engine.Step(coroutine);
            return coroutine;
        }

        public void Invoke(string methodName, float time)
        {
            StartCoroutine(Delayed(methodName, time));
        }

        IEnumerator Delayed(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Engine.Call(this, methodName);
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal float m_ResumeTime;
    }

    public class WaitForSeconds
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public class SerializeField : Attribute
    {
    }

    // The engine's loop, for the host: load a fresh world, then run frames of 1/60 s game time.
    public static class Engine
    {
        internal static List<Component> s_Components = new List<Component>();
        internal static List<GameObject> s_Destroying = new List<GameObject>();
        static List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static int s_Frame;
        static bool s_Running;

        public static void Load()
        {
            s_Components.Clear();
            s_Destroying.Clear();
            s_Coroutines.Clear();
            s_Frame = 0;
            s_Running = false;
            Application.quitCalled = false;
        }

        public static void Frame()
        {
            s_Running = true;
            // What a Start instantiates is started in the same frame, before any Update.
            while (Active().Any(b => !b.m_Started))
            {
                foreach (MonoBehaviour behaviour in Active().Where(b => !b.m_Awoken))
                {
                    behaviour.m_Awoken = true;
                    Call(behaviour, "Awake");
                }
                foreach (MonoBehaviour behaviour in Active().Where(b => !b.m_Started))
                {
                    behaviour.m_Started = true;
                    Call(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in Active().Where(b => b.m_Started))
                Call(behaviour, "Update");

            foreach (Coroutine coroutine in s_Coroutines.ToList())
            {
                if (coroutine.m_Owner && Time.time >= coroutine.m_ResumeTime - 0.001f)
                {
                    s_Coroutines.Remove(coroutine);
                    Step(coroutine);
                }
            }

            foreach (GameObject gameObject in s_Destroying.ToList())
                Remove(gameObject);
            s_Destroying.Clear();
            s_Coroutines.RemoveAll(c => !c.m_Owner);
            Input.Clear();
            s_Frame++;
        }

        static List<MonoBehaviour> Active()
        {
            return Object.FindObjectsOfType<MonoBehaviour>().ToList();
        }

        internal static void Step(Coroutine coroutine)
        {
            if (coroutine.m_Routine.MoveNext())
            {
                WaitForSeconds wait = coroutine.m_Routine.Current as WaitForSeconds;
                coroutine.m_ResumeTime = Time.time + (wait != null ? wait.m_Seconds : Time.deltaTime);
                s_Coroutines.Add(coroutine);
            }
        }

        // Finds the method by name, its own or an inherited one, public or not.
        internal static void Call(MonoBehaviour behaviour, string methodName)
        {
            for (Type type = behaviour.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method != null)
                {
                    method.Invoke(behaviour, null);
                    return;
                }
            }
        }

        static void Remove(GameObject gameObject)
        {
            if (gameObject.m_Destroyed)
                return;
            gameObject.m_Destroyed = true;
            foreach (Transform child in gameObject.transform.m_Children.ToList())
                Remove(child.gameObject);
            foreach (Component component in gameObject.m_Components)
            {
                if (component is MonoBehaviour behaviour && behaviour.m_Awoken)
                    Call(behaviour, "OnDestroy");
                component.m_Destroyed = true;
                s_Components.Remove(component);
            }
            gameObject.transform.parent = null;
        }

        // What a player would see or hear, one line each.
        internal static void Print(string name, string text)
        {
            if (s_Running)
                Console.WriteLine(FormattableString.Invariant($"{Time.time:F2} {name}: {text}"));
        }
    }
}
