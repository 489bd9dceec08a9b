/*
 * Button handler that asks the shared RollHistory instance to clear its history.
 */
using UnityEngine;

public class ClearHistoryHandler : MonoBehaviour
{
	public void OnClick()
	{
        RollHistory.SP.ClearHistory();
	}
}
