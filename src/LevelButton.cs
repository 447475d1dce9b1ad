/*
 * Holds the widgets of one level button, found in the scene by path under a base name, and fills
 * or hides them. Init must run first. It looks up the root and each child by path and stores their
 * components. Most children may be absent at lookup. However, SetScoreData and SetScoreState use
 * the score and rank labels without null checks, and SetScoreState uses the star icons when
 * hiding, so those objects must exist by then. SetScoreData writes the score and rank texts;
 * SetScoreState toggles the whole score block.
 */
using UnityEngine;


public sealed class LevelButton
{
    public GameObject root;

    public UnityEngine.Collider collider;

    // Info texture
    public UILabel levelNumberLabel;
    public UILabel scoreLabel;
    public UISprite bgContentsSprite;
    public UISlicedSprite bgBorderSprite;

    // ranking
    public UILabel amongBestLabel;
    public UILabel rankLabel;
    public UILabel rankAllLabel;
    public UILabel rankDivider;

    // star
    public GameObject stars;
    public UISlicedSprite star_1_outline;
    public UISlicedSprite star_1_value;
    public UISlicedSprite star_2_outline;
    public UISlicedSprite star_2_value;
    public UISlicedSprite star_3_outline;
    public UISlicedSprite star_3_value;

    /// <summary>
    /// Sprite name the icon had when Init ran.
    /// </summary>
    public string originalSprite; //levelNumberSprite


    // ========================================================================
    //
    // Public methods

    public void Init(string baseName)
    {
        // The root is not null-checked like the children below, and the next line dereferences it,
        // so baseName must name an object GameObject.Find can reach.
        this.root = GameObject.Find(string.Format("{0}", baseName));

        this.collider = this.root.GetComponent <UnityEngine.Collider>();


        GameObject ob = GameObject.Find(string.Format("{0}/Animation/labelLevelNumber", baseName));
        if (ob != null)
        {
            this.levelNumberLabel = ob.GetComponent<UILabel>();
        }

        ob = GameObject.Find(string.Format("{0}/labelScore", baseName));
        if (ob != null)
        {
            this.scoreLabel = ob.GetComponent<UILabel>();
        }

        ob = GameObject.Find(string.Format("{0}/valuePercentage", baseName));
        if (ob != null)
        {
            this.amongBestLabel = ob.GetComponent<UILabel>();
        }

        ob = GameObject.Find(string.Format("{0}/valueRank", baseName));
        if (ob != null)
        {
            this.rankLabel = ob.GetComponent<UILabel>();
        }

        ob = GameObject.Find(string.Format("{0}/valueRankAll", baseName));
        if (ob != null)
        {
            this.rankAllLabel = ob.GetComponent<UILabel>();
        }

        ob = GameObject.Find(string.Format("{0}/valueRankDivider", baseName));
        if (ob != null)
        {
            this.rankDivider = ob.GetComponent<UILabel>();
        }

        // When the icon is found, its sprite name at this moment is kept in originalSprite.
        ob = GameObject.Find(string.Format("{0}/Animation/iconRoot/icon", baseName));
        if (ob != null)
        {
            this.bgContentsSprite = ob.GetComponent<UISprite>();
            this.originalSprite = this.bgContentsSprite.spriteName;
        }

        ob = GameObject.Find(string.Format("{0}/Animation/bgRoot/UISlicedSprite", baseName));
        if (ob != null)
        {
            this.bgBorderSprite = ob.GetComponent<UISlicedSprite>();
        }


        // The star block is optional, but once the stars object exists, all six star icon paths
        // must exist too, since each Find result is used directly.
        this.stars = GameObject.Find(string.Format("{0}/stars", baseName));
        if (this.stars != null)
        {
            this.star_1_outline = GameObject.Find(string.Format("{0}/stars/1/outlineRoot/icon", baseName)).GetComponent<UISlicedSprite>();
            this.star_1_value = GameObject.Find(string.Format("{0}/stars/1/valueRoot/icon", baseName)).GetComponent<UISlicedSprite>();

            this.star_2_outline = GameObject.Find(string.Format("{0}/stars/2/outlineRoot/icon", baseName)).GetComponent<UISlicedSprite>();
            this.star_2_value = GameObject.Find(string.Format("{0}/stars/2/valueRoot/icon", baseName)).GetComponent<UISlicedSprite>();

            this.star_3_outline = GameObject.Find(string.Format("{0}/stars/3/outlineRoot/icon", baseName)).GetComponent<UISlicedSprite>();
            this.star_3_value = GameObject.Find(string.Format("{0}/stars/3/valueRoot/icon", baseName)).GetComponent<UISlicedSprite>();
        }
    }
    
    [Obfuscar.Obfuscate]
    public void SetScoreData(int myScore, int bestScore, int rank, int totalCount)
    {
        this.scoreLabel.text = string.Format("{0}", myScore);

        // Ranking labels appear only when both values are positive; for example, rank 0 or
        // totalCount 0 hides all four.
        bool hasRankingData = totalCount > 0 && rank > 0;

        Utility.SetVisible(amongBestLabel.gameObject, hasRankingData, true);
        Utility.SetVisible(rankLabel.gameObject, hasRankingData, true);
        Utility.SetVisible(rankAllLabel.gameObject, hasRankingData, true);
        Utility.SetVisible(rankDivider.gameObject, hasRankingData, true);
        
        if (hasRankingData)
        {
            float amongBest;
                    
            if (rank == 0)
            {
                amongBest = 100.0f;
            }
            else if (rank == 1)
            {
                amongBest = 1.0f;
            }
            else
            {
                // Multiplying by 100.0f first keeps the division in float. Example: rank 30 of 200
                // gives 15, shown as "15 %". Rank 1 is shown as 1 % whatever the total.
                amongBest = 100.0f * rank / totalCount;
            }
        
            this.rankLabel.text = string.Format("{0}", rank == 0 ? "-" : rank.ToString());
            this.rankAllLabel.text = string.Format("{0}", totalCount);
            // The "0" format prints the percentage with no decimals.
            this.amongBestLabel.text = string.Format("{0:0} %", amongBest); 
        }
    }
    
    [Obfuscar.Obfuscate]
    public void SetScoreState(bool state)
    {
        // Only the level number label is null-checked; the other labels must have been found by
        // Init.
        if (this.levelNumberLabel != null)
        {
            Utility.SetVisible(this.levelNumberLabel.gameObject, state, true);
        }

        Utility.SetVisible(this.amongBestLabel.gameObject, state, true);
        Utility.SetVisible(this.rankLabel.gameObject, state, true);
        Utility.SetVisible(this.rankAllLabel.gameObject, state, true);
        Utility.SetVisible(this.rankDivider.gameObject, state, true);
        Utility.SetVisible(this.scoreLabel.gameObject, state, true);

        // Stars are only hidden here; passing true leaves their visibility as it was.
        if (!state)
        {
            Utility.SetVisible(this.star_1_outline.gameObject, state, true);
            Utility.SetVisible(this.star_1_value.gameObject, state, true);

            Utility.SetVisible(this.star_2_outline.gameObject, state, true);
            Utility.SetVisible(this.star_2_value.gameObject, state, true);

            Utility.SetVisible(this.star_3_outline.gameObject, state, true);
            Utility.SetVisible(this.star_3_value.gameObject, state, true);
        }
    }
}
