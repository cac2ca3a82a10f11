/*
 * Forwards this object's mouse down, drag and up events to the matching GameSceneManager checks.
 */
using UnityEngine;

public class GameClickImage : MonoBehaviour
{
	public GameSceneManager gm;

	void OnMouseDown()
	{
		gm.CheckMouseDown();
	}

	void OnMouseDrag()
	{
		gm.CheckMouseDrag();
	}

	void OnMouseUp()
	{
		gm.CheckMouseUp();
	}
}
