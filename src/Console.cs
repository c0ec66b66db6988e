/*
 * Runs an in-game command console over a list of command objects, with two front ends. GUI mode
 * draws help, log and input itself in OnGUI, and UI mode uses the ConsoleUI view's input field.
 * OnReturn reads the text from whichever front end is active, dispatches it through HandleInput
 * and remembers it as the last command. HandleInput matches the first word against each command id
 * and calls the entry's typed Invoke with parsed arguments. Unmatched or badly formed input is
 * logged as a wrong command.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class Console : StaticMonoBehavoir<Console>
{
    public enum ConsoleMode
    {
        GUI,
        UI
    }

    /// <summary>
    /// Refreshed with Logger.logStack on every OnGUI call.
    /// </summary>
    [HideInInspector] public int logTest;
    [HideInInspector] public bool showHelp;
    public bool showConsole;
    [HideInInspector] public bool useCheats;
    /// <summary>
    /// Text buffer of the GUI-mode field; OnReturn reads it only in GUI mode.
    /// </summary>
    private string input;
    public ConsoleMode consoleMode = ConsoleMode.GUI;
    private Vector2 scroll;
    [HideInInspector] public Vector2 scrollLog;
    private string lastCommand = "";

    /// <summary>
    /// Entries are treated as CommandBase for id, format and description, and as a Command type for
    /// invoking.
    /// </summary>
    private List<object> commnadList;

    private ConsoleUI ui;

    #region GetSetValues

    public List<object> CommnadList
    {
        get { return commnadList; }
    }

    #endregion

    void Start()
    {
        // The command list must be built before any input arrives or help is drawn.
        ReloadCommands();
        ui = UIViewManager.GetView<ConsoleUI>();
    }

    private void Update()
    {
        // Start's lookup may return null, so the view is looked up again each frame until one is
        // found.
        if (ui == null)
            ui = UIViewManager.GetView<ConsoleUI>();
    }

    public void OnlastCommand()
    {
        // Restores the last command in both the GUI buffer and the UI field, so either mode shows
        // it.
        input = lastCommand;
        ui.inputField.text = lastCommand;
    }

    public void OnToggleConsole()
    {
        showConsole = !showConsole;
        string state = showConsole == true ? " Open" : " Closed";
        Logger.AddLog("Console" + state);
        // The help panel is set to match showHelp on every toggle, whether the console opens or
        // closes.
        ui.helpGameObject.SetActive(showHelp);
    }

    public void OnReturn()
    {
        // Return does nothing while the console is closed.
        if (showConsole == true)
        {
            if (consoleMode == ConsoleMode.GUI)
            {
                HandleInput(input);
                lastCommand = input;
            }
            else
            {
                HandleInput(ui.inputField.text);
                lastCommand = ui.inputField.text;
            }

            // Both input sources are cleared, whichever mode was used.
            input = "";
            ui.inputField.text = "";
        }
    }

    /// <summary>
    /// Tokens are split on single spaces. Contains is only a prefilter; the first token must equal
    /// the first word of commandId. Arguments come from the following tokens, and a missing or
    /// unparsable argument reaches the wrong-command log.
    /// </summary>
    void HandleInput(string input)
    {
        // For example, "tp 1 2 3" becomes ["tp","1","2","3"]. A double space yields an empty
        // token, which then fails to parse.
        string[] properties = input.Split(' ');

        int i;
        bool isCorrectCommand = false;

        try
        {
            for (i = 0; i < commnadList.Count; i++)
            {
                // The id check is a plain, case-sensitive string comparison.
                var command = commnadList[i] as CommandBase;

                if (input.Contains(command.commandId))
                {
                    // For id "god" and input "godmode", Contains passes but "godmode" differs from
                    // "god", so the entry is skipped. The input "god" matches.
                    if (properties[0] == command.commandId.Split(' ')[0])
                    {
                        // For a matching id, the type tests run in this order and the first one
                        // that succeeds invokes and stops the loop, so among duplicate ids the
                        // earlier list entry wins. Tokens beyond what the type reads are ignored:
                        // a two-int command given three numbers uses the first two.
                        if (commnadList[i] is Command plainCommand)
                        {
                            plainCommand.Invoke();
                            isCorrectCommand = true;
                            break;
                        }
                        else if (commnadList[i] is Command<string> stringCommand)
                        {
                            // Only the second token is passed, so a string argument is cut at its
                            // first space.
                            stringCommand.Invoke(properties[1]);
                            isCorrectCommand = true;
                            break;
                        }
                        else if (commnadList[i] is Command<int> intCommand)
                        {
                            // int.Parse uses the current culture, while float arguments use the
                            // invariant culture, so "0.5" reads as one half on any locale.
                            intCommand.Invoke(int.Parse(properties[1]));
                            isCorrectCommand = true;
                            break;
                        }
                        else if (commnadList[i] is Command<float> floatCommand)
                        {
                            floatCommand.Invoke(float.Parse(properties[1], CultureInfo.InvariantCulture));
                            isCorrectCommand = true;
                            break;
                        }
                        else if (commnadList[i] is Command<int, int> twoIntCommand)
                        {
                            twoIntCommand.Invoke(int.Parse(properties[1]),
                                int.Parse(properties[2]));
                            isCorrectCommand = true;
                            break;
                        }
                        else if (commnadList[i] is Command<string, float> stringFloatCommand)
                        {
                            stringFloatCommand.Invoke(properties[1],
                                float.Parse(properties[2], CultureInfo.InvariantCulture));
                            isCorrectCommand = true;
                            break;
                        }
                        else if (commnadList[i] is Command<string, int> stringIntCommand)
                        {
                            stringIntCommand.Invoke(properties[1],
                                int.Parse(properties[2]));
                            isCorrectCommand = true;
                            break;
                        }
                        else if (commnadList[i] is Command<int, int, int> threeIntCommand)
                        {
                            threeIntCommand.Invoke(int.Parse(properties[1]),
                                int.Parse(properties[2]), int.Parse(properties[3]));
                            isCorrectCommand = true;
                            break;
                        }
                        else if (commnadList[i] is Command<int, int, int, int> fourIntCommand)
                        {
                            fourIntCommand.Invoke(int.Parse(properties[1]),
                                int.Parse(properties[2]), int.Parse(properties[3]), int.Parse(properties[4]));
                            isCorrectCommand = true;
                            break;
                        }
                    }
                }
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is OverflowException)
        {
            // A missing or unparsable argument leaves isCorrectCommand false, so it is logged as a
            // wrong command below.
        }

        // Empty input splits to a single empty token and matches no entry whose id is non-empty,
        // so it is logged here too.
        if (isCorrectCommand == false && input != null)
        {
            Logger.AddLog("Wrong Command!. Try type 'help'!.");
        }
    }


    protected internal void ReloadCommands()
    {
        // Each call replaces the list with a fresh CommandsData list.
        commnadList = new CommandsData(true, true).Commands;
        commnadList.Concat(new CommandsCheats().Commands);
    }

    private void OnGUI()
    {
        // This runs on every GUI event, even while the console is closed or in UI mode.
        logTest = Logger.logStack;
        if (consoleMode == ConsoleMode.GUI)
        {
            if (!showConsole)
            {
                // Clearing the buffer while the console is closed means reopening starts with an
                // empty field.
                input = string.Empty;
                return;
            }

            float y = 0;

            GUI.skin.label.fontSize = 17;

            if (showHelp)
            {
                GUI.Box(new Rect(0, y, Screen.width, 150), "");
                // Rows are 20 px apart, so 10 commands give a 200 px content height inside the 140
                // px window, and the view scrolls.
                Rect viewport = new Rect(0, 0, Screen.width - 30, 20 * commnadList.Count);
                scroll = GUI.BeginScrollView(new Rect(0, y + 5, Screen.width, 140), scroll, viewport);
                for (int i = 0; i < commnadList.Count; i++)
                {
                    CommandBase commandBase = commnadList[i] as CommandBase;
                    string label = $"{commandBase.commandFormat} - {commandBase.commandDescription}";
                    Rect labelRect = new Rect(5, 20 * i, viewport.width - 100, 30);

                    GUI.Label(labelRect, label);
                }

                GUI.EndScrollView();
                // Pushes the log box below the help box; without help, the log starts at the top.
                y += 150;
            }

            GUI.Box(new Rect(0, y, Screen.width, 150), "");
            // The content height grows by 20 px per stored log entry, like the help list.
            Rect logViewport = new Rect(0, y, Screen.width - 30, 20 * Logger.logStack);
            scrollLog = GUI.BeginScrollView(new Rect(0, y + 5, Screen.width, 140), scrollLog, logViewport);
            for (int i = 0; i < Logger.logStack; i++)
            {
                Rect labelRect = new Rect(5, y + (20 * i), logViewport.width - 100, 30);
                GUI.Label(labelRect, Logger.getLogs[i]);
            }

            GUI.EndScrollView();


            // GUIStyle is a reference type, so this changes the font size of the shared skin's
            // text field style itself.
            GUIStyle textfield = GUI.skin.textField;
            textfield.fontSize = 20;
            GUI.backgroundColor = Color.black;
            // The returned text is stored back in input on every call, and OnReturn reads it in
            // GUI mode.
            input = GUI.TextField(new Rect(0, y + 150, Screen.width, 40), input, textfield);
        }
    }
}
