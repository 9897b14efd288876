using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Builds one billboard quad per bush from the triangles of surface; a shader is expected to expand
/// each quad using uv2.
/// </summary>
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
[ExecuteInEditMode]
public class BushGenerator : MonoBehaviour
{
	public MeshFilter surface; // might be easier to just use meshcollider
	public Vector3 surfaceOriginOffset = Vector3.zero;
	public int bushesPerTriangle = 1;
	public Vector3 baseScale = Vector3.one;
	public float minScale = 1.0f;
	public float maxScale = 1.0f;
	public Vector3 randomPosition = Vector3.zero;
	public int textureCellsX = 1;
	public int textureCellsY = 1;
	public float roadDistance = 1.0f;
	public float roadDistanceEnlargement = 0.0f;
	public List<MegaShape> roadSplines = new List<MegaShape>();
	public int  randomSeed = new int();
	Mesh mesh;
	
	void Awake()
	{
		BuildMesh();
	}

	/** creates the mesh*/
	public void BuildMesh()
	{
		// Only edit mode regenerates the mesh; at play time the baked copy is loaded so the random
		// layout matches what was authored.
		if ( Application.isEditor && !Application.isPlaying )
			CreateMesh();
		else
			GetBakedMesh();
	}
	
	public void CreateMesh()
	{
		if ( surface == null )
			return;
		mesh = new Mesh();
		mesh.name = "Mesh";
		
		GetComponent<MeshFilter>().mesh = mesh;

		int v = 0;
		Vector3[] srcV = surface.sharedMesh.vertices;
		Vector3[] srcN = surface.sharedMesh.normals;
		int[] srcT = surface.sharedMesh.triangles;
		int o = 0;
		int t = 0;
		int p = 0;
		int numTri = 0;
		
		// Seeding first makes the same randomSeed give the same layout each rebuild, provided the
		// number of Random calls per bush stays the same.
		UnityEngine.Random.seed = randomSeed;
		
		numTri = srcT.Length / 3;
		// With bushesPerTriangle at zero or below no bushes are made; a negative value makes the
		// array sizes invalid.
		int numBushes = numTri * bushesPerTriangle;
		
		Vector3[] vertices = new Vector3[numBushes * 4];
		Vector2[] uv = new Vector2[numBushes * 4];
		Vector2[] bushTrans = new Vector2[numBushes * 4]; // transform
		int[] triangles = new int[numBushes * 6];
		
		for (int s = 0; s < numTri; s++)
		{
			for (int i = 0; i < bushesPerTriangle; i++)
			{
				// randomly choose cell to draw
				int cell = UnityEngine.Random.Range(0, textureCellsX * textureCellsY);
				
				// v steps by three per triangle rather than per bush, so every bush of one
				// triangle starts at the same centroid.
				Vector3 pos = (srcV[srcT[v]] + srcV[srcT[v + 1]] + srcV[srcT[v + 2]]) / 3; // Average position
				Vector3 norm = (srcN[srcT[v]] + srcN[srcT[v + 1]] + srcN[srcT[v + 2]]) / 3; // Average normal
				float activeVal = 1;
				
				// check out distance from road splines, decrease probability of seeding with each additional road
				int seg = 0;
				Vector3 pointOn = Vector3.zero;
				float alpha = 0.0f;
				float enlargement = 0.0f;
				foreach(MegaShape spline in roadSplines)
				{
					if ( spline != null )
					{
						float distToRoad = Vector3.Distance( spline.FindNearestPoint( pos + surfaceOriginOffset, 1, ref seg, ref pointOn, ref alpha ), (pos + surfaceOriginOffset) );
		
						if ( distToRoad < roadDistance )	// if spline is closer than road distance, delete the bush
						{
							// Each road closer than roadDistance takes away 1, so a single near
							// road already scales the bush to zero, whatever roads come after it.
							activeVal -= 1.0f;
							enlargement = 0.0f;
						}
						else if ( activeVal > 0.0f ) // otherwise, enlarge the bush by its distance from the road
							enlargement = distToRoad * (roadDistanceEnlargement * 0.01f); // convert to units
					}
				}
				activeVal = Mathf.Max( activeVal, 0.0f ); // cap to 0
				
				// A zero scale collapses the quad to a point, which hides the bush while keeping
				// the vertex layout fixed.
				Vector3 bushScale = baseScale * UnityEngine.Random.Range(minScale, maxScale) * (activeVal + enlargement);
				pos += new Vector3(UnityEngine.Random.Range(-randomPosition.x, randomPosition.x), UnityEngine.Random.Range(-randomPosition.y, randomPosition.y), UnityEngine.Random.Range(-randomPosition.z, randomPosition.z));
				
				// All four corners share one position; the corner offsets are kept in uv2 instead.
				vertices[o] = pos + surfaceOriginOffset;
				vertices[o + 1] = pos + surfaceOriginOffset;
				vertices[o + 2] = pos + surfaceOriginOffset;
				vertices[o + 3] = pos + surfaceOriginOffset;
				
				// current map coordinate u,v is the cell row * cell size + baseU
				float cellWidth = 1.0f / textureCellsX;
				float cellHeight = 1.0f / textureCellsY;
				
				// v is (# of cell / # of columns) / # of rows
				float baseV = ((cell / textureCellsX) / (float)textureCellsY);
				// u is (# of cell % # of columns) / #of columns
				float baseU = ((cell % textureCellsX) / (float)textureCellsX);
				
				uv[o + 0] = new Vector2(baseU, baseV);
				uv[o + 1] = new Vector2(baseU + cellWidth, baseV);
				uv[o + 2] = new Vector2(baseU + cellWidth, baseV + cellHeight);
				uv[o + 3] = new Vector2(baseU, baseV + cellHeight);

				// Corner offsets span -0.5 to 0.5 across and 0 to 1 up, so the bush grows upward
				// from its base.
				bushTrans[o + 0] = Matrix4x4.Scale(bushScale) * (Vector2)new Vector4(-0.5f, 0, 0, 0);
				bushTrans[o + 1] = Matrix4x4.Scale(bushScale) * (Vector2)new Vector4( 0.5f, 0, 0, 0);
				bushTrans[o + 2] = Matrix4x4.Scale(bushScale) * (Vector2)new Vector4( 0.5f, 1, 0, 0);
				bushTrans[o + 3] = Matrix4x4.Scale(bushScale) * (Vector2)new Vector4(-0.5f, 1, 0, 0);
				
				triangles[t++] = p + 2;
				triangles[t++] = p + 1;
				triangles[t++] = p;
				triangles[t++] = p + 3;
				triangles[t++] = p + 2;
				triangles[t++] = p;
				
				o += 4;
				p += 4;
			}
			
			v += 3;
		}
		
		mesh.Clear();
		mesh.vertices = vertices;
		mesh.uv = uv;
		mesh.uv2 = bushTrans;
		mesh.triangles = triangles;
		mesh.RecalculateBounds();
	}
	
	void GetBakedMesh()
	{
		// The lookup name is parent name, a dash, then this object's name, so renaming either one
		// breaks the lookup.
		mesh = BakedMeshManager.GetMeshWithName( transform.parent.name + "-" + name );
		GetComponent<MeshFilter>().sharedMesh = mesh;
	}
}
