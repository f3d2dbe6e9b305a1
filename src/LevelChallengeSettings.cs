/*
 * Static holders for the current challenge's fixed setup, filled by LevelManager from the level's
 * settings node.
 */
using UnityEngine;

public class LevelChallengeSettings
{
	public static int towerLevel = 0;
	public static int towerHealth;
	public static int globalUpgrades;
	public static int maxCannons;
	public static int charges1;
	public static int charges2;
	public static int charges3;
	public static string eye;
	public static bool machinegun;
	public static bool heavygun;
	public static bool lightning;
	public static bool saws;
	public static int towerPoints;
}
