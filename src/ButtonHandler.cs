/*
 * Keypad button that copies its child label's text at Start and, on each click, appends that text
 * to the scene's FormulaInput.
 */
using UnityEngine;

public class ButtonHandler : MonoBehaviour {

    string txtOutput;

	// Use this for initialization
    public void Start()
    {
        UILabel lbl = gameObject.GetComponentInChildren<UILabel>();
        if (lbl)
        {
            txtOutput = lbl.text;
        }
        else
        {
            Debug.Log("Could not find the UILabel for this control " + gameObject.name);
        }
    }

    public void OnClick()
    {
        // The FormulaInput is looked up on every click rather than cached.
        FormulaInput formula = Object.FindObjectOfType<FormulaInput>();
        formula.OnAppendText(txtOutput); 
    }
}
