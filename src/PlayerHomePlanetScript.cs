/*
 * Tracks the player's home planet during a level. It counts kills, credits and spawned and
 * destroyed enemies, pays out rewards when damage takers die, loops an alarm at a rate set by
 * urgency, spins the planet and pushes its energy to the HUD each frame. Other scripts reach it
 * through the static Instance to report damage-taker spawns and deaths, the level's end and the
 * planet's own death, which DidDie relays through the Died event. Counters reset in Start, and
 * Update and death rewards do nothing outside the Regular state.
 */
using UnityEngine;

public class PlayerHomePlanetScript : MonoBehaviour {
    public GameObject ScoreNotificationPrefab;
	public GameObject EnergyStatusEffector;
	public DamageTakerScript mDamageTaker;
	public Camera CameraToAlign;
	public Camera CameraToAlignActive;
	public UILabel ScoreText;
	public UILabel CreditsText;

    public AudioClip AlarmAudio;
    public float    AlarmInterval;
    public PlayerActionsScript uiController;

    private static PlayerHomePlanetScript instance = null;
	private int kills;
	private int shotsFired;
	private int missileHits;
	private int missileMissed;
	private int keysCollected;
	private int enemiesDestroyed;
	private int enemiesSpawned;
	/// <summary>
	/// Holds credits from this level only; the UI shows them added to the saved balance.
	/// </summary>
	private int creditsEarned;
	private int itemsCollected;
	private int itemCapacity;
	private float sortingDistance;
	private bool isDetectable = false;

	// The level's results, filled in by LevelScript when the level ends.
	[HideInInspector]
	public float LevelTime;
	[HideInInspector]
	public int creditsForPlanet;
	[HideInInspector]
	public int creditsForShields;
	[HideInInspector]
	public int creditsForPlanetStrength;
	[HideInInspector]
	public int starCount;
	[HideInInspector]
	public int rank;
	// Scales the base credits a won level pays.
	public Deployment deployment = new Deployment();
	// As the scene assigns them: whether the victory screen shows a total score rather than a
	// goal, and the level's goal time it shows.
	public bool levelHasTotalScore;
	public float goalTime;

	[System.Serializable]
	public class Deployment {
		public float credits = 1f;
	}

    /// <summary>
    /// Set by SetAlarmFactor. While it is true, Update replays the alarm once AlarmCurrentInterval
    /// seconds of game time pass after the clip was last seen playing.
    /// </summary>
    private bool AlarmLoopActive;
    private float AlarmCurrentInterval;
    /// <summary>
    /// The last game time the alarm was seen playing; the replay gap is measured from here.
    /// </summary>
    private float AlarmDisableTime;
    private AudioSource alarmSource;

    public delegate void PlayerDied(PlayerHomePlanetScript sender);
    /// <summary>
    /// Raised from DidDie with this planet as sender.
    /// </summary>
    private event PlayerDied OnPlayerDied;

    public event PlayerDied Died {
        add {
            this.OnPlayerDied += value;
        }
        remove {
            this.OnPlayerDied -= value;
        }
    }

    [HideInInspector]
    public bool Detectable {
        get {
            return this.isDetectable;
        }
        set {
            this.isDetectable = value;
        }
    }

    [HideInInspector]
    public int Kills {
        get {
            return this.kills;
        }
        set {
            this.kills = value;
        }
    }

    [HideInInspector]
    public int ShotsFired {
        get {
            return this.shotsFired;
        }
        set {
            this.shotsFired = value;
        }
    }

    [HideInInspector]
    public int MissileHits {
        get {
            return this.missileHits;
        }
        set {
            this.missileHits = value;
        }
    }

    [HideInInspector]
    public int MissileMissed {
        get {
            return this.missileMissed;
        }
        set {
            this.missileMissed = value;
        }
    }

    [HideInInspector]
    public int KeysCollected {
        get {
            return this.keysCollected;
        }
        set {
            this.keysCollected = value;
        }
    }

    [HideInInspector]
    public int EnemiesDestroyed {
        get {
            return this.enemiesDestroyed;
        }
    }

    [HideInInspector]
    public int ItemCapacity {
        get {
            return this.itemCapacity;
        }
        set {
            // The capacity is never below ItemsCollected, so it always holds what was collected.
            this.itemCapacity = Mathf.Max(value, this.ItemsCollected);
        }
    }

    [HideInInspector]
    public int ItemsCollected {
        get {
            return this.itemsCollected;
        }
        set {
            this.itemsCollected = value;
        }
    }

    [HideInInspector]
    public int CreditsEarned {
        get {
            return this.creditsEarned;
        }
        set {
            this.creditsEarned = value;
        }
    }

    [HideInInspector]
    public int ScoreResult {
        get {
            return this.enemiesSpawned;
        }
    }

	[HideInInspector]
	public float SortingDistance {
		get {
			return this.sortingDistance;
		}
		set {
			this.sortingDistance = value;
		}
	}

	[HideInInspector]
	public static PlayerHomePlanetScript Instance {
		get {
			return instance;
		}
	}
	
	void Awake() {
		if(instance != null) {
			// Destroys only this component, not its GameObject.
			Destroy(this);
			return;
		}
		
		instance = this;
	}
	
	/// <summary>
	/// Counters are zeroed after every Awake. itemCapacity is written directly, so the ItemCapacity
	/// setter's floor does not apply here.
	/// </summary>
	void Start() {
		enemiesSpawned = 0;
		itemCapacity = 0;
		creditsEarned = 0;
		shotsFired = 0;
		enemiesDestroyed = 0;
		missileHits = 0;
		missileMissed = 0;
		kills = 0;
		keysCollected = 0;
		itemsCollected = 0;

        // The alarm source is created once through the sound manager and stopped at once, so
        // Update can later restart it with Play.
        alarmSource = SoundManagerScript.PlaySound(this.gameObject, this.AlarmAudio, false, false, 1f, 0f);
        alarmSource.Stop();

        this.UpdateScoreAndCreditsToUI();
	}
	
	void Update () {
		// Stop update when paused
		if (GameStateScript.Instance.CurrentState != GameStateScript.GameState.Regular) {
			return;
		}
		
		if (this.AlarmLoopActive && alarmSource != null) {
			float time = GameStateScript.Instance.GameTime();
			// While the clip plays, AlarmDisableTime follows game time; once it stops, the clip
			// restarts after the gap. With a gap of 2 and a clip ending at 10, it restarts on the
			// first frame after 12.
			if (alarmSource.isPlaying) {
				this.AlarmDisableTime = time;
			} else if (AlarmDisableTime + AlarmCurrentInterval < time) {
				alarmSource.Play();
			}
		}
		// Spins 15 degrees per second of game delta time around the local up axis.
		transform.Rotate(Vector3.up * 15 * GameStateScript.Instance.DeltaTime());
		// Energy goes to the HUD every frame, so the bar follows changes from any source.
		uiController.EnergyChanged(mDamageTaker.CurrentHealthPercentage);
	}

    public void SetAlarmFactor(float urgency) {
        // Below 0.33 the alarm loops with a gap that shrinks linearly toward zero: urgency 0.165
        // with AlarmInterval 4 gives 2 seconds. At 0.33 or above, no further replays start and the
        // last gap is kept.
        this.AlarmLoopActive = urgency < 0.33f;
        if (this.AlarmLoopActive) {
            this.AlarmCurrentInterval = urgency / 0.33f * this.AlarmInterval;
        }
    }

    public void DamageTakerSpawned(DamageTakerScript source) {
        // Counts a spawn only when the damage taker's parent has an EnemyBaseScript, so unparented
        // takers are not counted.
        if (source.transform.parent != null && source.transform.parent.gameObject.GetComponent<EnemyBaseScript>() != null) {
        this.enemiesSpawned++;
        }
    }

    public void DamageTakerDied(DamageTakerScript source) {
        // Pays out only for deaths in the Regular state, before the level has a result, and caused
        // by the player or the player's weapons.
        if (GameStateScript.Instance.CurrentState == GameStateScript.GameState.Regular) {
            if (LevelScript.Instance.levelResult == LevelScript.Result.None) {
                if (source.DamageTaken == DamageTakerScript.DamageType.DestroyedByPlayerWeapons || source.DamageTaken == DamageTakerScript.DamageType.DestroyedByPlayer) {
                    // The isBeingDeleted flag makes each source pay out only once, even if it
                    // reports death more than once.
                    if (source.isBeingDeleted) {
                        return;
                    }

                    source.isBeingDeleted = true;

                    string notification = string.Empty;
                    this.kills += source.Kills;
                    // RestorePercent ignores negative bonuses and caps energy at full health.
                    Instance.RestorePercent(source.EnergyBonus);
                    this.creditsEarned += source.Credits;
                    this.UpdateScoreAndCreditsToUI();

                    // One notification is chosen, in priority order energy, then credits, then
                    // kills. Energy shows as a whole percent: a bonus of 0.25 gives 25.
                    if (source.EnergyBonus > 0.0f) {
                        // The energy and cash formats are localized texts that take the amount.
                        notification = string.Format(Localization.Localize("NOTIFICATION_ENERGY"), (int)(source.EnergyBonus * 100));
                    } else if (source.Credits > 0) {
                        notification = string.Format(Localization.Localize("NOTIFICATION_CASH"), source.Credits);
                    } else if (source.Kills > 0) {
                        notification = string.Format("{0:000}", source.Kills);
                    }

                    // A notification is spawned only when a prefab is set and some text was
                    // chosen. Its follower script gets the dead taker's position and both cameras.
                    if (ScoreNotificationPrefab && !string.IsNullOrEmpty(notification)) {
                        GameObject scoreEntry = (GameObject)Instantiate(ScoreNotificationPrefab, Vector3.zero, Quaternion.identity);
                        UILabel label = scoreEntry.GetComponentInChildren<UILabel>();
                        label.text = notification;

                        UpdateGUIToWorldPositionScript scorer = scoreEntry.GetComponent<UpdateGUIToWorldPositionScript>();
                        if (scorer) {
                            scorer.WorldPosition = source.transform.position;
                            scorer.WorldCamera = CameraToAlign;
                            scorer.GUICamera = CameraToAlignActive;
                        }
                    }

                    // Uses the same parent test as the spawn count, so destroyed and spawned
                    // enemies are counted alike.
                    if (source.transform.parent && source.transform.parent.GetComponent<EnemyBaseScript>()) {
                        this.enemiesDestroyed++;
                    }
                }
            }
        }
    }

    public void LevelEnded(LevelScript level) {
        if (level.levelResult == LevelScript.Result.Won && this.mDamageTaker != null) {
            this.mDamageTaker.RestoreRateWithEnemiesPresent = false;
        }
    }

    private void UpdateScoreAndCreditsToUI () {
		// The score shows kills in three digits. Credits show the saved balance plus this level's
		// earnings: 1200 saved and 45 earned shows 1245.
		ScoreText.text = string.Format("{0:000}", kills);
        CreditsText.text = string.Format("{0:000}", SaveData.Instance.PlayerData.Credits + creditsEarned);
	}

    void OnCollisionEnter (Collision hit) {
		// A colliding non-player damage taker, found on the hit object or its children, deals its
		// Damage to the planet. It is then removed with one more than its current health, typed
		// DespawnedByWorld, which is not a type DamageTakerDied pays out for.
		DamageTakerScript hitDamageTaker = hit.gameObject.GetComponent<DamageTakerScript>();
		if (!hitDamageTaker) {
			hitDamageTaker = hit.gameObject.GetComponentInChildren<DamageTakerScript>();
		}
		
		if (hitDamageTaker) {
			if (hitDamageTaker.IsPlayer()) {
				return;
			}
			
			if (this.mDamageTaker != null) {
				this.mDamageTaker.DoDamage(hitDamageTaker.Damage, DamageTakerScript.DamageType.DestroyedByEnemy, hit.transform.position);
			}

			hitDamageTaker.DoDamage(hitDamageTaker.currentHealth + 1.0f, DamageTakerScript.DamageType.DespawnedByWorld, hit.transform.position);
		}
	}
	
	public float GetBoundingRadiusSize() {
		// Returns -1 when there is no collider; otherwise half the bounds' size on x.
		if (collider == null) {
			return -1.0f;
		}
		
		return collider.bounds.extents.x;
	}

    // How fast the planet moves; enemies scale their aiming error by it.
    public float GetSpeed() {
        return rigidbody != null ? rigidbody.velocity.magnitude : 0.0f;
    }

    public bool PlanetIsAlive() {
        if (this.mDamageTaker != null) {
            // Returns true while energy is above zero, and also when there is no damage taker.
            return this.mDamageTaker.currentHealth > 0.0f;
        }

        return true;
    }

    public void RestorePlanetEnergy(float amount = 1.1f) {
        // The restore amount is a multiple of the energy lost. The default of 1.1 adds 110% of
        // what is missing, so the planet is refilled.
        this.mDamageTaker.DoDamage(-amount * (this.mDamageTaker.maxHealth - this.mDamageTaker.currentHealth), DamageTakerScript.DamageType.None, Vector3.zero);
    }

    public void RestorePercent(float amount) {
        if (amount < 0) {
            return;
        }
        
        if (this.mDamageTaker != null) {
			// amount is a fraction of maxHealth: 0.25 with a max of 200 adds 50, and the total is
			// then capped at 200.
			this.mDamageTaker.currentHealth += amount * this.mDamageTaker.maxHealth;
			this.mDamageTaker.currentHealth = Mathf.Min(this.mDamageTaker.maxHealth, this.mDamageTaker.currentHealth);
		}
	}

	/// <summary>
	/// Freezes z position on the rigidbody and hides the energy effector before raising Died, so
	/// listeners run after both.
	/// </summary>
	public void DidDie(DamageTakerScript me) {
		if (rigidbody) {
			rigidbody.constraints = RigidbodyConstraints.FreezePositionZ;
		}

		if (EnergyStatusEffector) {
			Utility.SetVisible(EnergyStatusEffector.gameObject, false, false);
		}

        if (this.OnPlayerDied != null) {
            this.OnPlayerDied(this);
        }
    }
}
