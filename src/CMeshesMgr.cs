using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shares sprite sheets and their frame meshes between sprites: a sheet's .bin is parsed once a
/// name, and a frame's mesh is built once for each sheet, frame, transform and texture size (all
/// the mesh depends on). They stay until release.
/// </summary>
public class CMeshesMgr : CObject
{
	////////////////////////////////////////////////////////////////////////////////////////////////////

	// Side of the vertex grid of a frame mesh.
	private const int GRID = 2;

	private Dictionary<string, CSpriteData> sprites = new Dictionary<string, CSpriteData>();
	private Dictionary<string, Mesh> meshes = new Dictionary<string, Mesh>();

	////////////////////////////////////////////////////////////////////////////////////////////////////

	public override void release()
	{
		base.release();

		foreach (Mesh mesh in meshes.Values) Object.DestroyImmediate(mesh);

		meshes.Clear();
		sprites.Clear();
	}

	// The sheet must be in the resources cache the first time.
	public CSpriteData getSprite(string spriteName)
	{
		CSpriteData data;

		if (!sprites.TryGetValue(spriteName, out data)) {

			data = Spriter.loadSprite(Fwk.getResMgr().getResource(spriteName).getBytes());
			sprites.Add(spriteName, data);
		}

		return data;
	}

	public Mesh getMesh(string spriteName, CTexture tex, int frame, E_TRANSFORM trans)
	{
		string key = spriteName + "|" + frame + "|" + trans + "|" + tex.height + "|" + tex.orignTex.width + "x" + tex.orignTex.height;
		Mesh mesh;

		if (!meshes.TryGetValue(key, out mesh)) {

			mesh = new Mesh();
			MeshBuilder.buildNxN(mesh, tex, getSprite(spriteName).frames[frame], GRID, trans);
			meshes.Add(key, mesh);
		}

		return mesh;
	}
}
