// Stand-in for the Unity engine: UnityEngine.Object, the base of every engine object. Destroyed
// objects compare equal to null and convert to false, as in the engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string objectName;
        public HideFlags hideFlags;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o == null ? IsNull(this) : ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object o)
        {
            if (!IsNull(o)) EngineHost.destroyQueue.Add(o);
        }
        public static void DestroyImmediate(Object o)
        {
            if (IsNull(o)) return;
            EngineHost.DestroyNow(o);
        }
        public static void DontDestroyOnLoad(Object o)
        {
            if (IsNull(o)) return;
            GameObject go = o as GameObject ?? (o as Component)?.gameObject;
            // Marks the root of the object's hierarchy; Unity only accepts a root object here and
            // warns for any other.
            if (go != null) go.transform.root.gameObject.keptOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static Object Instantiate(Object original)
        {
            if (original is GameObject go) return Cloner.Clone(go);
            if (original is Component c) return Cloner.Clone(c.gameObject).GetComponent(c.GetType());
            return (Object)original.MemberwiseClone();
        }

        public static Object FindObjectOfType(Type type)
        {
            return GameObject.Live().SelectMany(g => g.components).FirstOrDefault(c => type.IsInstanceOfType(c));
        }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object[] FindObjectsOfType(Type type)
        {
            return GameObject.Live().SelectMany(g => g.components).Where(c => type.IsInstanceOfType(c)).ToArray();
        }

        /// <summary>
        /// Gives only the name; Unity adds the type in parentheses after it.
        /// </summary>
        public override string ToString() { return name; }
    }

    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
}
