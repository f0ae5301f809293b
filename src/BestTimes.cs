/*
 * Best-time records for levels: one keeps the scene name for serialization, one leaves it out.
 */
using System.Xml.Serialization;
using UnityEngine;

[System.Serializable]
public struct BestTimesDataKvp
{
	public string Scene;
	public float Time;
	public int VersionWhenSet;
}

internal struct BestTimesData
{
	public float Time;
	public int VersionWhenSet;
}
