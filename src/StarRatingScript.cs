/*
 * Drives a row of level-select buttons from the saved progress of the selected world. Awake finds
 * each button's parts in the scene by formatted names and keeps them in a list. Start, and any
 * later UpdateStars call, set each button's collider, label, background, rating and stars from the
 * world's level entries by index. Buttons past the world's last level are shown as closed.
 */
using UnityEngine;
using System.Collections.Generic;

public class StarRatingScript : MonoBehaviour {
    public string LevelButtonPrefix;
    public int StarCount;
    /// <summary>
    /// This is the sprite name for open levels' label backgrounds; LabelCustomValue is the one for
    /// closed levels. An empty name falls through to the startup sprite.
    /// </summary>
    public string LabelCustomField;
    public string LabelCustomValue;
    public bool AddLevelNumberToPrefix;
    public string LevelNumberSuffix;
    
    /// <summary>
    /// Holds only the buttons whose root object was found, in order. A missing root shifts later
    /// buttons down, so a list index then trails the button number.
    /// </summary>
    List<LevelButton> _levelButtons = new List<LevelButton>();
    /// <summary>
    /// Base tint taken from the first button's sliced background; closed buttons get half of it.
    /// </summary>
    Color _sliceSpriteBaseColor;

    void Awake() {
        // Button names are built from LevelButtonPrefix and the numbers 1 to StarCount.
        for (int i=1; i<=StarCount; ++i) {
            string name = string.Format(Strings.LevelButtonPrefixFormatStrings, LevelButtonPrefix, i);
            GameObject go = GameObject.Find(string.Format(Strings.ScoreFormatStrings, name));
            if (go == null)
                continue;
            LevelButton button = new LevelButton();
            button.buttonCollider = go.GetComponent<Collider>();

            go = GameObject.Find(string.Format(Strings.LevelButtonLabelFormatStrings, name));
            if (go != null) {
                button.labelUILabel = go.GetComponent<UILabel>();
            }

            go = GameObject.Find(string.Format(Strings.LevelButtonRatingFormatStrings, name));
            if (go != null) {
                button.rating = go.GetComponent<UILabel>();
            }
            
            go = GameObject.Find(string.Format(Strings.LevelButtonLabelBackgroundFormatStrings, name));
            if (go != null) {
                button.labelBackgroundUISprite = go.GetComponent<UISprite>();
                // Kept so UpdateButtonStar can restore the startup sprite when no custom name
                // applies.
                button.baseSpriteName = button.labelBackgroundUISprite.spriteName;
            }

            go = GameObject.Find(string.Format(Strings.LevelButtonLabelBackgroundSlicedFormatStrings, name));
            if (go != null) {
                button.labelBackgroundSlicedSprite = go.GetComponent<UISlicedSprite>();
            }

            // The star container and the six star sprites are looked up without checks, so each
            // button that has a root needs all of them.
            button.starContainer = GameObject.Find(string.Format(Strings.LevelButtonStarContainerFormatStrings, name));
            button.starOutlineLeft = GameObject.Find(string.Format(Strings.LevelButtonStarContainerStarOutlineLeftFormatStrings, name)).GetComponent<UISlicedSprite>();
            button.starOutlineMiddle = GameObject.Find(string.Format(Strings.LevelButtonStarContainerStarOutlineMiddleFormatStrings, name)).GetComponent<UISlicedSprite>();
            button.starOutlineRight = GameObject.Find(string.Format(Strings.LevelButtonStarContainerStarOutlineRightFormatStrings, name)).GetComponent<UISlicedSprite>();
            button.starGoldLeft = GameObject.Find(string.Format(Strings.LevelButtonStarContainerStarGoldLeftFormatStrings, name)).GetComponent<UISlicedSprite>();
            button.starGoldMiddle = GameObject.Find(string.Format(Strings.LevelButtonStarContainerStarGoldMiddleFormatStrings, name)).GetComponent<UISlicedSprite>();
            button.starGoldRight = GameObject.Find(string.Format(Strings.LevelButtonStarContainerStarGoldRightFormatStrings, name)).GetComponent<UISlicedSprite>();

            _levelButtons.Add(button);
        }

        if (_levelButtons.Count > 0 && _levelButtons[0].labelBackgroundSlicedSprite != null)
            _sliceSpriteBaseColor = _levelButtons[0].labelBackgroundSlicedSprite.color;
    }

    // Use this for initialization
    void Start() {
        UpdateStars();
    }

    /// <summary>
    /// Passes each level's open flag and highscore, plus the star count GameData derives from them.
    /// The index then runs on to close the remaining buttons; e.g. 10 buttons and 8 levels close
    /// indices 8 and 9.
    /// </summary>
    public void UpdateStars() {
        SaveData saveData = SaveData.Instance;
        string worldName = saveData.PlayerData.SelectedWorld;
        xsd_ct_WorldInfo world = saveData.GetWorld(worldName);
        int i = 0;
        for (; i<world.LevelInfo.Length; ++i) {
            bool open = world.LevelInfo[i].Open;
            int highscore = world.LevelInfo[i].Highscore;
            int starCount = GameData.Instance.GetStarCount(world.ReferencesTo, i, highscore);
            UpdateButtonStar(i, open, starCount, highscore, false);
        }
        for (; i<_levelButtons.Count; ++i) {
            UpdateButtonStar(i, false, 0, 0, true);
        }
    }

    private void UpdateButtonStar(int i, bool open, int starCount, int highscore, bool pastLastLevel) {
        // A world with more levels than buttons leaves the extra levels without a button.
        if (i >= _levelButtons.Count)
            return;
        LevelButton button = _levelButtons[i];
        if (button.buttonCollider != null) {
            button.buttonCollider.enabled = open;
        }
        if (button.labelUILabel != null) {
            // Level numbers show from 1: index 4 is formatted as 5 with LevelNumberSuffix.
            if (AddLevelNumberToPrefix)
                button.labelUILabel.text = string.Format(Strings.LevelButtonPrefixFormatStrings, (i + 1), LevelNumberSuffix);
            NGUITools.SetActiveSelf(button.labelUILabel.gameObject, open);
        }
        if (button.labelBackgroundUISprite != null) {
            if (!string.IsNullOrEmpty(LabelCustomField) && open) {
                button.labelBackgroundUISprite.spriteName = LabelCustomField;
            }
            else if (!string.IsNullOrEmpty(LabelCustomValue) && !open) {
                button.labelBackgroundUISprite.spriteName = LabelCustomValue;
            }
            else if (!string.IsNullOrEmpty(button.baseSpriteName)) {
                button.labelBackgroundUISprite.spriteName = button.baseSpriteName;
            }
        }
        
        if (button.rating != null) {
            button.rating.text = string.Format(Strings.ScoreFormatStrings, highscore);
            NGUITools.SetActiveSelf(button.rating.gameObject, open);
        }
        
        // The container and the three outlines follow the open state only; the gold stars
        // follow the star count, so a closed level with stars still enables those children under
        // a hidden container.
        NGUITools.SetActiveSelf(button.starContainer, open);
        NGUITools.SetActiveSelf(button.starOutlineLeft.gameObject, open);
        NGUITools.SetActiveSelf(button.starOutlineRight.gameObject, open);
        NGUITools.SetActiveSelf(button.starOutlineMiddle.gameObject, open);

        // E.g. a count of 2 lights the middle and left stars; any count above 2 lights all three.
        NGUITools.SetActiveSelf(button.starGoldMiddle.gameObject, starCount > 0);
        NGUITools.SetActiveSelf(button.starGoldLeft.gameObject, starCount > 1);
        NGUITools.SetActiveSelf(button.starGoldRight.gameObject, starCount > 2);

        if (button.labelBackgroundSlicedSprite != null) {
            if (open) {
                button.labelBackgroundSlicedSprite.color = _sliceSpriteBaseColor;
            }
            else {
                // Multiplying a color by 0.5 also halves its alpha.
                button.labelBackgroundSlicedSprite.color = 0.5f * _sliceSpriteBaseColor;
            }
            // Backgrounds are hidden only for buttons past the last level, and those always arrive
            // with open false.
            if (pastLastLevel) {
                NGUITools.SetActiveSelf(button.labelBackgroundUISprite.gameObject, open);
                NGUITools.SetActiveSelf(button.labelBackgroundSlicedSprite.gameObject, open);
            }
        }
    }

    /// <summary>
    /// Holds references to one button's scene parts. The collider, label, rating and backgrounds
    /// may be null and are checked before use.
    /// </summary>
    public class LevelButton {
        public UILabel labelUILabel;
        public UILabel rating;
        public UISprite labelBackgroundUISprite;
        public UISlicedSprite labelBackgroundSlicedSprite;
        public string baseSpriteName;
        public Collider buttonCollider;
        public GameObject starContainer;
        public UISlicedSprite starOutlineLeft;
        public UISlicedSprite starOutlineMiddle;
        public UISlicedSprite starOutlineRight;
        public UISlicedSprite starGoldLeft;
        public UISlicedSprite starGoldMiddle;
        public UISlicedSprite starGoldRight;
    }
}
