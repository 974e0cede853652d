/*
 * Defines two PropertyAttribute types: DisplayWithoutEdit, placed on MultiItemsChild's index, and
 * InspectorButtonAttribute, usable only on methods, which stores a method name.
 */
using UnityEngine;

public class DisplayWithoutEdit : PropertyAttribute {}


[System.AttributeUsage(System.AttributeTargets.Method)]
public class InspectorButtonAttribute : PropertyAttribute
{
	public readonly string MethodName;

	public InspectorButtonAttribute(string MethodName)
	{
		this.MethodName = MethodName;
	}
}
