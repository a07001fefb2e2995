/*
 * Groups references to stage lamps, spots and house lights, with no behaviour of its own.
 */
using UnityEngine;

public class LightDesk: MonoBehaviour {
	public GameObject[] downstageLamps;
	public SpotLamp[] onstageSpots;
	public SpotLamp[] offstageSpots;
	public Light[] houseLights;

}
