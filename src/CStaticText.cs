/*
 * Lays out text as a single mesh built from rectangles of the font atlas. setTextEx reuses one
 * Mesh, clearing it between calls. It fills a CFrame with each glyph's source rectangle and offset
 * from the base layout, then lets MeshBuilder build the geometry; size and min come from the
 * finished mesh's bounds.
 */
using UnityEngine;
using System.Collections.Generic;

public class CStaticText : CText
{
	private Mesh mesh;
	private Vector3 min, size;

	public CStaticText(CFont font) : base(font)
	{
	}

	public override void release()
	{
		base.release();

		if(mesh != null)
		{
			Object.DestroyImmediate(mesh);
		}
	}

	public override void setTextEx(string text, E_HALIGN horAlign, E_VALIGN verAlign, float maxWidth)
	{
		// The mesh is created once and cleared on later calls; release destroys it.
		if(mesh == null)
		{
			mesh = new Mesh();
		}
		else
		{
			mesh.Clear();
		}

		size = Vector3.zero;
		min = Vector3.zero;

		LinkedList<SCharLocate> locates = locateChars(text, horAlign, verAlign, maxWidth);

		if(locates != null && locates.Count > 0)
		{
			CFrame frame = new CFrame();
			frame.sources = new CRect[locates.Count];
			frame.posites = new Vector2[locates.Count];
			frame.transes = new E_TRANSFORM[locates.Count];

			int i = 0;
			LinkedListNode<SCharLocate> curNode = locates.First;
			
			for(; curNode != null; curNode = curNode.Next)
			{
				frame.sources[i] = new CRect(curNode.Value.ch.getTexStartX(), curNode.Value.ch.getTexStartY(), 
						curNode.Value.ch.getTexWidth(), curNode.Value.ch.getTexHeight());
				frame.posites[i] = curNode.Value.posite;

				i++;
			}

			MeshBuilder.build(mesh, getTexture(), frame);
			size = mesh.bounds.size;
			min = mesh.bounds.min;
		}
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
		return mesh;
	}
}
