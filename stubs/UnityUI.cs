// Stand-in for the Unity engine's UI, navigation and scene modules (UnityEngine.UI, UnityEngine.AI, UnityEngine.SceneManagement).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
    public class MaskableGraphic : MonoBehaviour
    {
        public Material material;
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    public class Image : MaskableGraphic { }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
        public Action onClick;
    }

    public class Toggle : MonoBehaviour
    {
        public bool isOn = true;
        public Action<bool> onValueChanged;
    }
}

namespace UnityEngine.AI
{
    /// <summary>Moves its object straight toward the destination at its speed unless stopped.</summary>
    public class NavMeshAgent : MonoBehaviour
    {
        public float speed = 3.5f;
        public bool isStopped;
        Vector3 destination;
        bool hasPath;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return hasPath = true;
        }

        public Vector3 nextPosition { set => transform.position = value; }

        void Update()
        {
            if (isStopped || !hasPath) return;
            Vector3 way = destination - transform.position;
            float step = speed * Time.deltaTime;
            transform.position = way.magnitude <= step ? destination : transform.position + way.normalized * step;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static string pending;

        /// <summary>The host registers how each scene is built.</summary>
        public static void AddScene(string name, Action build) => scenes[name] = build;

        /// <summary>The scene changes at the start of the next frame; objects marked DontDestroyOnLoad stay.</summary>
        public static void LoadScene(string name)
        {
            if (!scenes.ContainsKey(name)) throw new ArgumentException("no scene " + name);
            pending = name;
        }

        internal static void LoadPending()
        {
            if (pending == null) return;
            Action build = scenes[pending];
            pending = null;
            foreach (GameObject root in EngineHost.roots.Where(g => !g.keep)) EngineHost.DestroyNow(root);
            EngineHost.Build(build);
        }
    }
}
