/*
 * Enabling or disabling MofuModel also switches every SkinnedMeshRenderer under rootModel.
 */
using UnityEngine;

// モフモデル
public class MofuModel : AnimalModel
{
	public MofuModel()
	{
	}

	// 有効/無効
	public override void SetEnableModel( bool enabled )
	{
		base.SetEnableModel( enabled );
		SkinnedMeshRenderer[] meshes = rootModel.GetComponentsInChildren<SkinnedMeshRenderer>();
		foreach( SkinnedMeshRenderer mesh in meshes )
		{
			if( mesh != null )
			{
				mesh.enabled = enabled;
			}
		}
	}
}
