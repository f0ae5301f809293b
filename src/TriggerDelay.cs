/*
 * A serializable record pairing a name with a delay.
 */
using UnityEngine;
using System.Xml.Serialization;

[System.Serializable]
public struct TriggerDelay
{
	public string Name;
	public float Delay;
}
