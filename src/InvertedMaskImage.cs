/*
 * UI Image that renders with its own copy of the material, set to stencil NotEqual, so it draws
 * only outside an active mask.
 */
using UnityEngine;
using UnityEngine.UI;

public class InvertedMaskImage : Image
{
	private Material mat;

	protected override void Awake()
	{
		base.Awake();
		mat = new Material(base.materialForRendering);
		mat.SetInt("_StencilComp", (int)UnityEngine.Rendering.CompareFunction.NotEqual);
	}

	public override Material materialForRendering
	{
		get { return mat; }
	}
}
