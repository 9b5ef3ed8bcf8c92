/*
 * Applies a chosen sorting layer and order to the particle renderer once, then disables the
 * component so it receives no further updates.
 */
using UnityEngine;

public class ParticleSortingLayerFix : MonoBehaviour
{
	public string layerName;
	public int order;
	private ParticleSystem ps;

	private void Start ()
	{
		ps = GetComponent<ParticleSystem>();
		ps.GetComponent<Renderer>().sortingLayerName = layerName;
		ps.GetComponent<Renderer>().sortingOrder = order;
		enabled = false;
	}
}
