using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Level parameters and state.
/// </summary>
public class LevelScript : MonoBehaviour
{
    #region Enums and delegates

    /// <summary>
    /// Result of level - player dies (Lost), or not.
    /// </summary>
    public enum Result
    {
        /// <summary>
        /// Level has not ended.
        /// </summary>
        None,

        /// <summary>
        /// Level has been lost.
        /// </summary>
        Lost,

        /// <summary>
        /// Level has been won.
        /// </summary>
        Won
    }

    public delegate void LevelStarted(LevelScript sender);

    public delegate void LevelEnded(LevelScript sender);

    #endregion

    #region Public members

    /// <summary>
    /// Base number of credits earned by winning the level.
    /// </summary>
    public int achievementRequirement;

    /// <summary>
    /// Bonus in credits per shield.
    /// </summary>
    public int bonusPerShield;

    /// <summary>
    /// Bonus in credits per planet.
    /// </summary>
    public int bonusPerPlanet;

    /// <summary>
    /// Whether the level goes on once all indexed waves are over.
    /// </summary>
    public bool isCompleteDestruction;

    /// <summary>
    /// Whether completion is measured by damage dealt rather than by enemies destroyed.
    /// </summary>
    public bool isRandomDamage;

    /// <summary>
    /// The result of the level.
    /// </summary>
    [HideInInspector]
    public Result levelResult = Result.None;

    #endregion

    #region Properties

    /// <summary>
    /// Gets the number of enemies that can be destroyed in the level.
    /// </summary>
    /// <value>
    /// The number of enemies.
    /// </value>
    [HideInInspector]
    public int TotalNumberOfEnemies
    {
        get
        {
            return this.totalNumberOfEnemies;
        }
    }

    /// <summary>
    /// Gets the number of enemies destroyed.
    /// </summary>
    /// <value>
    /// The number of enemies destroyed.
    /// </value>
    [HideInInspector]
    public int NumberOfEnemiesDestroyed
    {
        get
        {
            return this.numberOfEnemiesDestroyed;
        }
    }

    /// <summary>
    /// Gets the time the level was started.
    /// </summary>
    /// <value>
    /// The level start time.
    /// </value>
    [HideInInspector]
    public float LevelStartTime
    {
        get
        {
            return this.levelStartTime;
        }
    }

    /// <summary>
    /// Gets the time the level was ended.
    /// </summary>
    /// <value>
    /// The level end time.
    /// </value>
    [HideInInspector]
    public float LevelEndTime
    {
        get
        {
            return this.levelEndTime;
        }
    }

    /// <summary>
    /// Gets the index of the current wave.
    /// </summary>
    /// <value>
    /// The index of the wave.
    /// </value>
    [HideInInspector]
    public int CurrentWaveIndex
    {
        get
        {
            return this.currentWaveIndex;
        }
    }

    /// <summary>
    /// Gets the instance of the level. There can only be one level at a time.
    /// </summary>
    /// <value>
    /// The level instance.
    /// </value>
    public static LevelScript Instance
    {
        get
        {
            return LevelScript.instance;
        }
    }

    #endregion

    #region Unity3D

    /// <summary>
    /// Awake called once at the beginning.
    /// </summary>
    private void Awake()
    {
        // Load save data.
        SaveData.Instance.Load();

        // Singleton.
        LevelScript.instance = this;
    }

    /// <summary>
    /// Start called once when the level is started.
    /// </summary>
    private void Start()
    {
        // Set the start time.
        this.levelStartTime = GameStateScript.Instance.GameTime();

        // Register to the player's death notification.
        PlayerHomePlanetScript.Instance.Died += this.PlayerDied;
        // Both subscriptions dereference the home planet singleton, so it must already be assigned
        // when Start runs. The planet hears Ended for both a win and a loss.
        this.Ended += PlayerHomePlanetScript.Instance.LevelEnded;

        // Reset the victory state.
        GameStateScript.Instance.Victory = false;

        // Reset the level result.
        this.levelResult = Result.None;

        // Reset the counter.
        this.numberOfEnemiesDestroyed = 0;
        // Only indexed waves add to the total below. Continuous waves never count toward the
        // completion percentage.
        this.totalNumberOfEnemies = 0;

        // Get all attacks of all waves.
        AttackWaveScript[] waves = FindObjectsOfType(typeof(AttackWaveScript)) as AttackWaveScript[];
        // If no indexed wave is enabled, this stays int.MaxValue. setNextWave then launches
        // nothing and getNextWave returns -1, so the first Update ends the level as won unless
        // isCompleteDestruction is set.
        int firstIndex = int.MaxValue;

        // Store separately each group of waves.
        foreach (var wave in waves)
        {
            // Disabled waves are neither launched nor counted.
            if (wave.enabled)
            {
                if (wave.m_repeat)
                {
                    // Continuous waves are launched at level start.
                    this.continuousWaves.Add(wave);
                }
                else
                {
                    // Otherwise, it's a wave that is managed in the update loop.
                    this.wavesWithIndices.Add(wave);
                    // The lowest index launches first. Several waves sharing an index are launched
                    // together by setNextWave.
                    firstIndex = Mathf.Min(firstIndex, wave.AttackWaveIndex);
                    this.indices.Add(wave.AttackWaveIndex);

                    // Count the total number of enemies.
                    foreach (var attack in wave.m_enemyAmounts)
                    {
                        // Each entry of Attacks adds to the enemy total. For example, waves with
                        // attacks {3, 2} and {4} give a total of 9.
                        this.totalNumberOfEnemies += attack;
                    }
                }
            }
        }

        // Initialize the wave index.
        this.currentWaveSliceIndex = 0;
        // Indexed waves at the lowest index start before the continuous waves. levelWaveIndex
        // becomes 1 here.
        this.setNextWave(firstIndex);

        // Register attack launch and end.
        foreach (var wave in this.continuousWaves)
        {
            // Continuous waves subscribe only here. AttackWaveEnded restarts them and never
            // removes them, so they stay in currentWaves for the whole level.
            wave.Launched += PlayerActionsScript.Instance.AttackWaveLaunched;
            wave.Ended += this.AttackWaveEnded;

            // Launch the wave.
            wave.StartWave();

            // Track the running wave.
            this.currentWaves.Add(wave);
        }

        // Notify the start.
        if (this.Started != null)
        {
            // Started fires only after every initial wave has been launched.
            this.Started(this);
        }

        // Start the music.
        MusicManagerScript.Instance.PlayClip("baseline", MusicManagerScript.SwitchMode.Immediate, true);
    }

    /// <summary>
    /// Dies the specified player.
    /// </summary>
    /// <param name="player">The player.</param>
    public void PlayerDied(PlayerHomePlanetScript player)
    {
        // A level that has ended is no longer played, and nothing ends it again.
        if (!GameStateScript.Instance.IsPlaying)
        {
            return;
        }

        // The result is set before levelFinished so that the credit handling takes the Lost
        // branch. It also stops Update from launching further waves.
        this.levelResult = Result.Lost;
        this.levelFinished();
    }

    /// <summary>
    /// Update called per frame.
    /// </summary>
    private void Update()
    {
        // Check for showing help screen.
        if (SaveData.Instance.PlayerData.ShowInGameHelp)
        {
            // The flag is cleared and saved before the help is toggled, so the help opens once per
            // save data rather than every frame.
            SaveData.Instance.PlayerData.ShowInGameHelp = false;
            SaveData.Instance.Save();
            GameStateScript.Instance.ToggleHelp();
        }

        // Runs before the result check, so the alarm keeps updating after the level has ended.
        this.changeAlarmStateIfNecessary();

        // Check level state.
        if (this.levelResult != Result.None)
        {
            return;
        }

        // Do nothing during the end animation.
        if (GameStateScript.Instance.CurrentState == GameStateScript.GameState.EndAnimation)
        {
            return;
        }

        // Launch the next indexed wave once the running ones have ended.
        if (this.launchedIndexedWaves.Count == 0)
        {
            // The next index launches only when every launched indexed wave has ended. Gaps are
            // skipped: indices 1, 3 and 7 launch in that order.
            int newWaveIndex = this.getNextWave(this.currentWaveIndex);

            if (newWaveIndex > -1)
            {
                this.setNextWave(newWaveIndex);
            }
            else
            {
                // With isCompleteDestruction, no result is set here. Continuous waves keep
                // running, and within this class only PlayerDied can end the level.
                if (this.isCompleteDestruction == false)
                {
                    this.levelResult = Result.Won;
                    GameStateScript.Instance.Victory = true;
                    this.levelFinished();
                }
            }
        }

        // Check that there are waves active. There should be one (at least).
        if (this.currentWaves.Count == 0)
        {
            return;
        }

        // Give the next wave its time slice.
        if (this.currentWaveSliceIndex >= this.currentWaves.Count)
        {
            // AttackWaveEnded can shrink currentWaves below the slice index, so the index wraps to
            // the first wave.
            this.currentWaveSliceIndex = 0;
        }

        // Round robin: one wave advances per frame. With 3 running waves, each advances every
        // third frame.
        this.currentWaves[this.currentWaveSliceIndex].UpdateFormation();
        this.currentWaveSliceIndex++;
    }

    #endregion

    /// <summary>
    /// The attack wave has fired its last shot.
    /// </summary>
    /// <param name="wave">The wave.</param>
    public void AttackWaveEnded(AttackWaveScript wave)
    {
        // Continuous waves restart as soon as they end and are never removed from the running
        // lists.
        if (wave.m_repeat == true)
        {
            wave.StartWave();
            return;
        }

        this.currentWaves.Remove(wave);
        // Emptying launchedIndexedWaves is what lets Update launch the next index.
        this.launchedIndexedWaves.Remove(wave);
    }

    /// <summary>
    /// An enemy has appeared.
    /// </summary>
    /// <param name="enemy">The enemy.</param>
    public void DamageTakerSpawned(DamageTakerScript enemy)
    {
        this.damageTakers.Add(enemy);
    }

    /// <summary>
    /// An enemy has been destroyed.
    /// </summary>
    /// <param name="source">The source.</param>
    public void DamageTakerDied(DamageTakerScript source)
    {
        this.damageTakers.Remove(source);

        // Only kills by the player count toward completion. Enemies removed any other way leave
        // the count unchanged.
        if (source.DamageTaken == DamageTakerScript.DamageType.DestroyedByPlayer || source.DamageTaken == DamageTakerScript.DamageType.DestroyedByPlayerWeapons)
        {
            this.numberOfEnemiesDestroyed++;
        }
    }

    /// <summary>
    /// Gets the current level completion percentage.
    /// </summary>
    /// <returns>The current percentage.</returns>
    public float GetCurrentPercentage()
    {
        if (this.isRandomDamage == true)
        {
            // The 0.001 start avoids dividing by zero. With no damage takers the result is 1 - 0 /
            // 0.001 = 1. Only the damage takers alive now are counted: max 100 and 60 with current
            // 50 and 60 give about 1 - 110 / 160 = 0.3125.
            float actualHP = 0.001f;
            float currentHP = 0f;

            foreach (var damageTaker in this.damageTakers)
            {
                actualHP += damageTaker.maxHealth;
                currentHP += damageTaker.currentHealth;
            }

            return 1f - currentHP / actualHP;
        }
        else
        {
            // The Max(1) guards a level with no counted enemies. Example: 6 destroyed out of 8
            // gives 0.75.
            float totalCount = Mathf.Max(1f, this.TotalNumberOfEnemies);
            return this.numberOfEnemiesDestroyed / totalCount;
        }
    }

    /// <summary>
    /// Finds the closest damage taker.
    /// </summary>
    /// <param name="position">The position.</param>
    /// <param name="maxDistance">The maximum distance.</param>
    /// <returns>The closest damage taker, or null if none is within distance.</returns>
    public DamageTakerScript FindClosestDamageTaker(Vector3 position, float maxDistance)
    {
        if (this.damageTakers.Count == 0)
        {
            return null;
        }

        DamageTakerScript closest = this.damageTakers[0];
        // Squared distances avoid square roots. maxDistance is squared at the end to compare in
        // the same units. On a tie, the earlier list entry is kept.
        float distance = (closest.transform.position - position).sqrMagnitude;

        for (int i = 1; i < this.damageTakers.Count; i++)
        {
            var current = this.damageTakers[i];
            float currentSqrDistance = (current.transform.position - position).sqrMagnitude;

            if (currentSqrDistance < distance)
            {
                closest = current;
                distance = currentSqrDistance;
            }
        }

        // The comparison is strict, so a taker exactly at maxDistance gives null.
        return distance < maxDistance * maxDistance ? closest : null;
    }

    /// <summary>
    /// Changes the alarm state if necessary.
    /// </summary>
    private void changeAlarmStateIfNecessary()
    {
        // The factor passed on is the smallest m_formationSpeedFactor among running waves, capped at
        // 1. With no running waves it stays 1.
        float alarmFactor = 1f;

        foreach (var wave in this.currentWaves)
        {
            alarmFactor = Mathf.Min(alarmFactor, wave.m_formationSpeedFactor);
        }

        if (PlayerHomePlanetScript.Instance != null)
        {
            PlayerHomePlanetScript.Instance.SetAlarmFactor(alarmFactor);
        }
    }

    /// <summary>
    /// Manages the level end.
    /// </summary>
    private void levelFinished()
    {
        // The game is no longer being played.
        GameStateScript.Instance.IsPlaying = false;
        GameStateScript.Instance.PauseGame = true;

        // Remind the end time.
        this.levelEndTime = GameStateScript.Instance.GameTime();
        // LevelTime is measured on the GameStateScript clock, the same one used in Start.
        PlayerHomePlanetScript.Instance.LevelTime = this.levelEndTime - this.levelStartTime;

        // Update data.
        if (this.levelResult == Result.Won)
        {
            float factor = PlayerHomePlanetScript.Instance.deployment.credits;
            // Base credits are achievementRequirement scaled by the deployment factor and
            // truncated. For example, 1000 × 1.25 gives 1250, and 1000 × 0.3333 gives 333.
            int creditsFromBase = (int)(this.achievementRequirement * factor);

            PlayerHomePlanetScript.Instance.creditsForPlanet = creditsFromBase;
            PlayerHomePlanetScript.Instance.CreditsEarned += creditsFromBase;

            int creditsFromShield = 0;
            // A level without a shield generator gives no shield bonus. The 1f factor forces
            // floating-point arithmetic. Example: a bonus of 200 with the shield at 0.75 of its
            // health gives 150.
            if (PlayerShieldGeneratorScript.Instance != null)
            {
                creditsFromShield = (int)(1f * this.bonusPerShield * PlayerShieldGeneratorScript.Instance.GetHealthFrac());
            }

            PlayerHomePlanetScript.Instance.creditsForShields = creditsFromShield;
            PlayerHomePlanetScript.Instance.CreditsEarned += creditsFromShield;

            int creditsFromPlanetStrength = 0;
            // A zero maximum planet health gives no bonus rather than dividing by zero, and the
            // result is truncated after a float division: 200 with 30 of 40 health left gives 150.
            if (PlayerHomePlanetScript.Instance.mDamageTaker.maxHealth > 0)
            {
                creditsFromPlanetStrength = (int)(1f * this.bonusPerPlanet * PlayerHomePlanetScript.Instance.mDamageTaker.currentHealth / PlayerHomePlanetScript.Instance.mDamageTaker.maxHealth);
            }

            PlayerHomePlanetScript.Instance.creditsForPlanetStrength = creditsFromPlanetStrength;
            PlayerHomePlanetScript.Instance.CreditsEarned += creditsFromPlanetStrength;

            SaveData save = SaveData.Instance;

            string worldKey = save.PlayerData.SelectedWorld;
            var world = save.GetWorld(worldKey);
            int levelIdx = world.SelectedLevel;

            // Stars the level's credits reach in the given world and level.
            PlayerHomePlanetScript.Instance.starCount = GameData.Instance.GetStarCount(
                world.ReferencesTo,
                levelIdx,
                PlayerHomePlanetScript.Instance.CreditsEarned);

            // Gives the money to the player.
            SaveData.Instance.PlayerData.Credits +=
                PlayerHomePlanetScript.Instance.CreditsEarned;

            // The rank is computed only after all three bonuses have been added to CreditsEarned.
            PlayerHomePlanetScript.Instance.rank =
                SaveData.Instance.GetRankFromCredits(PlayerHomePlanetScript.Instance.CreditsEarned);

            // The level's high score and progress are recorded before the save so that the save
            // includes them.
            SaveData.Instance.UpdateHighscore(PlayerHomePlanetScript.Instance.CreditsEarned);
            SaveData.Instance.SaveUpdatedProgress();
            SaveData.Instance.Save();
        }
        else if (this.levelResult == Result.Lost)
        {
            // A loss also pays CreditsEarned and saves, but gives no bonuses, no rank and no
            // progress update.
            SaveData.Instance.PlayerData.Credits +=
                PlayerHomePlanetScript.Instance.CreditsEarned;
            SaveData.Instance.Save();
        }

        // Ended fires after saving, for both a win and a loss.
        if (this.Ended != null)
        {
            this.Ended(this);
        }
    }

    /// <summary>
    /// Gets the next wave that has an index greater than the given one. If there is no such wave, returns -1.
    /// </summary>
    /// <param name="wave">The reference wave.</param>
    /// <returns>The index of the next wave.</returns>
    private int getNextWave(int wave)
    {
        // Returns the smallest index strictly greater than the given one. Example: with indices 1,
        // 3 and 7, getNextWave(3) returns 7.
        int nextWave = int.MaxValue;
        bool hasNextWave = false;

        foreach (var attackWave in this.wavesWithIndices)
        {
            if (attackWave.AttackWaveIndex > wave && attackWave.AttackWaveIndex < nextWave)
            {
                nextWave = attackWave.AttackWaveIndex;
                hasNextWave = true;
            }
        }

        return hasNextWave == true ? nextWave : -1;
    }

    /// <summary>
    /// Sets the next wave at the given index.
    /// </summary>
    /// <param name="wave">The reference wave.</param>
    private void setNextWave(int wave)
    {
        this.currentWaveIndex = wave;

        foreach (var attackWave in this.wavesWithIndices)
        {
            // Every wave sharing the index launches. Each index is launched once, so each wave
            // subscribes only once.
            if (attackWave.AttackWaveIndex == this.currentWaveIndex)
            {
                attackWave.Launched += PlayerActionsScript.Instance.AttackWaveLaunched;
                attackWave.Ended += this.AttackWaveEnded;

                // The wave is kept in the running lists until it has finished.
                this.launchedIndexedWaves.Add(attackWave);
                this.currentWaves.Add(attackWave);
                attackWave.StartWave();
            }
        }

        // Counts calls, including the first call when no indexed wave matched.
        this.levelWaveIndex++;
    }

    /// <summary>
    /// Fires when the level is started.
    /// </summary>
    public event LevelStarted Started;

    /// <summary>
    /// Fires when the level is ended.
    /// </summary>
    public event LevelEnded Ended;

    /// <summary>
    /// The total number of enemies.
    /// </summary>
    private int totalNumberOfEnemies;

    /// <summary>
    /// The number of enemies destroyed.
    /// </summary>
    private int numberOfEnemiesDestroyed;

    /// <summary>
    /// Level start time.
    /// </summary>
    private float levelStartTime;

    /// <summary>
    /// Level end time.
    /// </summary>
    private float levelEndTime;

    /// <summary>
    /// Wave index.
    /// </summary>
    private int currentWaveIndex;

    /// <summary>
    /// The index of the wave in the level, that is, the number of waves that have been launched.
    /// </summary>
    private int levelWaveIndex;

    /// <summary>
    /// List of waves that should be started at the beginning.
    /// </summary>
    private List<AttackWaveScript> continuousWaves = new List<AttackWaveScript>();

    /// <summary>
    /// List of running waves.
    /// </summary>
    private List<AttackWaveScript> currentWaves = new List<AttackWaveScript>();

    /// <summary>
    /// List of waves which have an index.
    /// </summary>
    private List<AttackWaveScript> wavesWithIndices = new List<AttackWaveScript>();

    /// <summary>
    /// Indexed waves that have been launched and have not ended yet.
    /// </summary>
    private List<AttackWaveScript> launchedIndexedWaves = new List<AttackWaveScript>();

    /// <summary>
    /// The damage takers at the moment. Used to count destroyed enemies
    /// and find the closest enemy at any time.
    /// </summary>
    private List<DamageTakerScript> damageTakers = new List<DamageTakerScript>();

    /// <summary>
    /// The available wave indices.
    /// </summary>
    private HashSet<int> indices = new HashSet<int>();

    /// <summary>
    /// Index of the running wave that gets the next time slice.
    ///
    /// See Update() and waves ending for more explanation.
    /// </summary>
    private int currentWaveSliceIndex;

    /// <summary>
    /// The instance.
    /// </summary>
    private static LevelScript instance;
}
