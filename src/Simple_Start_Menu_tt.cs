/*
 * On mouse release, the object named as the play button loads "Level 1" and the quit button exits.
 */
using UnityEngine;

public class Simple_Start_Menu_tt : MonoBehaviour 
{
    void OnMouseUp()
    {
        if(name == "Play button") Application.LoadLevel("Level 1");
        if(name == "Quit button") Application.Quit();
    }
    
    void OnMouseEnter()
    {
    }
    
    void OnMouseExit()
    {
    }
}
