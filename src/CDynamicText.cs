/*
 * Lays out text as one glyph mesh per character, each with its own position offset, instead of a
 * single combined mesh. setTextEx asks the base class to place the characters, copies each glyph's
 * mesh and offset into parallel arrays, and computes the union of their bounds for getMin and
 * getSize.
 */
using UnityEngine;
using System.Collections.Generic;

public class CDynamicText : CText
{
	private Mesh[] meshes;
	private Vector2[] posites;
	private Vector3 min, size;

	public CDynamicText(CFont font) : base(font)
	{
		meshes = null;
	}

	public override void setTextEx(string text, E_HALIGN horAlign, E_VALIGN verAlign, float maxWidth)
	{
		size = Vector3.zero;
		min = Vector3.zero;

		LinkedList<SCharLocate> locates = locateChars(text, horAlign, verAlign, maxWidth);

		if(locates != null && locates.Count > 0)
		{
			// meshes and posites stay parallel: entry i holds the glyph and the offset of the i-th
			// located character.
			meshes = new Mesh[locates.Count];
		    posites = new Vector2[locates.Count];

			int i = 0;
			LinkedListNode<SCharLocate> curNode = locates.First;

			for(; curNode != null; curNode = curNode.Next)
			{
				meshes[i] = curNode.Value.ch.getMesh();
				posites[i] = curNode.Value.posite;
				i++;
			}

			// Bounds cover every glyph at its offset, as the drawn glyphs are placed.
			min = meshes[0].bounds.min + (Vector3)posites[0];
			Vector3 max = meshes[0].bounds.max + (Vector3)posites[0];
			for(int k = 0; k < meshes.Length; k++)
			{
				Vector3 kMin = meshes[k].bounds.min + (Vector3)posites[k], kMax = meshes[k].bounds.max + (Vector3)posites[k];
				min = new Vector3(Mathf.Min(min.x, kMin.x), Mathf.Min(min.y, kMin.y), Mathf.Min(min.z, kMin.z));
				max = new Vector3(Mathf.Max(max.x, kMax.x), Mathf.Max(max.y, kMax.y), Mathf.Max(max.z, kMax.z));
			}
			size = max - min;
		}
		else meshes = null;
	}

	public override Vector3 getSize()
	{
		return size;
	}

	public override Vector3 getMin()
	{
		return min;
	}

	protected override Mesh getMesh()
	{
		// No single mesh exists; the glyphs are exposed through getMultiMesh and getMultiPosite.
		return null;
	}

	protected override Mesh[] getMultiMesh()
	{
		return meshes;
	}

	protected override Vector2[] getMultiPosite()
	{
		return posites;
	}
}
