/*
 * Base class for test units. Subclasses implement UpdateTest, TestManager chooses when to run it
 * from updateMethodType, and SetResult stores a pass flag.
 */
using System.Collections.Generic;

public abstract class TestUnit : AdwancedMonoBehavoir
{
    private bool result = false;
    protected internal readonly List<string> logStack = new List<string>();
    public UpdateMethodTypeSimple updateMethodType;

    protected internal abstract void UpdateTest();

    protected internal bool TestResult()
    {
        return result;
    }
    protected internal void SetResult(bool result)
    {
        // Each false result adds one "value is false" entry, so repeated failures add repeated
        // entries.
        if (!result) logStack.Add("value is false");
        this.result = result;
    }

}
