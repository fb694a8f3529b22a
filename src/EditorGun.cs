/*
 * A build tool built on ProBuilder that adds, removes or slopes cubes on a Hotcraft grid. Each
 * Update casts the crosshair ray up to 5 units, stores the hit ProBuilder object and face in
 * currentSelection, and rebuilds a one-face preview lifted off that face. Attack reads
 * currentSelection: LeftShift removes the cube, LeftControl slopes it with its neighbour, and
 * otherwise a cube is added next to the face or at the gun's position. intVector3 carries integer
 * grid offsets.
 */
using System.Collections.Generic;
using UnityEngine;
using ProBuilder2.Common;
using ProBuilder2.MeshOperations;
using ProBuilder2.Math;

public class intVector3
{
	public intVector3(int x,int y,int z)
	{
		this.x = x;
		this.y = y;
		this.z = z;
	}

	public int x;
	public int y;
	public int z;
}

public class EditorGun : Weapon
{
	/// <summary>
	/// Pairs a ProBuilder object with one of its faces. A selection with an object but no face is
	/// possible and is treated as no face by the tool.
	/// </summary>
	class pb_Selection 
	{
		public pb_Object pb = null;
		public pb_Face face = null;

		public pb_Selection(pb_Object _pb, pb_Face _face)
		{
			pb = _pb;
			face = _face;
		}

		public bool HasObject()
		{
			return pb != null;
		}

		public bool IsValid()
		{
			return pb != null && face != null;
		}

		public bool Equals(pb_Selection sel)
		{
			// Returns true only if the other selection is valid and points at the same object and
			// face.
			return sel != null && sel.IsValid() && (pb == sel.pb && face == sel.face);
		}

		public void Destroy()
		{
			if(pb != null)
				GameObject.Destroy(pb.gameObject);
		}

		public override string ToString()
		{
			return pb == null ? "Null" : pb.name + "\npb_Face: " + (face == null ? "Null" : face.ToString());
		}
	}

	pb_Selection currentSelection = null;
	pb_Selection previousSelection = null;

	pb_Object preview = null;
	public Material previewMaterial;

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Update()
	{
		base.Update();

		float maxDistance = 5.0f;

		Ray crosshairRay = CameraManager.Instance.GetCrosshairRay();

		RaycastHit hit = new RaycastHit();
		Physics.Raycast(crosshairRay, out hit, maxDistance);

		if(hit.collider != null)
		{
			pb_Object pb = hit.transform.gameObject.GetComponent<pb_Object>();
			
			// Hitting a non-ProBuilder collider clears the selection and returns early, so the
			// preview is left as it was this frame.
			if(pb == null)
			{
				currentSelection = new pb_Selection(null, null);
				return;
			}
			else
			{
				currentSelection = new pb_Selection(pb,null);
			}

			Mesh m = pb.msh;

			// Each triangle takes three consecutive entries in the index array. triangleIndex 4,
			// for example, reads entries 12, 13 and 14.
			int[] tris = new int[]{m.triangles[hit.triangleIndex*3+0],
									m.triangles[hit.triangleIndex*3+1],
									m.triangles[hit.triangleIndex*3+2]};

			pb_Object_Utility.FaceWithTriangle(pb, tris, out currentSelection.face);
		}
		else
		{
			currentSelection = new pb_Selection(null, null);
		}

		RefreshSelectedFacePreview();
	}

	private void RefreshSelectedFacePreview()
	{
		if(currentSelection == null || currentSelection.face == null)
		{
			if(preview)
				GameObject.Destroy(preview.gameObject);
			return;
		}
		
		// A copy of the face is rebased to zero so its indices match the small vertex array built
		// from the face's distinct indices below.
		pb_Face face = new pb_Face(currentSelection.face);
		face.ShiftIndicesToZero();

		Vector3[] vertices = pb_Object_Utility.VerticesInWorldSpace(currentSelection.pb, currentSelection.face.distinctIndices);
		Vector3 normal = pb_Math.Normal(vertices);
		
		for (int i = 0; i < vertices.Length; i++)
		{
			// Lifting the preview 0.01 along the face normal keeps it from drawing in the same
			// plane as the real face.
			vertices[i] += normal.normalized*0.01f;
		}

		// The old preview is destroyed and a new one built every frame that has a selected face.
		if(preview)
			GameObject.Destroy(preview.gameObject);
		
		preview = pb_Object.CreateInstanceWithVerticesFaces(vertices, new pb_Face[] { face });			
		
		preview.SetName("Preview");			
		preview.SetFaceMaterial(preview.faces, previewMaterial);
		preview.ToMesh();
		preview.Refresh();
	}

	public override void Pickup(GunPickup pickup, bool silent = false)
	{
		base.Pickup(pickup, silent);
        Crosshair2D.Instance.SetCrosshairType(CrosshairType.Gun, false);
	}

	public override void Attack(Ray ray, LayerMask mask)
	{
		if(Input.GetKey(KeyCode.LeftShift))
		{
			RemoveCube();
		}
		else if(Input.GetKey(KeyCode.LeftControl))
		{
			CreateSlope();
		}
		else
		{
			AddCube();
		}
	}

	private void AddCube()
	{
		if(currentSelection != null && currentSelection.pb != null && currentSelection.face != null)
		{
			// The new cube goes one grid step from the source cube on the side the face points.
			// With no face selected, the gun's world position is used instead.
			HotcraftCube sourceCube = Hotcraft.current.GetCube(currentSelection.pb);
			intVector3 coords = GetCoordsInFaceDirection();

			if(sourceCube == null)
				return;

			Hotcraft.current.AddCube(sourceCube.x + coords.x, sourceCube.y + coords.y, sourceCube.z + coords.z);
		}
		else
		{
			Hotcraft.current.AddCubeInWorld(transform.position.x, transform.position.y, transform.position.z);
		}
	}

	private intVector3 GetCoordsInFaceDirection()
	{
		Vector3 normal = pb_Math.Normal(currentSelection.pb.GetVertices(currentSelection.face.distinctIndices));
		
		intVector3 result = new intVector3(0,0,0);

		// Each axis becomes the sign of the normal's component. A face pointing up, with normal
		// (0,1,0), gives the offset (0,1,0).
		if (normal.x > 0)
			result.x = 1;
		if (normal.x < 0)
			result.x = -1;

		if (normal.y > 0)
			result.y = 1;
		if (normal.y < 0)
			result.y = -1;

		if (normal.z > 0)
			result.z = 1;
		if (normal.z < 0)
			result.z = -1;

		return result;
	}
	
	private void RemoveCube()
	{
		if(currentSelection != null && currentSelection.pb != null && currentSelection.face != null)
		{
			HotcraftCube sourceCube = Hotcraft.current.GetCube(currentSelection.pb);
			if(sourceCube == null)
				return;
			Hotcraft.current.RemoveCube(sourceCube.x, sourceCube.y, sourceCube.z);
			// The selection is cleared so later actions do not use the removed cube's face.
			currentSelection.pb = null;
			currentSelection.face = null;
		}
	}

	private void CreateSlope()
	{
		if(currentSelection != null && currentSelection.pb != null && currentSelection.face != null)
		{
			
			HotcraftCube sourceCube = Hotcraft.current.GetCube(currentSelection.pb);
			intVector3 coords = GetCoordsInFaceDirection();

			if(sourceCube == null)
				return;

			// The first try is the cell next to the face and one step down. The selected cube's
			// top edge on the clicked face is lowered by half a grid step and the neighbour's top
			// edge on the opposite face is raised by half, so that with gridSize 1 each edge moves
			// 0.5. Cubes already sloped are reset first.
			HotcraftCube slopeSourceCube = Hotcraft.current.GetCube(sourceCube.x + coords.x, sourceCube.y + coords.y - 1, sourceCube.z + coords.z);
			if(sourceCube != null && slopeSourceCube != null && sourceCube.id != slopeSourceCube.id)
			{
				if(sourceCube.sloped)
					sourceCube.Reset();
				if(slopeSourceCube.sloped)
					slopeSourceCube.Reset();

				sourceCube.sloped = true;
				slopeSourceCube.sloped = true;

				pb_Object pb1 = sourceCube.cube.GetComponent<pb_Object>();
				pb_Object pb2 = slopeSourceCube.cube.GetComponent<pb_Object>();
								
                
				Vector3 normal1 = pb_Math.Normal(currentSelection.pb.GetVertices(currentSelection.face.distinctIndices));
				pb_Face face1 = GetFaceWithNormal(pb1, normal1);
				pb_Object_Utility.TranslateVertices(pb1, GetTopmostVertexIndices(pb1, face1), Vector3.down*Hotcraft.current.gridSize*0.5f);
				pb_Face face2 = GetFaceWithNormal(pb2, -normal1);
				pb_Object_Utility.TranslateVertices(pb2, GetTopmostVertexIndices(pb2, face2), Vector3.up*Hotcraft.current.gridSize*0.5f);

				pb1.Refresh();
				pb2.Refresh();	



			}
			else
			{
				// If no distinct cube is found below, the cell one step up is tried instead. Here
				// the lowest edges are moved the other way: up on the selected cube and down on
				// the neighbour.
				slopeSourceCube = Hotcraft.current.GetCube(sourceCube.x + coords.x, sourceCube.y + coords.y + 1, sourceCube.z + coords.z);
				if(sourceCube != null && slopeSourceCube != null && sourceCube.id != slopeSourceCube.id)
				{
					if(sourceCube.sloped)
						sourceCube.Reset();
					if(slopeSourceCube.sloped)
						slopeSourceCube.Reset();

					sourceCube.sloped = true;
					slopeSourceCube.sloped = true;

					pb_Object pb1 = sourceCube.cube.GetComponent<pb_Object>();
					pb_Object pb2 = slopeSourceCube.cube.GetComponent<pb_Object>();
									
					
					Vector3 normal1 = pb_Math.Normal(currentSelection.pb.GetVertices(currentSelection.face.distinctIndices));
					pb_Face face1 = GetFaceWithNormal(pb1, normal1);
					pb_Object_Utility.TranslateVertices(pb1, GetLowestVertexIndices(pb1, face1), Vector3.up*Hotcraft.current.gridSize*0.5f);
					pb_Face face2 = GetFaceWithNormal(pb2, -normal1);
					pb_Object_Utility.TranslateVertices(pb2, GetLowestVertexIndices(pb2, face2), Vector3.down*Hotcraft.current.gridSize*0.5f);

					pb1.Refresh();
					pb2.Refresh();		
				}
			}
		}
	}

	/// <summary>
	/// Works in two passes. The first finds the highest y among the face's vertices, and the second
	/// collects every vertex index at that height, such as both top corners of a side quad.
	/// </summary>
	private int[] GetTopmostVertexIndices(pb_Object pb, pb_Face face)
	{
		List<Vector3> vertices = new List<Vector3>();
		Vector3 topmostVertex = new Vector3(-1999999f, -1999999f, -1999999f);
		for (int i = 0; i < face.distinctIndices.Length; i++) {
			vertices.Add(pb.vertices[face.distinctIndices [i]]);
			if (pb.vertices [face.distinctIndices [i]].y > topmostVertex.y)
				topmostVertex = pb.vertices [face.distinctIndices [i]];
		}
		List<int> topmostVertexIndices = new List<int>();
		for(int i=0; i<face.distinctIndices.Length; i++)
		{
			if(pb.vertices[face.distinctIndices[i]].y >= topmostVertex.y)
				topmostVertexIndices.Add(face.distinctIndices[i]);
		}
		return topmostVertexIndices.ToArray();
    }
	/// <summary>
	/// Mirrors GetTopmostVertexIndices, collecting every vertex at the lowest y of the face.
	/// </summary>
	private int[] GetLowestVertexIndices(pb_Object pb, pb_Face face) 
	{
		List<Vector3> vertices = new List<Vector3>();
		Vector3 lowestVertex = new Vector3(1999999f, 1999999f, 1999999f);
		for (int i = 0; i < face.distinctIndices.Length; i++) {
			vertices.Add(pb.vertices[face.distinctIndices [i]]);
			if (pb.vertices [face.distinctIndices [i]].y < lowestVertex.y)
				lowestVertex = pb.vertices [face.distinctIndices [i]];
		}
		List<int> lowestVertexIndices = new List<int>();
		for(int i=0; i<face.distinctIndices.Length; i++)
		{
			if(pb.vertices[face.distinctIndices[i]].y <= lowestVertex.y)
				lowestVertexIndices.Add(face.distinctIndices[i]);
		}
		return lowestVertexIndices.ToArray();
    }

	/// <summary>
	/// Returns the first face whose normal is within 0.01 of the given one on every axis, or null
	/// if no face matches.
	/// </summary>
	private pb_Face GetFaceWithNormal(pb_Object pb, Vector3 normal)
	{
		float epsilon = 0.01f;

		foreach(pb_Face face in pb.faces)
		{
			Vector3 faceNormal = pb_Math.Normal(pb.GetVertices(face));
			
			if(Mathf.Abs(faceNormal.x - normal.x) < epsilon && Mathf.Abs(faceNormal.y - normal.y) < epsilon && Mathf.Abs(faceNormal.z - normal.z) < epsilon)
			{
				return face;
			}
		}

		return null;
	}
}
