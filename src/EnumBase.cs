using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

/// <summary>
/// A class-based enum: each subclass lists its values as static readonly instances with a value
/// and a name; All lists them in declaration order and Parse finds one by name.
/// </summary>
[Serializable]
public abstract class EnumBase<T, TValue> where T : EnumBase<T, TValue>
{
    static readonly List<T> values = new List<T>();

    public TValue Value { get; private set; }
    public string Name { get; private set; }

    protected EnumBase()
    {
    }

    protected EnumBase(TValue value, string name)
    {
        Value = value;
        Name = name;
        values.Add((T)this);
    }

    public static IEnumerable<T> All
    {
        get
        {
            RuntimeHelpers.RunClassConstructor(typeof(T).TypeHandle);
            return values.ToArray();
        }
    }

    /// <summary>
    /// The value of that name, or null when none has it.
    /// </summary>
    public static T Parse(string name)
    {
        return All.FirstOrDefault(e => e.Name == name);
    }

    public override string ToString()
    {
        return Name;
    }
}
