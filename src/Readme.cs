/*
 * Asset data for a readme: an icon, a title, sections with text and links, and a layout flag.
 */
using UnityEngine;

public class Readme : ScriptableObject
{
    public Texture2D icon;
    public string title;
    public Section[] sections;
    public bool loadedLayout;

    public Readme()
    {
    }

    [System.Serializable]
    public class Section
    {
        public string heading, text, linkText, url;
    }
}
