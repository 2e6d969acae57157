/*
 * Enumerates six languages, numbered from zero in declaration order with Chinese first.
 */
using UnityEngine;

#region The language
public enum Language
{
    Chinese,
    English,
    French,
    Italian,
    Russian,
    Spanish
}
#endregion
