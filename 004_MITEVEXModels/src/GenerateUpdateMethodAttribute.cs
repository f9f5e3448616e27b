/*
 * Attribute for classes, structs and interfaces that records one target Type; it may be applied
 * several times and is inherited by subclasses.
 */
using System;

namespace MITEVEX.Models;

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface, Inherited = true, AllowMultiple = true)]
public sealed class GenerateUpdateMethodAttribute : Attribute
{
    public GenerateUpdateMethodAttribute(Type targetType)
    {
        TargetType = targetType;
    }

    public Type TargetType { get; }
}
