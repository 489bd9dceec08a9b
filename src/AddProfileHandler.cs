/*
 * Button handler that opens the add-profile dialog on the profile management screen.
 */
using UnityEngine;

public class AddProfileHandler : MonoBehaviour
{
    public void OnClick()
    {
        pelsara_PanelManager.ShowScreen("ProfileManagementScreen","AddProfileDialog", false,false,false,false);
    }
}
