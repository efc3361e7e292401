/*
 * Drives the level selection screen, either as a map of LevelUnlockAnimScript nodes or as a grid
 * of GuiAnim buttons with lock overlays, using per-platform settings chosen in Start.
 * ButtonsManager calls ShowLevel, StartLevel and SwitchSongState. ShowLevel records the chosen
 * level in lastSelected, the other two calls read it, and StartLevel clears it.
 * RefreshLevelButtons moves the scroll content to the selected or current level, updates unlock
 * visuals from FormsManager.maxLevel, and re-enables scrolling after a delay. DisableScroll blocks
 * scrolling and stops any preview song. Level progress, names, songs and the form count all come
 * from FormsManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelButtonsManager : MonoBehaviour
{
    private static LevelButtonsManager instance = null;
    /// <summary>
    /// Finds the component in the scene on first access if Awake has not yet assigned it. Logs an
    /// error and returns null when none exists.
    /// </summary>
    public static LevelButtonsManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<LevelButtonsManager>();
                if (instance == null)
                    Debug.LogError("[ZENMENIX] NIE ZNALAZLEM: LevelButtonsManager");
            }
            return instance;
        }
    }

    #region variables

    public LevelButtonsSettings[] settings;
    LevelButtonsSettings currentSettings;

    public bool isMap = true;
    public ScrollRect scroll;
    public RectTransform scrollContent;
    Image scrollContentImage;
    public float scrollerStartPosPercentInScreen = 0.5f;
    int lastSelected = -1;

    public Image[] characterImages;
    public Text[] characterNames;
    Sprite[] characterSprites;

    public GameObject[] songButtonParents;

    SelectedButtonHighlighter[] highlighters;

    #endregion

    /// <summary>
    /// Loads one sprite per form from Resources at Characters/&lt;index&gt;, e.g. Characters/0; a
    /// missing file leaves a null entry. FormsManager must be reachable during this Awake.
    /// </summary>
    void Awake()
    {
        characterSprites = new Sprite[FormsManager.Instance.forms.Length];
        for (int i = 0; i < characterSprites.Length; i++)
            characterSprites[i] = Resources.Load<Sprite>("Characters/" + i);
        instance = this;
    }

    void Start()
    {
        scrollContentImage = scrollContent.GetComponent<Image>();
        // The target platform's enum value indexes settings, so settings needs an entry for every
        // platform value that can occur.
        currentSettings = settings[(int)MultiPlatformsManager.Instance.targetPlatform];
        canvasHeight = GameObject.Find("Canvas").GetComponent<RectTransform>().rect.height;
        // This starting content position is the base from which every scroll target is measured.
        scrollContentPosition = scrollContent.anchoredPosition3D;
        // Uses integer division: 10 forms with 3 per row give 3 rows.
        allRows = FormsManager.Instance.forms.Length / currentSettings.inRow;
        SelectedButtonHighlighter s;
        if (isMap)
        {
            // Map mode collects one highlighter slot per map node, leaving null where a node has
            // none. It then initialises and hides every node before showing progress.
            highlighters = new SelectedButtonHighlighter[currentSettings.levelMapAnims.Length];
            for (int i = 0; i < currentSettings.levelMapAnims.Length; i++)
            {
                s = currentSettings.levelMapAnims[i].GetComponent<SelectedButtonHighlighter>();
                if (s != null)
                    s.SelectEvent += SelectedLevel;
                highlighters[i] = s;
            }
            for (int i = 0; i < currentSettings.levelMapAnims.Length; i++)
            {
                currentSettings.levelMapAnims[i].Init();
                currentSettings.levelMapAnims[i].HideAnim();
            }
            RefreshLevelButtonsForMap();
        }
        else
        {
            highlighters = new SelectedButtonHighlighter[currentSettings.anims.Length];
            for (int i = 0; i < currentSettings.anims.Length; i++)
            {
                s = currentSettings.anims[i].GetComponent<SelectedButtonHighlighter>();
                if (s != null)
                    s.SelectEvent += SelectedLevel;
                highlighters[i] = s;
            }
        }
    }

    /// <summary>
    /// With maxLevel 0, only the first node is shown, as selected. Otherwise nodes below maxLevel-1
    /// get ShowAnim(true, ...) and the node at maxLevel-1 gets ShowAnim(false, ...). For example,
    /// maxLevel 3 gives nodes 0 and 1 true and node 2 false, and later nodes stay hidden from
    /// Start.
    /// </summary>
    void RefreshLevelButtonsForMap()
    {
        if (FormsManager.Instance.maxLevel == 0)
        {
            currentSettings.levelMapAnims[0].ShowLikeSelected(FormsManager.Instance.SongIsAvailableForForm(0));
        }
        else
        {
            for (int i = 0; i < currentSettings.levelMapAnims.Length; i++)
            {
                if (i < FormsManager.Instance.maxLevel - 1)
                    currentSettings.levelMapAnims[i].ShowAnim(true, FormsManager.Instance.SongIsAvailableForForm(i));
                else if (i == FormsManager.Instance.maxLevel - 1)
                {
                    currentSettings.levelMapAnims[i].ShowAnim(false, FormsManager.Instance.SongIsAvailableForForm(i));
                    break;
                }
            }
            if (FormsManager.Instance.maxLevel == currentSettings.levelMapAnims.Length)
                currentSettings.levelMapAnims[FormsManager.Instance.maxLevel - 1].ShowAnim(false, FormsManager.Instance.SongIsAvailableForForm(FormsManager.Instance.maxLevel - 1));
        }
    }

    public void RefreshLevelButtons()
    {
        // Disabling first stops the previous selection's preview song and cancels any pending
        // EnableScroll.
        DisableScroll();

        if (lastSelected != -1)
            SetScrollerPosition(lastSelected);
        else
            SetScrollerPosition(FormsManager.Instance.currentLevel);

        if (isMap)
        {
            // Cancelling before invoking keeps repeated refreshes from stacking map updates; the
            // update runs 0.3 seconds later.
            CancelInvoke("RefreshLevelButtonsForMap");
            Invoke("RefreshLevelButtonsForMap", 0.3f);
        }
        else
        {
            for (int i = 0; i < currentSettings.lockObjects.Length; i++)
            {
                // Levels up to maxLevel show as unlocked and later ones as locked. unlockedObjects
                // must be at least as long as lockObjects, and its null entries are skipped.
                currentSettings.lockObjects[i].SetActive(!(i <= FormsManager.Instance.maxLevel));
                if (currentSettings.unlockedObjects[i] != null)
                    currentSettings.unlockedObjects[i].SetActive((i <= FormsManager.Instance.maxLevel));
            }
        }

        int highlightedLevel;
        if (lastSelected != -1)
            highlightedLevel = lastSelected;
        else
            highlightedLevel = FormsManager.Instance.currentLevel;

        // Only the highlighted level's highlighter selects now and again on later enable; every
        // other one has selectOnEnable cleared.
        for (int i = 0; i < highlighters.Length; i++)
        {
            if (highlighters[i] == null)
                continue;
            if (i == highlightedLevel)
            {
                highlighters[i].selectOnEnable = true;
                highlighters[i].Select();
            }
            else
                highlighters[i].selectOnEnable = false;
        }
        Invoke("EnableScroll", 0.75f);
    }

    void EnableScroll()
    {             
        scroll.enabled = true;
        scrollContentImage.raycastTarget = true;
    }
    /// <summary>
    /// The song is stopped before the optional reset, so the last selection's song stops even when
    /// lastSelected is cleared. Scrolling and raycasts on the content stay off until EnableScroll
    /// runs.
    /// </summary>
    public void DisableScroll(bool resetLastSelectedLevel = false)
    {
        canScroll = false;
        if (lastSelected != -1)
            FormsManager.Instance.StopPlayingSong(lastSelected);        
        if (resetLastSelectedLevel)
            lastSelected = -1;

        CancelInvoke("EnableScroll");
        scroll.enabled = false;
        scrollContentImage.raycastTarget = false;
    }

    void SelectedLevel(string levelName)
    {        
    }
 

    /// <summary>
    /// Accepts any level other than -1 up to maxLevel, stores it, and updates every non-null name,
    /// image and song-button parent. Song buttons appear only when the form has a song and the
    /// level is below maxLevel, so the highest unlocked level never shows them.
    /// </summary>
    public bool ShowLevel(int level)
    {        
        if (level != -1 && level <= FormsManager.Instance.maxLevel)
        {
            lastSelected = level;

            foreach(Text t in characterNames)
            {
                if (t == null)
                    continue;
                t.text = FormsManager.Instance.GetFormName(lastSelected);
            }                
            foreach(Image i in characterImages)
            {
                if (i == null)
                    continue;
                i.sprite = characterSprites[lastSelected];
            }
            foreach(GameObject g in songButtonParents)
            {
                if (g == null)
                    continue;
                g.SetActive(FormsManager.Instance.SongIsAvailableForForm(lastSelected) && lastSelected < FormsManager.Instance.maxLevel);
            }
            return true;
        }
        return false;
    }

    public void SwitchSongState()
    {
        if (lastSelected != -1)
            FormsManager.Instance.SwitchSongState(lastSelected);
    }

    /// <summary>
    /// Does nothing without a selection. Otherwise it stops the preview, starts the game and clears
    /// the selection, so a second call does nothing.
    /// </summary>
    public void StartLevel()
    {
        if (lastSelected != -1)
        {
            FormsManager.Instance.StopPlayingSong(lastSelected);
            FormsManager.Instance.StartGame(lastSelected);            
            lastSelected = -1;
        }
    }

    public void ShareLevel()
    {
        if (lastSelected != -1)
            Debug.Log("[ZENMENIX] SHARE LEVEL: " + lastSelected.ToString());
    }

    /// <summary>
    /// Passes -1 to FormsManager when nothing is selected.
    /// </summary>
    public string GetFormName()
    {
        if (lastSelected != -1)
            return FormsManager.Instance.GetFormName(lastSelected);        
        return FormsManager.Instance.GetFormName(-1);
    }

    #region move bar

    bool canScroll;
    /// <summary>
    /// Moves the content toward scrollTargetPosition, slowing as it nears and stopping within one
    /// unit. It runs only while canScroll is set, and nothing shown sets it true.
    /// </summary>
    void Update()
    {
        if (canScroll)
        {
            if (Vector3.Distance(scrollContent.localPosition, scrollTargetPosition) > 1f)
                scrollContent.localPosition = Vector3.Lerp(scrollContent.localPosition, scrollTargetPosition, Time.smoothDeltaTime * 3f);
        }
    }
    int currentRow;
    int allRows;
    float canvasHeight;
    Vector3 scrollContentPosition;
    Vector3 scrollTargetPosition;

    /// <summary>
    /// In map mode, the target y places the node at scrollerStartPosPercentInScreen of the canvas
    /// height; for levels above 0 it uses the midpoint between that node and the previous one. The
    /// result is clamped and applied at once. Example: base y 1000, canvas height 800, factor 0.5
    /// and node y 600 give 1000-600+400 = 800, inside the clamp range -200 to 1000.
    /// </summary>
    void SetScrollerPosition(int level)
    {        
        if (isMap)
        {            
            scrollTargetPosition = scrollContentPosition;
            if (level == 0)
                scrollTargetPosition.y = scrollContentPosition.y - currentSettings.levelMapAnims[level].transform.localPosition.y + canvasHeight * scrollerStartPosPercentInScreen;
            else
                scrollTargetPosition.y = scrollContentPosition.y - Vector3.Lerp(currentSettings.levelMapAnims[level-1].transform.localPosition, currentSettings.levelMapAnims[level].transform.localPosition, 0.5f).y + canvasHeight * scrollerStartPosPercentInScreen;
            scrollTargetPosition.y = Mathf.Clamp(scrollTargetPosition.y, -(scrollContentPosition.y - canvasHeight), scrollContentPosition.y);
            scrollContent.localPosition = scrollTargetPosition;
        }
        else
        {
            // In grid mode, the row is level / inRow clamped to 0..allRows-2. For example, level 7
            // with 3 per row gives row 2, which is clamped to 1 when there are 3 rows. Rows two or
            // more above the current one, or five or more below it, show without animation; rows
            // in between get delays from 0.125 to 0.75 in steps of 0.125. anims must be at least
            // as long as lockObjects.
            currentRow = level / currentSettings.inRow;
            currentRow = Mathf.Clamp(currentRow, 0, allRows - 2);
            for (int i = 0; i < currentSettings.lockObjects.Length; i++)
            {
                int row = i / currentSettings.inRow;

                if (row <= currentRow - 2)
                    currentSettings.anims[i].ShowWithoutAnim();
                else if (row == currentRow - 1)
                    currentSettings.anims[i].delay = 0.125f;
                else if (row == currentRow)
                    currentSettings.anims[i].delay = 0.25f;
                else if (row == currentRow + 1)
                    currentSettings.anims[i].delay = 0.375f;
                else if (row == currentRow + 2)
                    currentSettings.anims[i].delay = 0.5f;
                else if (row == currentRow + 3)
                    currentSettings.anims[i].delay = 0.625f;
                else if (row == currentRow + 4)
                    currentSettings.anims[i].delay = 0.75f;
                else if (row >= currentRow + 5)
                    currentSettings.anims[i].ShowWithoutAnim();
            }
            scrollTargetPosition = scrollContentPosition;
            // The offset is the row times the absolute vertical spacing, so the sign of
            // verticalSpace does not matter.
            scrollTargetPosition.y += Mathf.Clamp(currentRow, 0, allRows - 1) * Mathf.Abs(currentSettings.verticalSpace);
            scrollContent.anchoredPosition3D = scrollTargetPosition;
        }
    }

    #endregion

    #region anim

    public float startDelay = 0.3f;
    public float delayIncreases = 0.05f;

    #endregion

    #region language

    public Transform languageBoardParent;
    public Transform[] flagsParents;    

    #endregion

    #region class settings

    /// <summary>
    /// Holds one serialized entry per target platform, with the layout values, prefab and the lock
    /// and animation arrays used above.
    /// </summary>
    [System.Serializable]
    public class LevelButtonsSettings
    {
        public string settingsName;

        public GameObject levelButtonPrefab;
        public Transform buttonsParent;

        public Vector3 startPos;

        public float horizontalSpace;
        public float verticalSpace;

        public GameObject[] unlockedObjects;
        public GameObject[] lockObjects;

        public GuiAnim[] anims;
        public LevelUnlockAnimScript[] levelMapAnims;

        public int inRow = 3;

        public Vector3 characterPosition = new Vector3(-5, -10, -100);
        public Vector3 characterRotation = new Vector3(344, 331, 8);
        public Vector3 characterScale = new Vector3(40, 40, 40);
    }

    #endregion

    float delayToSet = 0f;
}
