using UnityEngine;

/// <summary>
/// "Max storeys: N" under the rank badge; its background is as wide as the label and the number.
/// </summary>
public class PanelMaxStoreys : MonoBehaviour
{
	public exSpriteFont txtMaxStoreys;
	public exSpriteFont txtStoreysCount;
	public float bgWidth;
	
	public void SetPositions()
	{
		float width = txtMaxStoreys.boundingRect.width;
		Utilites.setLocalPosX(txtStoreysCount.transform, txtMaxStoreys.transform.localPosition.x + width / 2 + 10);
		bgWidth = width + txtStoreysCount.boundingRect.width + 30;
	}
}
