using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Every test starts from an empty engine and the scripts' statics at their first values; the
/// engine's state is static, so the tests run one at a time.
/// </summary>
public abstract class EngineTest
{
    protected EngineTest()
    {
        EngineHost.Reset();
        foreach (Type t in typeof(GlobalData).Assembly.GetTypes())
            if (t.TypeInitializer != null && t.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).All(f => !f.IsInitOnly))
                t.TypeInitializer.Invoke(null, null);
    }

    /// <summary>A live object with the given components, added in order.</summary>
    protected static GameObject Make(string name, params Type[] components)
    {
        GameObject go = new GameObject(name);
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }
}
