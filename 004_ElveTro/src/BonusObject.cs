/*
 * Serializable pair of a string id and a float value.
 */
using System;

[Serializable]
public struct BonusObject {

	public string id;
	public float value;
}
