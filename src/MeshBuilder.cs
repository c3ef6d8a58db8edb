/*
 * Fills a Unity Mesh with one flat grid of n by n vertices per source rectangle of a sprite frame.
 * Each grid is placed at its frame offset relative to the frame's centre and mapped to that
 * rectangle of the texture. buildNxN does the work in three passes over one vertex layout, where
 * vertex (i, j, k) sits at index i*n*n + j*n + k, with j stepping along x and k along y.
 * setNxNVertex fills positions, setNxNTexCoords fills UVs, and an inline loop emits two triangles
 * per grid cell. A whole-mesh transform moves or swaps position axes in setNxNVertex, and in the
 * UV pass it is folded with each rectangle's own transform into one orientation.
 */
using UnityEngine;
using System;
	// Build mesh with NxN frame
	public static class MeshBuilder {
	
		/// <summary>
		/// Builds one quad per source rectangle: n = 2 gives four corner vertices and two triangles
		/// each, with no whole-mesh transform.
		/// </summary>
		public static void build (Mesh msh, CTexture tex, CFrame frame) {
			buildNxN( msh, tex, frame, 2, E_TRANSFORM.NONE );
		}
		
		public static void buildNxN (Mesh msh, CTexture tex, CFrame frame, int n) {
			buildNxN( msh, tex, frame, n, E_TRANSFORM.NONE );
		}
		
		/// <summary>
		/// Every position and UV step divides by n - 1, so n must be at least 2. For example, n = 3
		/// gives a 3x3 grid of nine vertices and eight triangles per rectangle.
		/// </summary>
		public static void buildNxN (Mesh msh, CTexture tex, CFrame frame, int n, E_TRANSFORM globalTrans) {
			// Clear empties the old arrays first, so a vertex array shorter than the previous one
			// is not checked against stale triangle indices.
			msh.Clear();
			// The three per-rectangle arrays are read together by index i, so a length mismatch
			// goes straight to the exception below before any array is assigned, leaving the mesh
			// cleared.
			if ((frame.sources.Length == frame.posites.Length) && (frame.sources.Length == frame.transes.Length)) {
				Vector3[] vrts = new Vector3[n*n*frame.sources.Length];
				// vrts 
				for (int i = 0; i < frame.sources.Length; i++) {
					for (int j = 0; j < n; j++) {
						for (int k = 0; k < n; k++) {
							// The arrays are passed by ref only to be written into, and each call
							// fills exactly one vertex.
							setNxNVertex( ref vrts, ref frame.sources, ref frame.centerPosite, ref frame.posites, n, i, j, k, globalTrans, frame.transes[i] ); 
						}
					} 
				}
				// Vertices are assigned before UVs and triangles because Unity checks those arrays
				// against the current vertex count.
				msh.vertices = vrts; vrts = null;
				
				// uv 
				Vector2[] texCrds = new Vector2[n*n*frame.sources.Length];
				for (int i = 0; i < frame.sources.Length; i++) {
					for (int j = 0; j < n; j++) {
						for (int k = 0; k < n; k++) {
							// The whole-mesh transform and the rectangle's own transform are
							// folded into one orientation for the UV lookup. For example, a MIRROR
							// rectangle under a MIRROR mesh samples unflipped (NONE), and a MIRROR
							// rectangle under ROT90 samples as MIRROR_ROT90.
							if (globalTrans == E_TRANSFORM.NONE) {
								setNxNTexCoords( ref texCrds, ref frame.sources, ref tex, n, i, j, k, frame.transes[i] );
							} else if (globalTrans == E_TRANSFORM.ROT90) {
								if (frame.transes[i] == E_TRANSFORM.NONE) {
									setNxNTexCoords( ref texCrds, ref frame.sources, ref tex, n, i, j, k, E_TRANSFORM.ROT90 );
								} else if (frame.transes[i] == E_TRANSFORM.MIRROR) { 
									setNxNTexCoords( ref texCrds, ref frame.sources, ref tex, n, i, j, k, E_TRANSFORM.MIRROR_ROT90 );
								} else if (frame.transes[i] == E_TRANSFORM.MIRROR_ROT180) { 
									setNxNTexCoords( ref texCrds, ref frame.sources, ref tex, n, i, j, k, E_TRANSFORM.MIRROR_ROT270 );
								} 
							} else if (globalTrans == E_TRANSFORM.ROT270) {
								if (frame.transes[i] == E_TRANSFORM.NONE) {
									setNxNTexCoords( ref texCrds, ref frame.sources, ref tex, n, i, j, k, E_TRANSFORM.ROT270 );
								}
							} else if (globalTrans == E_TRANSFORM.ROT180) {
								if (frame.transes[i] == E_TRANSFORM.NONE) {
									setNxNTexCoords( ref texCrds, ref frame.sources, ref tex, n, i, j, k, E_TRANSFORM.ROT180 );
								} else if (frame.transes[i] == E_TRANSFORM.MIRROR) { 
									setNxNTexCoords( ref texCrds, ref frame.sources, ref tex, n, i, j, k, E_TRANSFORM.MIRROR_ROT180 );
								}
							} else if (globalTrans == E_TRANSFORM.MIRROR) {
								if (frame.transes[i] == E_TRANSFORM.NONE) { 
									setNxNTexCoords( ref texCrds, ref frame.sources, ref tex, n, i, j, k, E_TRANSFORM.MIRROR );
								} else if (frame.transes[i] == E_TRANSFORM.MIRROR) { 
									setNxNTexCoords( ref texCrds, ref frame.sources, ref tex, n, i, j, k, E_TRANSFORM.NONE );
								} else if (frame.transes[i] == E_TRANSFORM.ROT180) { 
									setNxNTexCoords( ref texCrds, ref frame.sources, ref tex, n, i, j, k, E_TRANSFORM.MIRROR_ROT180 );
								} else if (frame.transes[i] == E_TRANSFORM.MIRROR_ROT180) { 
									setNxNTexCoords( ref texCrds, ref frame.sources, ref tex, n, i, j, k, E_TRANSFORM.ROT180 );
								}
							} else if (globalTrans == E_TRANSFORM.MIRROR_ROT90) {
								if (frame.transes[i] == E_TRANSFORM.NONE) { 
									setNxNTexCoords( ref texCrds, ref frame.sources, ref tex, n, i, j, k, E_TRANSFORM.MIRROR_ROT90 );
								} else if (frame.transes[i] == E_TRANSFORM.MIRROR) { 
									setNxNTexCoords( ref texCrds, ref frame.sources, ref tex, n, i, j, k, E_TRANSFORM.ROT90 );
								}
							} else if (globalTrans == E_TRANSFORM.MIRROR_ROT180) {
								if (frame.transes[i] == E_TRANSFORM.NONE) { 
									setNxNTexCoords( ref texCrds, ref frame.sources, ref tex, n, i, j, k, E_TRANSFORM.MIRROR_ROT180 );
								} else if (frame.transes[i] == E_TRANSFORM.MIRROR) { 
									setNxNTexCoords( ref texCrds, ref frame.sources, ref tex, n, i, j, k, E_TRANSFORM.ROT180 );
								}
							} else if (globalTrans == E_TRANSFORM.MIRROR_ROT270) {
								if (frame.transes[i] == E_TRANSFORM.NONE) { 
									setNxNTexCoords( ref texCrds, ref frame.sources, ref tex, n, i, j, k, E_TRANSFORM.MIRROR_ROT270 );
								} else if (frame.transes[i] == E_TRANSFORM.MIRROR) { 
									setNxNTexCoords( ref texCrds, ref frame.sources, ref tex, n, i, j, k, E_TRANSFORM.ROT270 );
								}
							}
						}
					} 
				}
				msh.uv = texCrds; texCrds = null;
				
				// triangles
				int[] trigs = new int[(n-1)*(n-1)*2*3*frame.sources.Length]; 
				for (int i = 0; i < frame.sources.Length; i++) {
					for (int j = 0; j < n-1; j++) {
						for (int k = 0; k < n-1; k++) {
							// i*n*n + j*n + k is the cell's lower-left vertex, +1 is one step up
							// in k (y), and +n is one step right in j (x). For n = 2 the vertices
							// 0, 1, 2, 3 sit at lower-left, upper-left, lower-right and
							// upper-right, giving triangles (0, 1, 2) and (1, 3, 2), both
							// clockwise in the x-y plane.
							trigs[i*(n-1)*(n-1)*2*3+((j*(n-1))+k)*6]	 = i*n*n+j*n+k;
							trigs[i*(n-1)*(n-1)*2*3+((j*(n-1))+k)*6+1] = i*n*n+j*n+k+1; 
							trigs[i*(n-1)*(n-1)*2*3+((j*(n-1))+k)*6+2] = i*n*n+j*n+k+n;
							
							trigs[i*(n-1)*(n-1)*2*3+((j*(n-1))+k)*6+3] = i*n*n+j*n+k+1; 
							trigs[i*(n-1)*(n-1)*2*3+((j*(n-1))+k)*6+4] = i*n*n+j*n+k+1+n;
							trigs[i*(n-1)*(n-1)*2*3+((j*(n-1))+k)*6+5] = i*n*n+j*n+k+n;
						}
					}
				} 
				msh.triangles = trigs; trigs = null;
			} else {
				throw new Exception( "Error sprite frame indexes" );	
			}
			// Normals and bounds are derived from the arrays just set, so these calls must come
			// after them.
			msh.RecalculateNormals();
			msh.RecalculateBounds();
		}
		
		/// <summary>
		/// True for the orientations that keep the rectangle's width along x; the quarter-turn
		/// orientations swap the axes.
		/// </summary>
		private static bool isHoriz (E_TRANSFORM trans) {
			return (trans == E_TRANSFORM.NONE || 
				    trans == E_TRANSFORM.MIRROR || 
					trans == E_TRANSFORM.ROT180 || 
					trans == E_TRANSFORM.MIRROR_ROT180);
		}
		
		/// <summary>
		/// Writes one vertex as the rectangle's offset from the frame centre (posites[i] -
		/// centerPosite) plus the fraction j/(n-1) of its span along x and k/(n-1) along y. Each
		/// whole-mesh transform negates and/or swaps those offsets but keeps j along x and k along
		/// y, so triangle winding is unchanged and the image turn comes from the UVs.
		/// </summary>
		private static void setNxNVertex(ref Vector3[] vrts, ref CRect[] sources, ref Vector2 centerPosite, ref Vector2[] posites,
											int n, int i, int j, int k, E_TRANSFORM globalTrans, E_TRANSFORM trans) {
			if (globalTrans == E_TRANSFORM.NONE) {
				if (isHoriz( trans )) {
					// Example: centre (32, 32), posite (40, 10), size 16x8 and n = 2 put the
					// corners from (8, -22) to (24, -14).
					vrts[i*n*n+j*n+k].x = -centerPosite.x + posites[i].x + sources[i].width*j/(n-1); 
					vrts[i*n*n+j*n+k].y = -centerPosite.y + posites[i].y + sources[i].height*k/(n-1); 
					vrts[i*n*n+j*n+k].z = 0; 
				} else {
					// For a rotated rectangle the x span is the height and the y span is the
					// width. Starting y at height - width keeps the top edge where an unrotated
					// rectangle from the same source would have it.
					vrts[i*n*n+j*n+k].x = -centerPosite.x + posites[i].x + sources[i].height*j/(n-1); 
					vrts[i*n*n+j*n+k].y = sources[i].height-sources[i].width-centerPosite.y + posites[i].y + sources[i].width*k/(n-1); 
					vrts[i*n*n+j*n+k].z = 0; 
				}
				
			} else if (globalTrans == E_TRANSFORM.MIRROR) {
				if (isHoriz( trans )) { 
					// The NONE span reflected about x = 0, so the rectangle runs from centre.x -
					// posite.x - width to centre.x - posite.x.
					vrts[i*n*n+j*n+k].x = -sources[i].width+centerPosite.x - posites[i].x + sources[i].width*j/(n-1); 
					vrts[i*n*n+j*n+k].y = -centerPosite.y + posites[i].y + sources[i].height*k/(n-1); 
					vrts[i*n*n+j*n+k].z = 0; 
				} else {
					vrts[i*n*n+j*n+k].x = -sources[i].height+centerPosite.x - posites[i].x + sources[i].height*j/(n-1); 
					vrts[i*n*n+j*n+k].y = sources[i].height-sources[i].width-centerPosite.y + posites[i].y + sources[i].width*k/(n-1); 
					vrts[i*n*n+j*n+k].z = 0; 
				}
			} else if (globalTrans == E_TRANSFORM.ROT90) {
				if (isHoriz( trans )) { 
					// The y offset becomes x and the negated x offset becomes y, so the x span is
					// the height and the y span is the width.
					vrts[i*n*n+j*n+k].x = -centerPosite.y + posites[i].y + sources[i].height*j/(n-1); 
					vrts[i*n*n+j*n+k].y = -sources[i].width+centerPosite.x - posites[i].x + sources[i].width*k/(n-1); 
					vrts[i*n*n+j*n+k].z = 0; 
				}
			} else if (globalTrans == E_TRANSFORM.ROT270) {
				if (isHoriz( trans )) { 
					// The negated y offset becomes x and the x offset becomes y.
					vrts[i*n*n+j*n+k].x = -sources[i].height+centerPosite.y - posites[i].y + sources[i].height*j/(n-1); 
					vrts[i*n*n+j*n+k].y = -centerPosite.x + posites[i].x + sources[i].width*k/(n-1); 
					vrts[i*n*n+j*n+k].z = 0; 
				}
			} else if (globalTrans == E_TRANSFORM.ROT180) {
				if (isHoriz( trans )) { 
					// Both offsets are negated, and each is shifted back by its full span so the
					// grid still runs from low to high.
					vrts[i*n*n+j*n+k].x = -sources[i].width+centerPosite.x - posites[i].x + sources[i].width*j/(n-1); 
					vrts[i*n*n+j*n+k].y = -sources[i].height+centerPosite.y - posites[i].y + sources[i].height*k/(n-1); 
					vrts[i*n*n+j*n+k].z = 0; 
				} 
			} else if (globalTrans == E_TRANSFORM.MIRROR_ROT180) {
				if (isHoriz( trans )) { 
					// x is kept as in NONE, and only the y offset is negated.
					vrts[i*n*n+j*n+k].x = -centerPosite.x + posites[i].x + sources[i].width*j/(n-1); 
					vrts[i*n*n+j*n+k].y = -sources[i].height+centerPosite.y - posites[i].y + sources[i].height*k/(n-1); 
					vrts[i*n*n+j*n+k].z = 0; 
				}
			} else if (globalTrans == E_TRANSFORM.MIRROR_ROT270) {
				if (isHoriz( trans )) { 
					// The offsets are swapped, and both are negated.
					vrts[i*n*n+j*n+k].x = -sources[i].height+centerPosite.y - posites[i].y + sources[i].height*j/(n-1); 
					vrts[i*n*n+j*n+k].y = -sources[i].width+centerPosite.x - posites[i].x + sources[i].width*k/(n-1); 
					vrts[i*n*n+j*n+k].z = 0; 
				}
			} else if (globalTrans == E_TRANSFORM.MIRROR_ROT90) {
				if (isHoriz( trans )) { 
					// Mirror then a quarter turn swaps x and y.
					vrts[i*n*n+j*n+k].x = -centerPosite.y + posites[i].y + sources[i].height*j/(n-1); 
					vrts[i*n*n+j*n+k].y = -centerPosite.x + posites[i].x + sources[i].width*k/(n-1); 
					vrts[i*n*n+j*n+k].z = 0; 
				}
			} 
		}
		
		/// <summary>
		/// Writes one UV pair. u is the rectangle's x plus the fraction j/(n-1) of its width,
		/// divided by the texture width. v flips the top-down source y into bottom-up UV by
		/// subtracting from tex.height. Quarter-turn orientations write at index k*n + j instead of
		/// j*n + k, so the texture's x runs along the grid's y. Reversed fractions (n-1-j, or k in
		/// place of n-1-k) flip an axis.
		/// </summary>
		private static void setNxNTexCoords (ref Vector2[] texCrds, ref CRect[] sources, 
											 ref CTexture tex, int n, int i, int j, int k, E_TRANSFORM trans) {
					float shiftX = 0;
					float shiftY = 0;
					float shiftWidth = 0;	
					float shiftHeight = 0;
					// When Platform.isAntiStretch is on, both divisors shrink by one and the v
					// numerator moves by one unit, in a direction that depends on the orientation.
					// Only MIRROR also moves u.
					if (Platform.isAntiStretch()) {
						shiftWidth = -1.0f;
						shiftY = -1; 
						shiftHeight = -1;
						if (trans == E_TRANSFORM.MIRROR) {    
							shiftX = 1;
						}
					}
					
					if (trans == E_TRANSFORM.NONE) { 
						texCrds[i*n*n+j*n+k].x = (sources[i].x + shiftX + sources[i].width*j/(n-1))/(tex.orignTex.width + shiftWidth);  
						// Example: with tex.height and orignTex.height both 256, rectangle y 0,
						// height 64, n = 2 and no shifts, k = 0 gives v = 0.75 and k = 1 gives v =
						// 1, the top of the texture.
						texCrds[i*n*n+j*n+k].y = (tex.height + shiftY - sources[i].y - sources[i].height*(n-1-k)/(n-1))/(tex.orignTex.height + shiftHeight);      
					} else if (trans == E_TRANSFORM.ROT90) {
						texCrds[i*n*n+k*n+j].x = (sources[i].x - shiftX + sources[i].width*(n-1-j)/(n-1))/(tex.orignTex.width + shiftWidth);
						texCrds[i*n*n+k*n+j].y = (tex.height + shiftY - sources[i].y - sources[i].height*(n-1-k)/(n-1))/(tex.orignTex.height + shiftHeight);        
					} else if (trans == E_TRANSFORM.MIRROR_ROT90) {
						texCrds[i*n*n+k*n+j].x = (sources[i].x + shiftX + sources[i].width*j/(n-1))/(tex.orignTex.width + shiftWidth);  
						texCrds[i*n*n+k*n+j].y = (tex.height + shiftY - sources[i].y - sources[i].height*(n-1-k)/(n-1))/(tex.orignTex.height + shiftHeight);     
					} else if (trans == E_TRANSFORM.ROT270) { 
						texCrds[i*n*n+k*n+j].x = (sources[i].x + shiftX + sources[i].width*j/(n-1))/(tex.orignTex.width + shiftWidth);  
						texCrds[i*n*n+k*n+j].y = (tex.height - shiftY - sources[i].y - sources[i].height*k/(n-1))/(tex.orignTex.height + shiftHeight); 
					} else if (trans == E_TRANSFORM.MIRROR_ROT270) { 
						texCrds[i*n*n+k*n+j].x = (sources[i].x - shiftX + sources[i].width*(n-1-j)/(n-1))/(tex.orignTex.width + shiftWidth);  
						texCrds[i*n*n+k*n+j].y = (tex.height - shiftY - sources[i].y - sources[i].height*k/(n-1))/(tex.orignTex.height + shiftHeight); 
					} else if (trans == E_TRANSFORM.ROT180) { 
						texCrds[i*n*n+j*n+k].x = (sources[i].x - shiftX + sources[i].width*(n-1-j)/(n-1))/(tex.orignTex.width + shiftWidth);  
						texCrds[i*n*n+j*n+k].y = (tex.height - shiftY - sources[i].y - sources[i].height*k/(n-1))/(tex.orignTex.height + shiftHeight); 
					} else if (trans == E_TRANSFORM.MIRROR) { 
						texCrds[i*n*n+j*n+k].x = (sources[i].x - shiftX + sources[i].width*(n-1-j)/(n-1))/(tex.orignTex.width + shiftWidth);  
						texCrds[i*n*n+j*n+k].y = (tex.height - sources[i].y + shiftY - sources[i].height*(n-1-k)/(n-1))/(tex.orignTex.height + shiftHeight); 
					} else if (trans == E_TRANSFORM.MIRROR_ROT180) { 
						texCrds[i*n*n+j*n+k].x = (sources[i].x + shiftX + sources[i].width*j/(n-1))/(tex.orignTex.width + shiftWidth);  
						texCrds[i*n*n+j*n+k].y = (tex.height + shiftY - sources[i].y - sources[i].height*k/(n-1))/(tex.orignTex.height + shiftHeight); 
					}
				}
	}
