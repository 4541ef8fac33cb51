/*
 * Bootstraps and hosts the game's shared systems from one persistent scene object that acts as a
 * singleton. Awake collects the manager components on the same object or its children, loads their
 * data and sprite sheets, picks a camera layout for the device, builds the GUI and touch layers,
 * and ends hidden until Activate is called. A static event stream carries system and player
 * events. Subscriptions on that stream pause input, time scale and frame rate while menus or modal
 * windows are open. Helper methods handle feature flags, unlock bits, resets and crash logging to
 * a file in persistent data.
 */
using UnityEngine;
using DG.Tweening;
using Prime31;
using Prime31.TouchKit;
using System.IO;
using System;

using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine.Rendering;
using Rewired;
using System.Linq;
using UniRx;
using CatQuest.GameInstance;

public class Game : MonoBehaviour {
	#region Enums

	/// <summary>
	/// Max is 4, the count of the states declared before it.
	/// </summary>
	public enum State {
		WorldMap = 0,
		Dungeon,
		CustomizeCharacter,
		CoreLoopDemo,
		
		Max
	}

	#endregion

	#region Private Variables

	[SerializeField] GameObject m_GuiSystemPrefab = null;
	[SerializeField] GameObject rewiredPrefab = null;
	[SerializeField] GuiSystem m_GuiSystem = null;
	[SerializeField] Camera m_WorldCamera = null;
	[SerializeField] CameraController m_CameraController = null;
	[SerializeField] TouchLayerManager m_TouchLayerManager = null;
	[SerializeField] Player m_Player = null;
	[SerializeField] Spirit m_Spirit = null;
	[SerializeField] GameData m_GameData = null;
	[SerializeField] StaticGameData m_StaticGameData = null;

	State m_State;

	/// <summary>
	/// Created lazily by the gameStream getter, so it exists even before any Game instance wakes
	/// and is shared by every publisher and subscriber.
	/// </summary>
	static GameStream m_GameStream = null;
	static Game s_Instance = null;
	bool exceptionHandlerEnabled;

	/// <summary>
	/// Static so the menu-closing handlers can restore it; UpdateFPS sets it to 30 in power-saving
	/// mode and 60 otherwise.
	/// </summary>
	public static int TargetFPS = 60;

	int m_CursorModCount = 0;
	bool m_CursorEnabled = false;
	Vector3 lastMousePosition = Vector3.zero;
	float mouseMovedTime = 0f;
	float mouseHideTime = 2f;

	/// <summary>
	/// Written only by UpdateCameraConfig from the chosen camera config; stays 1 if no config was
	/// applied.
	/// </summary>
	float _uiScale = 1f;

	#endregion

	#region Public Properties

	public State state {
		get { return m_State; }
		private set { m_State = value; }
	}

	public GuiSystem guiSystem { get { return m_GuiSystem; } }

	public Camera worldCamera { get { return m_WorldCamera; } }

	public Player player { get { return m_Player; } }

	public GameData gameData { get { return m_GameData; } }

	public StaticGameData staticGameData { get { return m_StaticGameData; } }

	public EnemyManager enemyManager { get; private set; }

	public QuestManager questManager { get; private set; }

	public TownManager townManager { get; private set; }

	public NPCManager npcManager { get; private set; }

	public SkillManager skillManager { get; private set; }

	public ChestManager chestManager { get; private set; }

	public SceneStackManager sceneManager { get; private set; }

	public PlayerEquip playerEquip { get; private set; }

	public EquipmentManager equipmentManager { get; private set; }

	public TouchLayerManager touchManager { get; private set; }

	public AudioManager audioManager { get; private set; }

	public EffectManager effectManager { get; private set; }

	public InputHandler input { get; private set; }

	public SaveManager saveManager { get; private set; }

	public SystemSettings settings { get; private set; }

	public WorldMapManager_v2 worldmapManager { get; private set; }

	public AIBehaviourManager aiManager { get; private set; }

	public MewGameManager mewManager { get; private set; }

	public PlayerManager playerManager { get; private set; }

	public bool IsPaused { get; private set; }

	public float uiScale { get { return _uiScale; } }

	#endregion

	#region Static Public Properties

	public static GameStream gameStream {
		get {
			if(m_GameStream == null) {
				m_GameStream = new GameStream();
			}

			return m_GameStream;
		}
	}

	public static Game instance {
		get { return s_Instance; }
	}



	#endregion

	#region MonoBehaviour

	/// <summary>
	/// A second Game destroys itself so only the first one, kept alive across scene loads, serves
	/// as instance. Data loading runs before Initialize, and the managers' Initialize calls run
	/// after it, so each manager initializes only after its data has loaded.
	/// </summary>
	void Awake() {		
		if(s_Instance) {
			Destroy(gameObject);
			return;
		}

		s_Instance = this;

		// default target framerate
		QualitySettings.vSyncCount = 1;

		// Preallocates DOTween capacity for 400 tweeners and 30 sequences.
		DOTween.Init(false, true, LogBehaviour.Verbose).SetCapacity(400, 30);

		enemyManager = GetComponent<EnemyManager>();
		aiManager = GetComponent<AIBehaviourManager>();
		questManager = GetComponent<QuestManager>();
		townManager = GetComponent<TownManager>();
		npcManager = GetComponent<NPCManager>();
		skillManager = GetComponent<SkillManager>();
		chestManager = GetComponent<ChestManager>();
		sceneManager = GetComponent<SceneStackManager>();
		playerEquip = GetComponent<PlayerEquip>();
		equipmentManager = GetComponent<EquipmentManager>();
		touchManager = GetComponentInChildren<TouchLayerManager>();
		audioManager = GetComponentInChildren<AudioManager>();
		effectManager = GetComponent<EffectManager>();
		// Unlike the other managers, these two components are added at runtime rather than
		// expected on the prefab.
		input = gameObject.AddComponent<InputHandler>();
		saveManager = gameObject.AddComponent<SaveManager>();
		settings = new SystemSettings();
		worldmapManager = GetComponent<WorldMapManager_v2>();
		mewManager = GetComponentInChildren<MewGameManager>();
		playerManager = GetComponent<PlayerManager>();

		equipmentManager.LoadData();
		skillManager.LoadSkillData();
		chestManager.LoadData();
		questManager.LoadData();

		SpriteLoader.LoadSpriteSheet("Sprites/foreground");
		SpriteLoader.LoadSpriteSheet("Sprites/foreground2");
		SpriteLoader.LoadSpriteSheet("Sprites/ui");
		SpriteLoader.LoadSpriteSheet("Sprites/player");
		SpriteLoader.LoadSpriteSheet("Sprites/ui_undithered");

		DontDestroyOnLoad(gameObject);
		// Initialize reads instance, so it must come after s_Instance is assigned above.
		Initialize();
		equipmentManager.Initialize();
		skillManager.Initialize();
		chestManager.Initialize();
		questManager.Initialize();
		saveManager.Initialize();

		instance.gameData.system.CanOpenMinimap = true;
		instance.gameData.system.CanOpenInventory = true;

		// Initialize has already applied the static default of 60; this call then lowers it to 30
		// when power saving is on.
		UpdateFPS();

		// Leaves camera, GUI, touch input, player and spirit hidden until Activate is called.
		Deactivate();
	}

	void InitializeCameraSystem() {
		m_CameraController.Initialize();
	}
	
	void InitializeGuiSystem() {
		// The GUI is created from a prefab and parented under this persistent object, so it
		// survives scene loads with it.
		m_GuiSystem = Instantiate(m_GuiSystemPrefab).GetComponent<GuiSystem>();
		m_GuiSystem.transform.SetParent(transform, false);

		m_GuiSystem.Initialize(this);
	}
	
	/// <summary>
	/// Sets up the move touch layer and subscribes to the event stream to pause and resume play.
	/// Opening the system menu also sets timeScale to 0. The system menu, inventory and minimap cap
	/// the frame rate at 30 while open, but the skill UI does not. Closing events undo these
	/// changes and restore TargetFPS.
	/// </summary>
	void InitializeTouchSystem() {		
		MoveTouchLayer moveTouchLayer = new MoveTouchLayer(m_CameraController, m_Player);
		m_TouchLayerManager.AddLayer(moveTouchLayer);
		m_TouchLayerManager.Initialize();

		GameStream stream = Game.gameStream;
		stream.EventsOfType<SystemEvent>()
			.Where((SystemEvent e) => e.type == SystemEvent.EventType.MODAL_WINDOW_OPENED)
			.Subscribe((SystemEvent e) => {
				IsPaused = true;
				// The modal handlers set the shared IsPaused flag, while the menu handlers below
				// set IsAnimationPaused instead. OnApplicationFocus checks both flags.
				instance.gameData.system.IsPaused.Value = true;

				m_TouchLayerManager.enabled = false;
				// Resetting after disabling drops any touch that was in progress when the window
				// opened.
				m_TouchLayerManager.Reset();
			});

		stream.EventsOfType<SystemEvent>()
			.Where((SystemEvent e) => e.type == SystemEvent.EventType.MODAL_WINDOW_CLOSED)
			.Subscribe((SystemEvent e) => {
				IsPaused = false;
				instance.gameData.system.IsPaused.Value = false;

				m_TouchLayerManager.enabled = true;
			});

		stream.EventsOfType<PlayerAction>()
			.Where((PlayerAction a) => a.type == PlayerAction.ActionType.OPEN_INVENTORY || a.type == PlayerAction.ActionType.OPEN_MINIMAP)
			.Subscribe((PlayerAction a) => {
				IsPaused = true;
				instance.gameData.system.IsAnimationPaused.Value = true;

				m_TouchLayerManager.enabled = false;
				m_TouchLayerManager.Reset();
			});
			
		stream.EventsOfType<PlayerEvent>()
			.Where((PlayerEvent a) => a.type == PlayerEvent.EventType.OPENED_SKILL_UI || a.type == PlayerEvent.EventType.OPENED_INVENTORY || a.type == PlayerEvent.EventType.OPENED_SYSTEM_MENU || a.type == PlayerEvent.EventType.OPENED_MINIMAP)
			.Subscribe((PlayerEvent a) => {
				IsPaused = true;
				instance.gameData.system.IsAnimationPaused.Value = true;

				m_TouchLayerManager.enabled = false;
				m_TouchLayerManager.Reset();

				if(a.type == PlayerEvent.EventType.OPENED_SYSTEM_MENU) {
					Time.timeScale = 0f;
				}

				if(a.type == PlayerEvent.EventType.OPENED_SYSTEM_MENU || a.type == PlayerEvent.EventType.OPENED_INVENTORY || a.type == PlayerEvent.EventType.OPENED_MINIMAP) {
					Application.targetFrameRate = 30;
				}
			});
		
		// Only restores the frame rate; unpausing for the minimap happens through the
		// CLOSED_MINIMAP player event.
		stream.EventsOfType<PlayerAction>()
			.Where((PlayerAction a) => a.type == PlayerAction.ActionType.CLOSE_MINIMAP)
			.Subscribe((PlayerAction a) => {
				Application.targetFrameRate = TargetFPS;
			});

		stream.EventsOfType<PlayerEvent>()
			.Where((PlayerEvent a) => a.type == PlayerEvent.EventType.CLOSED_SKILL_UI || a.type == PlayerEvent.EventType.CLOSED_INVENTORY || a.type == PlayerEvent.EventType.CLOSED_SYSTEM_MENU || a.type == PlayerEvent.EventType.CLOSED_MINIMAP)
			.Subscribe((PlayerEvent a) => {
				IsPaused = false;
				instance.gameData.system.IsAnimationPaused.Value = false;

				m_TouchLayerManager.enabled = true;
				m_TouchLayerManager.Reset();

				if(a.type == PlayerEvent.EventType.CLOSED_SYSTEM_MENU) {
					Time.timeScale = 1f;
				}

				Application.targetFrameRate = TargetFPS;
			});
	}

	public void Initialize() {
		// Screen diagonal in inches, rounded to one decimal. For example, 2048x1536 at 264 dpi
		// gives sqrt(6553600) = 2560 pixels, and 2560 / 264 = 9.697, which rounds to 9.7, so the
		// device counts as large. If Screen.dpi reports 0, the result is infinite and the device
		// also counts as large.
		float screenInches = Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height) / Screen.dpi;
		screenInches = Mathf.Round(screenInches * 10f) / 10f;
		// A device is small below 7.9 inches. Approximately keeps a rounded value of 7.9 on the
		// large side despite float error.
		bool isSmallDevice = !(Mathf.Approximately(screenInches, 7.9f) || screenInches > 7.9f);

		// The force-small flag wins if both force flags are set.
		if(instance.staticGameData.values.cameraForceSmallDevice) {
			isSmallDevice = true;
		}
		else if(instance.staticGameData.values.cameraForceLargeDevice) {
			isSmallDevice = false;
		}

		string deviceModel = SystemInfo.deviceModel;
		// Matching device models always count as small, overriding both force flags.
		if(deviceModel.Equals("iPhone10,1") || deviceModel.Equals("iPhone10,4")) {
			isSmallDevice = true; // iPhone 8
		}
		else if(deviceModel.Equals("iPhone10,2") || deviceModel.Equals("iPhone10,5")) {
			isSmallDevice = true; // iPhone 8 Plus
		}
		else if(deviceModel.Equals("iPhone10,3") || deviceModel.Equals("iPhone10,6")) {
			isSmallDevice = true; // iPhone 10
		}

		instance.gameData.system.IsSmallDevice = isSmallDevice;

		GameValues.CameraConfig config = null;
		if(isSmallDevice) {
			config = instance.staticGameData.values.smallMobileCamera;
		}
		else {
			config = instance.staticGameData.values.largeMobileCamera;
		}

		// With a null config the camera keeps its scene settings and uiScale stays 1.
		if(config != null) {
			UpdateCameraConfig(config);
		}

		Application.targetFrameRate = TargetFPS;
		
		// The world camera renders opaque objects front to back and sorts transparent ones by
		// orthographic depth.
		worldCamera.opaqueSortMode = OpaqueSortMode.FrontToBack;
		worldCamera.transparencySortMode = TransparencySortMode.Orthographic;
		
		m_Player.Initialize();
		
		InitializeCameraSystem();
		InitializeGuiSystem();
		// The error handler is hooked last, after all other setup in Initialize.
		InitializeTouchSystem();
		InitializeErrorHandler();
	}

	void Update() {
		if(Input.GetKeyDown(KeyCode.Escape)) {
			// Escape also stands in for the Android back button in Unity, so both reach
			// subscribers as a BACK action.
			gameStream.Publish(new AndroidAction { type = AndroidAction.ActionType.BACK });
		}
	}
	
	/// <summary>
	/// Deactivate and Activate toggle the same set of objects in opposite directions, so either one
	/// undoes the other.
	/// </summary>
	public void Deactivate() {
		TouchKit.instance.enabled = false;
		worldCamera.enabled = false;
		guiSystem.gameObject.SetActive(false);

		player.Hide();
		m_Spirit.gameObject.SetActive(false);
	}

	public void Activate() {
		TouchKit.instance.enabled = true;
		worldCamera.enabled = true;
		guiSystem.gameObject.SetActive(true);

		player.Show();
		m_Spirit.gameObject.SetActive(true);
	}

	#endregion

	#region Feature Control Flags

	/// <summary>
	/// A bit set that starts with only Triggers enabled.
	/// </summary>
	FeatureControls m_FeatureControls = FeatureControls.Triggers;

	public FeatureControls featureControls { get { return m_FeatureControls; } }

	public bool HasFeatureControlFlag(FeatureControls feature) {
		// True when any bit of the given value is currently set.
		return (m_FeatureControls & feature) != 0;
	}

	public void DisableFeatureControl(FeatureControls feature) {
		// Clearing a feature hides meta markers, and restoring one shows them again, whichever
		// flag was changed.
		m_FeatureControls &= ~feature;

		ShowMetaMarkers(false);
	}

	public void ResetFeatureControl(FeatureControls feature) {
		m_FeatureControls |= feature;

		ShowMetaMarkers(true);
	}

	public void ShowMetaMarkers(bool show) {
		instance.gameData.system.ShowMetaMarkers.Value = show;
	}

	#endregion

	#region Cursor Methods

	public void EnableCursor() {
	}

	public void DisableCursor() {
	}

	public void CenterCursor() {
		// Setting Locked moves the cursor to the screen centre, and switching straight back to
		// None frees it there.
		Cursor.lockState = CursorLockMode.Locked;
		Cursor.lockState = CursorLockMode.None;
	}

	#endregion

	#region Unlockables

	public bool IsUnlocked(Unlockables value) {
		// Unlocks are a bit set stored in a reactive property, so subscribers see each change.
		return (instance.gameData.player.meta.unlocks.Value & value) != 0;
	}

	public void Unlock(Unlockables unlock) {
		ReactiveProperty<Unlockables> property = instance.gameData.player.meta.unlocks;
		property.Value |= unlock;
	}

	public void UndoUnlock(Unlockables unlock) {
		ReactiveProperty<Unlockables> property = instance.gameData.player.meta.unlocks;
		// The guard stops the subtraction from running when none of the given bits are currently
		// set.
		if(IsUnlocked(unlock)) {
			property.Value -= unlock;
		}
	}

	public void UnlockMewGame() {
		saveManager.UnlockMewGame();
	}

	#endregion

	#region Misc. Public Methods

	public void UpdateFPS() {
		TargetFPS = settings.IsPowerSaving ? 30 : 60;
		Application.targetFrameRate = TargetFPS;
	}

	/// <summary>
	/// Runs first in the reset sequence. It kills every tween without completing it, marks the game
	/// as not started, resets quests and broadcasts RESET. LateReset then resets the individual
	/// systems.
	/// </summary>
	public void Reset() {
		DOTween.KillAll(false);

		instance.gameData.system.GameStarted = false;

		questManager.ResetQuest();
		gameStream.Publish(new SystemEvent { type = SystemEvent.EventType.RESET });
	}

	public void LateReset(bool ignoreAudioReset = false) {
		player.Reset();
		questManager.Reset();
		worldmapManager.Reset();
		enemyManager.Reset();
		aiManager.Reset();
		effectManager.Reset();
		CombatTextSystem.current.Reset();
		// Input returns to its default state so no mode set during play carries over.
		input.SetInputState(InputHandler.InputState.Default);

		// Pass true to keep the current audio playing through the reset.
		if(!ignoreAudioReset) {
			audioManager.LateReset();
		}

		mewManager.LateReset();

		// Subscribers to LATE_RESET run after every system above has been reset.
		gameStream.Publish(new SystemEvent { type = SystemEvent.EventType.LATE_RESET });

		instance.gameData.system.ShowObjectiveTrackers.Value = true;
	}
	
	/// <summary>
	/// The flag records that both handlers were added, so OnApplicationQuit removes them only in
	/// that case.
	/// </summary>
	void InitializeErrorHandler() {
		Application.logMessageReceived += ErrorHandler;
		AppDomain.CurrentDomain.UnhandledException += UnhandledExceptionHandler;
		exceptionHandlerEnabled = true;
	}
	
	void ErrorHandler(string logString, string stackTrace, LogType type) {
		// Warnings, asserts and plain logs are ignored. Each error or exception appends one entry
		// with device details, OS, a JSON dump of the current save and the message with its stack
		// trace.
		if(type == LogType.Exception || type == LogType.Error) {
			string path = Path.Combine(Application.persistentDataPath, "error.log");
			StreamWriter writer = new StreamWriter(File.Open(path, FileMode.Append));
			
			writer.WriteLine(string.Format("Exception {0} v{1} {2:r}", Application.productName, Application.version, DateTime.Now));
			writer.WriteLine("Device Info");
			writer.WriteLine(string.Format("Device Name: {0}", SystemInfo.deviceName));
			writer.WriteLine(string.Format("Device ID: {0}", SystemInfo.deviceUniqueIdentifier));
			writer.WriteLine(string.Format("Device Type: {0}", SystemInfo.deviceType.ToString()));
			writer.WriteLine(string.Format("Device Model: {0}", SystemInfo.deviceModel));

			writer.WriteLine("OS Info");
			writer.WriteLine(SystemInfo.operatingSystem);

			writer.WriteLine("Save Dump");
			writer.WriteLine(JsonUtility.ToJson(saveManager.GetCurrentSaveObject(), false));

			writer.WriteLine(logString);
			writer.WriteLine(stackTrace);
			
			writer.Close();
		}
	}
	
	/// <summary>
	/// Writes the same report as ErrorHandler, minus the message and stack trace.
	/// </summary>
	void UnhandledExceptionHandler(object sender, UnhandledExceptionEventArgs args) {
		string path = Path.Combine(Application.persistentDataPath, "error.log");
		StreamWriter writer = new StreamWriter(File.Open(path, FileMode.Append));
		
		writer.WriteLine(string.Format("UnhandledException {0} v{1} {2:r}", Application.productName, Application.version, DateTime.Now));
		writer.WriteLine("Device Info");
		writer.WriteLine(string.Format("Device Name: {0}", SystemInfo.deviceName));
		writer.WriteLine(string.Format("Device ID: {0}", SystemInfo.deviceUniqueIdentifier));
		writer.WriteLine(string.Format("Device Type: {0}", SystemInfo.deviceType.ToString()));
		writer.WriteLine(string.Format("Device Model: {0}", SystemInfo.deviceModel));
		
		writer.WriteLine("OS Info");
		writer.WriteLine(SystemInfo.operatingSystem);

		writer.WriteLine("Save Dump");
		writer.WriteLine(JsonUtility.ToJson(saveManager.GetCurrentSaveObject(), false));
		
		writer.Close();
	}
	
	#endregion

	#region MonoBehaviour

	void OnApplicationFocus(bool focus) {
		// Publishes a pause only when focus is lost during normal play. If a menu, modal window or
		// pause is already active, no second pause is sent.
		if(!focus && !instance.gameData.system.IsPaused.Value && !instance.gameData.system.IsAnimationPaused.Value && !instance.gameData.system.IsInventoryOpened && !instance.gameData.system.IsMinimapOpened) {
			gameStream.Publish(new PlayerAction {
				type = PlayerAction.ActionType.UI_SYSTEM_PAUSE
			});
		}
	}
	
	void OnApplicationQuit() {
		if(exceptionHandlerEnabled) {
			Application.logMessageReceived -= ErrorHandler;
			AppDomain.CurrentDomain.UnhandledException -= UnhandledExceptionHandler;
		}
	}

	#endregion

	#region Helper Methods

	/// <summary>
	/// Applies rotation, field of view, camera offset and UI scale from one config, then stores it
	/// on the shared system data for other code to read.
	/// </summary>
	void UpdateCameraConfig(GameValues.CameraConfig config) {
		m_WorldCamera.transform.localRotation = Quaternion.Euler(config.rotation);
		m_WorldCamera.fieldOfView = config.fieldOfView;
		ProCamera2D.Instance.OverallOffset = config.offset;
		_uiScale = config.uiScale;

		instance.gameData.system.currentCameraConfig = config;
	}

	#endregion
}
