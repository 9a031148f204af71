// The Player's scene table, standing in for the Unity scenes and prefabs that are not written:
// for each scene name, its root objects, their components, tags, the inspector values the code
// needs and array lengths. Inspector references left unset get blank stand-ins (Inspector.cs).
using System;
using System.Linq;
using UnityEngine;

namespace Player
{
    public static partial class SceneTable
    {
        public const string FirstScene = "StartScene";

        public static void Register()
        {
            Engine.Scenes[FirstScene] = StartScene;
            Engine.Scenes["MainScene"] = MainScene;
            ShootingScenes();
        }

        /// <summary>Registers the shooting scenes (levels, theme levels, the ranges).</summary>
        static partial void ShootingScenes();

        /// <summary>A scene object, under parent when given.</summary>
        static GameObject Obj(string name, GameObject parent = null, string tag = null)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent.transform, false);
            if (tag != null) go.tag = tag;
            return go;
        }

        /// <summary>A component whose inspector values the table sets before the rest get blanks.</summary>
        static T Add<T>(GameObject go, Action<T> configure = null) where T : Component => Engine.AddComponent(go, configure);

        /// <summary>A prefab with the given components, as the inspector reference of a script.</summary>
        static GameObject Prefab(string name, params Type[] components)
        {
            var go = Engine.Prefab(name);
            foreach (var t in components) go.AddComponent(t);
            return go;
        }

        /// <summary>n blank children named after the field, for an array the inspector fills.</summary>
        static T[] Array<T>(GameObject owner, string field, int n) where T : Component
            => Enumerable.Range(0, n).Select(i => Add<T>(Obj(field, owner))).ToArray();

        static void Size(GameObject go, float w, float h) => ((RectTransform)go.transform).sizeDelta = new Vector2(w, h);
        static void At(GameObject go, float x, float y) => go.transform.localPosition = new Vector3(x, y, 0);
    }
}
