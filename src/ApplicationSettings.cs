/*
 * Persists across scenes and ties display, audio, camera sensitivity, logging and pause state to
 * the saved settings file. At start it caps the frame rate, asks SaveControler to load or create
 * the save files, prepares the focused player and applies the loaded settings. On quit it copies
 * the live values back and saves. SetSaveSettingsFile and UpdateSettings are the two directions of
 * that exchange: the first copies live values into the file object and the second applies the file
 * object. The filtered resolution list, built on enable and on awake, feeds the default settings
 * and the display names in resolutionsNames.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class ApplicationSettings : StaticMonoBehavoir<ApplicationSettings>, IOnAwake
{
   /// <summary>
   /// Single pause flag; TogglePauseState flips it, and both the time scale and the control scheme
   /// follow its value.
   /// </summary>
   private bool isPaused;
   public InputManager focusedPlayerController;
   /// <summary>
   /// Filtered copy of Screen.resolutions; entry i here and name i in resolutionsNames describe the
   /// same mode.
   /// </summary>
   [HideInInspector] public Resolution[] resolutions;
   [HideInInspector] public List<string> resolutionsNames;

   void Start()
   {
      // Keeps this object alive through scene loads, so the pause state and the focused controller
      // survive level changes.
      DontDestroyOnLoad(gameObject);

      if (focusedPlayerController == null)
      {
         focusedPlayerController = FindObjectOfType<InputManager>();
      }

      // Unity ignores targetFrameRate while vSyncCount is above zero, so vSync is turned off to
      // make the 60 fps cap take effect.
      Application.targetFrameRate = 60;
      QualitySettings.vSyncCount = 0;

      isPaused = false;

      // Loading ends by calling UpdateSettings through ApplicationSettings.instance, so the
      // singleton must already be set here. The UpdateSettings call below then applies the same
      // file a second time.
      SaveControler.LoadOrCreateOnStart();
      SetupBasedOnGameState();

      UpdateSettings();
   }

   void SetupBasedOnGameState()
   {
      focusedPlayerController.SetupPlayer();
   }

   #region General Settings Setup

   #region Screen

   public static bool fullScreen
   {
      get { return Screen.fullScreen; }
      set { Screen.fullScreen = value; }
   }

   #endregion

   #endregion

   void SwitchFocusedPlayerControlScheme()
   {
      if (isPaused == false)
         focusedPlayerController.EnableGameplayControls();
      else
         focusedPlayerController.EnablePauseMenuControls();
   }

   #region Pause Behavoir

   public void QuitGame()
   {
      Application.Quit();
   }

   private void OnApplicationQuit()
   {
      SetSaveSettingsFile();
      SaveControler.SaveAll();
      Logger.SaveLog();
   }

   public void TogglePauseState(InputManager newFocusedPlayerController)
   {
      // The caller's controller becomes the focused one before the flip, so the input state and
      // scheme changes below apply to it.
      focusedPlayerController = newFocusedPlayerController;

      isPaused = !isPaused;
      // A time scale of 0 stops Time.deltaTime-driven motion and FixedUpdate steps while paused; 1
      // restores normal speed.
      Time.timeScale = isPaused ? 0 : 1;

      focusedPlayerController.SetInputActiveState(isPaused);
      SwitchFocusedPlayerControlScheme();
   }

   #endregion

   public void SetSaveSettingsFile()
   {
      // Replaces the stored object with a fresh one filled from Screen, AudioManager and
      // CameraManager, so a later save writes what is live now.
      SaveControler.ApplicationSettingsFile = new ApplicationSettingsFile()
      {
         isDebugMode = AdwancedMonoBehavoir.useLoggerInScripts,
         // In windowed mode Screen.currentResolution is the desktop's, so the window's size is
         // kept.
         currentResolution = new Resolution { width = Screen.width, height = Screen.height, refreshRate = Screen.currentResolution.refreshRate },
         fullScreen = Screen.fullScreen,
         generalVolume = AudioManager.instance.MasterVolume,
         musicVolume = AudioManager.instance.MusicVolume,
         sfxVolume = AudioManager.instance.SfxVolume,
         ambienceVolume = AudioManager.instance.AmbVolume,
         uiVolume = AudioManager.instance.UiVolume,
         globalSensitivity = CameraManager.instance.globalSensevity
      };
   }

   public void UpdateSettings()
   {
      var settings = SaveControler.ApplicationSettingsFile;

      AdwancedMonoBehavoir.useLoggerInScripts = settings.isDebugMode;

      // SetResolution passes the current fullscreen state, so the resolution is applied in the old
      // mode and the saved mode is set on the next line.
      SetResolution(settings.currentResolution);
      fullScreen = settings.fullScreen;

      AudioManager.instance.SetMasterVolume(settings.generalVolume);
      AudioManager.instance.SetVolume(settings.musicVolume, MixingGroup.MusicGroup);
      AudioManager.instance.SetVolume(settings.sfxVolume, MixingGroup.SFXGroup);
      AudioManager.instance.SetVolume(settings.ambienceVolume, MixingGroup.Ambience);
      AudioManager.instance.SetVolume(settings.uiVolume, MixingGroup.Ui);

      CameraManager.instance.globalSensevity = settings.globalSensitivity;
   }

   protected override void OnEnable()
   {
      // Rebuilds the filtered list each time the component is enabled, matching the list OnAwake
      // builds.
      ScreenResolutionCreate();
   }

   private void ScreenResolutionCreate()
   {
      resolutions = Screen.resolutions;

      List<Resolution> newResolutions = new List<Resolution>();
      resolutionsNames = new List<string>();

      for (int i = 0; i < resolutions.Length; i++)
      {
         // Keeps only modes at least 1200 px wide and above 50 Hz. For example, 1920x1080 at 60 Hz
         // is kept and named "1920 X 1080 : 60 Hz", while 1280x720 at 50 Hz and 1024x768 at 60 Hz
         // are dropped.
         if (resolutions[i].width > 1199 && resolutions[i].refreshRate > 50)
         {
            newResolutions.Add(resolutions[i]);
            string resolutionString = $"{resolutions[i].width} X {resolutions[i].height} : {resolutions[i].refreshRate} Hz";
            resolutionsNames.Add(resolutionString);
         }
      }

      resolutions = newResolutions.ToArray();
   }

   #region Setters

   #region Display

   public void SetResolution(Resolution resolution)
   {
      Screen.SetResolution(resolution.width, resolution.height, fullScreen, resolution.refreshRate);
   }

   #endregion

   #endregion

   #region Override

   public void OnAwake()
   {
      // From awake onward, every Unity log message is also passed to Logger.HandleLog.
      Application.logMessageReceived += Logger.HandleLog;
      ScreenResolutionCreate();
   }

   #endregion
}
