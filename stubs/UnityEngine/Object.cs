// A stand-in for Unity's Object, GameObject and Component (not Unity's code): just what the scripts in src/ call.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Every GameObject joins PlayerLoop.objects when built and keeps its Transform as component 0;
    /// AddComponent, SetActive and Instantiate awaken each not-yet-awoken script through PlayerLoop
    /// once its object is active in the hierarchy.
    /// </summary>
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>Only game objects are instantiated here; the copy is awoken when the original is active.</summary>
        public static Object Instantiate(Object original)
        {
            return Instantiate(original, ((GameObject)original).transform.position, Quaternion.identity);
        }

        /// <summary>Transforms keep no rotation here, as no script reads one.</summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = ((GameObject)original).Copy(null);
            copy.transform.position = position;
            if (copy.activeInHierarchy)
                copy.Activated();
            return copy;
        }

        public static void Destroy(Object obj)
        {
            // Release is empty for game objects and components here, so they stay in the scene,
            // unlike Unity, which removes them after the current frame's update.
            obj.Release();
        }

        internal virtual void Release()
        {
        }
    }

    public sealed class GameObject : Object
    {
        readonly List<Component> components = new List<Component>();
        bool active = true;

        public string tag { get; set; } = "Untagged";
        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            PlayerLoop.objects.Add(this);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return PlayerLoop.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>Host side: how example/ and the tests put scripts on the scene's objects.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            Attach(component);
            if (component is MonoBehaviour script && activeInHierarchy)
                PlayerLoop.Awaken(script);
            return component;
        }

        public void SetActive(bool value)
        {
            bool wasActive = activeInHierarchy;
            active = value;
            if (!wasActive && activeInHierarchy)
                Activated();
            else if (wasActive && !activeInHierarchy)
                Deactivated();
        }

        void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        internal GameObject Copy(Transform parent)
        {
            // The copy keeps the original's name, unlike Unity, which appends (Clone).
            GameObject copy = new GameObject(name) { tag = tag, active = active };
            copy.transform.position = transform.position;
            copy.transform.parent = parent;
            foreach (Component component in components.Skip(1))
                copy.Attach(component.Copy());
            foreach (Transform child in transform.children)
                child.gameObject.Copy(copy.transform);
            return copy;
        }

        internal void Activated()
        {
            foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().Where(s => !s.awoken))
                PlayerLoop.Awaken(script);
            foreach (Transform child in transform.children.Where(c => c.gameObject.active))
                child.gameObject.Activated();
        }

        void Deactivated()
        {
            foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().Where(s => s.awoken))
                PlayerLoop.Disable(script);
            foreach (Transform child in transform.children.Where(c => c.gameObject.active))
                child.gameObject.Deactivated();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        /// <summary>The object's own components first, then its children's, depth first.</summary>
        public T GetComponentInChildren<T>()
        {
            // Inactive objects are searched too, unlike Unity, whose call without includeInactive
            // skips them.
            T found = GetComponent<T>();
            foreach (Transform child in transform.children)
            {
                if (found != null)
                    break;
                found = child.GetComponentInChildren<T>();
            }
            return found;
        }

        internal virtual Component Copy()
        {
            return (Component)MemberwiseClone();
        }
    }

    public sealed class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        /// <summary>The world position: parents never move here, so children don't follow them.</summary>
        public Vector3 position { get; set; }
        /// <summary>Host side, with GetChild: how example/ finds the background tiles.</summary>
        public int childCount => children.Count;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                parentTransform?.children.Add(this);
            }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }
    }
}
