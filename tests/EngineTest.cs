using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Every test starts from an empty engine and the scripts' statics at their first values; the
/// engine's state is static, so the tests run one at a time. Each ends with no script error.
/// </summary>
public abstract class EngineTest : IDisposable
{
    // Invoking a type initializer again does nothing on .NET 10, so the statics' first values are
    // kept once and put back before every test (arrays as copies, as some are changed in place).
    static readonly Dictionary<FieldInfo, object> firstValues = FirstValues();

    static Dictionary<FieldInfo, object> FirstValues()
    {
        Dictionary<FieldInfo, object> values = new Dictionary<FieldInfo, object>();
        foreach (Type t in typeof(GlobalData).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
        {
            RuntimeHelpers.RunClassConstructor(t.TypeHandle);
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
                if (!f.IsLiteral && !f.IsInitOnly) values[f] = f.GetValue(null);
        }
        return values;
    }

    protected EngineTest()
    {
        EngineHost.Reset();
        foreach (KeyValuePair<FieldInfo, object> v in firstValues)
            v.Key.SetValue(null, v.Value is Array a ? a.Clone() : v.Value);
    }

    /// <summary>No script may have thrown: the engine would only have logged it.</summary>
    public void Dispose() { Xunit.Assert.Empty(EngineHost.errors); }

    /// <summary>The camera tagged "MainCamera", 10 units in front of the scene, with the given scripts.</summary>
    protected static GameObject MainCamera(params Type[] scripts)
    {
        GameObject cam = new GameObject("Main Camera") { tag = "MainCamera" };
        cam.transform.position = new Vector3(0, 0, -10);
        cam.AddComponent<Camera>();
        foreach (Type t in scripts) cam.AddComponent(t);
        return cam;
    }

    /// <summary>A live object with the given components, added in order.</summary>
    protected static GameObject Make(string name, params Type[] components)
    {
        GameObject go = new GameObject(name);
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }
}
