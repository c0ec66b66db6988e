/*
 * Describes console commands. CommandBase holds a command's id, description and usage format, and
 * each Command variant adds one stored delegate that takes zero to four typed arguments. Invoke on
 * a variant passes its arguments straight to that delegate, so the caller must already have turned
 * the input into the right types. The base class only keeps the text used to find and describe a
 * command.
 */
using System;

public class CommandBase
{
    private readonly string _commandId;
    private readonly string _commandDescription;
    private readonly string _commandFormat;

    public string commandId { get { return _commandId; } }
    public string commandDescription { get { return _commandDescription; } }
    public string commandFormat { get { return _commandFormat; } }
    /// <summary>
    /// The three strings are stored as given, with no check for null or empty values.
    /// </summary>
    public CommandBase(string id, string description, string format)
    {
        _commandId = id;
        _commandDescription = description;
        _commandFormat = format;
    }
}
public class Command : CommandBase
{
    /// <summary>
    /// The delegate is stored as given, and Invoke calls it directly, so passing a null delegate to
    /// the constructor makes Invoke throw.
    /// </summary>
    private readonly Action command;
    public Command(string id, string description, string format, Action command) : base(id, description, format)
    {
        this.command = command;
    }
    public void Invoke()
    {
        command.Invoke();
    }
}
public class Command<T1> : CommandBase
{
    private readonly Action<T1> command;
    public Command(string id, string description, string format, Action<T1> command) : base(id, description, format)
    {
        this.command = command;
    }
    public void Invoke(T1 value)
    {
        command.Invoke(value);
    }
}
public class Command<T1, T2> : CommandBase
{
    private readonly Action<T1, T2> command;
    public Command(string id, string description, string format, Action<T1, T2> command) : base(id, description, format)
    {
        this.command = command;
    }
    /// <summary>
    /// The arguments reach the delegate in the same positional order, so a format such as "&lt;a
    /// b&gt;" has to list them in parameter order.
    /// </summary>
    public void Invoke(T1 value, T2 sValue)
    {
        command.Invoke(value, sValue);
    }
}
public class Command<T1, T2, T3> : CommandBase
{
    private readonly Action<T1, T2,T3> command;
    public Command(string id, string description, string format, Action<T1, T2, T3> command) : base(id, description, format)
    {
        this.command = command;
    }
    public void Invoke(T1 value, T2 sValue, T3 tValue)
    {
        command.Invoke(value, sValue,tValue);
    }
}
public class Command<T1, T2, T3, T4> : CommandBase
{
    private readonly Action<T1, T2, T3, T4> command;
    public Command(string id, string description, string format, Action<T1, T2, T3, T4> command) : base(id, description, format)
    {
        this.command = command;
    }
    public void Invoke(T1 value, T2 sValue, T3 tValue,T4 fValue)
    {
        command.Invoke(value, sValue, tValue,fValue);
    }
}
