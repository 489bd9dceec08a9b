/*
 * On click, either loads the scene named by ResourceToLoad or opens it as a URL, as
 * ResourceTypeToLoad selects.
 */
using UnityEngine;

public class OnClickLoadSomething : MonoBehaviour
{

    public enum ResourceTypeOption : byte { Scene, Web };
    public ResourceTypeOption ResourceTypeToLoad;
    /// <summary>
    /// Scene name or URL, read according to ResourceTypeToLoad.
    /// </summary>
    public string ResourceToLoad;


    public void OnClick()
    {
        switch (this.ResourceTypeToLoad)
        {
            case ResourceTypeOption.Scene:
                Application.LoadLevel(this.ResourceToLoad);
                break;
            case ResourceTypeOption.Web:
                Application.OpenURL(this.ResourceToLoad);
                break;
        }
    }
}
