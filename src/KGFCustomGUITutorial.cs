/*
 * Supplies a fixed name, a header title and no icon to the custom GUI interface, and draws nothing
 * in Render.
 */
using UnityEngine;

public class KGFCustomGUITutorial : KGFObject, KGFICustomGUI
{
    
    public string GetName()
    {
        return "KGFCustomGUITutorial";
    }

    public string GetHeaderName()
    {
        return "Custom GUI Tutorial";
    }

    public Texture2D GetIcon()
    {
        return null;
    }

    public void Render()
    {

    }


}
