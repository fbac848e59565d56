/*
 * An attribute for structs that carries an optional Name, which is an empty string when none is
 * given.
 */
using System;

[AttributeUsage(AttributeTargets.Struct, Inherited = true)]
public class PrefabAttribute : System.Attribute
{
    private string _name;
    public string Name { get { return _name; } }

    public PrefabAttribute()
    {
        this._name = string.Empty;
    }

    public PrefabAttribute(string name)
    {
        this._name = name;
    }
}
