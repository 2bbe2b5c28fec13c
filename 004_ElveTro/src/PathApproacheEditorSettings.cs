/*
 * ScriptableObject registered as a container object that only holds a TestApproacheWayAgent
 * reference.
 */
using UnityEngine;
using SYROVIO.Container;

public class PathApproacheEditorSettings : ScriptableObject, IContainerObject
{
	public TestApproacheWayAgent testAgent;
}
