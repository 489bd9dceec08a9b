using UnityEngine;

//This gets attached to a grid item that represents a toggle where
//a player can choose the active formula to roll.
public class MemoryRollHandler : MonoBehaviour {

	private string	txtOutput;
	private FormulaItem		formula;

	public MemoryRollHandler() {
	}

	/// <summary>
	/// Must run before OnClick; RefreshGrid calls it for every row.
	/// </summary>
	public	void SetFormula(FormulaItem fi) {
		formula = fi;
	}
	
	public	void OnClick() {
		FormulaInput input = Object.FindObjectOfType<FormulaInput>();
		input.SetFormula(formula.Name, formula.Formula);
		input.OnCalculate();
	}
}
