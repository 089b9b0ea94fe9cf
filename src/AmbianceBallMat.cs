/*
 * Gives this ball's renderer a shared material from the ambiance controller at Start: the
 * extra-ball material when extra is set, otherwise the normal ball material.
 */
using UnityEngine;
using OHM.UnityToolkit;

public class AmbianceBallMat : MonoBehaviour
{
	private MeshRenderer renderer;
	public bool extra;
	
	void Awake ()
	{
		renderer = GetComponent<MeshRenderer> ();
	}

	void Start ()
	{
		if (extra)
		{
			renderer.sharedMaterial = UniqueInstance<AmbianceController>.Instance.ExtraBallMat;
		}
		else
		{
			renderer.sharedMaterial = UniqueInstance<AmbianceController>.Instance.BallMat;
		}
	}
}
