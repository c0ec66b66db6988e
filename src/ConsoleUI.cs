/*
 * A console panel that, each frame, follows Console's mode and show flags. It fills two lists by
 * cloning textPrototype: log lines from Logger, and a help line for each command.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ConsoleUI : UIView
{
    public GameObject helpGameObject;
    public GameObject commandInfoGameObject;

    public Transform helpUItext;
    public Transform commandUItext;

    public InputField inputField;
    public GameObject textPrototype;

    private int countUI = 0;
    private int countHelpUI = 0;

    private RectTransform commandInfoRect;

    public override void Initialize()
    {
        helpGameObject.SetActive(Console.instance.showHelp);
    }

    void Update()
    {
        if(Console.instance.consoleMode == Console.ConsoleMode.UI)
        {
            if (Console.instance.showConsole)
            {
                UIViewManager.Show(this);
            }
            else
            {
                Hide();
            }

            // Runs after the show call, so outside debug mode the panel is hidden whatever
            // showConsole says.
            if (!SaveControler.ApplicationSettingsFile.isDebugMode)
            {
                Hide();
            }

            helpGameObject.SetActive(Console.instance.showHelp);

            commandInfoRect = commandInfoGameObject.GetComponent<RectTransform>();

            Vector2 v = commandInfoRect.rect.size;

            // sizeDelta keeps the current width and sets a height of 220 with help shown, or 440
            // without.
            if (Console.instance.showHelp)
            {
                v.x = commandInfoRect.rect.width;
                v.y = 220;
            }
            else
            {
                v.x = commandInfoRect.rect.width;
                v.y = 440;
            }
            commandInfoRect.sizeDelta = v;
        }
        else
        {
            Hide();
        }

        // Adds at most one line per frame, whatever the mode, so the list catches up over several
        // frames: five new logs take five frames.
        if (countUI < Logger.logStack)
        {
            GameObject line = Instantiate(textPrototype);

            line.SetActive(true);

            line.transform.SetParent(commandUItext);

            TMP_Text text = line.GetComponent<TMP_Text>();

            text.text = Logger.getLogs[countUI];

            // Scale is reset because SetParent keeps the world transform by default, which can
            // leave the clone scaled by its new parent.
            line.GetComponent<RectTransform>().localScale = Vector3.one;

            countUI++;
        }

        // The same one-per-frame catch-up applies to commands. countHelpUI only grows, so commands
        // are listed in the order they appear in CommnadList.
        if (countHelpUI < Console.instance.CommnadList.Count)
        {
            GameObject line = Instantiate(textPrototype);

            line.SetActive(true);

            line.transform.SetParent(helpUItext);

            TMP_Text text = line.GetComponent<TMP_Text>();

            var command = Console.instance.CommnadList[countHelpUI] as CommandBase;

            text.text = command.commandFormat + " - " + command.commandDescription;

            line.GetComponent<RectTransform>().localScale = Vector3.one;

            countHelpUI++;
        }
    }
}
