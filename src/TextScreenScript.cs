/*
 * Builds a two-column end or credits screen from a text asset, and goes to level 1 on any key. The
 * static IsEndScreen flag, true by default, chooses the end text over the credit text. Each line
 * has {player} replaced by a short platform code and is then split at tabs: the first field goes
 * to the left Text and the last field to the right one. Untabbed lines go left with an empty right
 * line, so both columns keep the same row count and stay aligned.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextScreenScript : MonoBehaviour
{
    public static bool IsEndScreen = true;

    public TextAsset CreditText;
    public TextAsset EndText;

    public Text Text;
    public Text TabbedText;

    void Start()
    {
        string creditText = IsEndScreen ? EndText.text : CreditText.text;

        TabbedText.alignment = TextAnchor.UpperLeft;

        string leftText = string.Empty;
        string rightText = string.Empty;

        foreach (string line in creditText.Split('\n'))
        {
            string tmp = line;

            if (tmp.Contains("{player}"))
            {
                // Platforms without their own case fall to the default code.
                switch (Application.platform)
                {
                    case RuntimePlatform.Android:
                        tmp = tmp.Replace("{player}", "a");
                        break;
                    case RuntimePlatform.IPhonePlayer:
                        tmp = tmp.Replace("{player}", "i");
                        break;
                    case RuntimePlatform.WindowsWebPlayer:
                        tmp = tmp.Replace("{player}", "ww");
                        break;
                    case RuntimePlatform.OSXWebPlayer:
                        tmp = tmp.Replace("{player}", "mw");
                        break;
                    default:
                        tmp = tmp.Replace("{player}", "u");
                        break;
                }
            }

            if (tmp.Contains("\t"))
            {
                string[] s = tmp.Split('\t');
                leftText = leftText + s[0] + "\n";
                // Middle fields are dropped. For example, "a\tb\tc" puts "a" on the left and "c"
                // on the right.
                rightText = rightText + s[s.Length -1] + "\n";
            }
            else
            {
                leftText = leftText + tmp + "\n";
                rightText += "\n";
            }
        }

        Text.text = leftText;
        TabbedText.text = rightText;
    }

    void Update()
    {
        if (Input.anyKeyDown)
        {
            LoadingScript.LoadLevel(1);
        }

    }
}
