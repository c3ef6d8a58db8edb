/*
 * Builds four shared materials from inline shader source and keeps a reference-counted cache of
 * texture materials, keyed by source texture. useMaterial reuses or creates a material and
 * increments its count. unuseMaterial decrements that count and destroys the material at zero, so
 * each useMaterial call needs one matching unuseMaterial. preparePrimitive sets a color and
 * activates a solid-color pass for immediate drawing. A console command lists cached entries with
 * their counts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CMaterialsMgr : CObject
{
	// Service classes
	
	private class CCache
	{
		public Material material;
		
		/// <summary>
		/// Number of useMaterial calls not yet matched by unuseMaterial.
		/// </summary>
		public int uses;
	}

	// Public methods
	
	public CMaterialsMgr()
	{
		Debug.Log("cmaterial mgr constructor start");
		// Lit, alpha-blended shader with no depth writes. Color is texture times _Color; alpha is
		// texture alpha times the lit vertex color. Its shader is exposed through getColorShader.
		colorMat = new Material(
@"Shader ""_ColorShader""
{
Properties
{
_Color (""Main color"", Color) = (0.1, 0.1, 0.1, 0.1)
_MainTex (""Base RGBA"", 2D) = ""white""
}
SubShader
{
Tags
{
""Queue"" = ""Transparent""
}
Material
{
Ambient [_Color]
Diffuse [_Color]
}
Pass
{
Lighting On
ZWrite Off
Blend SrcAlpha OneMinusSrcAlpha
SetTexture [_MainTex]
{
constantColor [_Color]
Combine texture * constant,texture * primary
}
}
}
}");
		Debug.Log("cmaterial mgr constructor color mat created");
		// Unlit blend: color comes from the texture as is, and alpha is texture alpha times _Color
		// alpha. Exposed through getAlphaShader.
		alphaMat = new Material(
@"Shader ""_AlphaShader""
{
Properties
{
_Color (""Main color"", Color) = (0.1, 0.1, 0.1, 0.1)
_MainTex (""Base RGBA"", 2D) = ""white""
}
SubShader
{
Tags
{
""Queue"" = ""Transparent""
}
Pass
{
ZWrite Off
Blend SrcAlpha OneMinusSrcAlpha
SetTexture [_MainTex]
{
constantColor [_Color]
Combine texture, texture * constant
}
}
}
}");
		Debug.Log("cmaterial mgr constructor color alpha mat created");
		// Used only as the shader template for cached texture materials.
		textureMat = new Material(
@"Shader ""_TextureShader""
{
Properties
{
_MainTex (""Base RGBA"", 2D) = ""white""
}
SubShader
{
Tags
{
""Queue"" = ""Transparent""
}
Pass
{
ZWrite Off
Blend SrcAlpha OneMinusSrcAlpha
SetTexture [_MainTex]
}
}
}");
		Debug.Log("cmaterial mgr constructor texture mat created");
		// Draws geometry in solid _Color, binding only vertex positions.
		primitiveMat = new Material(
@"Shader ""_PrimitiveShader""
{
Properties
{
_Color (""Main color"", Color) = (1.0, 1.0, 1.0, 1.0)
_MainTex (""Base RGBA"", 2D) = ""white""
}
SubShader
{
Tags
{
""Queue"" = ""Transparent""
}
Pass
{
Color [_Color]
Blend SrcAlpha OneMinusSrcAlpha
ZWrite Off
BindChannels
{
Bind ""vertex"", vertex
}
}
}
}");
		Debug.Log("cmaterial mgr constructor primitive mat created");
		materials = new Dictionary<Texture, CCache>();
		Debug.Log("cmaterial mgr constructor dictionary created");
	}
	
	public override void release()
	{
		base.release();
		
		// Passing true lets Unity destroy these even if treated as assets.
		MonoBehaviour.DestroyImmediate( colorMat, true );
		MonoBehaviour.DestroyImmediate( alphaMat, true );
		MonoBehaviour.DestroyImmediate( textureMat, true );
		MonoBehaviour.DestroyImmediate( primitiveMat, true );
	}
	
	public Material useMaterial( CTexture tex )
	{
		CCache cache;
		
		// Cache is keyed by tex.orignTex, so CTexture objects sharing one texture share one
		// material.
		if ( materials.ContainsKey( tex.orignTex ) )
		{
			cache = materials[tex.orignTex];
			++cache.uses;

			return cache.material;
		}
		
		cache = new CCache();
		
		cache.uses = 1;
		
		cache.material = new Material( textureMat.shader );
		cache.material.mainTexture = tex.orignTex;
		// White tint leaves the texture colors unchanged.
		cache.material.color = new Color( 1.0f, 1.0f, 1.0f );
		
		materials.Add( tex.orignTex, cache );
		
		return cache.material;
	}
	
	public void unuseMaterial( Material mat )
	{
		// Lookup uses mat.mainTexture, so the material must still hold the texture it was created
		// for; otherwise nothing changes.
		if ( materials.ContainsKey( mat.mainTexture ) )
		{
			CCache cache = materials[mat.mainTexture];
			--cache.uses;
			
			// Example: two useMaterial calls raise uses to 2; the first unuse leaves 1, the second
			// reaches 0 and destroys the material.
			if ( cache.uses <= 0 )
			{
				materials.Remove( mat.mainTexture );
				MonoBehaviour.DestroyImmediate( cache.material, true );
			}
		}
	}
	
	public void preparePrimitive(Color color)
	{
		if ( primitiveMat != null )
		{
			primitiveMat.color = color;
			// Activates the pass for the following immediate-mode draws; the null check skips this
			// after the material is gone.
			primitiveMat.SetPass(0);
		}
	}
	
	public Shader getAlphaShader()
	{
		return alphaMat.shader;
	}
	
	public Shader getColorShader()
	{
		return colorMat.shader;
	}
	
	// IConsoleable implementation
	
	public override void onConsoleHelp( LinkedList<string> helps )
	{
		addHelp(helps, "materials", "info about materials");		
	}
	
	public override bool onConsole( CCommand cmd )
	{
		// The base class handles the command first; the result reports whether either level
		// handled it.
		bool usedBefore = base.onConsole(cmd);
		
		if ( cmd.isEqual("materials") ) 
		{
			if ( materials.Count > 0 )
			{
				message("Materials:");
				
				int i = 0;
				
				foreach ( KeyValuePair<Texture, CCache> pair in materials ) 
				{
					++i;
					message("   #" + i + "; uses: " + pair.Value.uses);
				}
			}
			else
			{
				message("No materials");
			}
			
			return true;
		}
		
		return usedBefore;
	}
	
	// Data
	
	private Dictionary<Texture, CCache> materials;
	
	private Material colorMat;
	private Material alphaMat;
	private Material textureMat;
	
	private Material primitiveMat;
}
