/*
 * Plain data: a named profile listing formula entries, each with a name, description, type and
 * formula.
 */
using System.Collections.Generic;

public class FormulaItem
{
    public string Name { get; set; }
    public string Desc { get; set; }
    public string Type { get; set; }
    public string Formula { get; set; }
}
public class FormulaProfile
{
    public string Name { get; set; }
    public List<FormulaItem> Formulas { get; set; }
}
