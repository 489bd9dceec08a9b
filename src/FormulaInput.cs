/*
 * Drives a formula screen: it builds a formula from typed text or a chosen preset, evaluates it
 * with a new DiceScanner on OnCalculate, and shows the total and the step log or an error. Start
 * caches the result, total, formula and roll labels by scene name for the other handlers. After a
 * calculation, the next typed text starts a new formula.
 */
using UnityEngine;

public class FormulaInput : MonoBehaviour 
{
    /// <summary>
    /// Set by OnCalculate, so the next OnAppendText replaces the formula instead of extending it.
    /// </summary>
    private bool justCalculated;
    
    private UILabel lblResult;
    private UILabel lblTotal;
    private UILabel lblFormula;
    private UILabel lblRoll;

    
	public void Start () 
	{
	    var go = GameObject.Find("lblFormula");
	    if (go)
	    {
	        lblFormula = go.GetComponent<UILabel>();
	    }
	    else
            Debug.Log("Cannot find the lblFormula");

        go = GameObject.Find("lblTotal");
        if (go)
        {
            lblTotal = go.GetComponent<UILabel>();
        }
        else
            Debug.Log("Cannot find the lblTotal");

        go = GameObject.Find("lblResult");
        if (go)
        {
            lblResult = go.GetComponent<UILabel>();
        }
        else
            Debug.Log("Cannot find the lblResult");

        // The roll button's label, which switches between "=" and "Roll Again".
        go = GameObject.Find("Roll/Label");
        if (go)
        {
            lblRoll = go.GetComponent<UILabel>();
        }
        else
            Debug.Log("Cannot find the lblRoll");
	}
    public void OnAllClear()
    {
        gameObject.GetComponentInChildren<UILabel>().text = string.Empty;
        justCalculated = false;
        lblRoll.text = "=";
        transform.FindChild("Name").GetComponent<UILabel>().text = string.Empty;
    }
    public void OnAppendText(string text)
    {
        if (justCalculated)
        {
            // After a result is shown, typing starts a new Manual formula holding only this text.
            SetFormula("Manual" , text);
            return;
        }
        transform.FindChild("Name").GetComponent<UILabel>().text = "Manual";
        gameObject.GetComponentInChildren<UILabel>().text += text;
    }
    public void SetFormula(string source, string text)
    {
        transform.FindChild("lblFormula").GetComponent<UILabel>().text = text;
        transform.FindChild("Name").GetComponent<UILabel>().text = source;
        gameObject.GetComponentInChildren<UIInput>().value = text;
        lblResult.text = string.Empty;
        lblTotal.text = string.Empty;
        lblRoll.text = "=";
        justCalculated = false;
    }
    public void OnCalculate()
    {
        var dice = new DiceScanner();
        dice.Parse(lblFormula.text);
        GoogleUniversalAnalytics.Instance.sendEventHit("Formula Input", "OnCalculate", lblFormula.text, dice.ErrorCode);
        string output;
        
        // Shows the error message for the code, else the step log, else the formula itself when
        // nothing was rolled or computed, as for a plain number.
        if (dice.ErrorCode != 0)
        {
            output = dice.ErrorStrings[dice.ErrorCode];
        }
        else if (string.IsNullOrEmpty(dice.Output.ToString()))
        {
            output = lblFormula.text;
        }
        else
        {
            output = dice.Output.ToString();
        }
        lblTotal.text = dice.FinalResult.ToString();
        justCalculated = true;
        lblRoll.text = "Roll Again";
        var lblName = transform.FindChild("Name").GetComponent<UILabel>();
        lblResult.text = lblName.text + "\n" + output;
        // Each calculation, failed ones included, is added to RollHistory.
        RollHistory.SP.Add("Local", lblName.text, lblFormula.text, lblTotal.text, output);
    }

    





}
