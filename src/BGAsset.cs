/*
 * Holds per-background fog distances as inspector values: near, far and offset.
 */
using UnityEngine;

public class BGAsset : MonoBehaviour
{
	public float fogNear = 35;
	public float fogFar = 55;
	public float fogOffset = 20;
}
