/*
 * Button handler that opens the choose-profile dialog on the profile management screen.
 */
using UnityEngine;

public class DialogLaunchHandler : MonoBehaviour
{
    public void OnClick()
    {
        pelsara_PanelManager.ShowScreen("ProfileManagementScreen", "ChooseProfileDialog", false, false, false, false);
    }
}
