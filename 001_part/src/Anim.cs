/*
 * Serializable clip data: named frame textures shown interval seconds apart.
 */
using UnityEngine;


[System.Serializable]
public class Anim {
	public string Name;
	public Texture2D[] frame;
	public float interval = 0.5f;
}
