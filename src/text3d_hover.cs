/*
 * Colours 3D menu text by its name, switching to green while hovered, and loads "Level 1" or quits
 * on mouse release.
 */
using UnityEngine;

public class text3d_hover : MonoBehaviour 
{
	Color mouseExitColor;
	Color mouseEnterColor;

	void Start()
	{
		switch (name) 
		{
		case "txt_PLAY":
			mouseExitColor = Color.red;
			mouseEnterColor = new Color(0f, 180f/255f, 0f);
			break;
		case "txt_QUIT":
			mouseExitColor = Color.black;
			mouseEnterColor = new Color(0f, 180f/255f, 0f);
			break;
		}
		// Names other than the two cases leave both colours at the default, transparent black.
		renderer.material.color = mouseExitColor;
	}

	
	void OnMouseEnter()
	{
		renderer.material.color = mouseEnterColor;
	}
	
	void OnMouseExit()
	{
		renderer.material.color = mouseExitColor;
	}

	void OnMouseUp()
	{
		switch (name) 
		{
		case "txt_PLAY":
			Application.LoadLevel("Level 1");
			break;
		case "txt_QUIT":
			Application.Quit();
			break;
		}
	}
}
