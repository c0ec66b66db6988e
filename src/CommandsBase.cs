/*
 * Keeps one static command list that every CommandsBase instance shares. CommandsCheats swaps in a
 * fresh empty list when the console's cheat flag is on.
 */
using System.Collections.Generic;

public class CommandsBase
{
    private protected static List<object> commnadList = new List<object>();
    public List<object> Commands
    {
        get { return commnadList; }
    }
}
public sealed class CommandsCheats : CommandsBase
{
    public CommandsCheats()
    {
        if (StaticMonoBehavoir<Console>.instance.useCheats)
        {
            commnadList = new List<object>();
        }
    }

}
