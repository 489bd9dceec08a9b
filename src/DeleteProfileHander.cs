/*
 * Delete button on a profile row: reads the profile name from the first UILabel under the button's
 * parent, opens the delete dialog and hands it that name.
 */
using System;
using UnityEngine;

public class DeleteProfileHander : MonoBehaviour
{
	public DeleteProfileHander()
	{
	}

    public void OnClick()
    {
        Debug.Log("Delete Profile clicked"); 
		GoogleUniversalAnalytics.Instance.sendEventHit("DeleteProfileDialog", "DeleteProfile", null, -1);
        UILabel lblCurrent = this.transform.parent.gameObject.GetComponentInChildren<UILabel>();

        pelsara_PanelManager.ShowScreen("ProfileManagementScreen", "DeleteProfileDialog", false, false, false, false);  
        ProfileDeleteDialog deleteDialog = UnityEngine.Object.FindObjectOfType<ProfileDeleteDialog>(); 
        deleteDialog.SetProfileName(lblCurrent.text); 
    }
}
