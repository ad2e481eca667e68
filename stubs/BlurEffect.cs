/*
 * Stand-in for the outside BlurEffect image effect: it only keeps its settings; nothing is drawn.
 */
using UnityEngine;

public class BlurEffect : MonoBehaviour {
	public int iterations = 3;
}
