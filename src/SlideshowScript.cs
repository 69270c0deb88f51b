/*
 * Shows a slideshow of textures with captions, fading each 10-second slide in and out, and moves
 * on to the next level when the slides run out. Start picks one of two image sets from the current
 * level's VariationIndex and shifts the caption lines to match. When Update runs past the last
 * slide, it records progress in SaveData and calls VariationScript.SetLevel.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlideshowScript : MonoBehaviour
{
    const int FrameTime = 10;

    public float Timer;

    public Texture[] Images1;
    public Texture[] Images2;
    public TextAsset Captions;

    public Text Caption;

    public int CaptionOffset;

    Texture[] Images;
    string[] CaptionText;

    public RawImage RawImage;

    void Start()
    {
        Time.timeScale = 1;
        RawImage = GetComponent<RawImage>();

        CaptionText = Captions.text.Split('\n');

        CaptionOffset = 0;

        if (LevelObject.Instance.VariationIndex == 1)
        {
            CaptionOffset = 5;
            Images = Images2;
        }
        else
        {
            Images = Images1;
        }
    }

    void Update()
    {
        Timer += Time.unscaledDeltaTime;

        if (Input.anyKeyDown)
        {
            // Any key skips to the start of the next 10-second slot. For example, Timer 13.4
            // floors to 13, 13/10 is 1, and 1*10+10 gives 20.
            Timer = Mathf.FloorToInt(Timer) / FrameTime * FrameTime + FrameTime;
        }

        int Frame = Mathf.FloorToInt(Timer) / FrameTime;

        if (Frame >= Images.Length)
        {
            SaveData.Instance.MaxLevel = Mathf.Max(SaveData.Instance.MaxLevel, LevelObject.CurrentLevel+1);
            VariationScript.SetLevel(LevelObject.CurrentLevel+1);
            return;
        }

        RawImage.texture = Images[Frame];

        Caption.text = (CaptionText[Frame + CaptionOffset]);

        // Alpha rises from 0 to 1 during the first second. The fade-out formula 1-(t-9) only drops
        // below 1 after t=9; for example, t=9.5 gives 0.5.
        float InnerTimer = Timer % 10;


        if (InnerTimer < 1)
        {
            RawImage.color = new Color(1, 1, 1, InnerTimer * 1);
        }
        else if (InnerTimer > 4)
        {
            RawImage.color = new Color(1, 1, 1, (1 - (InnerTimer - 9)) * 1);
        }
        else
        {
            RawImage.color = new Color(1, 1, 1, 1);
        }
    }
}
