using System;
using UnityEngine;

/// <summary>
/// Draws a [Flags] enum field as a mask in the inspector
/// </summary>
public class BitMaskAttribute : PropertyAttribute
{
    private Type propType;

    public Type PropType { get => propType; }

    public BitMaskAttribute(Type propType)
    {
        this.propType = propType;
    }
}
