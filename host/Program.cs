// The console host: loads the Init scene as the Unity player would and then reads typed commands,
// one a line, from standard input.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        // Scenes must be registered before Start, because Start loads Init by name and Register
        // maps that name to BuildInit.
        Scenes.Register();
        Commands.Start();
        string line;
        // Reads until end of input or until Run returns false for quit; both ways end with exit
        // code 0.
        while ((line = Console.ReadLine()) != null)
        {
            if (!Commands.Run(line))
                break;
        }
        return 0;
    }
}

public static class Commands
{
    /// <summary>
    /// help prints this, and so does any unknown command. Each word names a case in Run's switch.
    /// </summary>
    const string Help = "frames N | tap X Y | click NAME | drag NAME DX | back | focus on|off | network on|off | show | help | quit";

    /// <summary>
    /// A fresh world with the Init scene loading on the next frame.
    /// </summary>
    public static void Start()
    {
        Engine.Reset();
        SceneManager.LoadScene("Init");
    }

    /// <summary>
    /// Runs one command; false once the command is quit.
    /// </summary>
    public static bool Run(string line)
    {
        // Splitting on spaces with empty entries removed tolerates extra spacing: "  tap  100
        // -40 " gives tap, 100 and -40. A blank line gives no words and is skipped.
        string[] words = line.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return true;
        // Command words match case-sensitively. Arguments are read by position, so each command
        // expects the words its Help entry shows.
        switch (words[0])
        {
            case "frames":
                Engine.Frames(int.Parse(words[1]));
                break;
            case "tap":
                // The coordinates parse with the invariant culture, so 12.5 means twelve and a
                // half on any locale. One frame follows so the touch is handled before the next
                // command is read.
                Engine.Touch(new Vector2(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture)));
                Engine.Frame();
                break;
            case "click":
                // click and drag run Press through Engine.Send, not directly. The lambda reads the
                // captured words when it runs.
                Engine.Send(() => Press(words[1], null));
                break;
            case "drag":
                // drag moves only sideways: drag CharacterStrip -120 sends OnDrag with (-120, 0).
                Engine.Send(() => Press(words[1], new Vector2(float.Parse(words[2], CultureInfo.InvariantCulture), 0f)));
                break;
            case "back":
                Engine.Key(KeyCode.Escape);
                Engine.Frame();
                break;
            case "focus":
                // Any word other than on, including ON, turns focus off.
                Engine.Focus(words[1] == "on");
                break;
            case "network":
                // on marks the network as reachable over a local network; any other word makes it
                // unreachable.
                Application.internetReachability = words[1] == "on" ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
                break;
            case "show":
                Console.WriteLine(Show());
                break;
            case "help":
                Console.WriteLine(Help);
                break;
            case "quit":
                // Returning false is what ends the read loop in Main.
                return false;
            default:
                Console.WriteLine("unknown command: " + words[0] + " (" + Help + ")");
                break;
        }
        return true;
    }

    /// <summary>
    /// What NGUI's camera does for a touch on a widget: press, then a drag or a click, then
    /// release, sent to the object hit.
    /// </summary>
    static void Press(string name, Vector2? drag)
    {
        // GameObject.Find returns only active objects. Buttons inside a popup set inactive
        // therefore can't be pressed until the popup opens.
        GameObject target = GameObject.Find(name);
        BoxCollider collider = target != null ? target.GetComponent<BoxCollider>() : null;
        // Only a target with an enabled BoxCollider is pressed, the same thing a raycast needs to
        // hit it. Otherwise a message is printed and nothing is sent.
        if (collider == null || !collider.enabled)
        {
            Console.WriteLine("nothing to press: " + name);
            return;
        }
        // DontRequireReceiver lets each message reach an object with no handler for it without an
        // error. The press is always released last, after the drag or the click.
        target.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        if (drag.HasValue)
            target.SendMessage("OnDrag", drag.Value, SendMessageOptions.DontRequireReceiver);
        else
            target.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
        target.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// The power-up effects on screen: a magnet or shield the player carries and their ending bursts.
    /// </summary>
    static string PowerUps()
    {
        StringBuilder sb = new StringBuilder();
        foreach (GameObject obj in Engine.Objects)
        {
            // Only active objects with one of the three effect components count. The (Clone)
            // suffix that Instantiate adds is stripped, so a pooled MAGNETICEFF prints as
            // MAGNETICEFF.
            if (obj.activeInHierarchy && (obj.GetComponent<ItemEff>() != null || obj.GetComponent<MagneticOffEff>() != null || obj.GetComponent<ShieldOffEff>() != null))
                sb.Append(" " + obj.name.Replace("(Clone)", ""));
        }
        return sb.ToString();
    }

    public static string Show()
    {
        StringBuilder sb = new StringBuilder();
        // Each later part appears only when its manager is found, so Init and Title print fewer
        // lines than InGame.
        sb.AppendLine("scene: " + SceneManager.GetActiveScene().name);
        StageManager stage = UnityEngine.Object.FindObjectOfType<StageManager>();
        if (stage != null)
        {
            sb.AppendLine("status: " + stage._gameStatus);
            // Positions are printed with two decimals in the invariant culture, as in "player:
            // NAME at (0.00, 1.25) ...". " dead" and the power-up names, each with its own leading
            // space, follow the direction.
            if (stage._player != null)
                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "player: {0} at ({1:0.00}, {2:0.00}) {3}{4}{5}", stage._player.PROPERTY._name, stage._player._transform.position.x, stage._player._transform.position.y, stage._player._direction, stage._player._isDeath ? " dead" : "", PowerUps()));
        }
        GameManager gameManager = UnityEngine.Object.FindObjectOfType<GameManager>();
        if (gameManager != null && gameManager._playData != null)
            sb.AppendLine(string.Format("coins: {0}  best: {1}", gameManager._playData._coin, gameManager._playData._bestDistance));
        SoundManager sound = UnityEngine.Object.FindObjectOfType<SoundManager>();
        // Music is listed only while the background source is playing.
        if (sound != null && sound._bgmSource.isPlaying)
            sb.AppendLine("music: " + sound._bgmSource.clip.name);
        StringBuilder buttons = new StringBuilder("buttons:");
        foreach (GameObject obj in Engine.Objects)
        {
            // These are the names that click and drag accept, as long as the button's collider is
            // enabled.
            if (obj.activeInHierarchy && obj.GetComponent<UIButtonClick>() != null)
                buttons.Append(" " + obj.name);
        }
        sb.AppendLine(buttons.ToString());
        foreach (GameObject obj in Engine.Objects)
        {
            UILabel label = obj.GetComponent<UILabel>();
            // Only enabled labels with text are listed, one per line. Line breaks inside the text
            // are written as \n, so a label never spans lines.
            if (obj.activeInHierarchy && label != null && label.enabled && !string.IsNullOrEmpty(label.text))
                sb.AppendLine(string.Format("  {0}: {1}", obj.name, label.text.Replace("\n", "\\n")));
        }
        // TrimEnd drops the last line break, since Console.WriteLine adds its own.
        return sb.ToString().TrimEnd();
    }
}
