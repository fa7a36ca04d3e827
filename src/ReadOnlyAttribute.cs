/*
 * Marker attribute for fields, carrying no data of its own.
 */
using UnityEngine;

public class ReadOnlyAttribute : PropertyAttribute
{
}
