using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps one mesh per glyph plus its offset, so glyphs share the font texture and need no combined
/// mesh rebuild.
/// </summary>
public class CDynamicText : CText
{
	private Mesh[] meshes;
	private Vector2[] posites;
	private Vector3 min, size;

	public CDynamicText(CFont font) : base(font)
	{
		meshes = null;
	}

	/// <summary>
	/// Lays the text out through locateChars, then fills meshes and posites in the same order as
	/// the located glyphs.
	/// </summary>
	public override void setTextEx(string text, E_HALIGN horAlign, E_VALIGN verAlign, float maxWidth)
	{
		size = Vector3.zero;
		min = Vector3.zero;

		LinkedList<SCharLocate> locates = locateChars(text, horAlign, verAlign, maxWidth);

		if(locates != null && locates.Count > 0)
		{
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

			min = meshes[0].bounds.min;
			for(int k = 0; k < meshes.Length; k++)
			{
				if(size.x < meshes[k].bounds.size.x)
					size.x = meshes[k].bounds.size.x;
				if(size.y < meshes[k].bounds.size.y)
					size.y = meshes[k].bounds.size.y;
				if(size.z < meshes[k].bounds.size.z)
					size.z = meshes[k].bounds.size.z;
			}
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

	/// <summary>
	/// Returns null so drawing goes through the multi-mesh path (getMultiMesh and getMultiPosite).
	/// </summary>
	protected override Mesh getMesh()
	{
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
