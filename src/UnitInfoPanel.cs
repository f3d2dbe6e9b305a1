/*
 * Fades a panel in and out through AlphaController over 0.2 s and lays out a name followed by four
 * icon and value pairs in one row, sizing the border to fit. When the language check on
 * Languages.instance is true, a second set of four text objects is switched on by onShown and off
 * by hideSmooth. In that mode calcWidth sums their rendered widths in place of most of the usual
 * text widths. calcWidth should run after the texts change.
 */
using System;
using UnityEngine;

public class UnitInfoPanel : MonoBehaviour
{
	public exSprite sp1;
	public exSprite sp2;
	public exSprite sp3;
	public exSprite sp4;
	public exSpriteFont txt1;
	public exSpriteFont txt2;
	public exSpriteFont txt3;
	public exSpriteFont txt4;
	public z_DGTextMeshProText txt1_XIAOMI;
	public z_DGTextMeshProText txt2_XIAOMI;
	public z_DGTextMeshProText txt3_XIAOMI;
	public z_DGTextMeshProText txt4_XIAOMI;
	public exSpriteFont txtName;
	public exSpriteFont txtDescription;
	
	public void showSmooth()
	{
		GetComponent<AlphaController>().show(0.2f, null, false);
	}	
	
	public void onShown()
	{
		if (Languages.instance.isXiaomiChineseLang())
		{
			txt1_XIAOMI.gameObject.SetActive(true);
			txt2_XIAOMI.gameObject.SetActive(true);
			txt3_XIAOMI.gameObject.SetActive(true);
			txt4_XIAOMI.gameObject.SetActive(true);
		}
	}
	
	public void hideSmooth(System.Action onComplete)
	{
		GetComponent<AlphaController>().hide(0.2f, onComplete);
		
		if (Languages.instance.isXiaomiChineseLang())
		{
			txt1_XIAOMI.gameObject.SetActive(false);
			txt2_XIAOMI.gameObject.SetActive(false);
			txt3_XIAOMI.gameObject.SetActive(false);
			txt4_XIAOMI.gameObject.SetActive(false);
		}
	}
	
	private void onHide()
	{
		gameObject.SetActive(false);
	}
	
	public void calcWidth()
	{
		// Base total: 244 plus each icon's width, before the text widths are added.
		float width = 244 + sp1.width + sp2.width + sp3.width + sp4.width;
		const float gap1 = 17;
		const float gap2 = 7;
		
		// Meshes are rebuilt first so the bounding widths read below match the current text.
		txtName.ForceUpdateMesh(txtName.meshFilter.mesh);
		txt1.ForceUpdateMesh(txt1.meshFilter.mesh);				
		txt2.ForceUpdateMesh(txt2.meshFilter.mesh);				
		txt3.ForceUpdateMesh(txt3.meshFilter.mesh);				
		txt4.ForceUpdateMesh(txt4.meshFilter.mesh);
		
		if (Languages.instance.isXiaomiChineseLang())
		{
			width += txt2_XIAOMI.text_mesh.renderedWidth;
			width += txt1.boundingRect.width;
			width += txt1_XIAOMI.text_mesh.renderedWidth;
			width += txt3_XIAOMI.text_mesh.renderedWidth;
			width += txt4_XIAOMI.text_mesh.renderedWidth;
		}
		else
		{
			width += txtName.boundingRect.width;
			width += txt1.boundingRect.width;
			width += txt2.boundingRect.width;
			width += txt3.boundingRect.width;
			width += txt4.boundingRect.width;
		}
		
		GetComponent<exSpriteBorder>().width = width;
		
		// Items start left of centre and run rightward: each text is followed by a 17 gap, each
		// icon by its scaled width and a 7 gap. For width 600, x starts at -300 + 83 = -217.
		float x = Mathf.Round(-width / 2f) + 83f;
		Utilites.setLocalPosX(txtName.transform, x);
		if (Languages.instance.isXiaomiChineseLang())
		{
			x += txt2_XIAOMI.text_mesh.renderedWidth + gap1;
		}
		else
		{
			x += txtName.boundingRect.width + gap1;
		}
		
		Utilites.setLocalPosX(sp1.transform, x);
		x += sp1.width * sp1.scale.x + gap2;
		Utilites.setLocalPosX(txt1.transform, x);
		x += txt1.boundingRect.width + gap1;
		Utilites.setLocalPosX(sp2.transform, x);
		x += sp2.width * sp2.scale.x + gap2;
		
		Utilites.setLocalPosX(txt2.transform, x);
		x += txt2.boundingRect.width + gap1;
		Utilites.setLocalPosX(sp3.transform, x);
		x += sp3.width * sp3.scale.x + gap2;
		Utilites.setLocalPosX(txt3.transform, x);
		x += txt3.boundingRect.width + gap1;
		Utilites.setLocalPosX(sp4.transform, x);
		x += sp4.width * sp4.scale.x + gap2;
		Utilites.setLocalPosX(txt4.transform, x);		
		x += txt4.boundingRect.width + gap1;
	}	
}
