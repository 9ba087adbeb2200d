/*
 * Morphs through a SkinnedMeshRenderer by showing a fresh copy of the first morph mesh, so vertex
 * writes go to that copy and not to meshes[0].
 */
using UnityEngine;

[RequireComponent(typeof(SkinnedMeshRenderer))]
public class MorpherControllerSkinned : MorpherController
{

	protected override void InitializeMeshes()
	{
		SkinnedMeshRenderer skin = GetComponent<SkinnedMeshRenderer>();
		skin.sharedMesh = meshes[0];
		
		//MESH
		mMesh = (Mesh)Instantiate(skin.sharedMesh);
		skin.sharedMesh = mMesh;
	}
}
