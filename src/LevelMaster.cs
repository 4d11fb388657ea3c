/*
 * Runs one tower-defence level: it loads the level's wave list, schedules enemy spawns, lets the
 * player drag a turret from a button onto hexagonal placement tiles, and handles placement,
 * upgrades, cash and the end of the level. Grid selection state is shared through GameObject tags:
 * Update and its helpers tag tiles "Grid_Selected", while SelectGrids, DeselectGrids,
 * findCenterCoords and DisableGrids all find tiles by that tag. Waves run in a cycle: SetNextWave
 * picks the next entry and calls StartNewWave, which schedules spawns. Once enemyCount reaches
 * zero, Update calls FinishWave, which either schedules SetNextWave again or calls FinishLevel.
 * Results are written to PlayerPrefs and to a StaticVarsScript holder.
 */
using System;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class LevelMaster : UnityEngine.MonoBehaviour
{
    public UnityEngine.GUITexture btnConfirmUpgrade;

    public UnityEngine.GUITexture btnCancelUpgrade;

    public UnityEngine.GameObject menuPanel;

    public UnityEngine.GameObject cursorTurret;

    public UnityEngine.GameObject radarZone;

    /// <summary>
    /// Preview of the turret's range shown at the candidate placement; it is created in Update and
    /// destroyed on deselect or mouse release.
    /// </summary>
    private UnityEngine.GameObject tempRadarZone;

    /// <summary>
    /// Range of the turret being dragged, in whole units, computed once when the drag starts.
    /// </summary>
    private int turretRange;

    public UnityEngine.Vector3 cursorTurretPos;

    public bool waveActive = true;

    public bool upgradePanelOpen;

    public bool menuPanelOpen;

    public bool menuIsStatic = true;

    public bool gameNotFinished = true;

    public int healthCount = 10;

    public int scoreCount;

    public int cashCount = 300;

    private StaticVarsScript staticStates;

    private UnityEngine.GameObject tmpObj;

    public int waveLevel = -1;

    public float difficultyMultiplier = 5;

    public float waveLength = 30;

    public float intermissionTime = 15;

    private float waveEndTime;

    public float enemySpeed = 100;

    public UnityEngine.GameObject[] enemyPrefabs;

    public UnityEngine.Transform enemySpawns;

    private UnityEngine.Transform[] enemySpawnPoints;

    public float respawnDelay = 1;

    /// <summary>
    /// Enemies left in the current wave; StartNewWave sets it, and Update ends the wave once it
    /// reads zero.
    /// </summary>
    public int enemyCount;

    /// <summary>
    /// One entry per wave, taken from the StaticVarsScript holder; waveLevel indexes into it.
    /// </summary>
    private UnityScript.Lang.Array waves;

    public UnityEngine.LayerMask placementLayerMask;

    public UnityEngine.LayerMask groundLayerMask;

    /// <summary>
    /// Footprint of each turret type in tiles, indexed like allStructures and allButtons: 1 is a
    /// single tile, 3 is the hovered tile plus two adjacent neighbours, and 7 is the hovered tile
    /// plus all six neighbours.
    /// </summary>
    private int[] turretWidthInHex = new int[]
            {
                1, 
                3, 
                3, 
                3, 
                7, 
                7, 
                3, 
                7
            };

    /// <summary>
    /// Price of each turret type, using the same index as turretWidthInHex; PlaceTurret subtracts
    /// it and CheckTurretCosts compares cash against it.
    /// </summary>
    private int[] turretCosts = new int[]
            {
                180, 
                365, 
                500, 
                485, 
                1320, 
                1420, 
                1600, 
                2000
            };

    private bool btnSelected;

    /// <summary>
    /// Index of the pressed turret button, kept as a float and cast to int wherever it indexes an
    /// array.
    /// </summary>
    public float btnIndex;

    public UnityEngine.Material hoverMat;

    public UnityEngine.Material originalMat;

    public UnityEngine.Material unavailableMat;

    public UnityEngine.Material takenMat;

    private UnityEngine.GameObject hitObj;

    private UnityEngine.GameObject lastHitObj;

    public UnityEngine.GameObject selectedObj;

    private UnityEngine.GameObject[] selectedGrids;

    private bool gridsSelected;

    private UnityEngine.Vector3 placementCenter;

    /// <summary>
    /// Placement tile under the most recent placement; ShowUpgradeGUI and ConfirmUpgrade read its
    /// myStructure.
    /// </summary>
    private PlacementPlane focusedPlane;

    private Turret_Base structureToUpgrade;

    public UnityEngine.Color onColor;

    public UnityEngine.Color offColor;

    public UnityEngine.Color disabledColor;

    public UnityEngine.GameObject[] allStructures;

    public UnityEngine.GameObject[] allButtons;

    private UnityEngine.GameObject upgradeStructure;

    private int upgradeCost;

    public UnityEngine.GameObject hexGrids;

    public string HexName;

    public string[] HexQR;

    public int neighbourHexQ;

    public int neighbourHexR;

    /// <summary>
    /// Neighbour offsets (dQ, dR) for the six directions, with rows of the hex grid offset. The
    /// first table is used for even rows (R % 2 == 0) and the second for odd rows. Directions run
    /// in order, so dir and dir+1 are always adjacent neighbours.
    /// </summary>
    public int[][][] HexDirections =
            new int[][][]
            {
                new int[][] {
                    new int[]{1, 0}, 
                    new int[]{0, -1}, 
                    new int[]{-1, -1}, 
                    new int[]{-1, 0}, 
                    new int[]{-1, 1}, 
                    new int[]{0, 1}
                }, 
                new int[][] {
                    new int[]{1, 0}, 
                    new int[]{1, -1}, 
                    new int[]{0, -1}, 
                    new int[]{-1, 0}, 
                    new int[]{0, 1}, 
                    new int[]{1, 1}
                }
            };

    /// <summary>
    /// The current wave's entries as pairs of enemy prefab index and remaining count; SpawnNewEnemy
    /// uses up the counts.
    /// </summary>
    private UnityScript.Lang.Array waveArray;

    private int structureIndex;

    [NonSerialized]
    public static int playerDamage;

    public UnityEngine.GameObject waveCounter;

    public UnityEngine.GameObject healthCounter;

    public UnityEngine.GameObject scoreCounter;

    public UnityEngine.GameObject cashCounter;

    public UnityEngine.GUIText upgradeText;

    public UnityEngine.GameObject upgradeBtn;

    public UnityEngine.GameObject upgradePanel;

    public UnityEngine.Camera mainCamera;

    public virtual void Start()
    {
        cashCount = 350;
        // Initial level state is written to PlayerPrefs so the transition scene and later levels
        // can read it; FinishLevel overwrites these keys.
        UnityEngine.PlayerPrefs.SetFloat("LevelStartTime", UnityEngine.Time.time);
        UnityEngine.PlayerPrefs.SetInt("GameOver", 0);
        UnityEngine.PlayerPrefs.SetInt("Win", 0);
        UnityEngine.PlayerPrefs.SetInt("Health", this.healthCount);
        UnityEngine.PlayerPrefs.SetInt("Cash", this.cashCount);
        UnityEngine.PlayerPrefs.SetInt("CurrentLevel", UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
        UnityEngine.PlayerPrefs.SetInt("LevelComplete", 0);

        // The score carries over from earlier levels only when a nonzero value is stored;
        // otherwise it starts at zero.
        if (UnityEngine.PlayerPrefs.HasKey("Score") && UnityEngine.PlayerPrefs.GetInt("Score") != 0)
            scoreCount = UnityEngine.PlayerPrefs.GetInt("Score");
        else
            scoreCount = 0;

        // A persistent StaticVars object is used if it exists. Otherwise a temporary holder is
        // created and filled with this level's starting health, score and cash.
        if (UnityEngine.GameObject.Find("StaticVars") != null)
            staticStates = (StaticVarsScript)UnityEngine.GameObject.Find("StaticVars").GetComponent(typeof(StaticVarsScript));
        else
        {
            tmpObj = new UnityEngine.GameObject("tmp");
            tmpObj.AddComponent(typeof(StaticVarsScript));
            staticStates = (StaticVarsScript)this.tmpObj.GetComponent(typeof(StaticVarsScript));
            staticStates.AllSet(false);
            staticStates.SetAll(this.healthCount, this.scoreCount, this.cashCount);
            staticStates.AllSet(true);
        }

        // A holder found but not yet marked as filled gets seeded with the current values.
        if (!staticStates.IsAllSet())
        {
            staticStates.SetAll(this.healthCount, this.scoreCount, this.cashCount);
            staticStates.AllSet(true);
        }

        // Each child of enemySpawns becomes one spawn point, in child order; SpawnNewEnemy picks
        // from these at random.
        enemySpawnPoints = new UnityEngine.Transform[enemySpawns.childCount];
        int i = 0;
        UnityEngine.Transform spawnPoint;
        System.Collections.IEnumerator spawnEnumerator = UnityRuntimeServices.GetEnumerator(this.enemySpawns);
        while (spawnEnumerator.MoveNext())
        {
            object current = spawnEnumerator.Current;
            if (!(current is UnityEngine.Transform))
                current = RuntimeServices.Coerce(current, typeof(UnityEngine.Transform));

            spawnPoint = (UnityEngine.Transform)current;
            this.enemySpawnPoints[i] = spawnPoint;
            UnityRuntimeServices.Update(spawnEnumerator, spawnPoint);
            i += 1;
        }

        UnityEngine.GameObject enemyBanshee = UnityEngine.Resources.Load("Enemy_Banshee") as UnityEngine.GameObject;
        UnityEngine.GameObject enemyAvertah = UnityEngine.Resources.Load("Enemy_Avertah") as UnityEngine.GameObject;
        UnityEngine.GameObject enemyBelenor = UnityEngine.Resources.Load("Enemy_Belenor") as UnityEngine.GameObject;
        UnityEngine.GameObject enemyTaranis = UnityEngine.Resources.Load("Enemy_Taranis") as UnityEngine.GameObject;
        UnityEngine.GameObject enemyDorchaShield = UnityEngine.Resources.Load("Enemy_Dorcha_Shield") as UnityEngine.GameObject;
        UnityEngine.GameObject enemyKindeyrin = UnityEngine.Resources.Load("Enemy_Kindeyrin") as UnityEngine.GameObject;
        UnityEngine.GameObject enemyTryskelis = UnityEngine.Resources.Load("Enemy_Tryskelis") as UnityEngine.GameObject;
        UnityEngine.GameObject enemyGargant = UnityEngine.Resources.Load("Enemy_Gargant") as UnityEngine.GameObject;

        // The order here matters: SpawnNewEnemy uses the first number of each wave entry as an
        // index into this array.
        enemyPrefabs = new UnityEngine.GameObject[]{
                enemyBanshee, 
                enemyAvertah, 
                enemyBelenor, 
                enemyTaranis, 
                enemyDorchaShield, 
                enemyKindeyrin, 
                enemyTryskelis, 
                enemyGargant
            };
        // The wave table is looked up with the scene's build index minus one, so the scene at
        // build index 1 uses wave table 0.
        waves = this.staticStates.WavesForLevel(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex - 1);

        this.waveActive = true;
        // Starting at -1 means SetNextWave's pre-increment loads wave 0 first.
        waveLevel = -1;
        SetNextWave();
        structureIndex = 0;

        // The placement tiles stay hidden until a turret button is pressed.
        hexGrids.SetActive(false);
    }

    public virtual void Update()
    {
        // btnSelected is true for as long as a turret is being dragged; the camera script is told
        // so that it can react to the turret menu.
        if (btnSelected)
        {
            ((Level_CameraMove)mainCamera
                .GetComponent(typeof(Level_CameraMove)))
                .turretMenuActive = true;

            // The mouse ray hits the ground layer first, and the preview turret is moved to that
            // point. Its z is pushed forward by 20 × fieldOfView / camera pitch; for example, a
            // field of view of 60 and a pitch of 60 give +20.
            UnityEngine.Ray floorRay = UnityEngine.Camera.main.ScreenPointToRay(UnityEngine.Input.mousePosition);
            UnityEngine.RaycastHit floorHit = new UnityEngine.RaycastHit();
            UnityEngine.RaycastHit cursorHit = new UnityEngine.RaycastHit();

            if (UnityEngine.Physics.Raycast(floorRay, out floorHit, 1000, this.groundLayerMask))
            {
                cursorTurretPos = new UnityEngine.Vector3(floorHit.point.x, floorHit.point.y, floorHit.point.z + 20 * (this.mainCamera.fieldOfView / mainCamera.transform.eulerAngles.x));
                cursorTurret.transform.position = cursorTurretPos;

                // A ray cast straight down from the preview position finds the placement tile
                // under it.
                if (UnityEngine.Physics.Raycast(cursorTurretPos, -UnityEngine.Vector3.up, out cursorHit, 1000, this.placementLayerMask))
                {
                    lastHitObj = cursorHit.collider.gameObject;

                    // Selection is only rebuilt when the tile under the cursor changes.
                    // DeselectGrids first clears the tags, materials and range preview left from
                    // the previous tile.
                    if (lastHitObj != selectedObj)
                    {
                        DeselectGrids();
                        selectedObj = lastHitObj;

                        // Occupied tiles are ignored, so nothing is highlighted and gridsSelected
                        // stays false.
                        if (((PlacementPlane)selectedObj.GetComponent(typeof(PlacementPlane))).isOpen)
                        {
                            if (turretWidthInHex[(int)this.btnIndex] == 1)
                            {
                                ((PlacementPlane)selectedObj.GetComponent(typeof(PlacementPlane))).tag = "Grid_Selected";
                                SelectGrids(this.hoverMat);
                                placementCenter = new UnityEngine.Vector3(selectedObj.transform.position.x, selectedObj.transform.position.y + 1.3f, selectedObj.transform.position.z);
                                gridsSelected = true;
                            }
                            else if (turretWidthInHex[(int)this.btnIndex] == 3)
                            {
                                // For 3-tile turrets, the loop tries each direction dir with its
                                // clockwise partner (dir 5 wraps to 0). It stops at the first pair
                                // where both neighbours exist and are open, and tags the hovered
                                // tile together with them.
                                int dir = 0;
                                int next;
                                UnityEngine.GameObject q;

                                while (dir < 6)
                                {
                                    next = 0;
                                    q = this.findHex(dir);
                                    if (q != null && ((PlacementPlane)q.GetComponent(typeof(PlacementPlane))).isOpen)
                                    {
                                        ((PlacementPlane)q.GetComponent(typeof(PlacementPlane))).tag = "Grid_Selected";

                                        // The wrap keeps the pair adjacent; for example, dir 5 is
                                        // paired with dir 0.
                                        if (dir == 5)
                                            next = 0;
                                        else
                                            next = dir + 1;


                                        q = this.findHex(next);
                                        if (q != null && ((PlacementPlane)q.GetComponent(typeof(PlacementPlane))).isOpen)
                                        {
                                            ((PlacementPlane)q.GetComponent(typeof(PlacementPlane))).tag = "Grid_Selected";
                                            ((PlacementPlane)lastHitObj.GetComponent(typeof(PlacementPlane))).tag = "Grid_Selected";

                                            SelectGrids(this.hoverMat);
                                            placementCenter = this.findCenterCoords();
                                            gridsSelected = true;

                                            break;
                                        }
                                        else
                                        {
                                            // Only the second neighbour failed here, so
                                            // DeselectGrids removes the tag already put on the
                                            // first before the next direction is tried.
                                            dir += 1;
                                            DeselectGrids();
                                        }
                                    }
                                    else
                                        dir += 1;
                                }
                            }
                            else if (turretWidthInHex[(int)this.btnIndex] == 7)
                            {
                                ((PlacementPlane)lastHitObj.GetComponent(typeof(PlacementPlane))).tag = "Grid_Selected";
                                // A 7-tile turret needs all six neighbours to exist and be open.
                                // Open neighbours are tagged as they are counted, so a partial
                                // ring is still highlighted, but in unavailableMat and without
                                // setting gridsSelected.
                                int openGrids = 0;
                                UnityEngine.GameObject neighbour;

                                for (int dir = 0; dir < 6; dir++)
                                {
                                    neighbour = this.findHex(dir);
                                    if (neighbour != null && ((PlacementPlane)neighbour.GetComponent(typeof(PlacementPlane))).isOpen)
                                    {
                                        openGrids += 1;
                                        ((PlacementPlane)neighbour.GetComponent(typeof(PlacementPlane))).tag = "Grid_Selected";
                                    }
                                }

                                if (openGrids == 6)
                                {
                                    SelectGrids(this.hoverMat);
                                    placementCenter = new UnityEngine.Vector3(selectedObj.transform.position.x, selectedObj.transform.position.y + 1.3f, selectedObj.transform.position.z);
                                    gridsSelected = true;
                                }
                                else
                                    SelectGrids(this.unavailableMat);
                            }

                            // The radar zone template is scaled uniformly to turretRange before the
                            // preview copy is made. turretRange was taken from the turret's collider
                            // radius when dragging started.
                            if (gridsSelected)
                            {
                                // The template is scaled before it is copied, so each new preview
                                // gets the current turret's range. The copy lies flat at ground
                                // level (y = 0) under the placement centre.
                                radarZone.transform.localScale = new UnityEngine.Vector3(turretRange, turretRange, turretRange);
                                tempRadarZone = UnityEngine.Object.Instantiate(this.radarZone, new UnityEngine.Vector3(this.placementCenter.x, 0, this.placementCenter.z), UnityEngine.Quaternion.Euler(90, 0, 0));
                            }
                        }
                    }
                }
                else
                {
                    // When the cursor leaves every placement tile, any highlight is cleared so a
                    // later release does not place a turret.
                    if (lastHitObj)
                    {
                        this.DeselectGrids();
                        lastHitObj = null;
                        selectedObj = null;
                    }
                }
            }
        }
        else
            ((Level_CameraMove)this.mainCamera.GetComponent(typeof(Level_CameraMove))).turretMenuActive = false;

        // A press starts a drag only on a button whose colour is exactly onColor, which
        // CheckTurretCosts sets only when the turret is affordable. While the button is held,
        // btnSelected stops the loop from running again.
        if (UnityEngine.Input.GetMouseButton(0) && !btnSelected)
        {
            for (int a = 0; a < UnityScript.Lang.Extensions.get_length(this.allButtons); a++)
                if (this.allButtons[a].GetComponent<UnityEngine.GUITexture>().HitTest(UnityEngine.Input.mousePosition) && this.allButtons[a].GetComponent<UnityEngine.GUITexture>().color == this.onColor)
                {
                    btnSelected = true;
                    btnIndex = a;
                    hexGrids.SetActive(true);
                    cursorTurret = UnityEngine.Object.Instantiate(this.allStructures[(int)this.btnIndex], cursorTurretPos, UnityEngine.Quaternion.identity);

                    // Range = (int)radius × the Turret child's x scale, cast to int again; for
                    // example, radius 2.7 and scale 3 give 2 × 3 = 6. The collider is then removed
                    // from the preview copy only.
                    UnityEngine.SphereCollider rangeCollider = (UnityEngine.SphereCollider)cursorTurret.transform.Find("Turret").GetComponent(typeof(UnityEngine.SphereCollider));
                    turretRange = (int)rangeCollider.radius;
                    turretRange = (int)(turretRange * cursorTurret.transform.Find("Turret").localScale.x);
                    UnityEngine.Object.Destroy(rangeCollider);
                }
            }

        // Releasing the mouse always removes the preview turret and range zone. A turret is placed
        // only if the last hovered tile produced a valid selection.
        if (UnityEngine.Input.GetMouseButtonUp(0))
        {
            btnSelected = false;
            UnityEngine.Object.Destroy(cursorTurret);
            UnityEngine.Object.Destroy(tempRadarZone);

            if (this.gridsSelected)
            {
                hitObj = lastHitObj;
                focusedPlane = (PlacementPlane)lastHitObj.GetComponent(typeof(PlacementPlane));
                PlaceTurret((int)this.btnIndex);
            }

            this.hexGrids.SetActive(false);
        }

        // Once enemyCount reaches zero during an active wave, FinishWave clears waveActive, so it
        // runs only once per wave.
        if (this.enemyCount == 0 && this.waveActive && this.gameNotFinished)
            this.FinishWave();
    }

    public virtual void ShowUpgradeGUI()
    {
        // Requires focusedPlane, which the mouse-up placement path sets. Only a turret with a
        // myUpgrade prefab opens the panel; otherwise nothing happens.
        structureToUpgrade = (Turret_Base)((focusedPlane.myStructure.transform.Find("Turret")).GetComponent(typeof(Turret_Base)));
        upgradeStructure = this.structureToUpgrade.myUpgrade;

        if (this.upgradeStructure != null)
        {
            this.upgradePanelOpen = true;
            ToggleUpgradeWindow();
            upgradeCost = this.structureToUpgrade.myUpgradeCost;
            string upName = this.structureToUpgrade.myUpgradeName;
            // The prompt joins the upgrade's name and cost, for example "Upgrade to X for 500?".
            this.upgradeText.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Upgrade to ", upName), " for "), upgradeCost), "?");
            CostCheckButton(this.upgradeBtn, this.upgradeCost);
        }
    }

    public virtual void UpdateGUI()
    {
        // The wave counter is shown starting at 1, for example "3 / 10" while waveLevel is 2.
        int maxWaveCount = this.waves.length;

        this.waveCounter.GetComponent<UnityEngine.UI.Text>().text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(waveLevel + 1, " / "), maxWaveCount);
        this.scoreCounter.GetComponent<UnityEngine.UI.Text>().text = RuntimeServices.op_Addition(string.Empty, scoreCount);
        this.healthCounter.GetComponent<UnityEngine.UI.Text>().text = RuntimeServices.op_Addition(string.Empty, healthCount);
        this.cashCounter.GetComponent<UnityEngine.UI.Text>().text = RuntimeServices.op_Addition(string.Empty, cashCount);
        CheckTurretCosts();
        // The upgrade button is re-coloured from the last upgradeCost, so it stays correct when
        // cash changes while the panel is open.
        CostCheckButton(this.upgradeBtn, this.upgradeCost);

    }

    public virtual void SpawnNewEnemy()
    {
        int enemyID = 0;
        // A random entry of the current wave is chosen, and its remaining count is decremented. An
        // entry holding 1 drops to 0 and is removed, so later calls only choose from entries with
        // enemies left.
        int waveSlot = UnityEngine.Random.Range(0, this.waveArray.length);
        int[] waveArr = null;
        object arr = this.waveArray[waveSlot];
        if (!(arr is int[]))
            arr = RuntimeServices.Coerce(arr, typeof(int[]));

        waveArr = (int[])arr;
        int i = waveArr[1];
        i -= 1;
        if (i == 0)
            this.waveArray.RemoveAt(waveSlot);
        else
        {
            waveArr[1] = i;
            waveArray[waveSlot] = waveArr;
        }

        // The enemy type is read after the update; a removed entry's local copy still holds its
        // id.
        enemyID = waveArr[0];

        // The enemy appears at a random spawn point, half a unit above it, facing the same way as
        // the spawn point.
        int respawnLocation = UnityEngine.Random.Range(0, UnityScript.Lang.Extensions.get_length(this.enemySpawnPoints));

        UnityEngine.Object.Instantiate(this.enemyPrefabs[enemyID], new UnityEngine.Vector3(this.enemySpawnPoints[respawnLocation].position.x, this.enemySpawnPoints[respawnLocation].position.y + 0.5f, this.enemySpawnPoints[respawnLocation].position.z), this.enemySpawnPoints[respawnLocation].rotation);
    }

    public virtual void SetNextWave()
    {
        // Pre-increment moves to the next wave; FinishWave only schedules this call while
        // waveLevel is below the last index.
        object arr = this.waves[++this.waveLevel];
        if (!(arr is UnityScript.Lang.Array))
            arr = RuntimeServices.Coerce(arr, typeof(UnityScript.Lang.Array));

        this.waveArray = (UnityScript.Lang.Array)arr;

        // multiplier = waveLevel² × 0.005 + 1, for example 1 for wave 0 and 1.5 for wave 10.
        // respawnDelay is divided by it each wave, so the spacing shrinks cumulatively: starting
        // at 1, it is still 1 after wave 0 and about 0.995 after wave 1.
        difficultyMultiplier = UnityEngine.Mathf.Pow(this.waveLevel, 2) * 0.005f + 1;
        respawnDelay /= this.difficultyMultiplier;
        StartNewWave();
    }

    public virtual void StartNewWave()
    {
        UpdateGUI();

        // The total enemy count is the sum of each entry's second field. For example, entries
        // [0,5] and [3,2] give 7 spawns, scheduled at 0, d, 2d … 6d, where d is respawnDelay.
        int count = 0;
        UnityScript.Lang.Array wave;
        int numSpawns;
        System.Collections.IEnumerator waveEnumerator = UnityRuntimeServices.GetEnumerator(this.waveArray);
            
        while(waveEnumerator.MoveNext())
        {
            object current = waveEnumerator.Current;
                if (!(current is UnityScript.Lang.Array))
                    current = RuntimeServices.Coerce(current, typeof(UnityScript.Lang.Array));

            wave = (UnityScript.Lang.Array)current;
            numSpawns = RuntimeServices.UnboxInt32(wave[1]);
            UnityRuntimeServices.Update(waveEnumerator,wave);
            count += numSpawns;
        }

        this.enemyCount = count;
        for (int i = 0; i < count; i++)
            Invoke("SpawnNewEnemy", this.respawnDelay * i);

        this.waveActive = true;
    }

    public virtual void FinishWave()
    {
        // Clearing waveActive first stops Update from calling this method again while the
        // intermission runs.
        this.waveActive = false;

        // More waves start after intermissionTime seconds; after the last wave the level ends as a
        // win (1).
        if (this.waveLevel < this.waves.length - 1)
            Invoke("SetNextWave", this.intermissionTime);
        else
            FinishLevel(1);
    }

    public virtual void TransitionToNextScene()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene("VietrixLevelTransition");
    }

    public virtual void FinishLevel(int victory)
    {
        // gameNotFinished is cleared so Update stops finishing waves. The final health, score and
        // cash are stored in both the static holder and PlayerPrefs.
        this.gameNotFinished = false;
        staticStates.AllSet(false);
        staticStates.SetAll(this.healthCount, this.scoreCount, this.cashCount);
        staticStates.AllSet(true);
        // Time scale is set back to 1, so the delayed scene change runs at normal speed.
        UnityEngine.Time.timeScale = 1;
        UnityEngine.PlayerPrefs.SetInt("Health", this.healthCount);
        UnityEngine.PlayerPrefs.SetInt("Score", this.scoreCount);
        UnityEngine.PlayerPrefs.SetInt("Cash", this.cashCount);
        UnityEngine.PlayerPrefs.SetInt("LevelComplete", victory);
        UnityEngine.PlayerPrefs.SetInt("Win", victory);

        // GameOver is set on a loss (victory 0), or on a win when the stored current level is 8.
        if (victory == 0 || (UnityEngine.PlayerPrefs.GetInt("CurrentLevel") == 8 && victory != 0))
            UnityEngine.PlayerPrefs.SetInt("GameOver", 1);

        UnityEngine.PlayerPrefs.SetFloat("LevelEndTime", UnityEngine.Time.time);
        // This level's duration (end time minus start time from Start) is added to the running
        // GameTotalTime.
        UnityEngine.PlayerPrefs.SetFloat("GameTotalTime", UnityEngine.PlayerPrefs.GetFloat("GameTotalTime") + (UnityEngine.PlayerPrefs.GetFloat("LevelEndTime") - UnityEngine.PlayerPrefs.GetFloat("LevelStartTime")));


        // LevelsDone only increases, so it keeps the highest level index finished.
        if (UnityEngine.PlayerPrefs.GetInt("CurrentLevel") > UnityEngine.PlayerPrefs.GetInt("LevelsDone"))
            UnityEngine.PlayerPrefs.SetInt("LevelsDone", UnityEngine.PlayerPrefs.GetInt("CurrentLevel"));

        // The transition scene loads 4 seconds after the level ends.
        Invoke("TransitionToNextScene", 4);
    }

    public virtual void PlaceTurret(int btnNumber)
    {
        structureIndex = btnNumber;
        this.UpdateGUI();
        // The turret is created at placementCenter, which Update computed for the current
        // selection.
        UnityEngine.GameObject newStructure = UnityEngine.Object.Instantiate(this.allStructures[this.structureIndex], this.placementCenter, UnityEngine.Quaternion.identity);

        // 3-tile turrets face the hovered tile. Other sizes get a random whole-degree yaw from 0
        // to 359.
        if (this.turretWidthInHex[btnNumber] == 3)
            newStructure.transform.LookAt(this.hitObj.transform.position);
        else
        {
            int num = UnityEngine.Random.Range(0, 360);
            UnityEngine.Vector3 localEulerAngles = newStructure.transform.localEulerAngles;

            localEulerAngles.y = num;
            newStructure.transform.localEulerAngles = localEulerAngles;
        }

        // The tagged tiles are marked taken before the cost is deducted, and UpdateGUI then
        // refreshes the counters and button colours with the new cash.
        this.DisableGrids(newStructure);
        this.cashCount -= this.turretCosts[this.structureIndex];
        this.UpdateGUI();
    }

    public virtual void CheckTurretCosts()
    {
        // Loops over allStructures, so turretCosts and allButtons must have at least as many
        // entries. A button is enabled when its cost is at most cashCount.
        for (int g = 0; g < UnityScript.Lang.Extensions.get_length(this.allStructures); g++)
            if (this.turretCosts[g] > cashCount)
                this.allButtons[g].GetComponent<UnityEngine.GUITexture>().color = this.disabledColor;
            else
                this.allButtons[g].GetComponent<UnityEngine.GUITexture>().color = this.onColor;

    }

    public virtual void CostCheckButton(UnityEngine.GameObject theBtn, int itemCost)
    {
        // The check is strictly less-than, so a cost exactly equal to the cash is still allowed.
        if (this.cashCount < itemCost)
            theBtn.GetComponent<UnityEngine.GUITexture>().color = this.disabledColor;
        else
            theBtn.GetComponent<UnityEngine.GUITexture>().color = this.onColor;
    }

    public virtual void ConfirmUpgrade()
    {
        // The old turret's position and rotation are saved before it is destroyed, so the upgrade
        // replaces it in place. The tile's myStructure is pointed at the new object.
        UnityEngine.Vector3 oldPos = focusedPlane.myStructure.transform.position;
        UnityEngine.Quaternion newRot = focusedPlane.myStructure.transform.rotation;
        UnityEngine.Object.Destroy(focusedPlane.myStructure);

        UnityEngine.GameObject newStructure = UnityEngine.Object.Instantiate(this.upgradeStructure, oldPos, newRot);
        focusedPlane.myStructure = newStructure;

        // Subtracts the cost that ShowUpgradeGUI stored, then refreshes the counters and button
        // colours.
        cashCount = cashCount - upgradeCost;
        UpdateGUI();

        this.upgradePanelOpen = false;
        ToggleUpgradeWindow();
    }

    public virtual void CancelUpgrade()
    {
        this.upgradePanelOpen = false;
        this.ToggleUpgradeWindow();
    }

    public virtual void ToggleUpgradeWindow()
    {
        if (this.upgradePanelOpen)
            this.upgradePanel.SetActive(true);
        else this.upgradePanel.SetActive(false);
    }

    public virtual void SetHexGrid(UnityEngine.GameObject hex)
    {
        // The grid that is passed in is hidden straight away; Update shows it again when a drag
        // starts.
        this.hexGrids = hex;
        this.hexGrids.SetActive(false);
    }

    public virtual void SelectGrids(UnityEngine.Material mat)
    {
        // Every object tagged "Grid_Selected" gets the given material, whichever branch of Update
        // tagged it.
        selectedGrids = UnityEngine.GameObject.FindGameObjectsWithTag("Grid_Selected");

        foreach (UnityEngine.GameObject hit in this.selectedGrids)
            hit.GetComponent<UnityEngine.Renderer>().material = mat;
    }

    public virtual void DeselectGrids()
    {
        // Each tagged tile is reset to the default material and the "PlacementPlane_Open" tag. The
        // current selection and any range preview are cleared, so a stale preview never outlives
        // its highlight.
        selectedGrids = UnityEngine.GameObject.FindGameObjectsWithTag("Grid_Selected");

        foreach (UnityEngine.GameObject hit in this.selectedGrids)
        {
            hit.GetComponent<UnityEngine.Renderer>().material = this.originalMat;
            hit.tag = "PlacementPlane_Open";
        }

        selectedObj = null;
        this.gridsSelected = false;
        UnityEngine.Object.Destroy(this.tempRadarZone);
    }

    public virtual UnityEngine.Vector3 findCenterCoords()
    {
        float avgX = 0;
        float avgZ = 0;
        // The centre is the average x and z of the tagged tiles, divided by three to match the
        // three tiles the width-3 branch tags. For example, x values 0, 2 and 4 give 2. y is 0.
        this.selectedGrids = UnityEngine.GameObject.FindGameObjectsWithTag("Grid_Selected");

        foreach (UnityEngine.GameObject hit in this.selectedGrids)
        {
            avgX += hit.transform.position.x;
            avgZ += hit.transform.position.z;
        }

        return new UnityEngine.Vector3(avgX / 3, 0, avgZ / 3);
    }

    public virtual void DisableGrids(UnityEngine.GameObject structure)
    {
        // Each tagged tile is linked to the new structure, closed, given the taken material and
        // retagged, so later drags see it as occupied.
        selectedGrids = UnityEngine.GameObject.FindGameObjectsWithTag("Grid_Selected");
        PlacementPlane ppScript;

        foreach (UnityEngine.GameObject hit in selectedGrids)
        {
            ppScript = (PlacementPlane)hit.GetComponent(typeof(PlacementPlane));
            ppScript.myStructure = structure;
            ppScript.isOpen = false;
            hit.GetComponent<UnityEngine.Renderer>().material = this.takenMat;
            hit.tag = "PlacementPlane_Taken";
        }

        this.gridsSelected = false;
    }

    public virtual UnityEngine.GameObject findHex(int hxdir)
    {
        // Tile names have the form "Q-R". For example, tile "4-7" is in an odd row: dir 0 adds
        // (1,0), giving "turretHexGrid/5-7", and dir 1 adds (1,-1), giving "5-6".
        HexName = lastHitObj.transform.name;

        HexQR = HexName.Split('-');

        int Q = UnityBuiltins.parseInt(HexQR[0]);
        int R = UnityBuiltins.parseInt(HexQR[1]);

        // R must be non-negative, because a negative odd R gives a remainder of -1, which is not a
        // valid table index.
        int offset = R % 2;
        neighbourHexQ = Q + HexDirections[offset][hxdir][0];
        neighbourHexR = R + HexDirections[offset][hxdir][1];

        // A null result means there is no tile at those coordinates; the callers treat that
        // direction as blocked.
        return UnityEngine.GameObject.Find(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("turretHexGrid/", neighbourHexQ), "-"), neighbourHexR));
    }
}
