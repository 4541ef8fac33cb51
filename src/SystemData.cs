using System;
using UnityEngine;
using UniRx;

[Serializable]
public class SystemData
{
    public BoolReactiveProperty IsPaused;
    public BoolReactiveProperty IsAnimationPaused;
    public bool IsMinimapOpened;
    public bool IsMinimapOpening;
    public bool IsMinimapClosing;
    public bool IsSkillUIOpened;
    public bool IsSmallDevice;
    public bool CanOpenMinimap = true;
    public bool IsInventoryOpened;
    public bool IsInventoryOpening;
    public bool IsInventoryClosing;
    public bool CanOpenInventory = true;
    public bool IsSystemMenuOpened;
    public AudioManager.AudioHandle currentMusic;
    public BoolReactiveProperty ShowWorldUI = new BoolReactiveProperty(true);
    public BoolReactiveProperty ShowMetaMarkers;
    public BoolReactiveProperty ShowObjectiveTrackers;
    public bool IsSkillCastingEnabled = true;
    public bool IsTouchDown;
    
    // This was added late in the v0.3.0 phase
    // This variable will be used to determine whether to
    // Show the story text prompt if it is first landing
    public bool GameStarted = false;
    public GameValues.CameraConfig currentCameraConfig;
    
    // Manages the stack of panels which are opened,
    // Newer panels are opened on top of the stack
    public int PanelSystemStack;
}
