using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The encyclopedia's cannons: a cannon is open once its research list has an entry, else grey.
/// </summary>
public class PanelEncContainerCannons : MonoBehaviour
{
	public exSprite machineGun;
	public exSprite heavyGun;
	public exSprite lightning;
	public exSprite saws;
	
	public void updateGUI()
	{
		setState(machineGun, Saves.curSaves.upgrMachineGunIndex);
		setState(heavyGun, Saves.curSaves.upgrHeavyGunIndex);
		setState(lightning, Saves.curSaves.upgrLightningIndex);
		setState(saws, Saves.curSaves.upgrSawsIndex);
	}
	
	void setState(exSprite sp, List<string> upgrIndex)
	{
		sp.color = upgrIndex.Count > 0 ? new Color(1, 1, 1, 1) : new Color(0.4f, 0.4f, 0.4f, 1);
	}
}
