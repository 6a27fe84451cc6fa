/*
 * Runs a 5x5 bingo board. SetupBoard shuffles the numbers 1 to 25, gives each non-centre tile a
 * sprite and a localized label, and clears all marks except the free centre. Tiles write 1 or 0
 * into selectedCells and call CheckForWin, which looks for a full row, column or diagonal and sets
 * isBingo. On a win it lines the five win tiles up over that line, pops them in one by one with
 * step sounds, and then shows the win screen. ResetBingo and FinishBingo end a round, guarded by
 * isTransitioning.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;
using DG.Tweening;
using EasyMobile;
using TMPro;

public class BingoBehavior : MonoBehaviour {

    
    /// <summary>
    /// Set by CheckForWin and cleared only by SetupBoard; while true, TileEvent ignores taps, so
    /// the board stays frozen from a win until the next setup.
    /// </summary>
    public bool isBingo;

    GameObject[,] wordCells = new GameObject[5,5];
    /// <summary>
    /// Marks indexed [row, col] from 0, where 1 is marked and 0 is not; TileEvent writes here using
    /// its 1-based rowNum and colNum minus one.
    /// </summary>
    public int[,] selectedCells = new int[5,5];

    public GameObject[] winTiles = new GameObject[5];
    public Transform winScreen;
    public Material winscreenMat;
    public SpriteRenderer scrim;
    public GameObject cheerio;

    public _2dxFX_CircleFade circleFade;
    
    scriptMainMenuNavigation mainMenuNavigation;

    [Header("Animation Properties")]
    public float winTileScaleDuration = 1f;
    public float winTileScaleDurationOffset = 0.25f;
    public float tileFadeInDuration = 1f;

    [Header("Bingo Sounds")]
    public List<AudioClip> bingoSteps;
    public AudioClip bingoSuccess;
    
    List<int> numbers = new List<int>();
    int[] randomNumbers = new int[25];
    bool isTransitioning;
    int currentStep;

    void Awake()
    {
        mainMenuNavigation = GameObject.Find("MainMenuManager").GetComponent<scriptMainMenuNavigation>();
    }
    
    void Start()
    {
        winScreen.gameObject.SetActive(false);
        winscreenMat.color = new Color(1,1,1,0);
        
        SetupBoard();
    }

    void SetupBoard()
    {
        // The shuffle below empties numbers, so each call, including the one ResetBingo schedules,
        // refills it with 1 to 25.
        for(int i=1; i<=25; i++)
        {
            numbers.Add (i);
        }

        // Draws without replacement, so randomNumbers holds each of 1 to 25 exactly once in random
        // order.
        for (int i = 0; i < randomNumbers.Length; i++) {
            int randomIndex = Random.Range (0, numbers.Count);
            randomNumbers [i] = numbers [randomIndex];
            numbers.RemoveAt (randomIndex);
        }
        
        //Create the board
        int randomIterator = 1;

        for(int i = 0; i < 5; i++){
            for(int j = 0; j < 5; j++){
                // Cells are found by name, e.g. R1C3 for i 0, j 2; the centre R3C3 is stored but
                // keeps its own sprite and gets no tile setup.
                wordCells[i, j] = GameObject.Find ("R" + (i+1) + "C" + (j+1));
                if (i == 2 && j == 2) {
                    continue;
                }else{
                    string spriteName = "Bingo " + randomNumbers[randomIterator];
                    Sprite characterSprite = Resources.Load ("tiles/" + spriteName, typeof(Sprite)) as Sprite;
                    wordCells [i, j].GetComponent<SpriteRenderer>().sprite = characterSprite;
                    TileEvent tile = wordCells [i, j].GetComponent<TileEvent>();
                    tile.rowNum = (i + 1);
                    tile.colNum = (j + 1);
                    tile.label.text = LocalizationManager.GetTermTranslation("Bingo " + randomNumbers[randomIterator]);
                    tile.AnimateDestroyCheerio();
                    tile.selected = false;
                    // Only the 24 non-centre cells advance this, so tiles use randomNumbers[1]
                    // through randomNumbers[24].
                    randomIterator++;
                }
            }
        }

        for(int i=0; i<5; i++){
            for(int j=0; j<5; j++){
                selectedCells[i, j] = 0;
            }
        }

        // The centre is a free square, pre-marked so any line through it needs only four taps.
        selectedCells [2, 2] = 1;
        isBingo = false;
        mainMenuNavigation.scriptPulldownMenu.HideMenu(false);
    }

    public void CheckForWin()
    {
        currentStep = 0;
        
        bool hasWon = true;
        bool hasWon1 = true;
        bool hasWon2 = true;
        bool hasWon3 = true;
        
        int savedRow = 0;
        int savedCol = 0;

        string winType = string.Empty;
        
        //Horizontal win
        for(int i=0; i<5; i++){
            hasWon = true;
            for(int j=0; j<5; j++){
                if(selectedCells[i,j] == 0){
                    hasWon = false;
                }
            }
            // Later matches overwrite winType, so with several full lines the last one checked is
            // highlighted, in the order rows, columns, then the two diagonals.
            if(hasWon == true){
                winType = "horizontal";
                savedRow = i;
                isBingo = true;
            }
        }

        //Vertical win
        for(int i=0; i<5; i++){
            hasWon1 = true;
            
            for(int j=0; j<5; j++){
                if(selectedCells[j, i] == 0){
                    hasWon1 = false;
                }
            }
            if(hasWon1 == true){
                winType = "vertical";
                savedCol = i;
                isBingo = true;
            }
        }

        // k walks the column along with the row, checking (0,0) to (4,4); the next loop pairs row
        // 4 with column 0, up to row 0 with column 4.
        int k = 0;

        //Diag Right win
        for(int i=0; i<5; i++){
           
            if(selectedCells[i, k] == 0){
                hasWon2 = false;
            }
            k++;
        }
        if(hasWon2 == true){
            isBingo = true;
            winType = "diagRight";
        }

        //Diag Left win
        int l = 0;
        for(int i=4; i>-1; i--){
           
            if(selectedCells[i, l] == 0){
                hasWon3 = false;
            }
            l++;
        }
        if(hasWon3 == true){
            isBingo = true;
            winType = "diagLeft";
        }
        
        if(isBingo == true){
            mainMenuNavigation.scriptPulldownMenu.HideMenu(true);
            switch(winType){

                case "horizontal":
                    for(int i=0; i<5; i++){
                        winTiles[i].transform.position = wordCells[savedRow, i].transform.position;
                    }
                    break;
                case "vertical":
                    for(int i=0; i<5; i++){
                        winTiles[i].transform.position = wordCells[i, savedCol].transform.position;
                    }
                    break;
                case "diagRight":
                    for(int i=0; i<5; i++){
                        winTiles[i].transform.position = wordCells[i, i].transform.position;
                    }
                    break;
                case "diagLeft":
                    for(int i=0; i<5; i++){
                        winTiles[i].transform.position = wordCells[4-i, i].transform.position;
                    }
                    break;
            }

            for(int i=0; i<5; i++){
                // Each tile starts after i times (winTileScaleDuration minus offset), so with
                // defaults 1 and 0.25 they start at 0, 0.75, 1.5, 2.25 and 3 seconds, the last
                // ending at 4; OnStart plays one step sound per tile, so bingoSteps needs at least
                // five clips.
                winTiles[i].transform.DOScale(new Vector3(0.25f, 0.25f, 1f), winTileScaleDuration).SetEase(Ease.OutBack).SetDelay(i * (winTileScaleDuration-winTileScaleDurationOffset)).OnStart(
                    delegate {
                       PlayStepSound(); 
                    }    
                );
            }

            // Five durations, 5 seconds by default, leave a pause after the last tile before the
            // win screen.
            Invoke("DisplayWinScreen", winTileScaleDuration * 5);

        }
    }

    void PlayStepSound()
    {
        mainMenuNavigation.contentFlowManager.uiSfxSource.clip = bingoSteps[currentStep];
        mainMenuNavigation.contentFlowManager.uiSfxSource.Play();
        currentStep++;
    }

    void DisplayWinScreen()
    {
        winScreen.gameObject.SetActive(true);

        var winSequence = DOTween.Sequence();
        winSequence.Append(winscreenMat.DOColor(new Color(1,1,1,1), 2f));
        winSequence.Join(winScreen.DOScale(0.25f, 2f).SetEase(Ease.OutBack));
        winSequence.Play();

        scrim.DOColor(new Color(1,1,1,0.5f), 2f);

        mainMenuNavigation.contentFlowManager.uiSfxSource.clip = bingoSuccess;
        mainMenuNavigation.contentFlowManager.uiSfxSource.Play();
        
    }

    public void ResetBingo()
    {
        // Ignores repeat calls until the close tween completes, so taps during the transition
        // can't stack animations or board rebuilds.
        if(isTransitioning){
            return;
        }
        
        isTransitioning = true;

        var closeWinSequence = DOTween.Sequence();
        closeWinSequence.Append(winscreenMat.DOColor(new Color(1,1,1,0), 1f));
        closeWinSequence.Join(winScreen.DOScale(0.2f, 1f).SetEase(Ease.InBack).OnComplete(()=>{
            winScreen.gameObject.SetActive(false);
            isTransitioning = false;
        }));

        closeWinSequence.Play();
        scrim.DOColor(new Color(1,1,1,0), 1f);

        for(int i=4; i>=0; i--){
            winTiles[i].transform.DOScale(new Vector3(0f, 0f, 1f), winTileScaleDuration).SetEase(Ease.InBack).SetDelay(i * (winTileScaleDuration-winTileScaleDurationOffset));
        }

        // With default timings the win tiles have finished shrinking before the rebuild;
        // SetupBoard also clears isBingo, so taps work again.
        Invoke("SetupBoard", winTileScaleDuration * 5);
    }

    public void FinishBingo()
    {
        if(isTransitioning){
            return;
        }

        // Left set, so later ResetBingo or FinishBingo calls on this object return early.
        isTransitioning = true;
        
        mainMenuNavigation.ExitToMenu ();
    }
}
