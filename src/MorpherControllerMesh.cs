/*
 * Morphs through a MeshFilter: it shows the first morph mesh, then morphs the per-object copy that
 * MeshFilter.mesh returns.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class MorpherControllerMesh : MorpherController
{

	protected override void InitializeMeshes()
	{
		MeshFilter meshFilter = GetComponent<MeshFilter>();
		meshFilter.sharedMesh = meshes[0];
			
		//MESH
		mMesh = meshFilter.mesh;
	}
}
