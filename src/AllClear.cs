/*
 * Clear-all button: blanks the output and result labels, then finds the FormulaInput on the
 * formula label's parent and calls its OnAllClear.
 */
using UnityEngine;

    public class AllClear : MonoBehaviour
    {
        public UILabel lblOutput;
        public UILabel lblFormula;
        public UILabel lblResult;

        public void OnClick()
        {
            this.lblOutput.text = string.Empty;
            this.lblResult.text = string.Empty;
            FormulaInput input = lblFormula.parent.GetComponent<FormulaInput>();
            input.OnAllClear(); 
        }

    }
