/*
 * Class attribute storing member names, as ChangeLayerOnActive uses for its two sorting-layer
 * fields; subclasses inherit it.
 */
using UnityEngine;

[System.AttributeUsage(System.AttributeTargets.Class, Inherited = true)]
public class HasSortingLayerName : System.Attribute
{

    private string[] _names;

    public HasSortingLayerName(params string[] names)
    {
        _names = names;
    }

    public string[] Names
    {
        get { return _names; }
    }
}
