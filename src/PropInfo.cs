/*
 * Plain holder for health, a quickTime float and getGoldMul.
 */
using UnityEngine;

public class PropInfo
{
	public int health;
	public float quickTime;
	public int getGoldMul;
}
