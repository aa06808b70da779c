using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Every test starts from an empty engine and the scripts' statics at their first values; the
/// engine's state is static, so the tests run one at a time.
/// </summary>
public abstract class EngineTest
{
    /// <summary>
    /// The scripts' statics as their initializers left them, taken before the first test: the
    /// runtime runs a type initializer once only, even when invoked again.
    /// </summary>
    static readonly (FieldInfo field, object value)[] firstValues = typeof(GlobalData).Assembly.GetTypes()
        .SelectMany(t =>
        {
            RuntimeHelpers.RunClassConstructor(t.TypeHandle);
            return t.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
        })
        .Where(f => !f.IsInitOnly && !f.IsLiteral)
        .Select(f => (f, f.GetValue(null))).ToArray();

    protected EngineTest()
    {
        EngineHost.Reset();
        foreach ((FieldInfo field, object value) in firstValues)
            field.SetValue(null, value is Array array ? array.Clone() : value);
    }

    /// <summary>A live object with the given components, added in order.</summary>
    protected static GameObject Make(string name, params Type[] components)
    {
        GameObject go = new GameObject(name);
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }
}
